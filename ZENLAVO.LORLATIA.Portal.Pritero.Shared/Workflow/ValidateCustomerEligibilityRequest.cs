/*
 * Carries channel, submittal, application and utility account type ids with an account number,
 * plus two flags, UseSubmittalAccountNumber and UseAddressSearch, both false by default.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ValidateCustomerEligibilityRequest
    {
        public string ChannelId { get; set; }
        public bool UseSubmittalAccountNumber { get; set; }
        public string UtilityAccountTypeId { get; set; }
        public bool UseAddressSearch { get; set; }
        public string SubmittalId { get; set; }
        public string ApplicationId { get; set; }
        public string AccountNumber { get; set; }
    }
}
