/*
 * Declares no members, so a field of this type defaults to 0.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public enum DateTimeControlStyleDto
    {
    }
}
