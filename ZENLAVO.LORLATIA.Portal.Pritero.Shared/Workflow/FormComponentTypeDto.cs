using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    /// <summary>
    /// EMPTY is the default value: nothing chosen yet. Each alias follows its value, so the values
    /// are declared in order and a value's name (ToString, GetEnumDescription) is its first name.
    /// </summary>
    public enum FormComponentTypeDto
    {
        EMPTY,
        DIV,
        Input = DIV,
        INPUT_STRING,
        String = INPUT_STRING,
        StringInput = INPUT_STRING,
        INPUT_NUMBER,
        Number = INPUT_NUMBER,
        NumberInput = INPUT_NUMBER,
        INPUT_BOOLEAN,
        Boolean = INPUT_BOOLEAN,
        BooleanInput = INPUT_BOOLEAN,
        INPUT_DATETIME,
        DateTime = INPUT_DATETIME,
        DateInput = INPUT_DATETIME,
        INPUT_ENUM,
        Enum = INPUT_ENUM,
        EnumInput = INPUT_ENUM,
        GROUP,
        Group = GROUP,
        MESSAGE,
        Message = MESSAGE,
        INPUT_DOCUMENT,
        Document = INPUT_DOCUMENT,
        DocumentInput = INPUT_DOCUMENT,
        INPUT_MULTI_SELECT,
        MultiSelect = INPUT_MULTI_SELECT,
        MultiSelectInput = INPUT_MULTI_SELECT,
        INPUT_FIRM_SELECTOR,
        FirmSelector = INPUT_FIRM_SELECTOR,
        FirmSelectorInput = INPUT_FIRM_SELECTOR
    }
}
