/*
 * Drives step navigation for a wizard-style project builder page. It moves focus between the
 * visible process steps when the stepper changes, and refreshes individual step view models after
 * their forms change. The refresh methods recompute each step's hash so that the next-button logic
 * can compare it with a stored value. The select-application and customer-eligibility refreshes
 * can advance the wizard themselves through WizardNextButtonClick. The focused step and
 * WizardIndex are the shared state, and most handlers finish with StateHasChanged so the page
 * re-renders.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using global::Blazored.LocalStorage;
using global::System.Net.Http;
using global::Telerik.Blazor.Components;
using global::ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using global::ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using global::ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using global::ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using global::ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Microsoft.AspNetCore.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    [Layout(typeof(UserLayout))]
    [Route("/{ChannelID}/projectbuilderv2")]
    [Route("/{ChannelID}/projectbuilderv2/{SubmittalId}")]
    public partial class ProjectBuilderV2 : ComponentBase
    {
        #region Properties

        [Parameter]
        public string? ChannelID { get; set; }

        [Parameter]
        public string SubmittalId { get; set; }

        /// <summary>
		/// Access the Channel from the Layout CascadingValue
		/// </summary>
		[CascadingParameter(Name = "Channel")]
        public UserChannelDto Channel { get; set; }

        /// <summary>
            /// Access the AuthorizationResourceContext from the Layout CascadingValue
        /// </summary>
        [CascadingParameter(Name = "AuthorizationResourceContext")]
        public AuthorizationResourceContext AuthorizationResourceContext { get; set; }

        /// <summary>
        /// Access the Firm from the Layout CascadingValue
        /// </summary>
        [CascadingParameter(Name = "Firm")]
        public AuthenticateResponseChannelFirmSummary Firm { get; set; }

        public bool IsGuest { get; set; }

        public bool IsFirmMember { get; set; }

        private bool IsLoading { get; set; }

        private bool HasAccess { get; set; }

        private bool IsSmall { get; set; }

        private bool UseTestMode { get; set; }

        private bool IsConfirmTestModeDialogVisible { get; set; }

        /// <summary>
        /// Position within the visible steps ordered by ExecutionOrder, taken from the stepper's
        /// target index.
        /// </summary>
        private int WizardIndex { get; set; }
		#endregion

        private void StepperOnChange(WizardStepChangeEventArgs args)
        {
            var selectedStep = ProcessStepVMs.FirstOrDefault(x => x.FocusedStep);
            // The stepper index counts only visible steps in ExecutionOrder, so with one hidden
            // step, index 2 selects the third visible step, not the third step overall.
            var targetStepItem = ProcessStepVMs.Where(x => x.IsVisible).OrderBy(x => x.ExecutionOrder).ToList()[args.TargetIndex];

            if (targetStepItem != null)
            {
                if (targetStepItem is SelectApplicationStepViewModel selectAppTarget)
                {
                    // Entering the select-application step shows its application form instead of
                    // its qualifier view.
                    selectAppTarget.AreApplicationQualifiersVisible = false;
                }

                // The target is focused before the previous step is cleared, so only one step
                // keeps FocusedStep set.
                targetStepItem.FocusedStep = true;
                selectedStep.FocusedStep = false;
                WizardIndex = args.TargetIndex;
            }
            
            StateHasChanged();
        }

        async Task SelectApplicationNextButtonClick(SelectApplicationStepViewModel applicationStep)
        {
            // Clears any earlier message so that only the outcome of this click is shown.
            applicationStep.ValidationErrorMessage = string.Empty;

            //Back end validation  should be triggered
            if (!string.IsNullOrEmpty(applicationStep.ZipCodeErrorMessage) ||
                !string.IsNullOrEmpty(applicationStep.ApplicationFormErrorMessage))
            {
                // Returns without re-rendering, because field-level errors are already on screen.
                return;
            }

            //If the user did not search for programs
            if (applicationStep.ApplicationStepHash != applicationStep.UpdateApplicationStepHash())
            {
                applicationStep.ValidationErrorMessage = "A change on the application form was detected and not validated. Please click Search Programs to continue.";
                StateHasChanged();
                return;
            }

            // When qualifiers are visible, the first click swaps the dropdown for the qualifier
            // view instead of advancing.
            if (applicationStep.ApplicationQualifiersOrderedByVisibility.Any(x => x.IsVisible))
            {
                applicationStep.DisplayApplicationDropdown = false;
                applicationStep.AreApplicationQualifiersVisible = true;
            }
            else if (applicationStep.AreVisibleApplicationQualifiersComplete)
            {
                await WizardNextButtonClick();
            }

            StateHasChanged();
        }

		/// <summary>
		/// Keeps the loaded submittal and the route's SubmittalId in step, then re-renders.
		/// </summary>
		public void UpdateSubmittalData(SubmittalDto submittal)
		{
			SubmittalDto = submittal;
			SubmittalId = submittal.Id;
			StateHasChanged();
		}

		private async Task RefreshCustomerEligibilityStep(CustomerEligibilityStepViewModel process)
        {
            //Validate the Form Components
            process.UpdateHash();

            // Advances only when the form is valid and both the account number and the account
            // type are filled in.
            if (process.IsValid && !string.IsNullOrEmpty(process.AccountNumber) && !string.IsNullOrEmpty(process.UtilityAccountTypeId))
            {
                await WizardNextButtonClick();
            }

            StateHasChanged();
        }

		private async Task RefreshSelectApplicationStep(SelectApplicationStepViewModel process)
        {
            process.UpdateFormHash();
            // Mirrors the step's form hash on the page after recomputing it.
            SelectApplicationFormHash = process.ApplicationFormHash;

            // Re-storing the step hash makes the hash comparison in
            // SelectApplicationNextButtonClick pass until the form changes again.
            process.ApplicationStepHash = process.UpdateApplicationStepHash();

            // Re-renders before any automatic advance, so the updated form is shown even when the
            // step does not move on.
            StateHasChanged();

            if (process.AutoCompleteSelectedApplication && process.ValidateAllRequiredFormInputsAreComplete())
            {
                // Auto-advances only when no later step is valid yet; for example, if the
                // following step is already valid, the user stays on this step.
                if (!ProcessStepVMs.Where(x => x.ExecutionOrder > process.ExecutionOrder).Any(y => y.IsValid))
                {
                    await SelectApplicationNextButtonClick(process);
                }
            }
        }

		private void RefreshFormComponents(FormStepViewModel process)
        {
            // Resets the message before rehashing, so a stale error does not remain after an edit.
            process.ValidationErrorMessage = string.Empty;
            //Validate the Form Components
            process.UpdateFormHash();

            StateHasChanged();
        }

		private void RefreshDocumentChecklistStep(DocumentChecklistStepViewModel process)
		{
			//Validate the Project
			process.UpdateHash();
            
            StateHasChanged();
		}

        private void RefreshMeasureBuilderStep(MeasureBuilderStepViewModel process)
        {
            // Clears the earlier error before recomputing the measure builder hash.
            process.ValidationErrorMessage = string.Empty;
            process.UpdateHash();

            StateHasChanged();
        }
	}
}
