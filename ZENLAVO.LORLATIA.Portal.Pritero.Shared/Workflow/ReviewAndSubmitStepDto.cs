/*
 * A process step with flags for signature and terms plus the terms text; both flags default false.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ReviewAndSubmitStepDto : ProcessStepDto
    {
        public bool RequireSignature { get; set; }
        public bool RequireTermsAndConditions { get; set; }
        public string TermsAndConditionsContent { get; set; }
    }
}
