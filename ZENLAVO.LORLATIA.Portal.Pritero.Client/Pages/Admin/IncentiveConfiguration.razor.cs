/*
 * Admin page that edits the extra inputs of one incentive in an application and saves changes
 * automatically. On load it finds the channel workspace and the application, uses the incentive
 * template only for the display name, and builds input view models from the first matching
 * opportunity incentive. Add, edit and remove dialogs all go through IncentiveUpdated, which
 * records the time of the change and starts a shared timer. Each timer tick calls SaveIncentive,
 * which waits until a full quiet interval has passed. It then copies the inputs onto every
 * matching incentive and sends the whole workspace to the API.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/incentiveConfiguration/{channelId}/{applicationId}/{incentiveId}")]
    public partial class IncentiveConfiguration
    {
        [Inject]
        private IJSRuntime JsInterop { get; set; }

        [Inject]
        private Services.ApiClientService APIClient { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Route values that OnInitializedAsync uses to pick the workspace, the application and the
        /// incentive.
        /// </summary>
        [Parameter]
        public string ChannelId { get; set; }

        [Parameter]
        public string ApplicationId { get; set; }

        [Parameter]
        public string IncentiveId { get; set; }

        public string IncentiveName { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Set only after initialization has loaded everything.
        /// </summary>
        private bool IncentiveLoaded { get; set; } = false;

        /// <summary>
        /// Written by each edit and read by SaveIncentive to measure the quiet period since the
        /// last change.
        /// </summary>
        private DateTime LastChangeTimestamp { get; set; }

        // True if the incentive has changed
        private bool IncentiveChanged { get; set; } = false;

        /// <summary>
        /// Used both as the timer period and as the quiet window SaveIncentive requires, so a save
        /// comes at most about two periods after the last edit.
        /// </summary>
        private const int _timerTime = 1000;
        /// <summary>
        /// Keeps IncentiveUpdated from restarting a timer that is already running; SaveIncentive
        /// clears it when it stops the timer.
        /// </summary>
        private bool UpdateTimerRunning = false;

        /// <summary>
        /// AutoReset is true by default, so this ticks every interval until SaveIncentive stops it.
        /// </summary>
        System.Timers.Timer UpdateTimer = new System.Timers.Timer(_timerTime);

        private ChannelViewModel ChannelVM { get; set; }

        // A string to display to the user while saving
        private string SavingLabel { get; set; } = string.Empty;

        // List of additional incentive inputs
        private List<EvaluationInputViewModel> AdditionalIncentiveInputs { get; set; } = new List<EvaluationInputViewModel>();
        /// <summary>
        /// Shared between the edit and remove handlers and their dialog callbacks; it holds the
        /// input being edited or waiting for removal.
        /// </summary>
        private EvaluationInputViewModel SelectedAdditionalIncentiveInput { get; set; }

        // Whether or not to show the remove input dialog
        private bool IsRemoveAdditionalIncentiveInputVisible { get; set; }

        // Whether or not to show the add or edit input dialog
        private bool IsAddAdditionalIncentiveInputVisible { get; set; } = false;

        // The input name being edited
        private string EditingAdditionalIncentiveInputName { get; set; } = string.Empty;

        // Title for the input dialog
        private string AddAdditionalIncentiveInputTitle { get; set; }

        // Message to display when removing inputs
        private string RemoveAdditionalIncentiveInputMessage { get; set; } = string.Empty;

        // All of the names of the other inputs - used for validation
        private List<string> OtherInputNames { get; set; } = new List<string>();

        // All of the possible input types 
        private List<string> AllInputTypes { get; set; } = Enum.GetNames(typeof(EvaluationInputTypeDto)).ToList();

        // List of base qualifying expressions
        
        private List<DescriptiveQualifierViewModel> BaseQEs = new List<DescriptiveQualifierViewModel>();
        private DescriptiveQualifierViewModel BaseQEsToRemove { get; set; }
        private bool IsRemoveBaseQEVisible { get; set; }
        private string RemoveBaseQEMessage { get; set; } = string.Empty;

        private DescriptiveQualifierViewModel BaseQEsEditing { get; set; }
        private string EquationDialogFormula { get; set; }
        private bool IsEquationDialogVisible { get; set; }
        private List<IntellisenseItem> EquationDialogIntellisenseItems { get; set; } = new List<IntellisenseItem>();
        private List<string> EquationDialogStaticItems { get; set; } = new List<string>();
        private string EquationDialogErrorMessage { get; set; } = string.Empty;
        private string EquationDialogTitle { get; set; } = string.Empty;
        private bool RefreshEquationDialogIntellisense { get; set; } = false;
        private List<IntellisenseItem> QualifyingExpressionIntellisenseItems { get; set; } = new List<IntellisenseItem>();
        private List<string> QualifyingExpressionStaticItems { get; set; } = new List<string>();
        private List<IntellisenseItem> ApplicationInputIntellisenseItems { get; set; } = new List<IntellisenseItem>();

        private Dictionary<string, string> AvailableResourceOutputs { get; set; } = new Dictionary<string, string>();
        private List<string> AvailableIncentiveValueOutputNames { get; set; } = new List<string>();

        // Resource Output Equation Dialog
        private bool IsResourceOutputEquationVisible { get; set; } = false;

        // The currently selected incentive
        private IncentiveTemplateDto SelectedIncentive { get; set; }

        private ChannelWorkspaceDto ChannelWorkspace { get; set; }

        /// <summary>
        /// The application's opportunity incentives of this id: they share the incentive's settings.
        /// </summary>
        private List<IncentiveDto> Incentives => ChannelWorkspace.Application.ProjectOpportunities.SelectMany(x => x.Incentives ?? new List<IncentiveDto>()).Where(x => x.Id == IncentiveId).ToList();

        protected override async Task OnInitializedAsync()
        {
            // First throws if no workspace matches the channel id, and the same holds for the
            // application lookup below.
            ChannelWorkspace = (await APIClient.Admin_GetChannelWorkspaces()).First(x => x.ChannelId == ChannelId);
            ChannelVM = new ChannelViewModel(ChannelWorkspace.Channel);
            // Must come before the Incentives property is read, because that property reads
            // ChannelWorkspace.Application.
            ChannelWorkspace.Application = ChannelWorkspace.Channel.Applications.First(x => x.ApplicationId == ApplicationId);
            ApplicationName = ChannelWorkspace.Application.Name;
            // Every matching incentive shares the same settings, so the first one supplies the
            // inputs; First throws if none exists.
            var incentive = Incentives.First();
            // Matched on incentive.IncentiveId, not on the route id; the template may be missing,
            // hence the fallback name on the next line.
            SelectedIncentive = (await APIClient.Admin_GetApplicationDetails(ChannelId, ApplicationId, ChannelWorkspace.Application.Version)).IncentiveTemplates.FirstOrDefault(x => x.Id == incentive.IncentiveId);
            IncentiveName = SelectedIncentive?.Description ?? incentive.IncentiveId;
            // A null input list becomes an empty one, so the grid and the Count used for
            // DisplayOrder always have a list.
            AdditionalIncentiveInputs = (incentive.AdditionalIncentiveInputs ?? new List<EvaluationInputDto>()).Select(x => new EvaluationInputViewModel(x)).ToList();
            // Elapsed is raised on a thread-pool thread; InvokeAsync runs the save on the
            // component's dispatcher.
            UpdateTimer.Elapsed += (sender, e) => InvokeAsync(SaveIncentive);
            IncentiveLoaded = true;
        }

        /// <summary>
        /// Saves once no change has come for a timer interval.
        /// </summary>
        private async Task SaveIncentive()
        {
            // Example: an edit at 0 ms starts the timer and a second edit comes at 600 ms. The
            // 1000 ms tick sees only 400 ms and returns, leaving the timer running. The 2000 ms
            // tick sees 1400 ms and saves.
            if ((DateTime.Now - LastChangeTimestamp).TotalMilliseconds < _timerTime)
            {
                return;
            }
            UpdateTimer.Stop();
            UpdateTimerRunning = false;
            // Each matching incentive gets a new list holding the same underlying DTOs that the
            // view models wrap.
            Incentives.ForEach(x => x.AdditionalIncentiveInputs = AdditionalIncentiveInputs.Select(i => i._model).ToList());
            // The whole workspace is sent, not just this incentive.
            var errors = await APIClient.Admin_UpdateApplication(ChannelWorkspace, ApplicationId, ChannelWorkspace.Application.Version);
            IncentiveChanged = false;
            // Any returned errors replace the label, joined with spaces; otherwise it reads
            // "Saved".
            SavingLabel = errors.Any() ? string.Join(" ", errors) : "Saved";
            // Needed because the save starts from the timer and not from a UI event, so Blazor
            // would not re-render on its own.
            StateHasChanged();
        }

        /// <summary>
        /// The input value is ignored; any text change only starts the debounced save.
        /// </summary>
        private void TextChanged(object theUserInput)
        {
            IncentiveUpdated();
        }

        private void ResourceOutputTypeChanged()
        {
            IncentiveUpdated();
        }

        /// <summary>
        /// Each call pushes the quiet window forward, so a run of quick edits leads to a single
        /// save after the last one.
        /// </summary>
        private void IncentiveUpdated()
        {
            IncentiveChanged = true;
            SavingLabel = "Saving...";
            LastChangeTimestamp = DateTime.Now;
            if (!UpdateTimerRunning)
            {
                UpdateTimerRunning = true;
                UpdateTimer.Start();
            }
        }

        /// <summary>
        /// The new input defaults to Number with no parents, and DisplayOrder equals the current
        /// count, so with three inputs it gets 3 and sorts last. An empty editing name tells
        /// SaveAdditionalIncentiveInput that this is an add.
        /// </summary>
        private void AddAdditionalIncentiveInput()
        {
            SelectedAdditionalIncentiveInput = new EvaluationInputViewModel(new EvaluationInputDto { Type = EvaluationInputTypeDto.Number, ParentInputs = new List<string>(), DisplayOrder = AdditionalIncentiveInputs.Count });
            EditingAdditionalIncentiveInputName = string.Empty;
            OtherInputNames = AdditionalIncentiveInputs.Select(x => x.Name).ToList();
            AddAdditionalIncentiveInputTitle = "Add Incentive Input";
            IsAddAdditionalIncentiveInputVisible = true;
        }

        /// <summary>
        /// Only hides the dialog; nothing is marked changed, so no save is scheduled.
        /// </summary>
        private void CancelIncentiveInput(bool isCanceled)
        {
            IsAddAdditionalIncentiveInputVisible = false;
        }

        /// <summary>
        /// Only add mode appends to the list; in edit mode the list is left as it is, but a save is
        /// still scheduled.
        /// </summary>
        private void SaveAdditionalIncentiveInput(EvaluationInputViewModel input)
        {
            if (string.IsNullOrEmpty(EditingAdditionalIncentiveInputName))
            {
                AdditionalIncentiveInputs.Add(input);
            }
            IsAddAdditionalIncentiveInputVisible = false;
            IncentiveUpdated();
        }

        /// <summary>
        /// The names of the other inputs leave out the selected one, so keeping its own name does
        /// not count as a duplicate.
        /// </summary>
        private void EditAdditionalIncentiveInput(GridCommandEventArgs args)
        {
            SelectedAdditionalIncentiveInput = args.Item as EvaluationInputViewModel;
            EditingAdditionalIncentiveInputName = SelectedAdditionalIncentiveInput.Name;
            OtherInputNames = AdditionalIncentiveInputs.Where(x => x != SelectedAdditionalIncentiveInput).Select(x => x.Name).ToList();
            AddAdditionalIncentiveInputTitle = "Edit Incentive Input";
            IsAddAdditionalIncentiveInputVisible = true;
        }

        /// <summary>
        /// Only stores the selection and asks for confirmation; the removal happens in the
        /// confirmation handler.
        /// </summary>
        private void RemoveAdditionalIncentiveInput(GridCommandEventArgs args)
        {
            SelectedAdditionalIncentiveInput = args.Item as EvaluationInputViewModel;
            RemoveAdditionalIncentiveInputMessage = $"Remove the input {SelectedAdditionalIncentiveInput.Name}?";
            IsRemoveAdditionalIncentiveInputVisible = true;
        }

        /// <summary>
        /// A declined confirmation just closes the dialog; a confirmed removal also schedules a
        /// save.
        /// </summary>
        private void RemoveAdditionalIncentiveInputConfirmed(bool shouldRemove)
        {
            if (shouldRemove)
            {
                AdditionalIncentiveInputs.Remove(SelectedAdditionalIncentiveInput);
                IncentiveUpdated();
            }
            IsRemoveAdditionalIncentiveInputVisible = false;
        }
    }
}
