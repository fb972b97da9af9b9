/*
 * Five template kinds numbered 0 to 4 in their declared order, so reordering them changes their
 * numbers.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public enum IncentiveTemplateTypeDto
    {
        BottomUpSystemLighting,
        BottomUpSystem,
        ProductLighting,
        TopDownSystem,
        Product
    }
}
