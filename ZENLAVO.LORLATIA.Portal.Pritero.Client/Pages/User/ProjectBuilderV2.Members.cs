/*
 * Supplies the project wizard with lookups over the built step view models, ordering checks
 * between steps, collection of form answers, building of a new submittal's steps and a back
 * action. Most properties are recomputed from ProcessStepVMs on every read, so they follow the
 * collection that BuildNewProcessStepVMs replaces. The wizard's position is held three ways at
 * once: the FocusedStep flag, CurrentProcessStepId and WizardIndex. The build and back paths
 * update all three together.
 */
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// The members that the wizard's parts call and none of them declares.
    /// </summary>
    public partial class ProjectBuilderV2
    {
        /// <summary>
        /// Set at start from the signed-in user's roles on this channel.
        /// </summary>
        private bool IsChannelAdmin { get; set; }

        /// <summary>
        /// Each channel application's qualifier configurations: those of its opportunities merged.
        /// </summary>
        private Dictionary<ApplicationVersionDto, QualifierConfigurationsDto> IncentiveQualifierConfigurations =>
            Channel.Applications.ToDictionary(app => app, app => new QualifierConfigurationsDto
            {
                VisibleQualifiers = (app.ProjectOpportunities ?? new List<OpportunityDto>())
                    .Where(x => x.IncentiveQualifierConfigurations != null)
                    .SelectMany(x => x.IncentiveQualifierConfigurations.Values)
                    .SelectMany(x => x.VisibleQualifiers ?? new List<QualifierDto>()).ToList()
            });

        /// <summary>
        /// The steps of the submittal as they were built from it.
        /// </summary>
        private IEnumerable<ProcessStepViewModel> SubmittalComponentVMs => ProcessStepVMs;

        private IEnumerable<ProcessStepViewModel> Steps => ProcessStepVMs;

        private ProjectBuilderV2 _projectBuilderApi => this;

        /// <summary>
        /// Each of these gives the first step of its kind, or null when the process has none.
        /// </summary>
        private SelectApplicationStepViewModel appStepVM => ProcessStepVMs.OfType<SelectApplicationStepViewModel>().FirstOrDefault();

        private MeasureBuilderStepViewModel measureBuilderVM => ProcessStepVMs.OfType<MeasureBuilderStepViewModel>().FirstOrDefault();

        /// <summary>
        /// Reads and writes through the measure builder step, so that step must exist.
        /// </summary>
        private List<MeasureViewModel> selectedMeasures { get => measureBuilderVM.SelectedMeasures; set => measureBuilderVM.SelectedMeasures = value; }

        /// <summary>
        /// False when there is no application step.
        /// </summary>
        private bool applicationStepValidated => appStepVM?.IsValid ?? false;

        /// <summary>
        /// True when at least one channel application configures a utility account type.
        /// </summary>
        private bool AreApplicationsConfiguredForUtilityAccounts => Channel.Applications.Any(x => x.UtilityAccountTypes.Any());

        /// <summary>
        /// The measure whose card header is being customized.
        /// </summary>
        private MeasureViewModel measure;

        /// <summary>
        /// Matches the measure being customized to a qualified opportunity by its product
        /// opportunity guid. The result is null without a measure or a builder step.
        /// </summary>
        private OpportunityViewModel opportunity => measureBuilderVM?.QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure?.ProductOpportunityGuid);

        private Task<List<OpportunityDto>> GetPotentialOpportunities() => APIClient.WorkflowGetQualifiedOpportunities(SubmittalDto.Id);

        private bool CheckTransactionType(TransactionTypeEnum transactionType) => transactionType == Channel.TransactionType;

        /// <summary>
        /// Gives -1 when the process has no step of type T, so any step with order 0 or above
        /// counts as later. Example: an application step at order 2 makes steps at 3 and up later.
        /// </summary>
        private int ExecutionOrderOf<T>() => ProcessStepVMs.OfType<T>().Cast<ProcessStepViewModel>().Select(x => x.ExecutionOrder).DefaultIfEmpty(-1).First();

        private bool IsGreaterThanApplicationStep(ProcessStepViewModel step) => step.ExecutionOrder > ExecutionOrderOf<SelectApplicationStepViewModel>();

        private bool IsGreaterThanCustomerEligibilityStep(ProcessStepViewModel step) => step.ExecutionOrder > ExecutionOrderOf<CustomerEligibilityStepViewModel>();

        /// <summary>
        /// Collects the form answers of the application step and of every form step for the final
        /// submit, and picks up the measure builder step.
        /// </summary>
        private void QualifierMappings(ProcessStepViewModel step, ref MeasureBuilderStepViewModel measureBuilderStep, ref List<FormQualifierMappings> qualifierMappings)
        {
            // The ref parameters carry results out across the per-step calls: the builder step is
            // remembered, and each application or form step adds one mapping.
            if (step is MeasureBuilderStepViewModel measureStep)
            {
                measureBuilderStep = measureStep;
            }
            else if (step is SelectApplicationStepViewModel applicationStep)
            {
                qualifierMappings.Add(new FormQualifierMappings { FormId = applicationStep.FormId, Qualifiers = CreateFormQualifiers(applicationStep.FormComponents) });
            }
            else if (step is FormStepViewModel formStep)
            {
                // Form steps also pass their LinkedCoreFirmId, which the application step has no
                // counterpart for.
                qualifierMappings.Add(new FormQualifierMappings { FormId = formStep.FormId, CoreFormId = formStep.LinkedCoreFirmId, Qualifiers = CreateFormQualifiers(formStep.FormComponents) });
            }
        }

        /// <summary>
        /// Builds the steps of a process for a new submittal, each at its defaults, and focuses the
        /// first shown one. Steps that depend on the chosen program stay hidden until it is chosen.
        /// </summary>
        private Task BuildNewProcessStepVMs(WorkflowProcessDto process)
        {
            ProcessStepVMs = new ObservableCollection<ProcessStepViewModel>();
            WizardIndex = 0;
            var steps = process.ProcessSteps.OrderBy(x => x.ExecutionOrder).ToList();
            // A missing step gets int.MaxValue, so the other step counts as first. Example:
            // eligibility at 1 and application at 3 make eligibility IsFirst and application not;
            // with no application step, eligibility is first.
            var applicationOrder = steps.FirstOrDefault(x => x is SelectApplicationStepDto)?.ExecutionOrder ?? int.MaxValue;
            var eligibilityOrder = steps.FirstOrDefault(x => x is CustomerEligibilityStepDto)?.ExecutionOrder ?? int.MaxValue;

            foreach (var processStep in steps)
            {
                // Each DTO kind maps to its view model; form steps go through
                // CheckFormPermissions. An unknown kind gives null and is skipped below.
                // Eligibility gets one configuration per utility account type across all
                // applications, with the first seen entry kept.
                ProcessStepViewModel stepVM = processStep switch
                {
                    CustomerEligibilityStepDto customer => new CustomerEligibilityStepViewModel(customer)
                    {
                        IsFirst = customer.ExecutionOrder < applicationOrder,
                        IsVisible = Channel.Applications.Any(x => x.AccountValidationEnabled),
                        UtilityAccountTypes = Channel.Applications.SelectMany(x => x.UtilityAccountTypes).GroupBy(x => x.UtilityAccountType).Select(y => y.First()).ToList()
                    },
                    SelectApplicationStepDto application => new SelectApplicationStepViewModel(application)
                    {
                        IsFirst = application.ExecutionOrder < eligibilityOrder,
                        Applications = Channel.Applications,
                        ChannelFirmId = Firm?.ChannelFirmId
                    },
                    MeasureBuilderStepDto builder => new MeasureBuilderStepViewModel(builder)
                    {
                        SelectedMeasures = new List<MeasureViewModel> { new MeasureViewModel(new MeasureDto(), null) }
                    },
                    FormStepDto form => CheckFormPermissions(form),
                    DocumentChecklistStepDto checklist => new DocumentChecklistStepViewModel(checklist),
                    ReviewAndSubmitStepDto review => new ReviewAndSubmitStepViewModel(review) { Channel = Channel },
                    _ => null
                };

                if (stepVM == null)
                {
                    continue;
                }

                // When the whole channel has exactly one utility account type, it is chosen up
                // front along with its description.
                if (stepVM is CustomerEligibilityStepViewModel eligibilityStepVM && eligibilityStepVM.UtilityAccountTypes.Count == 1)
                {
                    eligibilityStepVM.UtilityAccountTypeId = eligibilityStepVM.UtilityAccountTypes[0].UtilityAccountType;
                    eligibilityStepVM.UtilityAccountDescription = eligibilityStepVM.UtilityAccountTypes[0].Description;
                }
                else if (stepVM is FormStepViewModel formStepVM)
                {
                    // A form step is shown only when it is not linked to core application forms or
                    // collect-only inputs, is not tied to specific applications and has
                    // components.
                    formStepVM.IsVisible = !formStepVM.LinkToCoreApplicationForms && !formStepVM.AssignCollectOnlyCoreApplicationInputs
                        && (formStepVM.Applications == null || !formStepVM.Applications.Any()) && formStepVM.FormComponents.Any();
                }

                stepVM.ChannelId = Channel.Id;
                ProcessStepVMs.Add(stepVM);
            }

            // The first visible step in execution order starts focused and enabled. If no step is
            // visible, nothing is focused.
            var firstStep = ProcessStepVMs.FirstOrDefault(x => x.IsVisible);
            if (firstStep != null)
            {
                firstStep.FocusedStep = true;
                firstStep.IsStepDisabled = false;
                CurrentProcessStepId = firstStep.Id;
            }

            StateHasChanged();
            // Completes synchronously; the Task return only lets callers await it.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Goes back to the nearest shown step before the focused one.
        /// </summary>
        private void WizardPreviousButtonClick()
        {
            // First throws if no step is focused.
            var currentStep = ProcessStepVMs.First(x => x.FocusedStep);
            // Hidden steps are skipped. On the first shown step there is no earlier one and
            // nothing changes.
            var previousStep = ProcessStepVMs.Where(x => x.IsVisible && x.ExecutionOrder < currentStep.ExecutionOrder).OrderBy(x => x.ExecutionOrder).LastOrDefault();
            if (previousStep == null)
            {
                return;
            }

            // The left step's errors are cleared so they are not shown when it is reached again.
            currentStep.ClearErrorMessages();
            currentStep.FocusedStep = false;
            previousStep.FocusedStep = true;
            CurrentProcessStepId = previousStep.Id;
            // WizardIndex counts visible steps only. Example: visible orders 1, 3 and 4, with
            // focus moving from 4 to 3, give index 1.
            WizardIndex = ProcessStepVMs.Where(x => x.IsVisible).OrderBy(x => x.ExecutionOrder).ToList().IndexOf(previousStep);
            StateHasChanged();
        }

        private void UseTestModeConfirmation(bool useTestMode)
        {
            UseTestMode = useTestMode;
            IsConfirmTestModeDialogVisible = false;
        }
    }
}
