/*
 * Holds one integer search limit, which is 0 when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class AddressSearchSettingsDto
    {
        public int SearchLimit { get; set; }
    }
}
