/*
 * This is the review-and-submit workflow step. It wraps a ReviewAndSubmitStepDto, copies its id,
 * order and title into the base fields on construction, and passes the signature and terms
 * settings straight through to it. The page sets TermsAndConditionsAgreement and Signature, and
 * ValidateNextButtonOnClick checks them against those settings and reports a single error message.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    public class ReviewAndSubmitStepViewModel : ProcessStepViewModel
    {
        /// <summary>
        /// This hides the base _model with the typed DTO. The pass-through properties below read
        /// and write this object, so it must not be null.
        /// </summary>
        public ReviewAndSubmitStepDto _model;
        public bool RequireSignature { get { return _model.RequireSignature; } set { _model.RequireSignature = value; } }
        public bool RequireTermsAndConditions { get { return _model.RequireTermsAndConditions; } set { _model.RequireTermsAndConditions = value; } }
        public string TermsAndConditionsContent { get { return _model.TermsAndConditionsContent; } set { _model.TermsAndConditionsContent = value; } }
        public bool TermsAndConditionsAgreement { get; set; }
        public bool IsSubmitted { get; set; }
        public string Signature { get; set; } = string.Empty;
        public string CompletedMessage { get; set; } = string.Empty;
        public UserChannelDto Channel { get; set; } = new();
        public ReviewAndSubmitStepViewModel(ReviewAndSubmitStepDto model)
        {
            _model = model;
            BuildVM();
        }
        /// <summary>
        /// Only id, order and title are copied from the DTO; the other base fields keep their
        /// defaults.
        /// </summary>
        public void BuildVM()
        {
            Id = _model.Id;
            ExecutionOrder = _model.ExecutionOrder;
            DisplayTitle = _model.DisplayTitle;
        }

        public override bool ValidateNextButtonOnClick()
        {
            // Validation starts as valid and clears the old message, so a passing check leaves no
            // stale error. Terms are checked first, so if both terms agreement and signature are
            // missing, only the terms message shows.
            IsValid = true;
            ValidationErrorMessage = string.Empty;

            if (RequireTermsAndConditions && !TermsAndConditionsAgreement)
            {
                IsValid = false;
                ValidationErrorMessage = "Terms and conditions have not been agreed to.";
            }
            else if (RequireSignature && string.IsNullOrEmpty(Signature))
            {
                IsValid = false;
                ValidationErrorMessage = $"Required signature is missing.";
            }

            return IsValid;
        }

        public override void ClearErrorMessages()
        {
            ValidationErrorMessage = string.Empty;
        }

        /// <summary>
        /// The step is usable whenever no validation is in progress; IsStepDisabled is not
        /// consulted here.
        /// </summary>
        public override bool Enabled() => !IsValidating;
    }
}
