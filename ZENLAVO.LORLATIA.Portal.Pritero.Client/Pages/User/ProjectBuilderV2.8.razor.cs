/*
 * Drives a multi-step submittal page: it moves between workflow steps, builds the validation
 * payload sent to the server, reacts to measure, opportunity and document events from child
 * components, and performs the final submit. GoToStep is the main path. It runs guards that set
 * State and stop early, then either sends a plain state update or builds a StepValidationRequest
 * from CurrentWorkflowProcess and sends it through SubmittalService. After that, IdToLoad is set
 * before InitializeStatePostRequest loads that step and opportunities are refreshed. The methods
 * share page state (Currentstep, State, IdToLoad, SubmittalDto/Submittal) and child components
 * such as MeasureBuilder, DocumentCheckList and OportunityStep.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System;
using System.Threading;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow.SimulatedResidential;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Simulations;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.SimulatedResidential;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Replacements;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Taxonomy;
using Telerik.Blazor.Components;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    [Layout(typeof(UserLayout))]
    [Route("/{ChannelID}/projectbuilderv2")]
    [Route("/{ChannelID}/projectbuilderv2/{SubmittalId}")]
    public partial class ProjectBuilderV2 : ComponentBase
    {        
        /// <summary>
        /// Keeps only the MeasureQualifierList entries whose Name matches an input of the
        /// opportunity tied to the current measure's ProductOpportunityGuid. Each kept entry is
        /// paired with the first input of that name, and the result replaces QualifierList rather
        /// than adding to it.
        /// </summary>
        private void FilterQualifiersByOpportunity()
        {
            var opportunity = this.OportunityStep.OpportunityViewModels.FirstOrDefault(x => x.Guid == this.MeasureBuilder.MeasureViewModel.ProductOpportunityGuid);
            var qualifiers = new List<QualifierViewModel>();
            this.OportunityStep.MeasureQualifierList.ForEach(x =>
            {
                // The null-conditional call yields a nullable bool, so comparing to true skips
                // every qualifier when no opportunity matched, leaving QualifierList empty.
                if (opportunity?.ProjectOpportunityInputs.Any(y => y.Name == x.Name) == true)
                {
                    qualifiers.Add(new QualifierViewModel(x, opportunity.ProjectOpportunityInputs.First(y => y.Name == x.Name)));
                }
            });

            this.MeasureBuilder.QualifierList = qualifiers;
        }

        /// <summary>
        /// With the override flag, it marks all documents checked, saves, closes the warning
        /// dialog, logs the bypass and jumps straight to step 100, without the user comments
        /// dialog. Otherwise the required-document warning decides whether the step may advance.
        /// </summary>
        public async Task OpenUserCommentsDialog(bool OverRideDocumentRequest)
        {
            if (OverRideDocumentRequest)
            {
                this.DocumentCheckList.AreAllDocumentsChecked = true;
                await this.SubmittalChange();
                this.ctl_WarningDialog.Close();
                Logger.LogSubmittalAction(this.SubmittalDto.Number, $"Bypass of Required Documents");
                // Assigned directly rather than incremented, so the bypass lands on step 100
                // whatever the current step was.
                this.Currentstep = 100;
                return;
            }
            else
            {
                await this.DocumentCheckList.ShowRequiredDocumentWarningDialog();
                if (!this.DocumentCheckList.CanProceedToNextStep)
                    return;
            }

            // Reaching 100 with comments enabled shows the completion dialog and steps back, e.g.
            // 99 becomes 100, the dialog opens, and it returns to 99.
            this.Currentstep++;
            if (this.Currentstep == 100 && this.ShowUserComments)
            {
                await this.AtCompleteDialog.ShowDialog();
                this.Currentstep--;
            }
        }

        /// <summary>
        /// Pushes the new link state into the current measure, then recomputes the flags derived
        /// from it. AreAnyMeasuresLinked is true when any selected measure is linked, not just the
        /// current one.
        /// </summary>
        public void MeasureBuilder_OnLinkStatusChanged(bool isLinked)
        {
            if (this.MeasureBuilder.MeasureViewModel != null)
            {
                this.MeasureBuilder.MeasureViewModel.MeasureIsLinked = isLinked;
            }

            this.DocumentCheckList.AreAnyMeasuresLinked = this.MeasureBuilder.SelectedMeasures
                .Any(x => x.MeasureIsLinked == true);

            // When unlinked, every opportunity is cleared. When linked, each mirrors its own
            // selection: A selected and B not gives A true and B false.
            this.OportunityStep.OpportunityViewModels.ForEach(x => x.MeasureIsLinked = isLinked == false ? false : x.IsSelected);

            this.DocumentCheckList.OnMeasureLinkStatusChanged();
            // The support flags are only copied once the support list has loaded and a measure
            // exists to apply them to.
            if (this.Support.IsMeasureSupportListLoaded && this.MeasureBuilder.MeasureViewModel is not null)
            {
                MeasureBuilder.ShowPrescriptiveFunctionalImprovements = Support.SelectedMeasureIsMeasureOption;
                MeasureBuilder.ShowOpportunitySupport = Support.ShowOpportunitySupport;
            }

            this.StateHasChanged();

            // Only a newly linked measure with all documents checked refreshes the summary and
            // saves the submittal.
            if (isLinked && DocumentCheckList.AreAllDocumentsChecked)
            {
                // Refresh to update Documents Uploaded checks in the project summary
                DocumentCheckList.StateHasChangedProject();
                CheckForSubmittalChange();
            }
        }

        /// <summary>
        /// Re-renders the measure builder before saving so it reflects the changed opportunity.
        /// </summary>
        public async Task OpportunityHasChanged()
        {
            this.MeasureBuilder.StateHasChanged();
            await this.SubmittalChange();
        }

        /// <summary>
        /// Waits ten seconds, then sends guests to the status check page for this submittal number
        /// and members of this channel's firm to the firm dashboard. Any other user is not
        /// navigated. The authentication state is read once before the timer starts, and both
        /// navigations force a full page load.
        /// </summary>
        private async Task WaitAndNavigate()
        {
            var waitTime = TimeSpan.FromSeconds(10);
            var authState = await this.authStateProvider.GetAuthenticationStateAsync();
            // Declared before assignment so the callback can reach the timer it belongs to and
            // dispose it after the first run.
            Timer? timer = null;
            timer = new Timer(_ =>
            {
                if (ChannelAuthorization.IsGuest(authState.User))
                {
                    this.NavigationManager.NavigateTo($"{this.ChannelID}/SubmittalStatusCheck?SubmittalNumber={this.SubmittalDto.Number}", true);
                }
                else if (ChannelAuthorization.IsFirmMember(authState.User, this.Channel.Id, Firm.ChannelFirmId))
                {
                    this.NavigationManager.NavigateTo($"{this.ChannelID}/firmdashboard", true);
                }
                timer?.Dispose();
            }, null, waitTime, waitTime);
        }

        public void OverrideDocumentChecklistList()

        {
            this.ShowDocumentChecklistWarning = false;
        }

        /// <summary>
        /// Walks ProcessSteps in list order, and each recognised step type fills its own part of
        /// the request. Qualifier mappings come from the application step and from every visible
        /// form step.
        /// </summary>
        private StepValidationRequest CreateStepValidationRequest()
        {
            List<FormQualifierMappings> qualifierMappings = new List<FormQualifierMappings>();
            // Records whether a measure builder step has been seen, so a later document checklist
            // step only acts when one came before it.
            MeasureBuilderStepViewModel measureBuilderVM = null;

            var request = new StepValidationRequest();
            request.SubmittalNumber = SubmittalDto.Number;

            SequentialWorkflowProcessDto process = this.CurrentWorkflowProcess;

            foreach (var step in process.ProcessSteps)
            {
                if (step is CustomerEligibilityStepViewModel customerEligibilityStep && customerEligibilityStep.IsVisible)                
                {
                    request.AccountNumber = customerEligibilityStep.AccountNumber;
                    request.UtilityAccountTypeId = customerEligibilityStep.UtilityAccountTypeId;
                    request.UtilityAccountTypeDescription = customerEligibilityStep.UtilityAccountDescription;
                    // An account number containing '*' makes the server use the account details
                    // already stored on the submittal.
                    request.UseSubmittalAccountInfo = customerEligibilityStep.AccountNumber.Contains('*'); 
                    continue;
                }
                else if (step is SelectApplicationStepViewModel selectApplicationStep)
                {
                    request.ApplicationId = selectApplicationStep.SelectedQualifiedApplication.ApplicationId;
                    request.ZipCode = selectApplicationStep.ZipCode;
                    request.ApplicationFormId = selectApplicationStep.FormId;
                    // Guarantees a non-null qualifier list, empty when the step has none.
                    request.ApplicationQualifiers = selectApplicationStep.ApplicationQualifiers != null && selectApplicationStep.ApplicationQualifiers.Count > 0 ? selectApplicationStep.ApplicationQualifiers : new List<QualifierDto>();

                    qualifierMappings.Add(new FormQualifierMappings() { FormId = selectApplicationStep.FormId, Qualifiers = this.CreateFormQualifiers(selectApplicationStep.FormComponents) });
                    // The inverse of the application's AccountValidationEnabled flag.
                    request.IsDisabledByApplication = !selectApplicationStep.SelectedQualifiedApplication.AccountValidationEnabled;

                    continue;    
                }
                else if(step is MeasureBuilderStepViewModel measureBuilderVMTemp)
                {
                    measureBuilderVM = measureBuilderVMTemp;

                    // A new list of the selected measures' Guids, so later changes to the
                    // selection do not alter the request.
                    request.Measures = new List<string>(measureBuilderVM.SelectedMeasures.Select(x => x.Guid));

                    continue;
                }
                else if (step is FormStepViewModel formStepVM && formStepVM.IsVisible)
                {
                    // Stays empty when the step links no core form or none matches.
                    var coreformId = string.Empty;
                    // This step contains core and noncore inputs
                    // Determine if an input form is mapped to to a core input form
                    if (formStepVM.LinkToCoreApplicationForms)
                    {
                        // Sorting the ids makes the comparison below independent of component
                        // order.
                        IEnumerable<string> formComponentIds = formStepVM.FormComponents.OrderBy(x => x.Id).Select(x => x.Id);

                        // A linked core form matches only if its application exists on the
                        // channel, the core form is found, and its sorted component ids equal the
                        // step's exactly. For example, {b,a} matches {a,b}, but {a,b,c} does not.
                        // The first match wins.
                        var matchedLinkedApplicationForms = formStepVM.LinkedCoreApplicationForms.FirstOrDefault(x =>
                         {
                             var linkedApp = this.Channel.Applications.FirstOrDefault(y => y.ApplicationId == x.ApplicationId);
                             if (linkedApp == null) { return false; }

                             var coreForm = linkedApp.CoreApplicationInputForms.FirstOrDefault(y => y.Id == x.CoreFormId);

                             return coreForm?.Components.OrderBy(a => a.Id).Select(i => i.Id).SequenceEqual(formComponentIds) ?? false;
                         });

                        if (matchedLinkedApplicationForms != null)
                        {
                            coreformId = matchedLinkedApplicationForms.CoreFormId;
                        }
                    }

                    qualifierMappings.Add(new FormQualifierMappings() { FormId = formStepVM.FormId, CoreFormId = coreformId, Qualifiers = this.CreateFormQualifiers(formStepVM.FormComponents) });
                    continue;
                } else if (step is DocumentChecklistStepViewModel && measureBuilderVM != null)
                {
                    // Falls back to the submittal's stored measures when the measure builder
                    // contributed none.
                    if (request.Measures == null || request.Measures.Count == 0)
                    {
                        request.Measures = new List<string>(SubmittalDto.Measures.Select(x => x.Guid));
                    }
                    continue;
                }



            }
               
            request.ProcessQualifiers = qualifierMappings;

            return request;
        }

        /// <summary>
        /// Without a step selector, the builder is reloaded with no submittal id. Otherwise it
        /// polls once a second until the login check ends, with no time limit.
        /// </summary>
        private async Task WaitForAuthentication()
        {
            if (ProcessStepSelector == null)
            {
                NavigationManager.NavigateTo($"{ChannelID}/projectbuilderv2", true);
                return;
            }

            while (ProcessStepSelector.CheckingLogin)
            {
                await Task.Delay(1000);
            }
        }

        /// <summary>
        /// Goes back one step and refreshes form component replacements, so the user lands where
        /// the invalid input can be corrected.
        /// </summary>
        private async Task ProjectSummary_OnInputValidationErrorRaised()
        {
            await this.GoToStep(StepActionDto.Back, false, true);
        }

        /// <summary>
        /// Narrows the application step's applications to those supporting the selected utility
        /// account type, and does nothing if none remain. The matching measure/application
        /// process's first project type is looked up among those applications and applied. The
        /// selected application then becomes the filtered entry with the given Id, or null if that
        /// application does not support the account type, and the submittal is saved.
        /// </summary>
        private void SetFormStepVisibility(ApplicationVersionDto application)
        {
            var applications = new List<ApplicationVersionDto>();
            var eligibilityStep = CurrentWorkflowProcess.ProcessSteps.OfType<SelectApplicationStepViewModel>().FirstOrDefault();
            if (eligibilityStep != null)
            {  
                eligibilityStep.Applications.ForEach(x =>
                {
                    if (x.UtilityAccountTypes.Any(y => y.UtilityAccountType == eligibilityStep.UtilityAccountTypeId))
                    {
                        applications.Add(x);
                    }
                });

                if (applications.Count > 0)
                {
                    MeasureAndApplicationProcess? msp = eligibilityStep.MeasureApplicationProcess.Where(x => x.ApplicationId==application.Id).FirstOrDefault();
                    if(msp!=null)
                    {
                        // Requires the process to list at least one project type id.
                        var id = msp.ProjectTypeIds.First();
                        // Searches across all filtered applications and keeps the first project
                        // type found with that id.
                        var pType = applications.Select(x => x.ProjectTypes.Where(y => y.Id == id).FirstOrDefault()).Where(y => y != null).FirstOrDefault();
                        if (pType != null)
                        {
                            OnProjectTypeChanged(pType);
                        }
                    }
                    eligibilityStep.SelectedQualifiedApplication =  applications.Where(x=>x.Id == application.Id).FirstOrDefault();
                    CheckForSubmittalChange();
                }
            }
        }

        private void SelectApplicationStep_OnFormFieldChanged()
        {
            // Documents become required when an application step's selected application has a
            // nonzero ProofOfPurchaseRequired value.
            var requireDocmentUpload = CurrentWorkflowProcess.ProcessSteps.OfType<SelectApplicationStepViewModel>().FirstOrDefault(x => x.SelectedQualifiedApplication != null && x.SelectedQualifiedApplication.ProofOfPurchaseRequired != 0);
            this.DocumentCheckList.IsRequiredDocumentStep = requireDocmentUpload != null;
            this.DocumentCheckList.StateHasChanged();
            if (AmeruSession.AmeruChannelSettings != null)
            {
                // Runs the account lookup matching the channel's electric utility account type.
                // Any type not listed here triggers no lookup.
                switch (AmeruSession.AmeruChannelSettings.ElectricUtilityAccountType)
                {
                    case CustomerAccountTypeDto.IL_1:
                        LookupIL1ElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.ComEd:
                        LookupComEdElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.PNM:
                        LookupPNMElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.UGI:
                        LookupUGIElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.TriCounty:
                        LookupTriCountyElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.Churchtown:
                        LookupChurchTownElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.Adams:
                        LookupAdamsElectricUtilityAccount_OnClick();
                        break;
                    case CustomerAccountTypeDto.Penelec:
                        LookupPenelecElectricUtilityAccount_OnClick();
                        break;
                }
            }

        }

        /// <summary>
        /// An incomplete validation response logs the attempt and shows a notification, leaving
        /// State unchanged. Otherwise it sends a Next action from the current step with the
        /// automated-with-verification button type. On success the returned submittal replaces both
        /// SubmittalDto and Submittal before the submitting-step image is handled.
        /// </summary>
        private async Task FinishAndSubmit()
        {
            await Task.Delay(StandardDelay);
            if (!StepValidationResponse.IsComplete)
            {
                Logger.LogSubmittalAction(this.SubmittalDto.Number, $"Errors Prevented Submittal");
                this.Notifications.Add(new SubmittalNotificationViewModel(MessageTypeDto.ValidationError, new string[] { "Please resolve the errors preventing submittal." }));
                return;
            }

            this.State = States.Submitting;

            var submittalStateRequest = new SubmittalStateRequest();
            submittalStateRequest.SubmittalNumber = SubmittalDto.Number;

            submittalStateRequest.Action = StepActionDto.Next;
            submittalStateRequest.CurrentStep = this.Steps.First(x => x.Current == true).Id;
            submittalStateRequest.SubmitButtonType = SubmitButtonTypeDto.AutomatedWithVerification;

            SubmittalStateResponse submittStateResponse = await SubmittalService.UpdateSubmittalState(submittalStateRequest);
            if (submittStateResponse.HasErrors)
            {
                await HandleSubmittalServiceErrors(submittStateResponse.Metadata);
                return;
            }
            else
            {
                SubmittalDto = submittStateResponse.SubmittalDto;
                this.Submittal = SubmittalDto;
                await ModalSelectedImage.HandleImage(SubmittalDto.Number, SubmittalInstructionalImageType.SubmittingStep);
                this.State = States.FinishSubmitAction;
            }
        }

        /// <summary>
        /// Guards run in a fixed order, and each sets State and returns before any server call:
        /// unsaved document upload changes, then out-of-sync state versions, then save errors.
        /// After them, disabled or optional steps take a simpler path, the document check can stop
        /// a Next, and hidden steps move locally without saving.
        /// </summary>
        private async Task GoToStep(StepActionDto action, bool isOptional = false, bool refreshReplacements= false)
        {
            SubmittalWasModifiedSinceLastAction = DocumentCheckList.CheckForDocumentUploadChanges();
            // Cleared before the awaited version comparison, so the check below only sees errors
            // raised since this call started.
            this.StepSaveError = false;


            // Document changes only block a submittal that already has a number, so a new
            // submittal can proceed.
            if (SubmittalWasModifiedSinceLastAction && !string.IsNullOrEmpty(Submittal.Number))
            {
                this.State = States.StepSaveError;
                return;
            }

            await CompareStepStateVersions();

            if (IsStateOutOfSync)
            {
                this.State = States.StateVersionError;
                return;
            }

            if (StepSaveError)
            {
                this.State = States.StepSaveError;
                return;
            }

            // Cleared so that a return below leaves no target from an earlier navigation.
            IdToLoad = string.Empty;

            var currentStep = CurrentWorkflowProcess.ProcessSteps.Where(x => x.Current == true).FirstOrDefault();
            // Optional steps and steps marked to keep operating when disabled skip validation and
            // go through DisabledStepGoToStep.
            var continueOperatingWhenDisabled = currentStep.ContinueOperatingWhenDisabled || currentStep.IsOptional; 

            // Leaving an optional step backwards resets the document checks, so they must be
            // confirmed again.
            if (isOptional && (action == StepActionDto.Back))
            {
                this.DocumentCheckList.AreAllDocumentsChecked = false;
                this.DocumentCheckList.UpdateDocumentChecklistView();
            }

            // A customer eligibility status of 0 also routes through the plain state update,
            // without a validation request.
            if (continueOperatingWhenDisabled == true || DisabledByCustomerEligibility() == true)
            {
                await DisabledStepGoToStep(action);
                return;
            }

            // For an optional step the warning dialog is not shown, but CanProceedToNextStep can
            // still stop the move.
            if (action == StepActionDto.Next && DocumentCheckList.AreAllDocumentsChecked == false)
            {
                if (!isOptional)
                    await this.DocumentCheckList.ShowRequiredDocumentWarningDialog();

                if (!this.DocumentCheckList.CanProceedToNextStep)
                    return;

            }

            // When the last loaded step is hidden, the target is computed locally and nothing is
            // saved to the server.
            if (!this.LastStepLoaded.IsVisible)
            {
                await this.WorkflowIfVisible(action);
                return;
            }

            // Provisional target, later replaced by the server's NextStepId on success.
            IdToLoad = GetStepIdToLoadNext(action);

            this.State = States.Saving;
            var submittalStateRequest = new SubmittalStateRequest();

            submittalStateRequest.SubmittalNumber = SubmittalDto.Number;
            submittalStateRequest.Action = action;
            submittalStateRequest.CurrentStep = this.Steps.First(x => x.Current == true).Id;

            StepValidationRequest validationRequest;
                // Built from the steps as they stand here, before the replacement mappings below
                // are applied.
                validationRequest = CreateStepValidationRequest();

            if (refreshReplacements)
            {
                // Fetches replacement components for this submittal and process and re-runs
                // SetFormStepVisibility. The mappings are then applied to the application and
                // customer eligibility forms only when both steps exist.
                var tempformComponents = await ReplacementService.UpdateFormComponentReplacements(Channel.Id, SubmittalDto.Number, (WorkflowProcessId)CurrentWorkflowProcess.Id);
                var formComponentVMs = new List<FormComponentViewModel>();
                tempformComponents.FormComponentDtos.ForEach(x =>
                    {
                        formComponentVMs.Add(new FormComponentViewModel(x));
                    });
                var selectApplicationStep = CurrentWorkflowProcess.ProcessSteps.OfType<SelectApplicationStepViewModel>().FirstOrDefault();
                if (selectApplicationStep != null)
                    SetFormStepVisibility(selectApplicationStep.ApplicationDetails);
                var customerEligibilityReplacementStep = CurrentWorkflowProcess.ProcessSteps.OfType<CustomerEligibilityStepViewModel>().FirstOrDefault();
                if (selectApplicationStep != null && formComponentVMs != null && customerEligibilityReplacementStep!=null)
                {
                    this.FormComponentReplacementMapper.ApplyReplacementMappings(formComponentVMs, selectApplicationStep.FormComponents);
                    this.FormComponentReplacementMapper.ApplyReplacementMappings(formComponentVMs, customerEligibilityReplacementStep.FormComponents);
                }
            }

            SubmittalStateResponse submittStateResponse = await SubmittalService.UpdateSubmittalState(submittalStateRequest, validationRequest);
            if (submittStateResponse.HasErrors)
            {
                await HandleSubmittalServiceErrors(submittStateResponse.Metadata);
                return;
            }

            this.Submittal = submittStateResponse.SubmittalDto;

            // The server decides the next step, overriding the locally computed target.
            IdToLoad = submittStateResponse.NextStepId.ToString();
            await InitializeStatePostRequest();
            await OpportunityStep.UpdateOpportunitiesBasedOffRegulatoryGuiddance();
        }

        private void SubmitProject()
        {
            ProjectSummary.ToggleEditing();
        }

        private async Task WorkflowIfVisible(StepActionDto action)
        {
            IdToLoad = GetStepIdToLoadNext(action);
            await InitializeStatePostRequest();
            await OpportunityStep.UpdateOpportunitiesBasedOffRegulatoryGuiddance();
        }

        /// <summary>
        /// Moves the current step's index one back or forward. A result outside the list gives an
        /// empty id: with three steps, Next from index 2 gives 3, so the id is empty. Any other
        /// action returns the current step's id.
        /// </summary>
        private string GetStepIdToLoadNext(StepActionDto action)
        {
            var indexOfStep = Steps.IndexOf(Steps.First(x => x.Current == true));

            var idToLoad = string.Empty;
            if (action == StepActionDto.Back)
            {
                indexOfStep--;
            }
            else if (action == StepActionDto.Next)
            {
                indexOfStep++;
            }
            if (indexOfStep >= 0 && indexOfStep < Steps.Count)
            {
                idToLoad = Steps[indexOfStep].Id;
            }
            return idToLoad;
        }

        /// <summary>
        /// Used to continue past validation warnings: it hides the warning and then runs the normal
        /// Next navigation with all its guards.
        /// </summary>
        private async Task GoToStepOverValidationErrors()
        {
            this.State = States.Loading;
            this.ShowValidationWarning = false;

            await GoToStep(StepActionDto.Next);
        }

        /// <summary>
        /// Sends only the action and current step, without validation data, and loads whatever
        /// NextStepId the server returns without checking for errors.
        /// </summary>
        private async Task DisabledStepGoToStep(StepActionDto action)
        {
            var request = new SubmittalStateRequest();
            request.SubmittalNumber = this.SubmittalDto.Number;
            request.Action = action;
            request.CurrentStep = this.Steps.First(x => x.Current == true).Id;

            var state = await this.SubmittalService.UpdateSubmittalState(request);
            IdToLoad = state.NextStepId.ToString();

            await InitializeStatePostRequest();
            await OpportunityStep.UpdateOpportunitiesBasedOffRegulatoryGuiddance();
        }

        /// <summary>
        /// Only a status of exactly 0 counts as disabled.
        /// </summary>
        private bool DisabledByCustomerEligibility()
        {
            if (this.SubmittalDto.CustomerEligibilityStatus == 0)
            {
                return true;
            }

            return false;
        }

        public bool AreAllSupportRequirementsSatisified()
        {
            return Support.AreAllSupportRequirementsSatisified();
        }

        /// <summary>
        /// Requires a current measure. It marks post-selection steps complete or not and asks every
        /// step with a higher ExecutionOrder to update its active section. Earlier steps are left
        /// alone.
        /// </summary>
        public void UpdateMenuStepIcons(bool isLinked)
        {
            this.MeasureBuilder.MeasureViewModel.MeasureIsLinked = isLinked;

            MeasureBuilderStepViewModel? measureBuilderStepVM = CurrentWorkflowProcess.ProcessSteps.Where(x => x.StepType == StepTypeDto.MeasureBuilderStep).FirstOrDefault() as MeasureBuilderStepViewModel;
            if (measureBuilderStepVM != null)
            {
                measureBuilderStepVM.ArePostSelectionStepsComplete = isLinked;
                List<ProcessStepViewModel?>? processStests = CurrentWorkflowProcess.ProcessSteps.Where(y => y.ExecutionOrder > measureBuilderStepVM.ExecutionOrder).ToList();
                processStests.ForEach(x =>
                {
                    if (x != null)
                        x.UpdateActiveSection();
                });
            }
            this.DocumentCheckList.OnMeasureLinkStatusChanged();
            this.StateHasChanged();
        }

        /// <summary>
        /// Does nothing when disabled or when no measure is selected. Otherwise it updates
        /// ForAllIncentives, re-renders, saves, and then notifies DOpportunityChanged if a handler
        /// is attached.
        /// </summary>
        public async Task DoLinkFunction(bool isDisabled)
        {
            if (isDisabled == true)
                return;

            if (MeasureBuilder.MeasureViewModel == null)
                return;

            var opportunities = OportunityStep.OpportunityViewModels.Where(x => x.Guid == MeasureBuilder.MeasureViewModel.ProductOpportunityGuid).ToList();

            // Note that we need to make sure this it is false only when it was one and now it needs to be other
            ForAllIncentives = !OportunityStep.OpportunityViewModels.Exists(x => x.Guid != "0365b4fe-0217-407d-8872-a2b04ad82509" && x.IsSelected);
            this.MeasureBuilder.StateHasChanged();
            await this.SubmittalChange();

            if (DOpportunityChanged != null)
                await DOpportunityChanged();
        }

        public void MeasureBuilder_OnUpdateSelectedOpportunities()
        {
            // Only bulk-import submittals are affected.
            if (EnternalSourceID == ZENLAVO.LORLATIA.Portal.Pritero.Shared.Constants.FlowFactorEnternalSource.BulkImport)
            {
                var opprtunites = OportunityStep.OpportunityViewModels.Where(x => x.Guid == this.MeasureBuilder.MeasureViewModel.ProductOpportunityGuid).ToList();
                // When exactly one opportunity matches the measure, selection is made exclusive to
                // it. Zero or several matches leave selection unchanged.
                if (opprtunites != null && opprtunites.Count == 1)
                {
                    OportunityStep.OpportunityViewModels.ForEach(x => x.IsSelected = false);
                    OportunityStep.OpportunityViewModels.Where(x => x.Guid == this.MeasureBuilder.MeasureViewModel.ProductOpportunityGuid).ToList().ForEach(y => y.IsSelected = true);
                    StateHasChanged();
                }
            }
        }

        public void OpportunityStep_OnToggleOpportunityVisible(bool value)
        {
            // Both toggle handlers update their flag first so ShowOpportunityStep sees the new
            // value.
            ForAllIncentives = value;
            ShowOpportunityStep();
        }

        public void OpportunityStep_OnToggleOpportunityVisibleRule(bool value)
        {
            ReassignOpportunityButtonVisble(value);
            ShowOpportunityStep();
        }

        public void ProjectSummary_OnSubmittalSave()
        {
            this.Notifications.Add(new SubmittalNotificationViewModel(MessageTypeDto.Note, new string[] { "Your changes have been recorded." }));
            JSRuntime.InvokeVoidAsync("scrollToTop");
        }

        public async Task ProjectSummary_OnSubmittalChanged()
        {
            await this.SubmittalChange();
        }

        public async Task CommentsDialog_OnYesButtonClicked()
        {
            // Closes the regulatory guidelines dialog before raising the yes callback, then
            // scrolls the window to the top.
            await RegulatoryGuidence.ShowRegulatoryGuidelinesDialog.InvokeAsync(false);
            await OnYesButtonClicked.InvokeAsync();
            await JSRuntime.InvokeVoidAsync("scrollToWindowTop");
        }

        public void ProjectFirmSelection_OnFirmSelected()
        {
            // Selecting or clearing a firm both refresh the security deposit button, since it
            // depends on the firm.
            SecurityDepositStep.RefreshSecurityDepositButton();
            this.StateHasChanged();
        }

        public void ProjectFirmSelection_OnFirmCleared()
        {
            SecurityDepositStep.RefreshSecurityDepositButton();
            this.StateHasChanged();
        }

        public void CheckForSubmittalChange()
        {
            // Saves through Self; the returned task is not awaited, so the caller continues at
            // once.
            Self.SubmittalChange();
        }
    }
}
