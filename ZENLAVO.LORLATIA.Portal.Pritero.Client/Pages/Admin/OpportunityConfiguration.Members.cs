/*
 * Backs an admin page that edits one opportunity of one application version in a channel
 * workspace. Start-up loads the workspace, picks the application and opportunity by id, and
 * fetches the incentive templates for that application version. The chosen template ids then
 * decide which IncentiveDto entries the opportunity holds and which template is shown in detail.
 * Most grids edit the opportunity's own lists in place. The additional inputs are kept as view
 * models and written back into the opportunity only when saving. Saving sends the whole workspace,
 * while validating and publishing send only the channel id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class OpportunityConfiguration
    {
        [Inject]
        private ApiClientService APIClient { get; set; }

        private TelerikNotification TelerikNotification { get; set; }
        private List<string> SelectedIncentiveIds { get; set; } = new List<string>();
        private List<IncentiveTemplateDto> CurrentIncentiveTemplates { get; set; } = new List<IncentiveTemplateDto>();
        private string SelectedIncentiveTemplateId { get; set; }
        /// <summary>
        /// These template lookups are recomputed on each read from SelectedIncentiveTemplateId, so
        /// they follow the detail selection and give null when nothing matches.
        /// </summary>
        private IncentiveTemplateDto SelectedIncentiveTemplate => CurrentIncentiveTemplates.FirstOrDefault(x => x.Id == SelectedIncentiveTemplateId);
        private IncentiveDto SelectedOppIncentive => SelectedOpportunity?.Incentives?.FirstOrDefault(x => x.IncentiveId == SelectedIncentiveTemplateId);
        /// <summary>
        /// Example: rules with codes A, B, A give Incentive, A, B, with the fixed Incentive entry
        /// first and repeats dropped. With no template or no rules the list is empty, without even
        /// Incentive.
        /// </summary>
        private List<string> AvailableIncentiveValueOutputNames => SelectedIncentiveTemplate?.OutputRules?.Select(x => x.IncentiveCode).Prepend("Incentive").Distinct().ToList() ?? new List<string>();
        /// <summary>
        /// Gives the rule codes of the detailed template that are not yet in SelectedRules; Except
        /// also drops repeated codes.
        /// </summary>
        private List<string> AvailableRules => (SelectedIncentiveTemplate?.OutputRules?.Select(x => x.IncentiveCode) ?? Enumerable.Empty<string>()).Except(SelectedRules).ToList();
        private List<string> SelectedRules { get; set; } = new List<string>();
        private List<EvaluationInputViewModel> AdditionalOpportunityInputs { get; set; } = new List<EvaluationInputViewModel>();
        /// <summary>
        /// When the opportunity or its list is null, these three return a new list that is not
        /// attached to the opportunity. AddAdditionalOpportunityOutput therefore creates the real
        /// list before adding.
        /// </summary>
        private List<OpportunityOutputDto> AdditionalOpportunityOutputs => SelectedOpportunity?.OpportunityOutputs ?? new List<OpportunityOutputDto>();
        private List<DisplayInputDto> DisplayInputs => SelectedOpportunity?.DisplayInputs ?? new List<DisplayInputDto>();
        private List<MeasureQualificationShortCircuitDto> ShortCircuits => SelectedOpportunity?.MeasureQualificationShortCircuits ?? new List<MeasureQualificationShortCircuitDto>();
        private VirtualIncentiveInputDto SelectedVirtualInput { get; set; }
        private List<IntellisenseItem> ShortCircuitExpressionIntellisenseItems => AdditionalOpportunityInputs.Select(x => new IntellisenseItem { Name = x.Name }).ToList();
        private List<string> EquationDialogStaticItems { get; set; } = new List<string>();
        private bool IsAddMapping { get; set; }
        private bool IsAddOrEditMappingModalVisible { get; set; }
        private bool IsPublishChannelConfirmationDialogVisible { get; set; }
        private bool IsPublishing { get; set; }
        private string PublishChannelMessage { get; set; } = "Publish the channel's saved workspace?";
        private string PublishChannelConfirmationErrorMessage { get; set; }
        private EvaluationInputViewModel SelectedAdditionalOpportunityInput { get; set; }
        private bool IsAddAdditionalOpportunityInputVisible { get; set; }
        private IncentiveToOpportunityOutputMappingDto SelectedOutputMapping { get; set; }
        private bool IsIncentiveValueFormulaVisible { get; set; }
        /// <summary>
        /// Zero while the workspace has no application.
        /// </summary>
        private int ApplicationVersion => ChannelWorkspace?.Application?.Version ?? 0;

        protected override async Task OnInitializedAsync()
        {
            // The markup reads these without null checks while the workspace loads.
            (ChannelWorkspace, SelectedOpportunity) = (new ChannelWorkspaceDto { Channel = new ChannelDto(), Application = new ApplicationVersionDto() }, new OpportunityDto());
            // Replaces the placeholders. First throws if the channel, application or opportunity
            // id matches nothing.
            ChannelWorkspace = (await APIClient.Admin_GetChannelWorkspaces()).First(x => x.ChannelId == ChannelId);
            ChannelWorkspace.Application = ChannelWorkspace.Channel.Applications.First(x => x.ApplicationId == ApplicationId);
            SelectedOpportunity = ChannelWorkspace.Application.ProjectOpportunities.First(x => x.Guid == OpportunityId);
            // Uses ApplicationVersion, which reads the application just put on the workspace, so
            // this call must come after that assignment.
            AvailableIncentiveTemplates = (await APIClient.Admin_GetApplicationDetails(ChannelId, ApplicationId, ApplicationVersion)).IncentiveTemplates;
            SelectedOpportunity.Incentives ??= new List<IncentiveDto>();
            // Runs the selection logic on the stored ids so the template list, the detail
            // selection and the output mappings are set up as if the user had chosen them. It
            // needs AvailableIncentiveTemplates loaded first, since it filters that list.
            SelectedIncentivesChanged(SelectedOpportunity.Incentives.Select(x => x.IncentiveId).ToList());
            // A missing input list becomes empty. Each DTO is wrapped in a view model that
            // SaveChanges unwraps again.
            AdditionalOpportunityInputs = (SelectedOpportunity.ProjectOpportunityInputs ?? new List<EvaluationInputDto>()).Select(x => new EvaluationInputViewModel(x)).ToList();
        }

        private void SelectedIncentivesChanged(List<string> ids)
        {
            SelectedIncentiveIds = ids;
            // An empty choice is still applied, but it is flagged with an error message.
            IncentiveSelectionErrorMessage = ids.Any() ? null : "At least one Core Incentive Template must be selected.";
            // Removes incentives whose template was deselected, then adds one entry per newly
            // chosen id, using the id as both Id and IncentiveId, so kept entries keep their
            // settings. Example: with incentives A and B and chosen ids B and C, A is removed, B
            // is kept and C is added.
            SelectedOpportunity.Incentives.RemoveAll(x => !ids.Contains(x.IncentiveId));
            SelectedOpportunity.Incentives.AddRange(ids.Where(id => SelectedOpportunity.Incentives.All(x => x.IncentiveId != id))
                .Select(id => new IncentiveDto { Id = id, IncentiveId = id, AdditionalOutputs = new List<IncentiveToOpportunityOutputMappingDto>(), EquipmentSearchResultStyles = new List<EquipmentSearchResultStyleDto>() }));
            // Keeps the order of the available templates, not the order of the chosen ids.
            CurrentIncentiveTemplates = AvailableIncentiveTemplates.Where(x => ids.Contains(x.Id)).ToList();
            // Details the first chosen template. With none chosen, the null falls back to the
            // previous selection in DetailedIncentiveChanged.
            DetailedIncentiveChanged(CurrentIncentiveTemplates.FirstOrDefault()?.Id);
        }

        private void DetailedIncentiveChanged(object value)
        {
            // A null or non-string value keeps the current template.
            // AddAdditionalOpportunityOutput uses this to rerun the mapping sync without changing
            // the selection.
            SelectedIncentiveTemplateId = value as string ?? SelectedIncentiveTemplateId;
            if (SelectedOppIncentive != null)
            {
                SelectedOppIncentive.AdditionalOutputs ??= new List<IncentiveToOpportunityOutputMappingDto>();
                SelectedOppIncentive.EquipmentSearchResultStyles ??= new List<EquipmentSearchResultStyleDto>();
                // Adds a mapping for each opportunity output this incentive has no mapping for, so
                // each output ends up mapped once and existing mappings stay.
                SelectedOppIncentive.AdditionalOutputs.AddRange(AdditionalOpportunityOutputs.Where(o => SelectedOppIncentive.AdditionalOutputs.All(m => m.OpportunityOutputId != o.Id))
                    .Select(o => new IncentiveToOpportunityOutputMappingDto { OpportunityOutputId = o.Id }));
                // Missing values become empty strings, so editors bound to them get text rather
                // than null.
                SelectedOppIncentive.AdditionalOutputs.ForEach(m => (m.ActualValue, m.MaxValue) = (m.ActualValue ?? string.Empty, m.MaxValue ?? string.Empty));
            }
        }

        private void TextChanged(object value)
        {
        }

        private void OpportunityUpdated(object value)
        {
        }

        private void ResourceOutputTypeChanged(object value)
        {
        }

        private void OnTabClose(int index)
        {
        }

        private async Task SaveChanges()
        {
            // Writes the input view models' DTOs back into the opportunity, which otherwise still
            // holds the list loaded at start.
            SelectedOpportunity.ProjectOpportunityInputs = AdditionalOpportunityInputs.Select(x => x._model).ToList();
            // Sends the whole workspace with its application version; the opportunity was edited
            // in place inside it.
            var errors = await APIClient.Admin_UpdateApplication(ChannelWorkspace, ApplicationId, ApplicationVersion);
            TelerikNotification.Show(new NotificationModel { Text = errors.Any() ? string.Join(" ", errors) : "Saved", ThemeColor = errors.Any() ? "error" : "success" });
        }

        private async Task Validate()
        {
            IsValidating = true;
            var response = await APIClient.Admin_ValidateChannel(ChannelId);
            IsValidating = false;
            // Every message counts, whatever its severity, so warnings alone also produce an error
            // notification.
            var errors = response.ValidationMessages.Select(x => x.Details).ToList();
            TelerikNotification.Show(new NotificationModel { Text = errors.Any() ? string.Join(" ", errors) : "Valid", ThemeColor = errors.Any() ? "error" : "success" });
        }

        private async void PublishChannelConfirmed()
        {
            IsPublishing = true;
            // Rendering is requested by hand before and after the call, so the busy state shows
            // during the wait.
            StateHasChanged();
            var response = await APIClient.Admin_PublishChannel(ChannelId);
            IsPublishing = false;
            PublishChannelConfirmationErrorMessage = string.Join(" ", response.ValidationMessages.Select(x => x.Details));
            // The dialog stays open to show the messages only when the response has any; with none
            // it closes.
            IsPublishChannelConfirmationDialogVisible = !string.IsNullOrEmpty(PublishChannelConfirmationErrorMessage);
            StateHasChanged();
        }

        private void AddAdditionalOpportunityInput(GridCommandEventArgs args)
        {
            // A new input defaults to a number with no parents and is ordered after the existing
            // inputs. It joins the list only when it is saved.
            SelectedAdditionalOpportunityInput = new EvaluationInputViewModel(new EvaluationInputDto { Type = EvaluationInputTypeDto.Number, ParentInputs = new List<string>(), DisplayOrder = AdditionalOpportunityInputs.Count });
            IsAddAdditionalOpportunityInputVisible = true;
        }

        private void EditAdditionalOpportunityInput(GridCommandEventArgs args)
        {
            SelectedAdditionalOpportunityInput = args.Item as EvaluationInputViewModel;
            IsAddAdditionalOpportunityInputVisible = true;
        }

        private void RemoveAdditionalOpportunityInput(GridCommandEventArgs args)
        {
            AdditionalOpportunityInputs.Remove(args.Item as EvaluationInputViewModel);
        }

        private void SaveAdditionalOpportunityInput(EvaluationInputViewModel input)
        {
            // Editing passes the same view model back, so the Contains check keeps an edited row
            // from being added twice.
            if (!AdditionalOpportunityInputs.Contains(input))
            {
                AdditionalOpportunityInputs.Add(input);
            }
            IsAddAdditionalOpportunityInputVisible = false;
        }

        private void CancelOpportunityInput(bool isCanceled)
        {
            IsAddAdditionalOpportunityInputVisible = false;
        }

        private void AddAdditionalOpportunityOutput(GridCommandEventArgs args)
        {
            SelectedOpportunity.OpportunityOutputs ??= new List<OpportunityOutputDto>();
            // The id is the first 24 hex digits of a new GUID. The name counts from the current
            // total, so the third output is named Output 3.
            SelectedOpportunity.OpportunityOutputs.Add(new OpportunityOutputDto { Id = Guid.NewGuid().ToString("N")[..24], Name = $"Output {AdditionalOpportunityOutputs.Count + 1}", VisibleToUsers = true });
            // Adds a mapping for the new output only to the incentive shown in detail. Other
            // incentives get theirs when they are detailed.
            DetailedIncentiveChanged(null);
        }

        private void EditAdditionalOpportunityOutput(GridCommandEventArgs args)
        {
            OpportunityOutputNameToEdit = (args.Item as OpportunityOutputDto).Name;
            IsAddOrEditOpportunityOutputModalVisible = true;
        }

        private void RemoveAdditionalOpportunityOutput(GridCommandEventArgs args)
        {
            var output = args.Item as OpportunityOutputDto;
            AdditionalOpportunityOutputs.Remove(output);
            // Each incentive's mappings to the removed output go too, so no mapping points at an
            // output that is gone.
            SelectedOpportunity.Incentives.ForEach(i => i.AdditionalOutputs?.RemoveAll(m => m.OpportunityOutputId == output.Id));
        }

        private void EditIncentiveToOpportunityOutputMapping(GridCommandEventArgs args)
        {
            SelectedOutputMapping = args.Item as IncentiveToOpportunityOutputMappingDto;
        }

        private void EditIncentiveValueFormula()
        {
            IsIncentiveValueFormulaVisible = true;
        }

        private void AddRuleToSelectedRules(object rule)
        {
            SelectedRules.Add(rule as string);
        }

        private void RemoveRuleFromSelectedRules(object rule)
        {
            SelectedRules.Remove(rule as string);
        }

        private void EditEquipmentSearchResultStyleHandler(GridCommandEventArgs args)
        {
        }

        private void CancelEquipmentSearchResultStyleHandler(GridCommandEventArgs args)
        {
        }

        private void UpdateEquipmentSearchResultStyleHandler(GridCommandEventArgs args)
        {
            var style = args.Item as EquipmentSearchResultStyleDto;
            // The edited row is matched to the stored one by Name and replaces it at the same
            // position.
            var at = SelectedOppIncentive.EquipmentSearchResultStyles.FindIndex(x => x.Name == style.Name);
            SelectedOppIncentive.EquipmentSearchResultStyles[at] = style;
        }

        /// <summary>
        /// The dragged row takes the place of the row it is dropped on; the rows between move one place.
        /// </summary>
        private void OnRowDropHandler<T>(GridRowDropEventArgs<T> args)
        {
            // T picks the list to reorder: display inputs, or the detailed incentive's result
            // styles, each sorted by its current Index.
            var list = (typeof(T) == typeof(DisplayInputDto) ? DisplayInputs.OrderBy(x => x.Index).Cast<T>() : SelectedOppIncentive.EquipmentSearchResultStyles.OrderBy(x => x.Index).Cast<T>()).ToList();
            // Dropping with no target row moves the row to the end. Example: rows A B C D with A
            // dropped on C give at 2. Removing A leaves B C D, and inserting at 2 gives B C A D.
            var at = args.DestinationItem == null ? list.Count - 1 : list.IndexOf(args.DestinationItem);
            list.Remove(args.Item);
            list.Insert(at, args.Item);
            // Indexes are rewritten as 0 to n-1 in list order, which also closes gaps or repeats
            // in the stored indexes.
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i] is DisplayInputDto input)
                {
                    input.Index = i;
                }
                if (list[i] is EquipmentSearchResultStyleDto style)
                {
                    style.Index = i;
                }
            }
        }

        private void OnEditDisplayInputConfigurationClick(GridCommandEventArgs args)
        {
            SelectedDisplayInput = args.Item as DisplayInputDto;
            IsEditDisplayInputVisible = true;
        }

        private void OnCancelDisplayInputClick()
        {
            IsEditDisplayInputVisible = false;
        }

        private void AddOrEditMapping(bool isProduct, string id)
        {
            // A null id means adding a new mapping. Otherwise the virtual input with that id, if
            // any, is selected.
            IsAddMapping = id == null;
            SelectedVirtualInput = SelectedOpportunity.IncentiveTemplateInputMappings?.FirstOrDefault(x => x.Id == id);
            IsAddOrEditMappingModalVisible = true;
        }

        private void AddOrEditMappingConfirmed(bool confirmed, bool rebuild)
        {
            IsAddOrEditMappingModalVisible = false;
        }

        private void DeleteMapping(VirtualProductPropertyDto mapping)
        {
            SelectedOpportunity.ProductPropertyMappings.Remove(mapping);
        }

        private void DeleteMapping(VirtualIncentiveInputDto mapping)
        {
            SelectedOpportunity.IncentiveTemplateInputMappings.Remove(mapping);
        }

        private void RebuildMappings()
        {
        }

        private void OnSelectOptionToMap(string incentiveTemplateId, string option)
        {
            // Each template keeps at most one mapped option, so an earlier option for it is
            // replaced.
            SelectedVirtualOption.OptionMap.RemoveAll(x => x.IncentiveTemplateId == incentiveTemplateId);
            SelectedVirtualOption.OptionMap.Add(new VirtualInputOptionRecordDto { IncentiveTemplateId = incentiveTemplateId, Option = option });
        }

        private void SaveMappedOption(bool save)
        {
            IsAddOrEditMappedOptionModalVisible = false;
        }

        private void OnAddShortCircuitClick()
        {
            // Adding starts from a blank condition with no original name to replace.
            ShortCircuitToEditName = null;
            SelectedShortCircuit = new MeasureQualificationShortCircuitDto();
            IsAddEditShortCircuitConditionDialogVisible = true;
        }

        private void OnEditShortCircuitClick(GridCommandEventArgs args)
        {
            var shortCircuit = args.Item as MeasureQualificationShortCircuitDto;
            ShortCircuitToEditName = shortCircuit.Name;
            // Editing works on a copy, so cancelling leaves the listed condition unchanged. The
            // original name is kept to find the condition on save.
            SelectedShortCircuit = new MeasureQualificationShortCircuitDto { Name = shortCircuit.Name, Description = shortCircuit.Description, Expression = shortCircuit.Expression };
            IsAddEditShortCircuitConditionDialogVisible = true;
        }

        private void OnDeleteShortCircuitClick(GridCommandEventArgs args)
        {
            ShortCircuits.Remove(args.Item as MeasureQualificationShortCircuitDto);
        }

        private void SaveShortCircuit(bool save)
        {
            // A missing name blocks only saving; cancelling always closes the dialog.
            ShortCircuitErrorMessage = save && string.IsNullOrWhiteSpace(SelectedShortCircuit.Name) ? "A name is required." : null;
            if (ShortCircuitErrorMessage != null)
            {
                return;
            }
            if (save)
            {
                SelectedOpportunity.MeasureQualificationShortCircuits ??= new List<MeasureQualificationShortCircuitDto>();
                // Replaces by name: the original condition is removed and the working copy
                // appended, so an edited condition moves to the end. When adding, the name is
                // null, so only conditions without a name match.
                SelectedOpportunity.MeasureQualificationShortCircuits.RemoveAll(x => x.Name == ShortCircuitToEditName);
                SelectedOpportunity.MeasureQualificationShortCircuits.Add(SelectedShortCircuit);
            }
            IsAddEditShortCircuitConditionDialogVisible = false;
        }

        private void ShortCircuitExpressionSaved(string expression)
        {
            // Only the working copy takes the expression; it reaches the list when the condition
            // is saved.
            SelectedShortCircuit.Expression = expression;
            IsShortCircuitExpressionDialogVisible = false;
        }
    }
}
