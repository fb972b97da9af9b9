namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum EvaluationInputTypeDto
    {
        Date,
        Enumeration,
        Boolean,
        Number,
        Enum,
        String,
        Document,
        MultiSelect,
        Enumerated
    }
}
