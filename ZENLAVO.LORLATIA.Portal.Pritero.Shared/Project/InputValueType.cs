using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    /// <summary>
    /// The members that EvaluationInputTypeDto also has keep its values, so a cast between the two
    /// keeps the meaning. Each alias follows its value, so ToString gives the first name (String
    /// for Text), the name EvaluationInputTypeDto has.
    /// </summary>
    public enum InputValueType
    {
        Date,
        DateTime = Date,
        Enumeration,
        Enum = Enumeration,
        Select = Enumeration,
        Boolean,
        Number,
        String,
        Text = String,
        Document,
        Email = 10,
        NonUtilityDropdown
    }
}
