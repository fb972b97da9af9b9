/*
 * Configures one utility account type: its description, whether address validation is used, the
 * address search settings and the name of its zip code property.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class UtilityAccountTypeConfigurationDto
    {
        public string UtilityAccountType { get; set; }
        public string Description { get; set; }
        public bool UseAddressValidation { get; set; }
        public AddressSearchSettingsDto AddressSearchSettings { get; set; }
        public string UtilityAccountZipCodeProperty { get; set; }
    }
}
