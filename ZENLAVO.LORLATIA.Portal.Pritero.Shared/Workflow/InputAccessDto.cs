/*
 * Four access levels; Hidden, being first, is value 0 and the default.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public enum InputAccessDto
    {
        Hidden,
        Editable,
        ReadOnly,
        HiddenFromTrade
    }
}
