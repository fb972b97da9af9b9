/*
 * Names a submittal within a channel, with the terms-agreement flag and the applicant's signature
 * string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmitSubmittalRequest
    {
        public string ChannelId { get; set; }
        public string SubmittalId { get; set; }
        public bool AgreedToTermsAndConditions { get; set; }
        public string ApplicantSignature { get; set; }
    }
}
