using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    /// <summary>
    /// The members that EvaluationInputTypeDto also has keep its values, so a cast between the two
    /// keeps the meaning.
    /// </summary>
    public enum InputValueType
    {
        Date,
        Enumeration,
        Boolean,
        Number,
        Enum,
        String,
        Document,
        Text = 10,
        DateTime,
        Select,
        Email,
        NonUtilityDropdown
    }
}
