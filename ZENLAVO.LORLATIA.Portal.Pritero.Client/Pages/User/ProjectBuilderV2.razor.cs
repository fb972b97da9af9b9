/*
 * Drives the Next button of a project submittal wizard. It finds the focused step, runs that
 * step's own client-side check, then branches on the step's view-model type. A branch calls the
 * server only when the step's hash differs from the hash saved after its last successful
 * validation. A successful reply is pushed into the other step view models (application picker,
 * measure builder, customer eligibility, form and document checklist steps), while a failed one
 * puts a message on the step and returns early. If no submittal exists yet, the eligibility or
 * application branch creates one and appends its id to the address. After the branch, form edit
 * rights are set by role and focus moves to the next visible step in ExecutionOrder.
 */
using Blazored.LocalStorage;
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using FlowDocumentTypeDto = ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.FlowDocumentTypeDto;
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using Microsoft.JSInterop;
using System.ComponentModel;
using System.Threading;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2
    {
        /// <summary>
        /// Handles one Next click. Each server-calling branch compares a step hash with a stored
        /// one: CustomerEligibilityHash, SelectApplicationFormHash and SelectApplicationStepHash,
        /// MeasureBuilderHash, DocumentChecklistHash, or the form step's own CurrentFormHash. A
        /// second click on an unchanged step therefore skips the round trip and only moves focus.
        /// The review step always calls the server.
        /// </summary>
        private async Task WizardNextButtonClick()
        {
            // Replaced by the server's reply in whichever branch calls ValidateAndProcessStep or
            // ExecuteProcess. A branch that skips the call leaves this empty default untouched.
            var result = new StepValidationResponse();
            // Needs at least one step with FocusedStep set, because First throws
            // InvalidOperationException otherwise. If several steps are focused, the earliest in
            // list order is used.
            var currentStep = ProcessStepVMs.First(x => x.FocusedStep);
            // Recorded before any validation, so the page knows the active step even when a branch
            // returns early with an error.
            CurrentProcessStepId = currentStep.Id;

            // Checks the step's own inputs on the client. When this check fails, nothing is sent
            // and IsValidating is not set.
            if (!currentStep.ValidateNextButtonOnClick())
            {
                return;
            }

            // Marks the step busy. The error branches below clear this flag again, and so do the
            // closing lines of the method.
            currentStep.IsValidating = true;

            if (currentStep is CustomerEligibilityStepViewModel eligibilityStep)
            {
                if (!string.IsNullOrEmpty(SubmittalDto.ApplicationId))
                {
                    // An existing ApplicationId must match one of the Channel's applications, or
                    // First throws. If the matched application has account validation turned off,
                    // the method stops here and focus does not move.
                    var app = Channel.Applications.First(x => x.ApplicationId.Equals(SubmittalDto.ApplicationId));

                    if (!app.AccountValidationEnabled)
                    {
                        return;
                    }
                }

                // only create new submittal if not editing existing one
                if (string.IsNullOrEmpty(SubmittalId) && string.IsNullOrEmpty(SubmittalDto.Id))
                {
                    // The auth state and the firm id are handed to the step to build the create
                    // request. Firm may be null, and then a null firm id is passed.
                    var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();

                    CreateSubmittalRequest request = eligibilityStep.GetCreateSubmittalRequest(Firm?.ChannelFirmId, authenticationState, SubmittalDto.Name);
                    // Copies the page's test-mode flag onto the request before it is sent.
                    request.TestMode = UseTestMode;

                    // The returned submittal replaces the local SubmittalDto. Its Id is copied to
                    // SubmittalId, so the emptiness check above is false on later clicks and no
                    // second submittal is created.
                    SubmittalDto = await APIClient.WorkflowCreateNew(request);
                    SubmittalId = SubmittalDto.Id;

                    // Appends the new id to the current address and adds a slash only when one is
                    // missing. For id abc, both "/builder/" and "/builder" become "/builder/abc".
                    if (NavigationManager.Uri.EndsWith("/"))
                    {
                        NavigationManager.NavigateTo(NavigationManager.Uri + SubmittalDto.Id);
                    }
                    else
                    {
                        NavigationManager.NavigateTo(NavigationManager.Uri + "/" + SubmittalDto.Id);
                    }

                    // Re-renders so the created submittal shows before the validation call below
                    // awaits.
                    StateHasChanged();
                }

                // When inputs are prefilled - this is necessary, so as a user doesn't get sent to the next step immediately without the ability to update their prefilled inputs
                // ex. if the account number and account type were prefilled, user would get sent to measure step, if they had changes to their measure(s) they would have to click
                // next twice to get into the form portion.
                if (eligibilityStep.OverrideValidation)
                {
                    // Taking the current hash as already validated makes the comparison below
                    // equal. Prefilled inputs then skip the server call unless ReprocessMeasures
                    // is set.
                    CustomerEligibilityHash = eligibilityStep.Hash;
                }

                // If user changed eligibility again, process step or re-process selected measure, else they would be stuck here.
                if (CustomerEligibilityHash != eligibilityStep.Hash || eligibilityStep.ReprocessMeasures)
                {
                    // Starts as an empty list. It is sent as is when there is no measure builder
                    // step or its SelectedMeasures is null.
                    List<UpdateMeasureRequest> updatedMeasureRequest = new();

                    var measureBuilderVM = ProcessStepVMs.FirstOrDefault(x => x is MeasureBuilderStepViewModel) as MeasureBuilderStepViewModel;

                    if (measureBuilderVM != null && measureBuilderVM.SelectedMeasures != null)
                    {
                        // IF USER DID NOT ENTER ANY INFO ON MEASURE BUILDER PAGE, or for some reason the card is still there with no data, don't effect the flow
                        if (measureBuilderVM.SelectedMeasures.Count == 0 || (measureBuilderVM.SelectedMeasures.Count == 1 && string.IsNullOrEmpty(measureBuilderVM.SelectedMeasures.First().Guid)))
                        {
                            // Null is sent when the builder holds no measures, or holds a single
                            // placeholder card with no Guid, so nothing is reprocessed.
                            updatedMeasureRequest = null;
                        }
                        else
                        {
                            // Otherwise the builder's current measures are packed as update
                            // requests against this submittal.
                            updatedMeasureRequest = measureBuilderVM.BuildUpdateMeasureRequest(SubmittalDto.Id);
                        }
                    }

                    // Sends the eligibility data for server validation. SelectedApplication must
                    // be non-null here. UseSubmittalAccountInfo is true only when the entered
                    // account number contains an asterisk.
                    result = await APIClient.ValidateAndProcessStep(new StepValidationRequest
                    {
                        SubmittalId = SubmittalDto.Id,
                        ChannelId = Channel.Id,
                        ProcessId = CurrentWorkflowProcess.Id,
                        StepId = eligibilityStep.Id,
                        AccountNumber = eligibilityStep.AccountNumber,
                        UtilityAccountTypeId = eligibilityStep.UtilityAccountTypeId,
                        UtilityAccountTypeDescription = eligibilityStep.UtilityAccountDescription,
                        ApplicationId = eligibilityStep.SelectedApplication.ApplicationId,
                        ReprocessedMeasures = updatedMeasureRequest,
                        UseSubmittalAccountInfo = eligibilityStep.AccountNumber.Contains('*')
                    });

                    // This success test is repeated in every branch: a null reply counts as
                    // failure, and so does any entry in Errors. A null or empty Errors list counts
                    // as success.
                    if (result != null && (result.Errors == null || result.Errors.Count == 0))
                    {
                        // The hash is stored only on success, so a failed attempt runs again on
                        // the next click.
                        CustomerEligibilityHash = eligibilityStep.Hash;

                        // When eligibility is the first step, the application picker comes later
                        // and is rebuilt from scratch. It takes the eligibility step's zip code
                        // and its utility types, or an empty list when there are none.
                        if (eligibilityStep.IsFirst)
                        {
                            var appStepVM = ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;

                            if (appStepVM != null)
                            {
                                appStepVM.RebuildForm();
                                appStepVM.ZipCode = eligibilityStep.ZipCode;
                                appStepVM.IsSearchProgramsValid = false;
                                // Reset so the loops below rebuild the qualifier list without
                                // entries left from an earlier pass.
                                appStepVM.ApplicationQualifiersOrderedByVisibility = new System.Collections.ObjectModel.ObservableCollection<QualifierDto>();
                                appStepVM.UtilityTypes = eligibilityStep.UtilityTypes != null && eligibilityStep.UtilityTypes.Count > 0 ? eligibilityStep.UtilityTypes : new List<UtilityTypeDto>();

                                var applications = new List<ApplicationVersionDto>();

                                // Filters the channel's applications by role. Guests and channel
                                // admins receive every application. A firm member who is neither
                                // receives only those that Channel.IsAvailableFirmModel allows. A
                                // user with none of these roles receives none.
                                Channel.Applications.ForEach(app =>
                                {
                                    if (IsGuest)
                                    {
                                        applications.Add(app);
                                    }
                                    else if (IsFirmMember && Channel.IsAvailableFirmModel(app))
                                    {
                                        applications.Add(app);
                                    }
                                    else if (IsChannelAdmin)
                                    {
                                        applications.Add(app);
                                    }
                                });

                                // The step gets its own copy of the filtered list.
                                appStepVM.Applications = new List<ApplicationVersionDto>(applications);
                                // Merges the visible qualifiers of each permitted application into
                                // one list, in first-seen order, skipping any that Contains
                                // already finds. For example, app A with [Zip, Size] and app B
                                // with [Size, Type] give [Zip, Size, Type].
                                applications.ForEach(app =>
                                {
                                    // TryGetValue leaves configs null when the application has no
                                    // entry, and the check below then skips that application.
                                    IncentiveQualifierConfigurations.TryGetValue(app, out QualifierConfigurationsDto configs);

                                    if (configs == null || configs.VisibleQualifiers == null || configs.VisibleQualifiers.Count == 0)
                                    {
                                        return;
                                    }

                                    configs.VisibleQualifiers.ForEach(qual =>
                                    {
                                        if (!appStepVM.ApplicationQualifiersOrderedByVisibility.Contains(qual))
                                        {
                                            appStepVM.ApplicationQualifiersOrderedByVisibility.Add(qual);
                                        }
                                    });
                                });

                                // if they already have things selected from the utility account, then we want to auto search - user can always change!
                                if (!string.IsNullOrEmpty(appStepVM.ZipCode))
                                {
                                    // Programs are searched automatically only when a zip code
                                    // arrived and the form is either empty or already passes
                                    // required-document validation.
                                    if (appStepVM.FormComponents == null || appStepVM.FormComponents.Count == 0 || appStepVM.ValidateAllRequiredDocuments(appStepVM.FormComponents, true))
                                    {
                                        appStepVM.AutoLoadPrograms = true;
                                    }
                                }
                            }
                        }

                        #region SetMeasureBuilderValues
                        var measureBuilderStepVM = ProcessStepVMs.FirstOrDefault(x => x is MeasureBuilderStepViewModel) as MeasureBuilderStepViewModel;

                        // Runs only when the page already holds qualified opportunities from an
                        // earlier application-step validation. Otherwise the builder keeps its own
                        // list.
                        if (measureBuilderStepVM != null && QualifiedOpportunities != null && QualifiedOpportunities.Count > 0)
                        {
                            measureBuilderStepVM.QualifiedOpportunities = QualifiedOpportunities;

                            if (eligibilityStep.ReprocessMeasures)
                            {
                                if (measureBuilderStepVM.SelectedMeasures != null && result.Measure != null)
                                {
                                    // When measures must be reprocessed and the server returned
                                    // measures, each selected measure's evaluation result,
                                    // incentive qualifier and status are cleared.
                                    measureBuilderStepVM.SelectedMeasures.ForEach(async measure =>
                                    {
                                        measure.SelectedIncentiveTemplateEvaluationResult = null;
                                        measure.IncentiveQualifier = null;
                                        measure.Status = null;
                                    });
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // On failure, the step shows a generic message and is marked invalid and
                        // idle, and focus stays on it.
                        eligibilityStep.ValidationErrorMessage = "An error occurred during validation.";
                        eligibilityStep.IsValid = false;
                        eligibilityStep.IsValidating = false;
                        StateHasChanged();
                        return;
                    }
                }
                else
                {
                    // With an unchanged hash and nothing to reprocess, the override flag is
                    // dropped, so a later click compares hashes normally.
                    eligibilityStep.OverrideValidation = false;
                }
            }
            else if (currentStep is SelectApplicationStepViewModel applicationStep)
            {
                // only create new submittal if not editing existing one
                if (string.IsNullOrEmpty(SubmittalId) && string.IsNullOrEmpty(SubmittalDto.Id))
                {
                    // Creates the submittal and updates the address the same way as the
                    // eligibility branch does.
                    var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();

                    CreateSubmittalRequest request = applicationStep.GetCreateSubmittalRequest(Firm?.ChannelFirmId, authenticationState, SubmittalDto.Name);
                    request.TestMode = UseTestMode;

                    SubmittalDto = await APIClient.WorkflowCreateNew(request);
                    SubmittalId = SubmittalDto.Id;

                    if (NavigationManager.Uri.EndsWith("/"))
                    {
                        NavigationManager.NavigateTo(NavigationManager.Uri + SubmittalDto.Id);
                    }
                    else
                    {
                        NavigationManager.NavigateTo(NavigationManager.Uri + "/" + SubmittalDto.Id);
                    }

                    StateHasChanged();
                }

                // If the form hash differs from the last validated one, the step stops with a
                // message and makes no server call.
                if (SelectApplicationFormHash != applicationStep.ApplicationFormHash)
                {
                    applicationStep.ValidationErrorMessage = "A change on the application form was detected and not validated.";
                    currentStep.IsValidating = false;
                    return;
                }

                // The server is called only when the step's overall hash changed since its last
                // success.
                if (SelectApplicationStepHash != applicationStep.ApplicationStepHash)
                {
                    // Wraps the application form's answers as one form-to-qualifier mapping
                    // produced by CreateFormQualifiers.
                    List<FormQualifierMappings> processQualifiers = new List<FormQualifierMappings>
                    {
                        new FormQualifierMappings
                        {
                            FormId = applicationStep.FormId,
                            Qualifiers = CreateFormQualifiers(applicationStep.FormComponents)
                       }
                    };

                    // SelectedQualifiedApplication must be non-null. An empty qualifier list is
                    // sent in place of a null or empty one.
                    result = await APIClient.ValidateAndProcessStep(new StepValidationRequest
                    {
                        SubmittalId = SubmittalDto.Id,
                        ChannelId = Channel.Id,
                        ProcessId = CurrentWorkflowProcess.Id,
                        StepId = applicationStep.Id,
                        ApplicationId = applicationStep.SelectedQualifiedApplication.ApplicationId,
                        ZipCode = applicationStep.ZipCode,
                        ApplicationFormId = applicationStep.FormId,
                        ApplicationQualifiers = applicationStep.ApplicationQualifiers != null && applicationStep.ApplicationQualifiers.Count > 0 ? applicationStep.ApplicationQualifiers : new List<QualifierDto>(),
                        ProcessQualifiers = processQualifiers
                    });

                    if (result != null && (result.Errors == null || result.Errors.Count == 0))
                    {
                        // Both hashes advance together, so neither check above fires on the next
                        // click unless the step changes again.
                        SelectApplicationStepHash = applicationStep.ApplicationStepHash;
                        SelectApplicationFormHash = applicationStep.ApplicationFormHash;

                        // Copies the chosen application and its qualifiers onto the local
                        // submittal. The eligibility branch reads this ApplicationId on later
                        // clicks.
                        SubmittalDto.ApplicationId = applicationStep.SelectedQualifiedApplication.ApplicationId;
                        SubmittalDto.ApplicationQualifiers = applicationStep.ApplicationQualifiers;

                        var measureBuilderStepVM = ProcessStepVMs.FirstOrDefault(x => x is MeasureBuilderStepViewModel) as MeasureBuilderStepViewModel;

                        // If pages before and after element don't go with the current program
                        if (measureBuilderStepVM != null)
                        {
                            // Update the step before with the loaded step(only one in the list currently, but could be more at some point
                            // Qualifier configurations, applications visibility
                            List<OpportunityViewModel> opportunities = new();
                            // Each returned opportunity receives the reply-wide maximum-quantity
                            // qualifier and the qualifier configurations before it is wrapped.
                            // result.QualifiedOpportunities must be non-null here.
                            result.QualifiedOpportunities.ForEach(opp =>
                            {
                                opp.MaximumQuantityIncentiveQualifier = result.MaximumQuantityIncentiveQualifier;
                                opp.IncentiveQualifierConfigurations = result.IncentiveQualifierConfigurations;

                                opportunities.Add(new OpportunityViewModel(opp));
                            });

                            // Saving the opportunities back, since they are something unqiue
                            QualifiedOpportunities = opportunities;

                            // The page field and the builder share the same list instance.
                            measureBuilderStepVM.QualifiedOpportunities = opportunities;

                            #region Setup Measure Builder Step
                            // Remove any selected measures that aren't in the list of submitted Incentive Qualifiers
                            if (measureBuilderStepVM.SelectedMeasures.Count == 0)
                            {
                                // When there are no measures, one blank card is added so the
                                // builder has an entry to show.
                                measureBuilderStepVM.SelectedMeasures = new List<MeasureViewModel>
                                {
                                    new MeasureViewModel(new MeasureDto(), null)
                                };
                            }
                            else if (measureBuilderStepVM.SelectedMeasures.Count > 0 && !string.IsNullOrEmpty(measureBuilderStepVM.SelectedMeasures.First().Guid))
                            {
                                // Runs only when the first measure has a Guid. Measures whose
                                // opportunity is no longer offered are deleted on the server and
                                // removed locally. Looping over a ToList copy lets the code remove
                                // items from SelectedMeasures while iterating.
                                List<string> opportunityGuids = measureBuilderStepVM.QualifiedOpportunities.Select(x => x.Guid).ToList();

                                foreach (var measure in measureBuilderStepVM.SelectedMeasures.ToList())
                                {
                                    if (!opportunityGuids.Contains(measure.ProductOpportunityGuid))
                                    {
                                        await APIClient.WorkflowDeleteMeasure(new DeleteMeasureRequest { MeasureGuid = measure.Guid, SubmittalId = SubmittalDto.Id });
                                        measureBuilderStepVM.SelectedMeasures.Remove(measure);
                                    }
                                    else
                                    {
                                        // Always show at least one qualifier 
                                        measure.IsQualifiersVisible = true;

                                        // if the version is greater than the published version(which would have reconfigured the incentives), we need to refresh the incentive qualifier.
                                        if (SubmittalDto.EvaluationResult != null && measure.IncentiveQualifier != null)
                                        {
                                            // Flagged for refresh when no incentive in the
                                            // submittal's evaluation result matches both the
                                            // qualifier's template id and its evaluation result
                                            // id.
                                            measure.IncentiveQualifierNeedsRefresh = !SubmittalDto.EvaluationResult.Incentives.Any(x => x.IncentiveId.Equals(measure.IncentiveQualifier.IncentiveTemplateId)
                                                                                                                                        && x.Id.Equals(measure.IncentiveQualifier.IncentiveTemplateEvaluationResultId));
                                        }

                                        // Null when no qualified opportunity has this measure's
                                        // ProductOpportunityGuid.
                                        var opportunity = measureBuilderStepVM.QualifiedOpportunities.FirstOrDefault(x => x.Guid.Equals(measure.ProductOpportunityGuid));

                                        List<QualifierViewModel> qualifiers = new List<QualifierViewModel>();

                                        // Keeps only the measure's stored qualifiers whose Name
                                        // matches an input of the opportunity, and pairs each one
                                        // with the first such input. If the opportunity is null,
                                        // the comparison with true fails and no qualifiers are
                                        // kept.
                                        measure._model.Qualifiers.Where(q => opportunity?.ProjectOpportunityInputs.Any(i => i.Name == q.Name) == true).ToList().ForEach(q => qualifiers.Add(new QualifierViewModel(q, opportunity.ProjectOpportunityInputs.First(i => i.Name == q.Name))));

                                        measure.Qualifiers = qualifiers;
                                        // Completion is recomputed against the new application,
                                        // submittal and channel. Each await finishes before the
                                        // next measure is checked.
                                        measure.IsComplete = await measure.IsMeasureCompleted(measureBuilderStepVM, applicationStep, SubmittalDto, Channel, SelectedInputOptionSubsets, APIClient, true);
                                    }
                                }

                                // Failsafe for missing measures...
                                if (measureBuilderStepVM.SelectedMeasures.Count == 0)
                                {
                                    // If every measure was removed, a blank card is put back.
                                    measureBuilderStepVM.SelectedMeasures = new List<MeasureViewModel>
                                    {
                                        new MeasureViewModel(new MeasureDto(), null)
                                    };
                                }
                                else if (measureBuilderStepVM.SelectedMeasures.Any(y => !y.IsComplete))
                                {
                                    // If any remaining measure is incomplete, every step that
                                    // IsGreaterThanCustomerEligibilityStep accepts is disabled.
                                    ProcessStepVMs.Where(x => IsGreaterThanCustomerEligibilityStep(x)).ToList().ForEach(x => x.IsStepDisabled = true);
                                }
                            }
                            #endregion
                        }

                        #region Setup Customer Eligibility Step
                        // Set up the Customer Eligibility Step
                        var eligibilityStepVM = ProcessStepVMs.FirstOrDefault(x => x is CustomerEligibilityStepViewModel) as CustomerEligibilityStepViewModel;

                        // Reconfigured only when eligibility is not the first step.
                        if (eligibilityStepVM != null && !eligibilityStepVM.IsFirst)
                        {
                            // No Account Configuration Means Step Hide
                            if (!applicationStep.SelectedQualifiedApplication.AccountValidationEnabled)
                            {
                                // If the chosen application has account validation off, the
                                // eligibility step is hidden.
                                eligibilityStepVM.IsVisible = false;
                            }
                            else
                            {
                                eligibilityStepVM.IsVisible = true;
                                eligibilityStepVM.UtilityAccountTypes = applicationStep.SelectedQualifiedApplication.UtilityAccountTypes;
                                eligibilityStepVM.SelectedApplication = applicationStep.SelectedQualifiedApplication;
                                // When exactly one account type exists, its id and description are
                                // preselected.
                                if (eligibilityStepVM.UtilityAccountTypes != null && eligibilityStepVM.UtilityAccountTypes.Count == 1)
                                {
                                    eligibilityStepVM.UtilityAccountTypeId = eligibilityStepVM.UtilityAccountTypes.First().UtilityAccountType;
                                    eligibilityStepVM.UtilityAccountDescription = eligibilityStepVM.UtilityAccountTypes.First().Description;
                                }
                            }
                        }
                        #endregion

                        #region Setup Form Step
                        // Set up the form step
                        var formSteps = ProcessStepVMs.Where(x => IsGreaterThanApplicationStep(x)).OrderBy(x => x.ExecutionOrder).OfType<FormStepViewModel>().ToList();

                        // Each form step after the application step, in ExecutionOrder, has its
                        // linked core forms replaced by the selected application's list. Links
                        // from an earlier application do not remain.
                        formSteps.ForEach(formStep =>
                        {
                            // Clear core application information
                            formStep.LinkedCoreApplicationForms = new List<LinkedCoreApplicationFormDto>();

                            applicationStep.SelectedQualifiedApplication.LinkedCoreApplicationForms.ForEach(linkedApp => formStep.AddLinkedCoreApplicationForms(linkedApp));
                        });
                        #endregion

                        // Until we can determine user requirements for guests, disabling so that they just have to fill it out each time or view only
                        applicationStep.AutoCompleteSelectedApplication = false;
                        // Required inputs become read-only once the application step has
                        // validated.
                        applicationStep.RequiredInputsReadOnly = true;
                    }
                    else
                    {
                        applicationStep.ValidationErrorMessage = "An error occurred during validation.";
                        applicationStep.IsValidating = false;
                        applicationStep.IsValid = false;
                        StateHasChanged();
                        return;
                    }
                }
            }
            else if (currentStep is MeasureBuilderStepViewModel measureBuilderStep)
            {
                // The server is called only when the measure set changed since its last success.
                if (MeasureBuilderHash != measureBuilderStep.Hash)
                {
                    // Sends the Guid of each selected measure. A placeholder card without a Guid
                    // sends null.
                    result = await APIClient.ValidateAndProcessStep(new StepValidationRequest
                    {
                        SubmittalId = SubmittalDto.Id,
                        ChannelId = Channel.Id,
                        ProcessId = CurrentWorkflowProcess.Id,
                        StepId = measureBuilderStep.Id,
                        Measures = new List<string>(measureBuilderStep.SelectedMeasures.Select(x => x.Guid))
                    });

                    if (result != null && (result.Errors == null || result.Errors.Count == 0))
                    {
                        measureBuilderStep.IsValid = true;
                        // SelectedMeasures is emptied and then rebuilt from the reply's Measure
                        // list. Each server measure is tagged with the reply's EvaluationId and
                        // EventProgramManager.
                        measureBuilderStep.SelectedMeasures = new List<MeasureViewModel>();

                        var measures = new List<MeasureViewModel>(); 
                        // This hash is replaced after UpdateHash below, once the measures have
                        // been rebuilt.
                        MeasureBuilderHash = measureBuilderStep.Hash;

                        // Setting up workflow vm info for easier workflow calculations
                        result.Measure.ForEach(measure =>
                        {
                            MeasureViewModel measureVM = new MeasureViewModel(measure, null)
                            {
                                EvaluationId = result.EvaluationId,
                                EventProgramManager = result.EventProgramManager,
                            };

                            measures.Add(measureVM);
                        });

                        // Measures without a ProductOpportunityGuid are dropped. The rest go
                        // through AssignUpdateMeasure one at a time.
                        measures.Where(x => !string.IsNullOrEmpty(x.ProductOpportunityGuid)).ToList().ForEach(measureBuilderStep.AssignUpdateMeasure);

                        #region Setup Form Step
                        // After processing the opportunity prefill - lets make sure the measure builderstep has nessesary files / or removes them
                        var appStepVM = ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
                        // Requirements are recalculated only when an application step exists,
                        // because the handlers below need it.
                        if (appStepVM != null)
                        {
                            foreach (var measure in measureBuilderStep.SelectedMeasures)
                            {
                                // Forces recalculation on incentive requirements
                                measureBuilderStep.OpportunityQualifierOnBlurHandler(measure, appStepVM, SubmittalDto, Channel, SelectedInputOptionSubsets);
                                // For each measure, the blur handler, the opportunity-change logic
                                // and StageValidSteps run in that order. The awaited call finishes
                                // before staging starts.
                                await measureBuilderStep.OpportunitySelectionChanged(measure.ProductOpportunityGuid, measure, Channel, APIClient, appStepVM, SubmittalDto, SelectedInputOptionSubsets, true);
                                measureBuilderStep.StageValidSteps(measure);

                                // Additional info is disabled when PostEquipment is empty or
                                // missing, or when quantity is not above zero. For example,
                                // quantity 0 disables it even when PostEquipment is set.
                                measure.DisableAdditionalInfo = string.IsNullOrEmpty(measure.IncentiveQualifier?.PostEquipment) || !(measure.Quantity > 0);
                                // The card title is the matching opportunity's name, or null if
                                // none matches.
                                measure.CardTitle = measureBuilderStep.QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid)?.Name;

                                // This is to account for measures with no inputs, and no additional info
                                if (!measure.IsAllNecessaryInputsSupplied && measure.HideAdditionalInfo)
                                {
                                    measure.IsComplete = true;
                                }
                                else if (measure.IsAllNecessaryInputsSupplied)
                                {
                                    measure.IsComplete = true;
                                }
                            }
                        }
                        #endregion

                        #region Setup Customer Eligibility Step
                        // Help choose the correct path when revisiting (check order just incase back button was used)
                        var customerEligibilityStep = ProcessStepVMs.FirstOrDefault(x => x is CustomerEligibilityStepViewModel) as CustomerEligibilityStepViewModel;

                        // If eligibility runs after the measure builder, its next validation is
                        // told to reprocess measures.
                        if (customerEligibilityStep != null && customerEligibilityStep.ExecutionOrder > measureBuilderStep.ExecutionOrder)
                        {
                            customerEligibilityStep.ReprocessMeasures = true;
                        }
                        #endregion

                        // The hash is recomputed after the measures were rebuilt, so the next
                        // comparison sees the processed state.
                        measureBuilderStep.UpdateHash();
                        MeasureBuilderHash = measureBuilderStep.Hash;

                        // ----------------------- PROCESS STEP
                        var steps = ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => x.ExecutionOrder > currentStep.ExecutionOrder)
                        .ToList();

                        // Loads data only into the first visible document checklist step that
                        // comes after this one.
                        foreach (var step in steps)
                        {
                            if (step.IsVisible && step is DocumentChecklistStepViewModel checklistStep)
                            {
                                LoadDocumentCheckListStepData(checklistStep);
                                break;
                            }
                        }
                    }
                    else
                    {
                        measureBuilderStep.ValidationErrorMessage = "An error occurred during validation.";
                        measureBuilderStep.IsValidating = false;
                        measureBuilderStep.IsValid = false;
                        StateHasChanged();
                        return;
                    }
                }
            }
            else if (currentStep is FormStepViewModel formStep)
            {
                // Stays empty unless one of the linked core application forms matches this form's
                // components.
                var coreFormId = string.Empty;

                if (formStep.LinkToCoreApplicationForms)
                {
                    // Get Sorted form components by id
                    var formComponentIds = formStep.FormComponents.OrderBy(x => x.Id).Select(x => x.Id).ToList();

                    // If exact match in configuration, it returns the core form id
                    var coreApp = formStep.LinkedCoreApplicationForms.FirstOrDefault(lac => lac.HasComponent(formComponentIds.ToArray()));

                    if (coreApp != null)
                    {
                        coreFormId = coreApp.CoreFormId;
                    }
                }

                // The server is called only when the form changed since its last success.
                if (formStep.CurrentFormHash != formStep.FormHash)
                {
                    List<FormQualifierMappings> processQualifiers = new List<FormQualifierMappings>
                    {
                        new FormQualifierMappings
                        {
                            FormId = formStep.FormId,
                            CoreFormId = coreFormId,
                            Qualifiers = CreateFormQualifiers(formStep.FormComponents)
                        }
                    };

                    result = await APIClient.ValidateAndProcessStep(new StepValidationRequest
                    {
                        SubmittalId = SubmittalDto.Id,
                        ChannelId = Channel.Id,
                        ProcessId = CurrentWorkflowProcess.Id,
                        StepId = formStep.Id,
                        ProcessQualifiers = processQualifiers
                    });

                    if (result != null && (result.Errors == null || result.Errors.Count == 0))
                    {
                        // On success, the stored hash catches up, the upload components are taken
                        // from the form, and the step is marked valid.
                        formStep.CurrentFormHash = formStep.FormHash;
                        formStep.DocumentComponents = formStep.GetUploadDocuments(formStep.FormComponents);
                        formStep.IsValid = true;

                        // ----------------------- PROCESS STEP
                        var steps = ProcessStepVMs.OrderBy(x => x.ExecutionOrder)
                        .ToList();

                        // Unlike the measure builder branch, this searches every step regardless
                        // of position or visibility and loads the first checklist step found.
                        foreach (var step in steps)
                        {
                            if (step is DocumentChecklistStepViewModel checklistStep)
                            {
                                LoadDocumentCheckListStepData(checklistStep);
                                break;
                            }
                        }
                    }
                    else
                    {
                        formStep.ValidationErrorMessage = "An error occurred during validation";
                        formStep.IsValidating = false;
                        formStep.IsValid = false;
                        StateHasChanged();
                        return;
                    }
                }
            }
            else if (currentStep is DocumentChecklistStepViewModel documentStep)
            {
                // May be null. The request then sends an empty measure list.
                var measureBuilderVM = ProcessStepVMs.FirstOrDefault(x => x is MeasureBuilderStepViewModel) as MeasureBuilderStepViewModel;

                if (DocumentChecklistHash != documentStep.Hash)
                {
                    // set up the measures for the request
                    result = await APIClient.ValidateAndProcessStep(new StepValidationRequest
                    {
                        SubmittalId = SubmittalDto.Id,
                        ChannelId = Channel.Id,
                        ProcessId = CurrentWorkflowProcess.Id,
                        StepId = documentStep.Id,
                        Measures = new List<string>(measureBuilderVM?.SelectedMeasures?.Select(x => x.Guid) ?? Enumerable.Empty<string>()),
                    });

                    if (result != null && (result.Errors == null || result.Errors.Count == 0))
                    {
                        // The hash is stored only on success, so a failed attempt runs again.
                        DocumentChecklistHash = documentStep.Hash;
                    }
                    else
                    {
                        documentStep.ValidationErrorMessage = "An error occurred during validation.";
                        documentStep.IsValidating = false;
                        documentStep.IsValid = false;
                        StateHasChanged();
                        return;
                    }

                    // Recalculates every step's visibility after a successful checklist
                    // validation. A form step not skipped in processing takes its visibility and
                    // components from the saved copy. The visibility applies only when the first
                    // selected measure has an evaluation result, and otherwise the step is hidden.
                    ProcessStepVMs.ToList().ForEach(x =>
                    {
                        if (x is FormStepViewModel && !x.SkipInProcessing)
                        {
                            // The saved copy is matched by ExecutionOrder. First throws when
                            // SubmittalComponentVMs has no entry with that order.
                            FormStepViewModel savedFormStep = (FormStepViewModel)SubmittalComponentVMs.First(y => y.ExecutionOrder == x.ExecutionOrder);

                            if (savedFormStep != null)
                            {
                                x.IsVisible = measureBuilderVM?.SelectedMeasures != null && measureBuilderVM.SelectedMeasures.First().SelectedIncentiveTemplateEvaluationResult != null ? savedFormStep.IsVisible : false;
                                (x as FormStepViewModel).FormComponents = savedFormStep.FormComponents;

                                return;
                            }
                        }

                        // Because of operator precedence, the condition is (welcome step OR first
                        // measure has an evaluation result). When it holds, review and checklist
                        // steps are hidden and all other steps shown. When it does not hold,
                        // visibility is unchanged.
                        x.IsVisible = x is WelcomeStepViewModel || (measureBuilderVM?.SelectedMeasures != null && measureBuilderVM.SelectedMeasures.First().SelectedIncentiveTemplateEvaluationResult != null) ? !(x is ReviewAndSubmitStepViewModel || x is DocumentChecklistStepViewModel) : x.IsVisible;
                    });
                }
            }
            else if (currentStep is ReviewAndSubmitStepViewModel reviewAndSubmitStep)
            {
                // Final submission carries the terms agreement and the signature.
                var request = new StepValidationRequest
                {
                    SubmittalId = SubmittalDto.Id,
                    ChannelId = Channel.Id,
                    ProcessId = CurrentWorkflowProcess.Id,
                    StepId = reviewAndSubmitStep.Id,
                    AgreedToTermsAndConditions = reviewAndSubmitStep.TermsAndConditionsAgreement,
                    ApplicantSignature = reviewAndSubmitStep.Signature
                };

                MeasureBuilderStepViewModel measureBuilderVM = null;
                var qualifierMappings = new List<FormQualifierMappings>();

                // Both values are passed by ref, so QualifierMappings can fill the mapping list
                // from every step.
                ProcessStepVMs.ToList().ForEach(x => QualifierMappings(x, ref measureBuilderVM, ref qualifierMappings));

                request.ProcessQualifiers = qualifierMappings;

                try
                {
                    // ExecuteProcess submits the whole process rather than validating a single
                    // step.
                    result = await APIClient.ExecuteProcess(request);

                    if (result != null)
                    {
                        if (result.Errors == null || result.Errors.Count == 0)
                        {
                            // AuthenticationStateProvider must be a CustomAuthStateProvider, or
                            // this cast throws.
                            var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();

                            // Guests and firm members get a routing message. Other users keep the
                            // step's existing message.
                            if (ChannelAuthorization.IsGuest(authState.User))
                            {
                                reviewAndSubmitStep.CompletedMessage = "Thank you for your submission. You will now be routed to the status page.";
                            }
                            else if (Firm != null && ChannelAuthorization.IsFirmMember(authState.User, Channel.Id, Firm.ChannelFirmId))
                            {
                                reviewAndSubmitStep.CompletedMessage = "Thank you for your submission. You will now be routed to the dashboard.";
                            }

                            reviewAndSubmitStep.IsSubmitted = true;

                            // Another workflow process is loaded if one exists. Otherwise the user
                            // is redirected after a delay.
                            if (WorkFlowHasAdditionalProcesses())
                            {
                                await LoadNextWorkflowProcess();
                            }
                            else
                            {
                                System.Threading.Timer timer = null;
                                // One-shot timer: it is due after 3000 ms, and the period of -1
                                // (Timeout.Infinite) means it never repeats. The variable is
                                // declared first so the callback can dispose it. InvokeAsync moves
                                // navigation onto the component's dispatcher.
                                timer = new System.Threading.Timer((obj) =>
                                {
                                    InvokeAsync(() =>
                                    {
                                        if (ChannelAuthorization.IsGuest(authState.User))
                                        {
                                            // Guests go to their submittal's status page and firm
                                            // members to the firm dashboard. Other users are not
                                            // redirected.
                                            NavigationManager.NavigateTo("/" + Channel.Id + "/guestsubmittal/" + result.SubmittalId);
                                        }
                                        else if (Firm != null && ChannelAuthorization.IsFirmMember(authState.User, Channel.Id, Firm.ChannelFirmId))
                                        {
                                            NavigationManager.NavigateTo("/" + Channel.Id + "/firmdashboard");
                                        }
                                    });

                                    timer.Dispose();
                                }, null, 3000, -1);
                            }

                            // Returns before the focus loop, so the review step stays focused
                            // after submission.
                            return;
                        }
                    }
                    
                    // Reached when the reply carries errors. Only the first error is shown.
                    reviewAndSubmitStep.ValidationErrorMessage = result.Errors.First();
                    reviewAndSubmitStep.IsValidating = false;
                    reviewAndSubmitStep.IsValid = false;
                    StateHasChanged();
                    return;
                }
                catch
                {
                    // Any exception during submission is shown as one generic message and leaves
                    // the step invalid.
                    reviewAndSubmitStep.ValidationErrorMessage = "An error has occurred while submitting project.";
                    reviewAndSubmitStep.IsValidating = false;
                    reviewAndSubmitStep.IsValid = false;
                    StateHasChanged();
                    return;
                }
            }

            // Sets edit rights from role and access scope for guests and firm members. Editable
            // enables editing, HiddenFromTrade disables it, and any other scope leaves CanEditForm
            // unchanged.
            foreach (var form in ProcessStepVMs.OfType<FormStepViewModel>())
            {
                if ((IsGuest && form.GuestAccessScope == InputAccessDto.Editable) || (IsFirmMember && form.FirmAccessScope == InputAccessDto.Editable))
                {
                    form.CanEditForm = true;
                }
                else if ((IsGuest && form.GuestAccessScope == InputAccessDto.HiddenFromTrade) || (IsFirmMember && form.FirmAccessScope == InputAccessDto.HiddenFromTrade))
                {
                    form.CanEditForm = false;
                }
            }

            // Advances to the first visible step after this one in ExecutionOrder, skipping hidden
            // steps; WizardIndex becomes its place among the visible steps. If no later step is
            // visible, focus stays on the current step.
            foreach (var step in ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => x.ExecutionOrder > currentStep.ExecutionOrder))
            {
                if (step.IsVisible)
                {
                    // An application step that already validated collapses its qualifier panel
                    // when focus returns to it.
                    if (step is SelectApplicationStepViewModel visibleStep && visibleStep.IsValid)
                    {
                        visibleStep.AreApplicationQualifiersVisible = false;
                    }

                    // Clears any message left on the target step from an earlier attempt.
                    step.ValidationErrorMessage = string.Empty;
                    step.FocusedStep = true;
                    step.IsStepDisabled = false;
                    // For example, with steps at orders 1 (visible), 2 (hidden) and 3 (visible),
                    // moving to order 3 gives WizardIndex 1.
                    WizardIndex = ProcessStepVMs.Where(x => x.IsVisible).OrderBy(x => x.ExecutionOrder).ToList().IndexOf(step);
                    currentStep.FocusedStep = false;
                    CurrentProcessStepId = step.Id;

                    break;
                }
            }

            // Reached by every branch that did not return early, including those that skipped the
            // server because the hash was unchanged.
            currentStep.IsValidating = false;
            StateHasChanged();
        }
    }
}
