/*
 * Keeps the editor's selections and handlers for process steps and managed inputs. EditProcessStep
 * loads a step, or a blank one, into SelectedProcessStep, and the type, application and mapping
 * handlers reshape it while the editor is open. SaveProcessStep then checks the title, inserts or
 * replaces the step in its process by Id, and awaits Changed. The managed-input handlers change
 * the grid item they were handed, so SaveManagedInput only closes the modal and awaits Changed.
 * Lookups such as FirmSelectorInputIds are rebuilt from Channel on every read.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using WorkflowForm = ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.Form;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

/// <summary>
/// The workflow editor's state and handlers: it edits the steps of the channel's workflow processes in place and
/// reports each saved step through Changed.
/// </summary>
public partial class ProjectWorkflow
{
    /// <summary>
    /// FirmSelectorInputIds, SaveProcessStep and the managed-input handlers read this channel's
    /// processes and applications, so it must be set before they run.
    /// </summary>
    [Parameter] public ChannelViewModel Channel { get; set; }
    [Parameter] public EventCallback Changed { get; set; }

    /// <summary>
    /// This map is used both ways. A name picks the type to create in OnStepTypeSelectionChanged,
    /// and a step's exact runtime type finds its name in EditProcessStep, so any type not listed
    /// here, including the plain ProcessStepDto of a new step, yields a null name.
    /// </summary>
    private static readonly Dictionary<string, Type> StepTypes = new()
    {
        ["Customer Eligibility"] = typeof(CustomerEligibilityStepDto), ["Select Application"] = typeof(SelectApplicationStepDto),
        ["Form"] = typeof(FormStepDto), ["Measure Builder"] = typeof(MeasureBuilderStepDto),
        ["Document Checklist"] = typeof(DocumentChecklistStepDto), ["Review and Submit"] = typeof(ReviewAndSubmitStepDto)
    };
    private List<string> AllProcessSteps => StepTypes.Keys.ToList();
    private Dictionary<string, InputAccessDto> InputAccessScopes => Enum.GetValues<InputAccessDto>().ToDictionary(x => x.ToString());
    private Dictionary<string, ProcessUserAccessScopeDto> NotificationActionUserScopes => Enum.GetValues<ProcessUserAccessScopeDto>().ToDictionary(x => x.ToString());
    /// <summary>
    /// Gathers the input components of every form step in every process, keeps the first of each Id
    /// and maps Id to Name. For example, two form steps sharing input "a1" give one entry, and form
    /// steps with no Form add nothing.
    /// </summary>
    private Dictionary<string, string> FirmSelectorInputIds => Channel.ProjectWorkflow.Processes.SelectMany(p => p.ProcessSteps).OfType<FormStepDto>()
        .SelectMany(s => s.Form?.Components ?? new()).OfType<InputFormComponentDto>().DistinctBy(x => x.Id).ToDictionary(x => x.Id, x => x.Name);
    private List<string> AvailableEventActions { get; } = new() { "Notification", "SetSubmittalProperty", "SetSubmittalFirmOwner" };

    private WorkflowProcessDto SelectedProcess { get; set; }
    private ProcessStepDto SelectedProcessStep { get; set; }
    private string SelectedProcessStepName { get => SelectedProcessStep?.DisplayTitle; set => SelectedProcessStep.DisplayTitle = value; }
    private string SelectedProcessStepType { get; set; }
    private string StepEditorErrorMessage { get; set; }
    private bool IsProcessStepEditorVisible { get; set; }
    private List<WorkflowForm> CoreApplicationFormMappings { get; set; } = new();

    private ManagedInputDto SelectedManagedInput { get; set; }
    private MappingMode SelectedMappingMode { get; set; }
    private Dictionary<string, ApplicationDetailsDto> ApplicationsDetails { get; set; } = new();
    private bool IsEditManagedInputModalVisible { get; set; }
    private bool IsEditManagedInputModalLoading { get; set; }
    private RenderFragment ValueMappingGridSettings, BooleanValueDropDownSettings, OptionValueDropDownSettings;

    private record EventSteps(List<EventStep> Steps);
    private record EventStep(string Name, List<StepActionDto> Actions);
    private EventSteps Event { get; set; }
    private EventStep CurrentStep { get; set; }
    private StepActionDto SelectedEventAction { get; set; }
    private string SelectedEventActionName { get => SelectedEventAction?.Name; set => SelectedEventAction.Name = value; }
    private string SelectedActionType { get; set; }
    private string NewTeamMemberName { get; set; }
    private string ActionEditorErrorMessage { get; set; }
    private string Title { get; set; }
    private bool IsActionEditorVisible { get; set; }

    private void EditProcessStep(WorkflowProcessDto process, ProcessStepDto step)
    {
        SelectedProcess = process;
        SelectedProcessStep = step ?? new ProcessStepDto();
        SelectedProcessStepType = StepTypes.FirstOrDefault(x => x.Value == SelectedProcessStep.GetType()).Key;
        // Only the application ids of the linked forms are copied, and a non-form step or a null
        // list starts the editor with no mappings.
        CoreApplicationFormMappings = ((step as FormStepDto)?.LinkedCoreApplicationForms ?? new()).Select(x => new WorkflowForm { ApplicationId = x.ApplicationId }).ToList();
        StepEditorErrorMessage = null;
        IsProcessStepEditorVisible = true;
    }

    /// <summary>
    /// A step of another type replaces the selected one, keeping its id, order and title.
    /// </summary>
    private void OnStepTypeSelectionChanged(object value)
    {
        // Returns when no type is chosen or the chosen type equals the current one, so picking the
        // same type again keeps the step's settings.
        if (SelectedProcessStepType == null || StepTypes[SelectedProcessStepType] == SelectedProcessStep.GetType()) return;
        var step = (ProcessStepDto)Activator.CreateInstance(StepTypes[SelectedProcessStepType]);
        (step.Id, step.ExecutionOrder, step.DisplayTitle) = (SelectedProcessStep.Id, SelectedProcessStep.ExecutionOrder, SelectedProcessStep.DisplayTitle);
        if (step is FormStepDto form)
        {
            (form.Form, form.Applications, form.LinkedCoreApplicationForms, form.CollectOnlyInputCoreApplicationList) = (new FormDto { Title = step.DisplayTitle }, new(), new(), new());
        }
        if (step is SelectApplicationStepDto select)
        {
            (select.QualifierForm, select.QualifierMappings, select.ManagedInputs) = (new FormDto(), new(), new());
        }
        // Only the selection changes here; the process still holds the old object until
        // SaveProcessStep finds it by the kept Id and replaces it at that index.
        SelectedProcessStep = step;
    }

    private async Task SaveProcessStep()
    {
        if (string.IsNullOrWhiteSpace(SelectedProcessStep.DisplayTitle))
        {
            StepEditorErrorMessage = "Display Title is required";
            return;
        }
        if (SelectedProcessStep is FormStepDto form && form.LinkToCoreApplicationForms)
        {
            // Builds one link per mapping, in mapping order. An existing link for that application
            // is kept with its CoreFormId; otherwise a new one takes that channel application's
            // first core input form, or null. Links [A→f1] and mappings [A, B], where B's first
            // form is f9, give [A→f1, B→f9]. Each mapping id must exist in Channel.Applications,
            // since First needs a match.
            form.LinkedCoreApplicationForms = CoreApplicationFormMappings.Select(m => form.LinkedCoreApplicationForms.FirstOrDefault(l => l.ApplicationId == m.ApplicationId)
                ?? new LinkedCoreApplicationFormDto { ApplicationId = m.ApplicationId, CoreFormId = Channel.Applications.First(a => a.ApplicationId == m.ApplicationId).CoreApplicationInputForms.FirstOrDefault()?.Id }).ToList();
        }
        var index = SelectedProcess.ProcessSteps.FindIndex(x => x.Id == SelectedProcessStep.Id);
        if (SelectedProcessStep.Id == null || index < 0)
        {
            // The "N" format gives 32 hex digits with no hyphens, and the first 24 of them become
            // the Id.
            SelectedProcessStep.Id = Guid.NewGuid().ToString("N")[..24];
            // Appends after the highest order without filling gaps: orders 1, 2 and 5 give 6. For
            // an empty process, DefaultIfEmpty supplies the type's default before adding 1.
            SelectedProcessStep.ExecutionOrder = SelectedProcess.ProcessSteps.Select(x => x.ExecutionOrder).DefaultIfEmpty().Max() + 1;
            SelectedProcess.ProcessSteps.Add(SelectedProcessStep);
        }
        else
        {
            SelectedProcess.ProcessSteps[index] = SelectedProcessStep;
        }
        IsProcessStepEditorVisible = false;
        await Changed.InvokeAsync();
    }

    private void SelectedFormApplicationsChanged(object value) => StepEditorErrorMessage = null;

    private void OnLinkCoreFormCheckboxChanged(bool value)
    {
        ((FormStepDto)SelectedProcessStep).LinkToCoreApplicationForms = value;
        CoreApplicationFormMappings = value ? CoreApplicationFormMappings : new();
    }

    /// <summary>
    /// Rebuilds the list in the order of appIds, reusing the existing entry for each id still
    /// chosen. For example, [A, B] with appIds [B, C] becomes [B, new C], and A's entry is dropped.
    /// </summary>
    private void OnMultiApplicationValueChanged(List<string> appIds) =>
        CoreApplicationFormMappings = appIds.Select(id => CoreApplicationFormMappings.FirstOrDefault(m => m.ApplicationId == id) ?? new WorkflowForm { ApplicationId = id }).ToList();

    /// <summary>
    /// The application id must already be in the list, since FindIndex returns -1 otherwise; a null
    /// form resets that entry to a bare one for the id.
    /// </summary>
    private void OnCoreApplicationFormMappingValueChanged(string applicationId, WorkflowForm form) =>
        CoreApplicationFormMappings[CoreApplicationFormMappings.FindIndex(m => m.ApplicationId == applicationId)] = form ?? new WorkflowForm { ApplicationId = applicationId };

    private SelectApplicationStepDto SelectStep => (SelectApplicationStepDto)SelectedProcessStep;

    private void AddQualifierMapping() => SelectStep.QualifierMappings.Add(new QualifierMappingDto { Expression = "", Applications = Channel.Applications.Select(a => a.ApplicationId).ToList() });

    private void OnEditQualifierMappingClick(GridCommandEventArgs args) { }

    private void OnRemoveQualifierMappingClick(GridCommandEventArgs args) => SelectStep.QualifierMappings.Remove((QualifierMappingDto)args.Item);

    /// <summary>
    /// Adds every input of the channel's applications that the step does not manage yet.
    /// </summary>
    private void AddManagedInputs() => SelectStep.ManagedInputs.AddRange(Channel.Applications.SelectMany(a => (a.ApplicationInputs ?? new()).Select(i => new ManagedInputDto { ApplicationId = a.ApplicationId, ApplicationName = a.Name, InputName = i.Name }))
        .Where(m => !SelectStep.ManagedInputs.Any(x => x.ApplicationId == m.ApplicationId && x.InputName == m.InputName)).ToList());

    private void OnEditManagedInputClick(GridCommandEventArgs args)
    {
        SelectedManagedInput = (ManagedInputDto)args.Item;
        // Direct mode is read only from exactly one mapping whose Expression equals "True"
        // (bool.TrueString, compared case-sensitively). Any other set, including an empty one,
        // opens in Table mode.
        SelectedMappingMode = SelectedManagedInput.ValueMappings.Count == 1 && SelectedManagedInput.ValueMappings[0].Expression == bool.TrueString ? MappingMode.Direct : MappingMode.Table;
        ApplicationsDetails = Channel.Applications.ToDictionary(a => a.ApplicationId, a => new ApplicationDetailsDto { ApplicationInputs = a.ApplicationInputs ?? new() });
        IsEditManagedInputModalVisible = true;
    }

    private void OnRemoveManagedInputClick(GridCommandEventArgs args) => SelectStep.ManagedInputs.Remove((ManagedInputDto)args.Item);

    private void OnManagedInputValueMappingModeChanged(MappingMode mode)
    {
        SelectedMappingMode = mode;
        // Switching mode drops all existing mappings, so rows from one mode never carry into the
        // other.
        SelectedManagedInput.ValueMappings.Clear();
    }

    /// <summary>
    /// New rows start at "True" and take the next id after the highest: ids 1 and 3 give 4.
    /// </summary>
    private void AddManagedInputMapping() => SelectedManagedInput.ValueMappings.Add(new ManagedValueMappingDto { Expression = bool.TrueString, ValueMappingId = SelectedManagedInput.ValueMappings.Select(x => x.ValueMappingId).DefaultIfEmpty().Max() + 1 });

    private void EditManagedInputMapping(GridCommandEventArgs args) { }

    private void DeleteManagedInputMapping(GridCommandEventArgs args) => SelectedManagedInput.ValueMappings.Remove((ManagedValueMappingDto)args.Item);

    /// <summary>
    /// Reorders by swapping the two rows' ValueMappingIds rather than moving list items. Dropping
    /// id 3 onto id 1 gives the dragged row 1 and the target row 3, and every other row keeps its
    /// id.
    /// </summary>
    private void OnRowDropHandler(GridRowDropEventArgs<ManagedValueMappingDto> args) =>
        (args.Item.ValueMappingId, args.DestinationItem.ValueMappingId) = (args.DestinationItem.ValueMappingId, args.Item.ValueMappingId);

    private async Task SaveManagedInput()
    {
        // Nothing is copied back here; the value mappings were already changed on
        // SelectedManagedInput by the handlers above.
        IsEditManagedInputModalVisible = false;
        await Changed.InvokeAsync();
    }

    private void CleanActionParts() => (ActionEditorErrorMessage, NewTeamMemberName) = (null, "");
}
