using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public enum FormComponentTypeDto
    {
        DIV,
        INPUT_STRING,
        INPUT_NUMBER,
        INPUT_BOOLEAN,
        INPUT_DATETIME,
        INPUT_ENUM,
        GROUP,
        MESSAGE,
        INPUT_DOCUMENT,
        INPUT_MULTI_SELECT,
        INPUT_FIRM_SELECTOR,
        EMPTY,
        Group,
        Message,
        Input,
        String,
        Number,
        Boolean,
        DateTime,
        Enum,
        Document,
        MultiSelect,
        FirmSelector,
        StringInput,
        NumberInput,
        EnumInput,
        DocumentInput,
        MultiSelectInput,
        DateInput,
        BooleanInput,
        FirmSelectorInput
    }
}
