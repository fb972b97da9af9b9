/*
 * Declares no members, so any field of this type holds 0 by default.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum ValueInputModeDto
    {
    }
}
