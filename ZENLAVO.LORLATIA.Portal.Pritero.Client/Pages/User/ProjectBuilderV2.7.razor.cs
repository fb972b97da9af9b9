/*
 * Builds the view models for a project builder's workflow steps and keeps cached form results in
 * step with what the user edits. CreateBuilderStep maps each workflow process to a step view
 * model, and for a new project with no submittal it preselects an application from cached
 * eligibility results. When a saved submittal is reopened, the two FromSubmittal methods rebuild
 * the measure step and the form step from its stored measures and core form results. Those methods
 * read and write state shared across the component: cstCacheFormResults, the form-to-application
 * links, processSteps and the application chosen on applicationStep. AssignComponentInputValues
 * pushes edited values back, and the application selected at that moment decides which store each
 * value goes to.
 */
using Blazor.SignaturePad;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Shared.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow.Enums;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Enums;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Equipment;
using Microsoft.JSInterop;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Session;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Builders;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Helpers;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Interfaces;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Services.Interface;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Enum;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Customers;
using FormResultDto = ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.FormResultDto;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Contracts.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Contracts.Workflow;
using Telerik.Blazor;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Channel;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Components;
using System.Security.Claims;
using static ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Shared.Project.ValidateEmailComponent;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Helpers.Dates;
using Telerik.Blazor.Components.ProgressBar;
using Telerik.Blazor.Components.Pager;
using static Telerik.Blazor.PagerMode;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Exceptions;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Forms;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Constants;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2 : ComponentBase
    {
        /// <summary>
        /// Picks the factory for the process type. Several factories also take the current
        /// submittal, which is null for a new project, and injected services. The two agreement
        /// types share one factory, and any type not listed throws NotSupportedException.
        /// </summary>
        private BuilderStepViewModel CreateBuilderStep(WorkflowProcessDto process)
        {
            switch (process.Type)
            {
                case WorkflowProcessType.OpportunityBuilder:
                    return OpportunityBuilderStepViewModel.Create(process);
                case WorkflowProcessType.MeasureBuilder:
                    return MeasureBuilderStepViewModel.Create(process, submittal, ChannelService, SubmittalService);
                case WorkflowProcessType.SelectApplication:
                    var vm = SelectApplicationStepViewModel.Create(process, submittal);
                    // Only runs without a submittal: the application choice is inferred from
                    // cached form results flagged as application eligibility results.
                    if (submittal is null)
                    {
                        // Look for previously qualified applications
                        List<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.FormResultDto> appsThatQualifyFormResults = cstCacheFormResults.Where(x => x.IsAppThatQualifies).ToList();
                        foreach (var appFormResult in appsThatQualifyFormResults)
                        {
                            var application = _appFormAssociations.FirstOrDefault(x => x.CoreFormId == appFormResult.FormId);
                            if (application != null)
                            {
                                // Component values are stored as strings, so a qualifying
                                // application is one whose linked component reads exactly "true"
                                // (bool.TrueString lowercased).
                                if (appFormResult.FormComponents[application.ApplicationFormComponent] == bool.TrueString.ToLower())
                                {
                                    // Auto-completion only applies when the step has a single form
                                    // component. Each "true" result overwrites
                                    // SelectedApplicationId, so when several qualify the last one
                                    // in cache order wins.
                                    if (vm.FormComponents.Count == 1)
                                    {
                                        vm.SelectedApplicationId = application.ApplicationId;
                                        vm.FormComponents[0].IsComplete = true;
                                        vm.FormComponents[0].IsAllNecessaryInputsSupplied = true;
                                        vm.IsComplete = true;
                                    }
                                }
                                else
                                {
                                    if (vm.FormComponents.Count == 1)
                                    {
                                        // A non-qualifying result only fills an empty selection
                                        // and leaves IsComplete unset. Example: results A "true",
                                        // then B "false" gives A, selected and complete; results A
                                        // "false", then B "true" first preselects A, then B
                                        // replaces it and completes the step.
                                        if (vm.SelectedApplicationId == null)
                                        {
                                            vm.SelectedApplicationId = application.ApplicationId;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    return vm;
                case WorkflowProcessType.RequestMoreInformation:
                {
                    // Falls back to an empty list when there is no submittal or no evaluation
                    // result, so the factory never gets null.
                    List<FormComponentDto> componentsUsedInInputEvaluations = submittal?.EvaluationResult?.FormComponentsUsedInFormEvaluations ?? new List<FormComponentDto>();
                    return RequestMoreInformationStepViewModel.Create(process, componentsUsedInInputEvaluations);
                }
                case WorkflowProcessType.UploadDocument:
                    return UploadDocumentStepViewModel.Create(process);
                case WorkflowProcessType.CustomerEligibility:
                    return CustomerEligibilityStepViewModel.Create(process, submittal, EnableUtilityService);
                case WorkflowProcessType.Form:
                    return FormStepViewModel.Create(process, submittal);
                case WorkflowProcessType.Docusign:
                    return DocusignStepViewModel.Create(process, submittal);
                case WorkflowProcessType.AgreementAcceptanceForm:
                case WorkflowProcessType.AgreementForm:
                    return AgreementFormStepViewModel.Create(process, applicationStep, applicationFormStep, submittal);

                default:
                    throw new NotSupportedException(nameof(process.Type));
            }
        }

        /// <summary>
        /// Rebuilds the measure builder step from a saved submittal, or returns null when the
        /// workflow has no measure builder process.
        /// </summary>
        private MeasureBuilderStepViewModel CreateBuilderStepVmFromSubmittal(ProjectDto submittal)
        {
            ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow.MeasureBuilderStepViewModel measureBuilderStep = null;

            var process = ProcessSteps.FirstOrDefault(x => x.Type == WorkflowProcessType.MeasureBuilder);

            if (process is null)
            {
                return measureBuilderStep;
            }

            // Mutates the shared process object in place, so later readers of ProcessSteps see
            // only the narrowed lists. The three application lists are filtered to SubmittalDto's
            // application, not the submittal argument's, and null lists become empty.
            // Opportunity-to-equipment links are only null-guarded, not filtered.
            process.AssociateFormsToApp = (process.AssociateFormsToApp ?? new List<LinkedCoreApplicationFormDto>()).Where(x => x.ApplicationId == SubmittalDto.ApplicationId).ToList();
            process.AssociateOpportunitiesToApp = (process.AssociateOpportunitiesToApp ?? new List<LinkedOpportunityApplicationDto>()).Where(x => x.ApplicationId == SubmittalDto.ApplicationId).ToList();
            process.AssociateEquipmentTypesToApp = (process.AssociateEquipmentTypesToApp ?? new List<LinkedEquipmentTypeApplicationDto>()).Where(x => x.ApplicationId == SubmittalDto.ApplicationId).ToList();
            process.AssociateOpportunitiesToEquipmentTypes = (process.AssociateOpportunitiesToEquipmentTypes ?? new List<LinkedOpportunityEquipmentTypeDto>());

            // Created after the filtering, so the factory receives only the narrowed association
            // lists.
            measureBuilderStep = MeasureBuilderStepViewModel.Create(process, submittal, ChannelService, SubmittalService);

            List<MeasureViewModel> measures = new List<Shared.VMs.MeasureViewModel>();
            // Each saved measure becomes a view model marked complete. Its display name is the
            // channel's "incentiveLabel" replacement text when it has no ProductOpportunityGuid.
            // Otherwise it is the name of the qualified opportunity with that Guid, or null when
            // none matches.
            submittal.Measures.ForEach(x => measures.Add(new MeasureViewModel(x, string.IsNullOrEmpty(x.ProductOpportunityGuid) ? DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "incentiveLabel") : measureBuilderStep.QualifiedOpportunities.FirstOrDefault(y => y.Guid == x.ProductOpportunityGuid)?.Name)
            {
                DisableAdditionalInfo = false,
                DisableSelectEquipment = false,
                IsComplete = true,
                IsAllNecessaryInputsSupplied = true,
                IsAllIncentiveInputsComplete = true
            }));

            measures.ForEach(measure =>
            {
                // Qualifiers are shown only for measures tied to an opportunity.
                measure.IsQualifiersVisible = !string.IsNullOrEmpty(measure.ProductOpportunityGuid);

                if (submittal.EvaluationResult is not null && measure.IncentiveQualifier is not null)
                {
                    // Flags a refresh when the evaluation result no longer lists the measure's
                    // incentive qualifier by Id. The flag is left untouched when there is no
                    // evaluation result or no qualifier.
                    measure.IncentiveQualifierNeedsRefresh = !submittal.EvaluationResult.Incentives.Any(x => x.Id == measure.IncentiveQualifier.Id);
                }

                var opportunity = measureBuilderStep.QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid);

                List<QualifierViewModel> qualifiers = new List<QualifierViewModel>();

                // Saved qualifiers survive only if the opportunity has an input with the same
                // Name, each paired with the first such input. Example: saved X and Y against
                // inputs Y and Z keeps only Y. If no opportunity matched, the list ends up empty.
                measure._model.Qualifiers.ForEach(x =>
                {
                    if (opportunity?.ProjectOpportunityInputs.Any(y => y.Name == x.Name) == true)
                    {
                        qualifiers.Add(new QualifierViewModel(x, opportunity.ProjectOpportunityInputs.First(y => y.Name == x.Name)));
                    }
                });

                measure.Qualifiers = qualifiers;
                // Measures are added in the order they appear in submittal.Measures.
                measureBuilderStep.SelectedMeasures.Add(measure);
            });

            return measureBuilderStep;
        }

        /// <summary>
        /// Returns null when the form step has no process or when SubmittalDto holds no core form
        /// result for the selected application. These lookups use processSteps and SubmittalDto
        /// rather than the argument.
        /// </summary>
        private FormStepViewModel CreateFormStepVmFromSubmittal(ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.ProjectDto submittal)
        {
            var process = processSteps.FirstOrDefault(x => x.Id == this.formStep.Id);
            if (process is null)
            {
                return null;
            }
            var coreForm = this.SubmittalDto.CoreFormResults.FirstOrDefault(x => x.ApplicationId == this.applicationStep.SelectedApplicationId);
            if (coreForm is null)
            {
                return null;
            }

            // The cached eligibility result decides whether the step is built from the submittal's
            // saved core form or from the cached copy of the linked form.
            var applicationEligibilityForm = this.cstCacheFormResults.FirstOrDefault(x => x.IsAppThatQualifies);

            if (applicationEligibilityForm is not null)
            {
                var linkedFormCoreApp = this.cstCacheAssociateFormsToApp.FirstOrDefault(y => y.ApplicationId == this.applicationStep.SelectedApplicationId && y.CoreFormId == coreForm.FormId);

                if (linkedFormCoreApp is not null)
                {
                    // Both branches switch to the cached result for the linked form when a saved
                    // component reads "true". They differ only in which saved result they inspect:
                    // the first found for the application, or the one matched by both application
                    // and linked form id.
                    if (applicationEligibilityForm.FormComponents[linkedFormCoreApp.ApplicationFormComponent] != bool.TrueString.ToLower())
                    {
                        if (coreForm.FormComponents.Any(x => x.Value == bool.TrueString.ToLower()))
                        {
                            coreForm = this.cstCacheFormResults.FirstOrDefault(x => x.FormId == linkedFormCoreApp.CoreFormId);
                        }
                    }
                    else
                    {
                        var projectLinkedFormCoreApp = this.SubmittalDto.CoreFormResults.FirstOrDefault(y => y.ApplicationId == this.applicationStep.SelectedApplicationId && y.FormId == linkedFormCoreApp.CoreFormId);
                        if (projectLinkedFormCoreApp.FormComponents.Any(x => x.Value == bool.TrueString.ToLower()))
                        {
                            coreForm = this.cstCacheFormResults.FirstOrDefault(x => x.FormId == linkedFormCoreApp.CoreFormId);
                        }
                    }
                }
            }

            // Built from whichever core form result was chosen above.
            var formStepVM = FormStepViewModel.CreateFromSubmittal(process, coreForm);

            if (this.cstCacheAssociateFormsToApp is not null)
            {
                // CoreFormId is held as a string on the view model, so int.Parse throws if it is
                // not numeric.
                var linkedCoreAppForm = this.cstCacheAssociateFormsToApp.FirstOrDefault(x => x.ApplicationId == this.applicationStep.SelectedApplicationId && x.CoreFormId == int.Parse(formStepVM.CoreFormId));
                if (linkedCoreAppForm is not null)
                {
                    // Compares the copy component stored in the submittal with the one in the
                    // cache, both converted to int; First throws if either result or component is
                    // absent. Example: 42 and 42 matches and locks the step; 42 against 17 takes
                    // the error branch.
                    var formCopyId = (int)submittal.CoreFormResults.First(x => x.ApplicationId == this.applicationStep.SelectedApplicationId && x.FormId == int.Parse(formStepVM.CoreFormId)).FormComponents.First(x => x.Key == linkedCoreAppForm.CopyComponentId).Value.ToType(typeof(int));
                    var existingFormCopyId = (int)this.cstCacheFormResults.First(x => x.FormId == int.Parse(formStepVM.CoreFormId)).FormComponents.First(x => x.Key == linkedCoreAppForm.CopyComponentId).Value.ToType(typeof(int));
                    if (formCopyId == existingFormCopyId)
                    {
                        if (submittal is not null)
                        {
                            var appForm = this.cstCacheFormResults.First(x => x.FormId == linkedCoreAppForm.CoreFormId);

                            // On a match, the cached application form takes the application
                            // version value saved in SubmittalDto. The step is then disabled,
                            // shows no error and exposes the application component together with
                            // its cached value.
                            appForm.FormComponents[linkedCoreAppForm.ApplicationVersionFormComponent] = this.SubmittalDto.CoreFormResults.First(x => x.ApplicationId == this.applicationStep.SelectedApplicationId && x.FormId == linkedCoreAppForm.CoreFormId).FormComponents.First(x => x.Key == linkedCoreAppForm.ApplicationVersionFormComponent).Value;
                            formStepVM.Disabled = true;
                            formStepVM.ErrorMessage = null;
                            formStepVM.IsCopyComponentIdCorrect = true;
                            formStepVM.ApplicationFormComponent = linkedCoreAppForm.ApplicationFormComponent;
                            formStepVM.ApplicationFormComponentValue = appForm.FormComponents[linkedCoreAppForm.ApplicationFormComponent];
                        }
                    }
                    else
                    {
                        // On a mismatch the step stays enabled and carries this error message.
                        formStepVM.IsCopyComponentIdCorrect = false;
                        formStepVM.ErrorMessage = $"The existing copy appears to have an incorrect value as the Submittal ID.";
                    }
                }
            }

            return formStepVM;
        }

        /// <summary>
        /// Writes each component's value back to its source. Values for forms linked to the
        /// currently selected application go into cstCacheFormResults; all others go into formDtos.
        /// </summary>
        public void AssignComponentInputValues(List<FormComponentViewModel> formComponents)
        {
            // set component values from core form
            var appStep = processSteps.FirstOrDefault(x => x.Id == this.applicationStep.Id);

            foreach (var component in formComponents)
            {
                if (appStep is not null)
                {
                    var coreAppForm = appStep.AssociateFormsToApp.FirstOrDefault(x => x.ApplicationId == this.applicationStep.SelectedApplicationId && x.CoreFormId == int.Parse(component.CoreFormId));
                    if (coreAppForm is not null)
                    {

                        // Stores the value under the component Id in the cached result for that
                        // form, looked up by the parsed int form id; First throws if that form is
                        // not cached.
                        cstCacheFormResults.First(x => x.FormId == int.Parse(component.CoreFormId)).FormComponents[component.Id] = component.Value;
                    }
                    else
                    {
                        // formDtos are matched on the string CoreFormId; First throws when the
                        // form or the component is absent.
                        var coreForm = formDtos.First(x => x.Id == component.CoreFormId);
                        coreForm.FormComponents.First(x => x.Id == component.Id).Value = component.Value;
                    }
                }
                else
                {
                    var coreForm = formDtos.First(x => x.Id == component.CoreFormId);
                    coreForm.FormComponents.First(x => x.Id == component.Id).Value = component.Value;
                }
            }
        }
    }
}
