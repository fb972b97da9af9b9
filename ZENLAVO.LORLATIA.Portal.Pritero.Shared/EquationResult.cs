/*
 * Pairs a validity flag with an untyped Value that callers must cast.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class EquationResult
    {
        public bool IsValid { get; set; }
        public object Value { get; set; }
    }
}
