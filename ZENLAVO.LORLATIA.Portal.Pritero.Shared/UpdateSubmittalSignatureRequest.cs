/*
 * Pairs a submittal id with the applicant's signature string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UpdateSubmittalSignatureRequest
    {
        public string SubmittalId { get; set; }

        public string ApplicantSignature { get; set; }
    }
}
