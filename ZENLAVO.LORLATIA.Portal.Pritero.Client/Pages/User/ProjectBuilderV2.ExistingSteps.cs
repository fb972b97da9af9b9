/*
 * Rebuilds the wizard's step view models for a submittal that has already been started, using the
 * workflow's process steps and the saved submittal data. The first pass walks the steps up to and
 * including the submittal's current step in execution order and restores and validates each one
 * from saved values and API calls. The second pass creates the later steps with mostly default,
 * unvalidated state. Both passes append to ProcessStepVMs and read view models already added for
 * earlier steps, so build order matters. It ends by picking the focused step and the WizardIndex,
 * which is either the first step with an error or the first visible step after the current one.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2 : ComponentBase
    {
        //Workflow
        private async Task BuildExistingProcessStepVMs()
        {
            // A new collection is assigned on every call, so any step view models from an earlier
            // build are dropped and the list is rebuilt from scratch. If the submittal has no
            // current step, the list stays empty and only the final StateHasChanged call runs.
            ProcessStepVMs = new ObservableCollection<ProcessStepViewModel>();
            if (!String.IsNullOrEmpty(SubmittalDto.CurrentProcessStep))
            {
                // WizardIndex first holds the execution order of the submittal's current step.
                // That value splits the two passes below. The step id must match one of the
                // workflow's steps, because the result of FirstOrDefault is used without a null
                // check.
                WizardIndex = CurrentWorkflowProcess.ProcessSteps.FirstOrDefault(x => x.Id == SubmittalDto.CurrentProcessStep).ExecutionOrder;
                // These flags are set only in the first pass, by the select-application and
                // customer-eligibility branches. Later steps in both passes read them to decide
                // visibility, filtering and whether to call the eligibility API.
                bool applicationStepValidated = false, customerEligibilityValidated = false;

                // For example, with execution orders 1 to 6 and a current step at order 3, this
                // pass handles steps 1, 2 and 3 and the later loop handles steps 4, 5 and 6.
                // Because the steps are sorted, a step can look up only the view models of steps
                // that run before it.
                foreach (var processStep in CurrentWorkflowProcess.ProcessSteps.Where(x => x.ExecutionOrder <= WizardIndex).OrderBy(x => x.ExecutionOrder).ToList())
                {
                    if (processStep is SelectApplicationStepDto selectAppStep)
                    {
                        // The step starts as valid. Each check below can clear IsValid and set a
                        // message, and the outcome decides applicationStepValidated.
                        var selectAppVM = new SelectApplicationStepViewModel(selectAppStep)
                        {
                            SelectedQualifiedApplication = Channel.Applications.FirstOrDefault(x => x.ApplicationId == SubmittalDto.ApplicationId),
                            ChannelId = Channel.Id,
                            ChannelFirmId = Firm?.ChannelFirmId,
                            IsValid = true,
                            IsStepDisabled = false,
                            ZipCode = SubmittalDto.ZipCode,
                            OldZipCode = SubmittalDto.ZipCode,
                            UseTestMode = SubmittalDto.TestMode,
                            UtilityTypes = SubmittalDto.UtilityTypes,
                            SelectedApplicationId = SubmittalDto.ApplicationId,
                            OriginalApplicationId = SubmittalDto.ApplicationId,
                        };
                        if (selectAppVM.SelectedQualifiedApplication == null)
                        {
                            selectAppVM.ValidationErrorMessage = "An invalid program was selected.";
                            selectAppVM.IsValid = false;
                        }
                        // If both the application and the zip code checks fail, this message
                        // replaces the invalid-program message, so only the last failure is shown.
                        if (String.IsNullOrEmpty(selectAppVM.ZipCode))
                        {
                            selectAppVM.ValidationErrorMessage = "A zipcode as not entered.";
                            selectAppVM.IsValid = false;
                        }
                        selectAppVM.IsSearchProgramsValid = true;
                        // A customer view model is already in the list only if the customer step
                        // runs before this step, so the comparison then gives false. If there is
                        // no view model yet, the customer step's DTO is compared instead. If the
                        // workflow has no customer step at all, the application step counts as
                        // first.
                        var customerStepVM = ProcessStepVMs.FirstOrDefault(x => x is CustomerEligibilityStepViewModel);
                        if (customerStepVM != null)
                        {
                            selectAppVM.IsFirst = selectAppStep.ExecutionOrder < customerStepVM.ExecutionOrder;
                        }
                        else if (CurrentWorkflowProcess.ProcessSteps.FirstOrDefault(x => x is CustomerEligibilityStepDto) != null)
                        {
                            var customerEligibilityStepDto = CurrentWorkflowProcess.ProcessSteps.FirstOrDefault(x => x is CustomerEligibilityStepDto);
                            selectAppVM.IsFirst = selectAppStep.ExecutionOrder < customerEligibilityStepDto.ExecutionOrder;
                        }
                        else
                        {
                            selectAppVM.IsFirst = true;
                        }
                        // When the application step follows the customer step, the applications
                        // offered are narrowed to those listing the submittal's utility account
                        // type. This happens only if a customer view model exists and the
                        // submittal has a type. Otherwise Applications keeps whatever the view
                        // model's constructor set.
                        if (!selectAppVM.IsFirst)
                        {
                            if (customerStepVM != null)
                            {
                                if (!String.IsNullOrEmpty(SubmittalDto.UtilityAccountTypeId))
                                {
                                    var applications = new List<ApplicationVersionDto>();
                                    Channel.Applications.ForEach(x =>
                                    {
                                        if (!x.UtilityAccountTypes.Any(y => y.UtilityAccountType == SubmittalDto.UtilityAccountTypeId))
                                        {
                                            x.UtilityAccountTypes.Add(new UtilityAccountTypeConfigurationDto() { UtilityAccountType = "ForTestMode", Description = $"Used for TestMode to log issues for {x.ApplicationId}" });
                                        }
                                        if (x.UtilityAccountTypes.Any(x => x.UtilityAccountType == SubmittalDto.UtilityAccountTypeId))
                                        {
                                            applications.Add(x);
                                        }
                                    });
                                    // The filtered list is copied into a new list for the view
                                    // model. Then, for each kept application, the configuration
                                    // entry that matches the submittal's type is passed to
                                    // AddIfNotExists on the step's UtilityAccountTypes.
                                    selectAppVM.Applications = new List<ApplicationVersionDto>(applications);
                                    applications.ForEach(app => selectAppVM.UtilityAccountTypes.AddIfNotExists(app.UtilityAccountTypes.FirstOrDefault(x => x.UtilityAccountType == SubmittalDto.UtilityAccountTypeId)));
                                }
                            }
                        }
                        else
                        {
                            selectAppVM.Applications = Channel.Applications;
                            selectAppVM.Applications.ForEach(application =>
                            {
                                if (!application.UtilityAccountTypes.Any(x => x.UtilityAccountType == "ForTestMode"))
                                {
                                    application.UtilityAccountTypes.Add(new UtilityAccountTypeConfigurationDto() { UtilityAccountType = "ForTestMode", Description = $"Used for TestMode to log issues for {application.ApplicationId}" });
                                }
                                selectAppVM.UtilityAccountTypes.AddIfNotExists(application.UtilityAccountTypes);
                            });
                        }

                        // Saved answers for the step's input form are found by form id and written
                        // back into the form components. When there is no saved result, the
                        // required-field check is skipped and the form counts as complete, with
                        // the qualifiers visible.
                        var formResult = SubmittalDto.FormResults.FirstOrDefault(x => x.FormId == selectAppVM.InputForm.Id);
                        var formInputValues = new List<QualifierDto>();
                        if (formResult != null)
                        {
                            formInputValues = formResult.InputValues;
                            BuildFormFromSubmittalFormResult(selectAppVM.FormComponents, formInputValues);
                            if (!selectAppVM.ValidateAllRequiredFormInputsAreComplete())
                            {
                                selectAppVM.IsValid = false;
                                selectAppVM.ValidationErrorMessage = "All required fields must be completed.";
                                selectAppVM.AreFormRequiredFieldsComplete = false;
                                selectAppVM.AreApplicationQualifiersVisible = false;
                            }
                            else
                            {
                                selectAppVM.AreFormRequiredFieldsComplete = true;
                                selectAppVM.AreApplicationQualifiersVisible = true;
                            }
                        }
                        else
                        {
                            selectAppVM.AreFormRequiredFieldsComplete = true;
                            selectAppVM.AreApplicationQualifiersVisible = true;
                        }
                        // The application details fetched here are stored on this view model. Form
                        // steps linked to core application forms read
                        // ApplicationDetails.InputForms from it later in both passes.
                        selectAppVM.ApplicationDetails = await APIClient.WorkflowGetApplicationDetails(Channel.Id, SubmittalDto.ApplicationId);

                        // This scans every form step in the workflow, not just the steps reached
                        // so far. A form step that collects only core application inputs turns the
                        // combined display off if its application list is empty or contains the
                        // submittal's application. For example, an empty list applies to every
                        // application.
                        var displayNonLogicApplicationInputsForm = true;
                        foreach (var formStep in CurrentWorkflowProcess.ProcessSteps.OfType<FormStepDto>().ToList())
                        {
                            if (formStep.AssignCollectOnlyCoreApplicationInputs)
                            {
                                if (!formStep.CollectOnlyInputCoreApplicationList.Any() || formStep.CollectOnlyInputCoreApplicationList.Contains(SubmittalDto.ApplicationId))
                                {
                                    displayNonLogicApplicationInputsForm = false;
                                }
                            }
                        }
                        selectAppVM.DisplayCoreApplicationInputsWithPortalInputs = displayNonLogicApplicationInputsForm;
                        // The qualifier handler runs before
                        // AreVisibleApplicationQualifiersComplete is read below. Whatever it
                        // updates on the view model is therefore in place for that check. The
                        // non-logic handler runs only when a core-inputs-only form step applies.
                        selectAppVM.ApplicationQualifierOnBlurHandler(SubmittalDto, SelectedInputOptionSubsets, false);

                        if (!selectAppVM.AreVisibleApplicationQualifiersComplete)
                        {
                            selectAppVM.IsValid = false;
                        }
                        if (!displayNonLogicApplicationInputsForm)
                        {
                            selectAppVM.NonLogicApplicationQualifierOnBlurHandler(Channel, SubmittalDto, SelectedInputOptionSubsets);
                        }
                        // This condition holds when the qualifiers are complete or when the
                        // combined display is on. Only when both are false does the step fail
                        // instead of fetching opportunities.
                        if (selectAppVM.AreVisibleApplicationQualifiersComplete || (!selectAppVM.AreVisibleApplicationQualifiersComplete && displayNonLogicApplicationInputsForm))
                        {
                            // QualifiedOpportunities is a component-level field that is replaced
                            // here. Measure builder steps in both passes read it, so it stays at
                            // its earlier value when this branch does not run.
                            var opportunities = await APIClient.WorkflowGetQualifiedOpportunities(SubmittalDto.Id);
                            QualifiedOpportunities = new();
                            opportunities.ForEach(x => QualifiedOpportunities.Add(new OpportunityViewModel(x)));
                        }
                        else
                        {
                            selectAppVM.ValidationErrorMessage = "All required fields must be completed.";
                            selectAppVM.IsValid = false;
                        }
                        // The step passes only when IsValid is still true and no message was set.
                        // For example, the flag stays false after a missing zip code even if the
                        // qualifiers check out. The flag is assigned twice with the same value.
                        if (selectAppVM.IsValid && String.IsNullOrEmpty(selectAppVM.ValidationErrorMessage))
                        {
                            applicationStepValidated = true;
                            selectAppVM.IsSearchProgramsValid = true;
                            selectAppVM.RequiredInputsReadOnly = true;
                            selectAppVM.DisplayApplicationDropdown = false;
                            applicationStepValidated = true;
                        }
                        else
                        {
                            // A specific message set earlier is kept. Only a failure that left no
                            // message gets the generic text built from the step's title.
                            selectAppVM.ValidationErrorMessage = !String.IsNullOrEmpty(selectAppVM.ValidationErrorMessage) ? selectAppVM.ValidationErrorMessage : $"{selectAppVM.DisplayTitle} form was not properly validated. Please review.";
                        }
                        // The hashes are computed after the saved answers and the application id
                        // are restored, so they describe the restored state. The form and step
                        // hashes are then copied into component fields that outlive this view
                        // model.
                        selectAppVM.UpdateFormHash();
                        selectAppVM.ZipHash = selectAppVM.UpdateZipHash(selectAppVM.ZipCode);
                        selectAppVM.ZipAndApplicationHash = selectAppVM.UpdateZipAndApplicationHash(selectAppVM.ZipCode, selectAppVM.SelectedApplicationId);
                        SelectApplicationFormHash = selectAppVM.ApplicationFormHash;
                        SelectApplicationStepHash = selectAppVM.ApplicationStepHash;
                        ProcessStepVMs.Add(selectAppVM);
                    }
                    else if (processStep is CustomerEligibilityStepDto customer)
                    {
                        // If no channel application has account validation enabled, the step is
                        // added hidden, disabled and invalid, and the rest of this branch is
                        // skipped. customerEligibilityValidated therefore stays false, and the
                        // second pass then builds a later select-application step without
                        // filtering its applications.
                        if (Channel.Applications.All(x => !x.AccountValidationEnabled))
                        {
                            ProcessStepVMs.Add(new CustomerEligibilityStepViewModel(customer)
                            {
                                IsValid = false,
                                IsStepDisabled = true,
                                IsVisible = false
                            });
                            continue;
                        }
                        // IsFirst compares this step's order with the select-application step's
                        // order. The workflow must contain a select-application step, because its
                        // DTO is dereferenced directly. The step starts as valid with the
                        // submittal's saved account data, including backup copies of the account
                        // number and type.
                        var customerEligibilityVM = new CustomerEligibilityStepViewModel(customer)
                        {
                            IsFirst = customer.ExecutionOrder < CurrentWorkflowProcess.ProcessSteps.FirstOrDefault(x => x is SelectApplicationStepDto).ExecutionOrder,
                            UtilityAccountTypeId = SubmittalDto.UtilityAccountTypeId,
                            BackupUtilityAccountTypeId = SubmittalDto.UtilityAccountTypeId,
                            UtilityAccountDescription = SubmittalDto.UtilityAccountTypeDescription,
                            AccountNumber = SubmittalDto.AccountNumber,
                            UtilityTypes = SubmittalDto.UtilityTypes,
                            BackupAccountNumber = SubmittalDto.AccountNumber,
                            IsAccountStatusDisplayed = true,
                            IsStepDisabled = false,
                            ChannelId = Channel.Id,
                            IsValid = true
                        };

                        // The account number is checked before the utility account type, so at
                        // most one of these two messages is set. Either failure leaves the step
                        // invalid unless the eligibility call below succeeds.
                        if (String.IsNullOrEmpty(customerEligibilityVM.AccountNumber))
                        {
                            customerEligibilityVM.ValidationErrorMessage = "An account number was not entered.";
                            customerEligibilityVM.IsValid = false;
                        }
                        else if (String.IsNullOrEmpty(customerEligibilityVM.UtilityAccountTypeId))
                        {
                            customerEligibilityVM.ValidationErrorMessage = "Utility account has not been selected.";
                            customerEligibilityVM.IsValid = false;
                        }
                        // A select-application view model exists here only when that step ran
                        // earlier. In that case the step is visible only if the selected
                        // application has account validation enabled, and its message is cleared,
                        // but IsValid keeps any false value set above.
                        if (!customerEligibilityVM.IsFirst)
                        {
                            if (ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) is SelectApplicationStepViewModel appStepVM)
                            {
                                customerEligibilityVM.IsVisible = appStepVM.SelectedQualifiedApplication.AccountValidationEnabled;
                                customerEligibilityVM.ValidationErrorMessage = String.Empty;
                            }
                        }

                        // A validated application step supplies its selected application and that
                        // application's account types. Otherwise the types of all channel
                        // applications are merged and deduplicated by type code, keeping the first
                        // entry. For example, A with [R, C] and B with [C, I] give R, C from A,
                        // and I.
                        if (applicationStepValidated)
                        {
                            customerEligibilityVM.SelectedApplication = ((SelectApplicationStepViewModel)ProcessStepVMs.First(x => x is SelectApplicationStepViewModel)).SelectedQualifiedApplication;
                            customerEligibilityVM.UtilityAccountTypes = customerEligibilityVM.SelectedApplication.UtilityAccountTypes;
                        }
                        else
                        {
                            customerEligibilityVM.UtilityAccountTypes = Channel.Applications.SelectMany(x => x.UtilityAccountTypes).GroupBy(x => x.UtilityAccountType).Select(y => y.First()).ToList();
                        }
                        // The application id sent to the eligibility check comes from the selected
                        // application when there is one, falls back to the submittal's id, and
                        // otherwise stays empty.
                        var applicationId = String.Empty;
                        if (customerEligibilityVM.SelectedApplication != null)
                        {
                            applicationId = customerEligibilityVM.SelectedApplication.ApplicationId;
                        }
                        else if (!String.IsNullOrEmpty(SubmittalDto.ApplicationId))
                        {
                            applicationId = SubmittalDto.ApplicationId;
                        }
                        // The remote check runs only when the application step passed and its
                        // application has account validation enabled. On success it fills the zip
                        // code, utility types and account hash and sets IsValid to true, which
                        // overrides any earlier failure. On failure it sets a message and leaves
                        // IsValid unchanged.
                        if (applicationStepValidated)
                        {
                            if (((SelectApplicationStepViewModel)ProcessStepVMs.First(x => x is SelectApplicationStepViewModel)).SelectedQualifiedApplication.AccountValidationEnabled)
                            {
                                var eligibilityResponse = await APIClient.ValidateCustomerEligibility(new ValidateCustomerEligibilityRequest()
                                {
                                    ChannelId = Channel.Id,
                                    UseSubmittalAccountNumber = true,
                                    UtilityAccountTypeId = customerEligibilityVM.UtilityAccountTypeId,
                                    UseAddressSearch = false,
                                    SubmittalId = SubmittalDto.Id,
                                    ApplicationId = applicationId
                                });
                                if (eligibilityResponse.IsSuccessful)
                                {
                                    customerEligibilityVM.ZipCode = eligibilityResponse.ZipCode;
                                    customerEligibilityVM.UtilityTypes = eligibilityResponse.UtilityTypes;
                                    customerEligibilityVM.IsAccountStatusDisplayed = true;
                                    customerEligibilityVM.ToggleEditAccountNumber = true;
                                    customerEligibilityVM.IsValid = true;
                                    customerEligibilityVM.Hash = eligibilityResponse.AccountHash;
                                    customerEligibilityVM.BackupHash = eligibilityResponse.AccountHash;
                                }
                                else
                                {
                                    customerEligibilityVM.ValidationErrorMessage = "No records were found.";
                                }
                            }
                        }
                        // Only a valid step sets customerEligibilityValidated. In the second pass,
                        // a later select-application step filters its applications only when this
                        // flag is true.
                        if (customerEligibilityVM.IsValid)
                        {
                            customerEligibilityVM.AccountNumberIsValid = true;
                            customerEligibilityVM.ToggleEditAccountNumber = true;
                            customerEligibilityValidated = true;
                        }
                        ProcessStepVMs.Add(customerEligibilityVM);
                    }
                    else if (processStep is MeasureBuilderStepDto builderStep)
                    {
                        // The step starts valid and enabled. Without qualified opportunities from
                        // the select-application step, it fails with the generic message.
                        var measureBuilderVM = new MeasureBuilderStepViewModel(builderStep)
                        {
                            ChannelId = Channel.Id,
                            IsValid = true,
                            IsStepDisabled = false
                        };
                        var selectedMeasures = new List<MeasureViewModel>();
                        var measures = new List<MeasureViewModel>();
                        var appStepVM = ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
                        if (QualifiedOpportunities != null && QualifiedOpportunities.Count > 0)
                        {
                            measureBuilderVM.QualifiedOpportunities = QualifiedOpportunities;
                            // Every saved measure is wrapped in a view model, but only those with
                            // a ProductOpportunityGuid become selected measures. A measure without
                            // one is not checked or shown as selected.
                            SubmittalDto.Measures?.ForEach(x => measures.Add(new MeasureViewModel(x, measureBuilderVM.MeasureDataStorageMetaDataConfigurations)));
                            measures.Where(x => !(String.IsNullOrEmpty(x.ProductOpportunityGuid)))
                            .ToList().ForEach(x => selectedMeasures.Add(x));
                            measureBuilderVM.SelectedMeasures = selectedMeasures;
                            if (appStepVM != null)
                            {
                                foreach (var measure in measureBuilderVM.SelectedMeasures)
                                {
                                    // Each selected measure is checked in turn, with a final
                                    // argument of false in this pass. Any measure found incomplete
                                    // has its unsaved documents removed right away, before the
                                    // step's overall validity is decided.
                                    measure.IsComplete = await measure.IsMeasureCompleted(measureBuilderVM, appStepVM, SubmittalDto, Channel, SelectedInputOptionSubsets, APIClient, false);
                                    if (!measure.IsComplete)
                                    {
                                        await RemoveUnsavedMeasureDocuments(measure);
                                    }
                                }
                            }
                            // With no saved measures, the selection is replaced by a single empty
                            // placeholder measure and the step fails with the minimum-of-one
                            // message. With saved measures, any incomplete selected measure fails
                            // the step with the generic message.
                            if (SubmittalDto.Measures == null || SubmittalDto.Measures.Count == 0)
                            {
                                measureBuilderVM.ValidationErrorMessage = "A minumum of 1 measure must be added in order to proceed.";
                                measureBuilderVM.SelectedMeasures = new List<MeasureViewModel>() { new MeasureViewModel(new MeasureDto(), null) };
                                measureBuilderVM.IsValid = false;
                            }
                            else if (measureBuilderVM.SelectedMeasures.Any(x => !x.IsComplete) || !measureBuilderVM.IsValid)
                            {
                                measureBuilderVM.ValidationErrorMessage = $"{measureBuilderVM.DisplayTitle} process was not properly validated. Please review.";
                                measureBuilderVM.IsValid = false;
                            }
                            measureBuilderVM.IsStepDisabled = false;
                            measureBuilderVM.IsValidating = false;
                        }
                        else
                        {
                            measureBuilderVM.ValidationErrorMessage = $"{measureBuilderVM.DisplayTitle} process was not properly validated. Please review.";
                            measureBuilderVM.IsValid = false;
                            measureBuilderVM.IsStepDisabled = false;
                        }
                        ProcessStepVMs.Add(measureBuilderVM);
                    }
                    else if (processStep is FormStepDto formStep)
                    {
                        // A null result from CheckFormPermissions means no view model is created
                        // at all for this form step. Later lookups and the display-flag scan at
                        // the end therefore never see it.
                        var formStepVM = CheckFormPermissions(formStep);
                        if (formStepVM == null)
                        {
                            continue;
                        }
                        formStepVM.IsValid = true;
                        // For a form linked to core application forms, the first core input form
                        // with a link entry for the selected application and that form's id
                        // replaces the step's components and title. The select-application view
                        // model must already be in the list, because First throws otherwise.
                        if (formStepVM.LinkToCoreApplicationForms)
                        {
                            var appStepViewModel = (SelectApplicationStepViewModel)ProcessStepVMs.First(x => x is SelectApplicationStepViewModel);
                            if (appStepViewModel.ApplicationDetails.InputForms.Any())
                            {
                                var add = false;
                                foreach (var coreForm in appStepViewModel.ApplicationDetails.InputForms)
                                {
                                    if (formStepVM.LinkedCoreApplicationForms.FirstOrDefault(y => y.ApplicationId == appStepViewModel.SelectedApplicationId && y.CoreFormId == coreForm.Id) != null)
                                    {
                                        var formComponents = new List<FormComponentViewModel>();
                                        add = true;
                                        coreForm.Components.ForEach(x => formComponents.Add(new FormComponentViewModel(x)));
                                        formStepVM.FormComponents = new List<FormComponentViewModel>(formComponents);

                                        formStepVM.FormTitle = coreForm.Title;
                                        formStepVM.IsVisible = formStepVM.FormComponents.Any();
                                        formStepVM.LinkedCoreFirmId = coreForm.Id;
                                        formStepVM.UpdateFormHash();
                                        break;
                                    }
                                }
                                // If no core form matched, or the application has no core input
                                // forms, the step is added as hidden, disabled and invalid. It
                                // then skips the result restore and validation below.
                                if (!add)
                                {
                                    formStepVM.IsValid = false;
                                    formStepVM.IsVisible = false;
                                    formStepVM.IsStepDisabled = true;
                                    ProcessStepVMs.Add(formStepVM);
                                    continue;
                                }
                            }
                            else
                            {
                                formStepVM.IsValid = false;
                                formStepVM.IsVisible = false;
                                formStepVM.IsStepDisabled = true;
                                ProcessStepVMs.Add(formStepVM);
                                continue;
                            }
                        }
                        else if (formStep.AssignCollectOnlyCoreApplicationInputs && formStep.CollectOnlyInputCoreApplicationList != null)
                        {
                            if (!String.IsNullOrEmpty(SubmittalDto.ApplicationId) && applicationStepValidated)
                            {
                                if (formStep.CollectOnlyInputCoreApplicationList.Contains(SubmittalDto.ApplicationId) || !formStep.CollectOnlyInputCoreApplicationList.Any())
                                {

                                    if (ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) is SelectApplicationStepViewModel applicationStepVM)
                                    {
                                        BuildNonLogicApplicationInputsForm(formStepVM, applicationStepVM, SubmittalDto);
                                    }
                                }
                                else
                                {
                                    formStepVM.IsVisible = false;
                                }
                            }
                            else
                            {
                                formStepVM.IsVisible = false;
                            }
                        }
                        else if (formStep.Applications == null || !formStep.Applications.Any() || formStep.Applications.Contains(SubmittalDto.ApplicationId))
                        {
                            formStepVM.IsVisible = formStepVM.FormComponents != null && formStepVM.FormComponents.Any();
                        }
                        else if (formStep.Form == null || formStep.Form.Components == null || !formStep.Form.Components.Any())
                        {
                            formStepVM.IsVisible = false;
                        }
                        // Saved results are matched first by the step's own form id and then by
                        // the linked core form id. Components are filled only when a match exists.
                        var formResult = SubmittalDto.FormResults.FirstOrDefault(x => x.FormId == formStep.Form.Id);
                        if (formResult == null)
                        {
                            formResult = SubmittalDto.FormResults.FirstOrDefault(x => x.FormId == formStepVM.LinkedCoreFirmId);
                        }
                        var formInputValues = new List<QualifierDto>();
                        if (formResult != null)
                        {
                            formInputValues = formResult.InputValues;
                            BuildFormFromSubmittalFormResult(formStepVM.FormComponents, formInputValues);
                        }
                        // Missing required inputs fail the step only when the form is editable. A
                        // read-only form with gaps still passes.
                        if (formStepVM.CanEditForm && !formStepVM.ValidateAllRequiredFormInputsAreComplete())
                        {
                            formStepVM.IsValid = false;
                            formStepVM.ValidationErrorMessage = "A required input was not filled out.";
                        }
                        // For a valid form, the current hash is recorded as FormHash after the
                        // components have been restored. A failed form gets the generic message,
                        // replacing any message set above.
                        if (formStepVM.IsValid)
                        {
                            formStepVM.UpdateFormHash();
                            formStepVM.FormHash = formStepVM.CurrentFormHash;
                            formStepVM.IsValid = true;
                        }
                        else
                        {
                            formStepVM.ValidationErrorMessage = $"{formStep.DisplayTitle} form was not properly validated. Please review.";
                            formStepVM.IsValid = false;
                            formStepVM.IsValidating = false;
                        }
                        formStepVM.IsStepDisabled = false;
                        ProcessStepVMs.Add(formStepVM);
                    }
                    else if (processStep is DocumentChecklistStepDto docChecklist)
                    {
                        // The checklist data is loaded into the view model. The step fails only
                        // when document inputs were found and some required input lacks a valid
                        // document. A checklist with no document inputs stays valid.
                        var checkListStepVM = new DocumentChecklistStepViewModel(docChecklist)
                        {
                            ChannelId = Channel.Id,
                            IsValid = true,
                            IsStepDisabled = false
                        };
                        LoadDocumentCheckListStepData(checkListStepVM);
                        if (checkListStepVM.DocumentInputsFound && !checkListStepVM.AllRequiredDocumentsAreValid)
                        {
                            checkListStepVM.ValidationErrorMessage = "Please check to make sure all required inputs have a minimum of 1 uploaded document.";
                            checkListStepVM.IsValid = false;
                        }
                        ProcessStepVMs.Add(checkListStepVM);
                    }
                    // A render is requested after each step of the first pass. While later awaits
                    // are pending, the page can show the steps built so far.
                    StateHasChanged();
                }

                // Steps after the current one are built with mostly default state and are not
                // fully validated. They rely on the flags and view models set in the first pass.
                foreach (var processStep in CurrentWorkflowProcess.ProcessSteps.Where(x => x.ExecutionOrder > WizardIndex).OrderBy(x => x.ExecutionOrder).ToList())
                {
                    if (processStep is CustomerEligibilityStepDto customer)
                    {
                        // This uses the same hidden-step rule as in the first pass. When no
                        // channel application has account validation enabled, the step is added
                        // hidden, disabled and invalid.
                        if (Channel.Applications.All(x => !x.AccountValidationEnabled))
                        {
                            ProcessStepVMs.Add(new CustomerEligibilityStepViewModel(customer)
                            {
                                IsValid = false,
                                IsStepDisabled = true,
                                IsVisible = false
                            });
                        }
                        else
                        {
                            var selectApplicationVM = ProcessStepVMs.FirstOrDefault(x => x.GetType() == typeof(SelectApplicationStepViewModel)) as SelectApplicationStepViewModel;
                            var customerEligibilityVM = new CustomerEligibilityStepViewModel(customer)
                            {
                                ChannelId = Channel.Id,
                                IsFirst = customer.ExecutionOrder < CurrentWorkflowProcess.ProcessSteps.First(x => x is SelectApplicationStepDto).ExecutionOrder
                            };
                            // With a validated application step, the account types and visibility
                            // follow the selected application. Otherwise the types of all channel
                            // applications are merged by type code and the step is shown.
                            if (selectApplicationVM != null && applicationStepValidated)
                            {
                                customerEligibilityVM.UtilityAccountTypes = selectApplicationVM.SelectedQualifiedApplication.UtilityAccountTypes;
                                customerEligibilityVM.SelectedApplication = selectApplicationVM.SelectedQualifiedApplication;
                                customerEligibilityVM.IsVisible = selectApplicationVM.SelectedQualifiedApplication.AccountValidationEnabled;
                            }
                            else
                            {
                                customerEligibilityVM.UtilityAccountTypes = Channel.Applications.SelectMany(x => x.UtilityAccountTypes).GroupBy(x => x.UtilityAccountType).Select(y => y.First()).ToList();
                                customerEligibilityVM.IsVisible = true;
                            }
                            if (customerEligibilityVM.UtilityAccountTypes != null)
                            {
                                // The submittal's saved type is looked up in the offered list and
                                // dereferenced, so it must be present there. Without a saved type,
                                // the only offered type is preselected when there is exactly one;
                                // with more than one, nothing is chosen.
                                if (!String.IsNullOrEmpty(SubmittalDto.UtilityAccountTypeId))
                                {
                                    customerEligibilityVM.UtilityAccountTypeId = customerEligibilityVM.UtilityAccountTypes.FirstOrDefault(x => x.UtilityAccountType == SubmittalDto.UtilityAccountTypeId).UtilityAccountType;
                                    customerEligibilityVM.BackupUtilityAccountTypeId = customerEligibilityVM.UtilityAccountTypeId;
                                    customerEligibilityVM.UtilityAccountDescription = customerEligibilityVM.UtilityAccountTypes.FirstOrDefault(x => x.UtilityAccountType == SubmittalDto.UtilityAccountTypeId).Description;
                                }
                                else if (customerEligibilityVM.UtilityAccountTypes.Count() == 1)
                                {
                                    customerEligibilityVM.UtilityAccountTypeId = customerEligibilityVM.UtilityAccountTypes.First().UtilityAccountType;
                                    customerEligibilityVM.UtilityAccountDescription = customerEligibilityVM.UtilityAccountTypes.First().Description;
                                }
                                if (!String.IsNullOrEmpty(SubmittalDto.AccountNumber))
                                {
                                    customerEligibilityVM.AccountNumber = SubmittalDto.AccountNumber;
                                    customerEligibilityVM.BackupAccountNumber = SubmittalDto.AccountNumber;
                                    // The eligibility check runs only when the account number is
                                    // present, the application step passed, and the selected
                                    // application has account validation enabled. IsValid and
                                    // AccountNumberIsValid are set from the response only on
                                    // success.
                                    if (applicationStepValidated && selectApplicationVM != null && selectApplicationVM.SelectedQualifiedApplication.AccountValidationEnabled)
                                    {
                                        var eligibilityResponse = await APIClient.ValidateCustomerEligibility(new ValidateCustomerEligibilityRequest()
                                        {
                                            ChannelId = Channel.Id,
                                            UseSubmittalAccountNumber = true,
                                            UtilityAccountTypeId = customerEligibilityVM.UtilityAccountTypeId,
                                            UseAddressSearch = false,
                                            SubmittalId = SubmittalDto.Id,
                                            ApplicationId = String.IsNullOrEmpty(customerEligibilityVM.SelectedApplication?.ApplicationId) ? string.Empty : customerEligibilityVM.SelectedApplication?.ApplicationId
                                        });
                                        if (eligibilityResponse.IsSuccessful)
                                        {
                                            customerEligibilityVM.ZipCode = eligibilityResponse.ZipCode;
                                            customerEligibilityVM.UtilityTypes = eligibilityResponse.UtilityTypes;
                                            customerEligibilityVM.IsAccountStatusDisplayed = true;
                                            customerEligibilityVM.ToggleEditAccountNumber = true;
                                            customerEligibilityVM.IsValid = eligibilityResponse.IsSuccessful;
                                            customerEligibilityVM.AccountNumberIsValid = eligibilityResponse.IsSuccessful;
                                            customerEligibilityVM.Hash = eligibilityResponse.AccountHash;
                                            customerEligibilityVM.BackupHash = eligibilityResponse.AccountHash;
                                        }
                                        else
                                        {
                                            customerEligibilityVM.ValidationErrorMessage = "No records were found.";
                                        }
                                    }
                                }
                            }
                            ProcessStepVMs.Add(customerEligibilityVM);
                        }
                    }
                    else if (processStep is SelectApplicationStepDto applicationStep)
                    {
                        var selectApplicationStepVM = new SelectApplicationStepViewModel(applicationStep)
                        {
                            ChannelId = Channel.Id
                        };
                        // The IsFirst rule is the same as in the first pass. A customer view model
                        // already in the list decides it, then the customer step's DTO, and
                        // otherwise the step counts as first.
                        var customerEligibilityVM = (CustomerEligibilityStepViewModel)ProcessStepVMs.FirstOrDefault(x => x is CustomerEligibilityStepViewModel);
                        if (customerEligibilityVM != null)
                        {
                            selectApplicationStepVM.IsFirst = applicationStep.ExecutionOrder < customerEligibilityVM.ExecutionOrder;
                        }
                        else if (CurrentWorkflowProcess.ProcessSteps.FirstOrDefault(x => x is CustomerEligibilityStepDto) != null)
                        {
                            var customerEligibilityStepDto = CurrentWorkflowProcess.ProcessSteps.FirstOrDefault(x => x is CustomerEligibilityStepDto);
                            selectApplicationStepVM.IsFirst = applicationStep.ExecutionOrder < customerEligibilityStepDto.ExecutionOrder;
                        }
                        else
                        {
                            selectApplicationStepVM.IsFirst = true;
                        }
                        if (!selectApplicationStepVM.IsFirst && customerEligibilityVM != null && customerEligibilityValidated)
                        {
                            var applications = new List<ApplicationVersionDto>();
                            var qualifiedApplications = new List<AvailableApplicationViewModel>();
                            Channel.Applications.ForEach(x =>
                            {
                                if (!x.UtilityAccountTypes.Any(y => y.UtilityAccountType == SubmittalDto.UtilityAccountTypeId))
                                {
                                    x.UtilityAccountTypes.Add(new UtilityAccountTypeConfigurationDto() { UtilityAccountType = "ForTestMode", Description = $"Used for TestMode to log issues for {x.ApplicationId}" });
                                }
                                if (x.UtilityAccountTypes.Any(x => x.UtilityAccountType == SubmittalDto.UtilityAccountTypeId))
                                {
                                    applications.Add(x);
                                }
                            });
                            selectApplicationStepVM.Applications = new List<ApplicationVersionDto>(applications);
                            // Each kept application is given a ForTestMode entry if it lacks one.
                            // QualifiedApplicationRecords is then set to an empty list.
                            applications.ForEach(x =>
                            {
                                if (!x.UtilityAccountTypes.Any(y => y.UtilityAccountType == "ForTestMode"))
                                {
                                    x.UtilityAccountTypes.Add(new UtilityAccountTypeConfigurationDto() { UtilityAccountType = "ForTestMode", Description = $"Used for TestMode to log issues for {x.ApplicationId}" });
                                }
                            });
                            selectApplicationStepVM.QualifiedApplicationRecords = qualifiedApplications;
                        }
                        ProcessStepVMs.Add(selectApplicationStepVM);
                    }
                    else if (processStep is MeasureBuilderStepDto builderStep)
                    {
                        // QualifiedOpportunities is the component-level field. It can be null or
                        // empty when no first-pass application step fetched opportunities.
                        var measureBuilderVM = new MeasureBuilderStepViewModel(builderStep)
                        {
                            ChannelId = Channel.Id
                        };
                        var appStepVM = ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
                        measureBuilderVM.QualifiedOpportunities = QualifiedOpportunities;
                        if (SubmittalDto.Measures != null && SubmittalDto.Measures.Count > 0)
                        {
                            var measures = new List<MeasureViewModel>();
                            var selectedMeasures = new List<MeasureViewModel>();
                            SubmittalDto.Measures.ForEach(x => measures.Add(new MeasureViewModel(x, measureBuilderVM.MeasureDataStorageMetaDataConfigurations)));
                            measures.Where(x => !(String.IsNullOrEmpty(x.ProductOpportunityGuid)))
                            .ToList().ForEach(x => selectedMeasures.Add(x));
                            measureBuilderVM.SelectedMeasures = selectedMeasures;
                            if (appStepVM != null)
                            {
                                foreach (var measure in measureBuilderVM.SelectedMeasures)
                                {
                                    // Each saved measure that has a ProductOpportunityGuid is
                                    // checked with a final argument of true in this pass. Any
                                    // incomplete measure has its unsaved documents removed.
                                    measure.IsComplete = await measure.IsMeasureCompleted(measureBuilderVM, appStepVM, SubmittalDto, Channel, SelectedInputOptionSubsets, APIClient, true);
                                    if (!measure.IsComplete)
                                    {
                                        await RemoveUnsavedMeasureDocuments(measure);
                                    }
                                }
                            }
                            measureBuilderVM.SelectedMeasures = selectedMeasures;
                        }
                        else
                        {
                            // With no saved measures, the step starts with a single empty
                            // placeholder measure.
                            measureBuilderVM.SelectedMeasures = new List<MeasureViewModel>() { new MeasureViewModel(new MeasureDto(), null) };
                        }
                        // The hash is updated before validity is decided. The completeness check
                        // is skipped when the first selected measure's Guid is empty, so the step
                        // can stay without a message.
                        measureBuilderVM.UpdateHash();
                        if (measureBuilderVM.SelectedMeasures.Count > 0 && !String.IsNullOrEmpty(measureBuilderVM.SelectedMeasures.First().Guid))
                        {
                            if (measureBuilderVM.SelectedMeasures.Any(x => !x.IsComplete))
                            {
                                measureBuilderVM.IsValid = false;
                                measureBuilderVM.ValidationErrorMessage = "All measures must be completed in order to proceed.";
                            }
                        }
                        ProcessStepVMs.Add(measureBuilderVM);
                    }
                    else if (processStep is DocumentChecklistStepDto docChecklist)
                    {
                        // A later checklist starts invalid, and this pass does not validate it
                        // further.
                        var checkListStepVM = new DocumentChecklistStepViewModel(docChecklist)
                        {
                            ChannelId = Channel.Id,
                            IsValid = false
                        };
                        LoadDocumentCheckListStepData(checkListStepVM);
                        ProcessStepVMs.Add(checkListStepVM);
                    }
                    else if (processStep is FormStepDto formStep)
                    {
                        var formStepVM = CheckFormPermissions(formStep);
                        if (formStepVM != null)
                        {
                            if (formStepVM.LinkToCoreApplicationForms)
                            {
                                // A linked form stays hidden until the application step has
                                // passed. The linking then follows the first pass, except that
                                // LinkedCoreFirmId is not set, and the step is kept in the list
                                // even when nothing matches.
                                if (!applicationStepValidated)
                                {
                                    formStepVM.IsVisible = false;
                                }
                                else
                                {
                                    var appStepViewModel = ProcessStepVMs.First(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
                                    if (appStepViewModel.ApplicationDetails.InputForms.Any())
                                    {
                                        var linked = false;
                                        foreach (var coreForm in appStepViewModel.ApplicationDetails.InputForms)
                                        {
                                            if (formStepVM.LinkedCoreApplicationForms.FirstOrDefault(y => y.ApplicationId == appStepViewModel.SelectedApplicationId && y.CoreFormId == coreForm.Id) != null)
                                            {
                                                linked = true;
                                                var formComponents = new List<FormComponentViewModel>();
                                                coreForm.Components.ForEach(x => formComponents.Add(new FormComponentViewModel(x)));
                                                formStepVM.FormComponents = new List<FormComponentViewModel>(formComponents);
                                                formStepVM.FormTitle = coreForm.Title;
                                                formStepVM.IsVisible = formStepVM.FormComponents.Any();
                                                formStepVM.UpdateFormHash();
                                                break;
                                            }
                                        }
                                        if (!linked)
                                        {
                                            formStepVM.IsVisible = false;
                                        }
                                    }
                                }
                            }
                            else if (formStep.AssignCollectOnlyCoreApplicationInputs && formStep.CollectOnlyInputCoreApplicationList != null)
                            {
                                if (!String.IsNullOrEmpty(SubmittalDto.ApplicationId) && applicationStepValidated)
                                {
                                    if (formStep.CollectOnlyInputCoreApplicationList.Contains(SubmittalDto.ApplicationId) || !formStep.CollectOnlyInputCoreApplicationList.Any())
                                    {
                                        if (ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) is SelectApplicationStepViewModel applicationStepVM)
                                        {
                                            BuildNonLogicApplicationInputsForm(formStepVM, applicationStepVM, SubmittalDto);
                                        }
                                    }
                                    else
                                    {
                                        formStepVM.IsVisible = false;
                                    }
                                }
                                else
                                {
                                    formStepVM.IsVisible = false;
                                }
                            }
                            else if (formStepVM.Applications == null || !formStepVM.Applications.Any() || formStepVM.Applications.Contains(SubmittalDto?.ApplicationId))
                            {
                                formStepVM.IsVisible = formStepVM.FormComponents != null && formStepVM.FormComponents.Any();
                            }
                            else if (formStepVM.FormComponents == null || !formStepVM.FormComponents.Any() || formStepVM.Applications.Any())
                            {
                                formStepVM.IsVisible = false;
                            }
                            // Saved results are matched only by the step's own form id in this
                            // pass. FormId is set from formStep.Form whether or not a result was
                            // found.
                            var formResult = SubmittalDto.FormResults.FirstOrDefault(x => x.FormId == formStep.Form.Id);
                            if (formResult != null)
                            {
                                formStepVM.FormId = formStep.Form.Id;
                                BuildFormFromSubmittalFormResult(formStepVM.FormComponents, formResult.InputValues);
                                if (formStepVM.CanEditForm && !formStepVM.ValidateAllRequiredFormInputsAreComplete())
                                {
                                    formStepVM.IsValid = false;
                                    formStepVM.ValidationErrorMessage = "A required input was not filled out.";
                                }
                            }
                            formStepVM.FormId = formStep.Form.Id;
                            ProcessStepVMs.Add(formStepVM);
                        }
                    }
                    else if (processStep is ReviewAndSubmitStepDto reviewStep)
                    {
                        // The review step receives the channel, and no validation is done for it
                        // here.
                        var reviewStepVM = new ReviewAndSubmitStepViewModel(reviewStep)
                        {
                            Channel = Channel
                        };
                        ProcessStepVMs.Add(reviewStepVM);
                    }
                }

                // The combined-display flag is recomputed from the form view models actually
                // built, and only when the application step passed. The result replaces the value
                // set during the first pass.
                var displayCoreInputsWithPortalInputs = true;
                foreach (var formStepVM in ProcessStepVMs.OfType<FormStepViewModel>().ToList())
                {
                    if (formStepVM.AssignCollectOnlyCoreApplicationInputs && applicationStepValidated)
                    {
                        if (!formStepVM.CollectOnlyInputCoreApplicationList.Any() || formStepVM.CollectOnlyInputCoreApplicationList.Contains(SubmittalDto.ApplicationId))
                        {
                            displayCoreInputsWithPortalInputs = false;
                        }
                    }
                }
                if (ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) is SelectApplicationStepViewModel appVM)
                {
                    appVM.DisplayCoreApplicationInputsWithPortalInputs = displayCoreInputsWithPortalInputs;
                }
                var latestValidatedStep = ProcessStepVMs.FirstOrDefault(x => x.Id == CurrentProcessStepId);
                // The earliest step in execution order that has a message gets the focus and is
                // enabled. All visible later steps are disabled, and the method returns early.
                foreach (var process in ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => !String.IsNullOrEmpty(x.ValidationErrorMessage)))
                {
                    if (!String.IsNullOrEmpty(process.ValidationErrorMessage))
                    {
                        latestValidatedStep.FocusedStep = false;
                        process.FocusedStep = true;
                        process.IsStepDisabled = false;
                        // WizardIndex becomes the step's execution order minus the number of
                        // hidden earlier steps, which gives its position among visible steps. For
                        // example, orders 1 to 5 with step 2 hidden and an error on step 4 give 4
                        // - 1 = 3.
                        WizardIndex = process.ExecutionOrder;
                        ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(y => y.ExecutionOrder < process.ExecutionOrder).ToList().ForEach(z =>
                        {
                            if (!z.IsVisible)
                            {
                                WizardIndex--;
                            }
                        });
                        //Disables all the steps after the one being focused
                        ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => x.IsVisible && x.ExecutionOrder > process.ExecutionOrder).ToList().ForEach(x =>
                        {
                            x.IsStepDisabled = true;
                        });
                        StateHasChanged();
                        return;
                    }
                }
                foreach (var nextProcess in ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => x.ExecutionOrder > latestValidatedStep.ExecutionOrder))
                {
                    if (nextProcess.IsVisible)
                    {
                        nextProcess.IsStepDisabled = false;
                        latestValidatedStep.FocusedStep = false;
                        nextProcess.FocusedStep = true;
                        WizardIndex = nextProcess.ExecutionOrder;
                        ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(y => y.ExecutionOrder < nextProcess.ExecutionOrder).ToList().ForEach(z =>
                        {
                            if (!z.IsVisible)
                            {
                                WizardIndex--;
                            }
                        });
                        break;
                    }
                }
            }
            // The page is re-rendered with the final state. This also runs when the submittal has
            // no current step and the step list is empty.
            StateHasChanged();
        }
    }
}
