/*
 * Enum and Enumerated alias Enumeration at 1, so Boolean continues at 2.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum EvaluationInputTypeDto
    {
        Date,
        Enumeration,
        Enum = Enumeration,
        Enumerated = Enumeration,
        Boolean,
        Number,
        String,
        Document,
        MultiSelect
    }
}
