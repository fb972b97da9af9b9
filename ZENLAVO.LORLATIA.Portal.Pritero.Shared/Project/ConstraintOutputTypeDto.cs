/*
 * Valued is 0 and so the default; Unspecified is last, at 6.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public enum ConstraintOutputTypeDto
    {
        Valued,
        Warning,
        Quantity,
        Output,
        Measure,
        MeasureAndOutput,
        Unspecified
    }
}
