/*
 * An address search request: street, city, region, postal code and ISO country code, with channel,
 * submittal, application and utility account type ids; every field is a string that starts null.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class UtilityAccountAddressSearchRequest
    {
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string ChannelId { get; set; }
        public string SubmittalId { get; set; }
        public string ApplicationId { get; set; }
        public string UtilityAccountTypeId { get; set; }
        public string IsoCountryCode { get; set; }
    }
}
