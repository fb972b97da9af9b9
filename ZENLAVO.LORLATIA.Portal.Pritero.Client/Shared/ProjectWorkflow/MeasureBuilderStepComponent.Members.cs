/*
 * Runs the measure builder step of a project workflow as a wizard dialog. The user picks a
 * qualified opportunity for a measure, answers its qualifiers, attaches documents, optionally
 * picks post equipment through a product search, and saves the measure. Every handler works on one
 * shared SelectedMeasure. After each answer change, upload or removal, the handlers pass that
 * measure back to Process for re-evaluation (OpportunityQualifierOnBlurHandler, then
 * StageValidSteps). After server-side changes they raise Refresh so the parent can react. Boolean
 * Is…Visible flags record which dialog or window is open. RenderQualifier and its helpers build
 * two wizard steps directly with RenderTreeBuilder, choosing a Telerik editor for each qualifier
 * type.
 */
using System.Collections.ObjectModel;
using System.Net;
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    /// <summary>
    /// The code-behind of the measure builder step: its parameters, state and handlers. Measures are
    /// created, updated and deleted on the server as the user picks, saves and removes them.
    /// </summary>
    public partial class MeasureBuilderStepComponent
    {
        /// <summary>
        /// State and logic of the step that the handlers delegate to: SelectedMeasures,
        /// QualifiedOpportunities, IsPostEquipmentWindowVisible, request building and qualifier
        /// evaluation.
        /// </summary>
        [Parameter] public MeasureBuilderStepViewModel Process { get; set; }
        [Parameter] public ObservableCollection<ProcessStepViewModel> ProcessSteps { get; set; }
        [Parameter] public SubmittalDto SubmittalDto { get; set; }
        /// <summary>
        /// Every server call made in this component goes through this instance.
        /// </summary>
        [Parameter] public ApiClientService ApiClient { get; set; }
        [Parameter] public UserChannelDto Channel { get; set; }
        [Parameter] public SelectApplicationStepViewModel SelectApplicationProcess { get; set; }
        /// <summary>
        /// Not read here; it is passed on unchanged to the opportunity selection, qualifier
        /// evaluation and completeness calls.
        /// </summary>
        [Parameter] public Dictionary<string, List<string>> SelectedInputOptionSubsets { get; set; }
        [Parameter] public bool ScaleToMobile { get; set; }
        [Parameter] public string Hash { get; set; }
        /// <summary>
        /// Raised with Process after a save, a confirmed removal and an overwrite, each time after
        /// the local list and flags have been updated.
        /// </summary>
        [Parameter] public EventCallback<MeasureBuilderStepViewModel> Refresh { get; set; }

        /// <summary>
        /// Starts as a blank measure; SelectMeasureOnClick treats a measure whose Guid is null or
        /// empty as one not yet created, and any other Guid as a saved measure.
        /// </summary>
        private MeasureViewModel SelectedMeasure { get; set; } = new MeasureViewModel(new MeasureDto());
        /// <summary>
        /// Zero-based step of the add/edit wizard: both opening handlers reset it to 0, and the two
        /// Next handlers advance it by one.
        /// </summary>
        private int MeasureWizardIndex { get; set; }
        private bool IsAddNewMeasureModalDialogVisible { get; set; }
        private bool IsConfirmMeasureChangeDialogVisible { get; set; }
        private bool IsRemoveOpportunityConfirmationVisible { get; set; }
        private bool IsLoadingNewMeasure { get; set; }

        private bool IsDocumentUploadVisible { get; set; }
        private bool IsDocumentRemoveDialogVisible { get; set; }
        private bool IsDocumentQualifierUploadVisible { get; set; }
        private bool IsQualifierDocumentRemoveDialogVisible { get; set; }
        /// <summary>
        /// Set for the duration of each upload or removal; DelayInputTimer waits on it.
        /// </summary>
        private bool IsUpdatingDocument { get; set; }
        private string DropClass { get; set; } = string.Empty;
        /// <summary>
        /// Holds a file name when set from an opportunity input (RenderAdditionalInformationStep)
        /// but a file id when set from an incentive input (ShowIncentiveDocumentRemoval).
        /// </summary>
        private string FileToRemove { get; set; } = string.Empty;
        private string DocumentQualifierUploadErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Used only on the opportunity-input document path; SelectedQualifier and
        /// SelectedCoreInput below serve the incentive-input path.
        /// </summary>
        private QualifierViewModel SelectedQualifierVM { get; set; }
        private QualifierDto SelectedQualifier { get; set; }
        private ApplicationInputDto SelectedCoreInput { get; set; }

        private bool IsLoadingProducts { get; set; }
        private bool IsSearching { get; set; }
        private bool IsAddSearchCriterionWindowVisible { get; set; }
        private IncentiveTemplateTypeDto PostEquipmentIncentiveTemplateType { get; set; }
        /// <summary>
        /// Null when the template has no TopDownScope or its text does not parse as a
        /// SearchCriteriaScopeDto name.
        /// </summary>
        private SearchCriteriaScopeDto? PostEquipmentScope { get; set; }
        private string PostEquipmentScopeId { get; set; } = string.Empty;
        private List<string> PostEquipmentManufacturers { get; set; } = new();
        private string PostEquipmentManufacturer { get; set; } = string.Empty;
        private string PostEquipmentModel { get; set; } = string.Empty;
        private bool PostEquipmentOnlyIncludeQualifiedEquipment { get; set; }
        private List<SystemConfigurationWithValueDto> PostEquipmentSystemConfigurationWithValueDtos { get; set; } = new();
        /// <summary>
        /// Reset to 1 after every search.
        /// </summary>
        private int PostEquipmentSearchResultsPage { get; set; } = 1;
        private int PostEquipmentSearchResultsPageSize { get; set; } = 10;
        private List<EquipmentSearchResultStyleDto> EquipmentSearchResultStyles { get; set; } = new();
        private List<VirtualProductPropertyDto> PropertyMappings { get; set; } = new();
        private List<SystemTypePropertyDto> AvailableProperties { get; set; } = new();
        /// <summary>
        /// Extra property filters added by the user; cleared each time the post-equipment window is
        /// opened.
        /// </summary>
        private List<AdditionalCriterion> AdditionalCriteria { get; set; } = new();
        /// <summary>
        /// The criterion being built in the add-criterion window; null until
        /// CreateAdditionalCriterion runs for a chosen property.
        /// </summary>
        private AdditionalCriterion EditCriterion { get; set; }
        private AdditionalCriterion SelectedCriterion { get; set; }
        private string AddSearchCriterionErrorMessage { get; set; } = string.Empty;

        private void AddNewMeasureOnClick()
        {
            // A fresh blank measure, so the wizard opens on its first step with no opportunity
            // chosen and SelectMeasureOnClick will take the creation path.
            SelectedMeasure = new MeasureViewModel(new MeasureDto());
            MeasureWizardIndex = 0;
            IsAddNewMeasureModalDialogVisible = true;
        }

        private async Task EditMeasureOnClick(ListViewCommandEventArgs args)
        {
            // The measure comes from the list command; it is flagged as edited, and its qualifiers
            // are evaluated before the dialog opens so step validity reflects the stored answers.
            SelectedMeasure = (MeasureViewModel)args.Item;
            SelectedMeasure.InEditMode = true;
            MeasureWizardIndex = 0;
            await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure);
            IsAddNewMeasureModalDialogVisible = true;
        }

        /// <summary>
        /// Choosing an opportunity for a new measure creates it on the server; for a saved measure
        /// the change must be confirmed first (OverwriteMeasure).
        /// </summary>
        private async Task SelectMeasureOnClick(string poGuid)
        {
            // For a saved measure, the old opportunity guid is kept in
            // BackUpProductOpportunityGuid and the new one is put in place, then the user must
            // confirm; OverwriteMeasure performs the change.
            if (!string.IsNullOrEmpty(SelectedMeasure.Guid))
            {
                SelectedMeasure.BackUpProductOpportunityGuid = SelectedMeasure.ProductOpportunityGuid;
                SelectedMeasure.ProductOpportunityGuid = poGuid;
                IsConfirmMeasureChangeDialogVisible = true;
                return;
            }

            // For a measure without a Guid, this call is expected to give it one; steps are staged
            // only when a Guid is present afterwards.
            await Process.OpportunitySelectionChanged(poGuid, SelectedMeasure, Channel, ApiClient, SelectApplicationProcess, SubmittalDto, SelectedInputOptionSubsets, false);
            if (!string.IsNullOrEmpty(SelectedMeasure.Guid))
            {
                Process.StageValidSteps(SelectedMeasure);
            }
        }

        private async Task OverwriteMeasure()
        {
            IsLoadingNewMeasure = true;
            // Must be read before SelectedMeasure is replaced below; it is the opportunity chosen
            // in SelectMeasureOnClick.
            var productOpportunityGuid = SelectedMeasure.ProductOpportunityGuid;
            // The returned result is not checked: the measure is removed from the list whatever
            // the server answers.
            await ApiClient.WorkflowDeleteMeasure(new DeleteMeasureRequest { MeasureGuid = SelectedMeasure.Guid, SubmittalId = SubmittalDto.Id });
            Process.SelectedMeasures.Remove(SelectedMeasure);
            // A blank measure has no Guid, so the call below takes the creation path instead of
            // reopening the confirmation. Example: measure G moved to opportunity P2 → G deleted →
            // blank measure → SelectMeasureOnClick(P2) creates a new measure for P2.
            SelectedMeasure = new MeasureViewModel(new MeasureDto());
            await SelectMeasureOnClick(productOpportunityGuid);
            IsConfirmMeasureChangeDialogVisible = false;
            IsLoadingNewMeasure = false;
            await Refresh.InvokeAsync(Process);
        }

        /// <summary>
        /// Runs synchronously and returns a completed task so it can be awaited by the async
        /// handlers and used as a Blazor callback.
        /// </summary>
        private Task OpportunityIncentiveQualifierOnBlurHandler(MeasureViewModel measure)
        {
            Process.OpportunityQualifierOnBlurHandler(measure, SelectApplicationProcess, SubmittalDto, Channel, SelectedInputOptionSubsets);
            Process.StageValidSteps(measure);
            return Task.CompletedTask;
        }

        private async Task SelectMeasureOnNextClick()
        {
            // Evaluation must run before the index moves, so the next step sees current visibility
            // and validity.
            await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure);
            MeasureWizardIndex++;
        }

        private void SelectProductOnNextClick()
        {
            // Only restages steps; no qualifier evaluation runs here.
            Process.StageValidSteps(SelectedMeasure);
            MeasureWizardIndex++;
        }

        /// <summary>
        /// Sends the measure's answers, product and quantity to the server, takes back the evaluated
        /// measure and judges whether it is complete.
        /// </summary>
        private async Task SaveMeasure()
        {
            SelectedMeasure.IsValidatingMeasure = true;
            SelectedMeasure.ErrorMessage = string.Empty;
            // Requests are built for all of Process's measures and the one matching the selected
            // measure's Guid is taken; First throws if none matches, and this runs before the try
            // block.
            var request = Process.BuildUpdateMeasureRequest(SubmittalDto.Id).First(x => x.MeasureGuid == SelectedMeasure.Guid);
            // Null when the measure has no incentive qualifier.
            request.PostEquipment = SelectedMeasure.IncentiveQualifier?.PostEquipment;
            try
            {
                // The server's evaluated measure replaces the local model, and completeness is
                // judged on that returned model.
                SelectedMeasure._model = await ApiClient.WorkflowUpdateMeasure(request);
                SelectedMeasure.IsComplete = await SelectedMeasure.IsMeasureCompleted(Process, SelectApplicationProcess, SubmittalDto, Channel, SelectedInputOptionSubsets, ApiClient);
                // The dialog closes only on success; on failure it stays open and shows the
                // exception message.
                IsAddNewMeasureModalDialogVisible = false;
            }
            catch (Exception ex)
            {
                SelectedMeasure.ErrorMessage = ex.Message;
            }

            // Cleared and Refresh raised in both outcomes.
            SelectedMeasure.IsValidatingMeasure = false;
            await Refresh.InvokeAsync(Process);
        }

        private async Task RemoveMeasureConfirmation(bool confirmed)
        {
            // An unconfirmed answer only closes the confirmation.
            if (confirmed)
            {
                SelectedMeasure.IsRemovingMeasure = true;
                // Local removal happens only when the server reports success; on false the measure
                // stays in the list.
                if (await ApiClient.WorkflowDeleteMeasure(new DeleteMeasureRequest { MeasureGuid = SelectedMeasure.Guid, SubmittalId = SubmittalDto.Id }))
                {
                    Process.SelectedMeasures.Remove(SelectedMeasure);
                    // Keeps the list from ever being empty: removing the last measure leaves one
                    // blank measure in its place.
                    if (!Process.SelectedMeasures.Any())
                    {
                        Process.SelectedMeasures.Add(new MeasureViewModel(new MeasureDto()));
                    }
                }

                SelectedMeasure.IsRemovingMeasure = false;
                await Refresh.InvokeAsync(Process);
            }

            IsRemoveOpportunityConfirmationVisible = false;
        }

        /// <summary>
        /// Opens the product search for the measure's incentive template: its system type gives the
        /// manufacturers and the properties that criteria can filter on.
        /// </summary>
        private async Task PostEquipmentSelectionButtonOnClickHandler(MeasureViewModel measure)
        {
            SelectedMeasure = measure;
            // One chained assignment sets three flags: the measure's loading flag, the
            // component's, and the window's visibility.
            measure.IsPostEquipmentSearchWindowLoading = IsLoadingProducts = Process.IsPostEquipmentWindowVisible = true;
            // May be null when no template matches the incentive qualifier, or when the measure
            // has no incentive qualifier.
            var template = SelectApplicationProcess.ApplicationDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == measure.IncentiveQualifier?.Id);
            // First throws when the measure's opportunity is not among the qualified
            // opportunities.
            var opportunity = Process.QualifiedOpportunities.First(x => x.Guid == measure.ProductOpportunityGuid);
            // Chosen in order: a SystemTypeName gives TopDownSystem, else a ProductType gives
            // Product, else BottomUpSystem. A null template also yields BottomUpSystem.
            PostEquipmentIncentiveTemplateType = !string.IsNullOrEmpty(template?.SystemTypeName) ? IncentiveTemplateTypeDto.TopDownSystem
                : !string.IsNullOrEmpty(template?.ProductType) ? IncentiveTemplateTypeDto.Product : IncentiveTemplateTypeDto.BottomUpSystem;
            // Case-insensitive parse; a null or unknown scope name leaves the scope null.
            PostEquipmentScope = Enum.TryParse(template?.TopDownScope, true, out SearchCriteriaScopeDto scope) ? scope : null;
            PropertyMappings = opportunity.ProductPropertyMappings;
            // Gathers the result styles of all the opportunity's incentives into one list; a null
            // incentive list or style list counts as empty.
            EquipmentSearchResultStyles = (opportunity.Incentives ?? new List<IncentiveDto>()).SelectMany(x => x.EquipmentSearchResultStyles ?? new List<EquipmentSearchResultStyleDto>()).ToList();
            PostEquipmentOnlyIncludeQualifiedEquipment = Channel.ProjectBuildStyle.SearchOnlyQualifiedEquipment;
            // Text filters start empty on each opening; the qualified-only switch is reset to the
            // channel's default above.
            PostEquipmentScopeId = PostEquipmentManufacturer = PostEquipmentModel = string.Empty;
            AdditionalCriteria = new List<AdditionalCriterion>();
            // Only a top-down system loads manufacturers and filterable properties and runs a
            // first search. Other template types open the window without a search.
            if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.TopDownSystem)
            {
                PostEquipmentManufacturers = await ApiClient.WorkflowGetManufacturers(Channel.Id, template.SystemTypeId);
                // Properties of the template's system type; an empty list when the channel has no
                // system type with that id.
                AvailableProperties = (await ApiClient.WorkflowGetSystemTypes(Channel.Id)).FirstOrDefault(x => x.Id == template.SystemTypeId)?.Properties ?? new List<SystemTypePropertyDto>();
                await SearchPostEquipment();
            }

            // Only the loading flags are cleared; the window stays open.
            measure.IsPostEquipmentSearchWindowLoading = IsLoadingProducts = false;
        }

        /// <summary>
        /// Searches the products of the measure's opportunity by scope id, manufacturer, model and
        /// the added criteria; with "only qualified equipment" the server evaluates each product.
        /// </summary>
        private async Task SearchPostEquipment()
        {
            IsSearching = true;
            var criteria = new List<SystemConfigurationTopDownSearch>();
            // Adds a criterion only when its value is non-empty, so an unset filter contributes
            // nothing. Example: manufacturer "M1" and model "AB" with no scope id give two
            // criteria, Manufacturer == M1 and Model contains AB.
            void AddCriterion(string propertyName, string op, string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    criteria.Add(new SystemConfigurationTopDownSearch { PropertyName = propertyName, Operator = op, Value = value });
                }
            }

            AddCriterion("ScopeId", "==", PostEquipmentScopeId);
            AddCriterion("Manufacturer", "==", PostEquipmentManufacturer);
            AddCriterion("Model", "contains", PostEquipmentModel);
            // Each added criterion's value is sent as text; a null value adds no criterion.
            AdditionalCriteria.ForEach(x => AddCriterion(x.PropertyName, x.Operator, x.Value?.ToString()));
            // An Evaluation object is passed only when qualified-only is set, otherwise null.
            PostEquipmentSystemConfigurationWithValueDtos = await ApiClient.WorkflowSearchTopDown(Channel.Id, SubmittalDto.Id, SelectedMeasure.ProductOpportunityGuid, criteria,
                PostEquipmentOnlyIncludeQualifiedEquipment ? new Evaluation() : null);
            // Results are shown from the first page after every search.
            PostEquipmentSearchResultsPage = 1;
            IsSearching = false;
        }

        private async Task PostEquipmentSearchOnChangeHandler()
        {
            // Filter changes search at once only when the channel's build style asks for it;
            // otherwise the search button runs it.
            if (Channel.ProjectBuildStyle.AutoSearchEquipmentOnChange)
            {
                await SearchPostEquipment();
            }
        }

        private Task PostEquipmentSearchButtonOnClickHandler() => SearchPostEquipment();

        /// <summary>
        /// Keeps the flag in Process in step with the window when the window changes its own
        /// visibility.
        /// </summary>
        private void PostEquipmentVisibleChangedHandler(bool visible) => Process.IsPostEquipmentWindowVisible = visible;

        private void CancelPostEquipmentOnClickHandler() => Process.IsPostEquipmentWindowVisible = false;

        private void SelectPostEquipmentOnClickHandler(SystemConfigurationWithValueDto systemConfiguration)
        {
            // The chosen configuration's ScopeId becomes the measure's post equipment, and its
            // Description is shown. IncentiveQualifier must be non-null here.
            SelectedMeasure.IncentiveQualifier.PostEquipment = systemConfiguration.ScopeId;
            SelectedMeasure.IncentiveQualifier.PostEquipmentDescription = systemConfiguration.Description;
            Process.IsPostEquipmentWindowVisible = false;
            // Restaged so the step's validity reflects the new post equipment.
            Process.StageValidSteps(SelectedMeasure);
        }

        private void AddSearchCriteriaOnClickHandler()
        {
            // Both are cleared so the window opens with no property chosen and no criterion in
            // progress.
            EditCriterion = SelectedCriterion = null;
            AddSearchCriterionErrorMessage = string.Empty;
            IsAddSearchCriterionWindowVisible = true;
        }

        /// <summary>
        /// A number property may be compared by size; any other only for equality.
        /// </summary>
        private void CreateAdditionalCriterion(string propertyName)
        {
            // First throws when the name is not among AvailableProperties.
            var property = AvailableProperties.First(x => x.Name == propertyName);
            EditCriterion = new AdditionalCriterion
            {
                PropertyName = property.Name,
                PropertyType = property.Type,
                Options = property.Options,
                Operator = "==",
                AvailableOperators = property.Type.ToLower() == "number" ? new List<string> { "==", "!=", ">", ">=", "<", "<=" } : new List<string> { "==", "!=" }
            };
        }

        /// <summary>
        /// CSS class applied to the drop zone while files are dragged over it.
        /// </summary>
        private void HandleDragEnter() => DropClass = "dropzone-drag";

        private void HandleDragLeave() => DropClass = string.Empty;

        /// <summary>
        /// Uploads the files and attaches them to the qualifier of the selected measure; returns the
        /// error to show, empty when it worked.
        /// </summary>
        private async Task<string> UploadDocumentsAsync(IFileListEntry[] files, QualifierDto qualifier, int maxNumberOfDocuments, int maxFileSizeMB)
        {
            // Null for a single-document qualifier, which then counts as holding no documents.
            var multiDocument = qualifier as MultiDocumentQualifierDto;
            // The count limit is checked before anything is read. Example: 2 attached, 2 selected,
            // limit 3 → 4 > 3 → rejected. For a single document with limit 1, one file passes and
            // two are rejected.
            if ((multiDocument?.Documents.Count ?? 0) + files.Length > maxNumberOfDocuments)
            {
                return $"You can only upload a maximum of {maxNumberOfDocuments} documents.";
            }

            var dataFiles = new Dictionary<string, byte[]>();
            foreach (var file in files)
            {
                // Compares names case-insensitively against the documents already attached, not
                // among the newly selected files.
                if (multiDocument?.Documents.Any(x => x.FileName.Equals(file.Name, StringComparison.OrdinalIgnoreCase)) == true)
                {
                    return $"File {file.Name} has already been selected";
                }

                using var stream = new MemoryStream();
                // The whole file is read into memory before its size is checked.
                await file.Data.CopyToAsync(stream);
                // The limit is in bytes: 100 MB is 104,857,600, and a file of exactly that size is
                // rejected. The 1024L keeps the product in long arithmetic.
                if (stream.Length >= maxFileSizeMB * 1024L * 1024)
                {
                    // Any failing file stops the whole batch before any upload, so nothing is
                    // sent.
                    return $"You can only upload a maximum file size of {maxFileSizeMB} MB";
                }

                // Keys are the HTML-encoded file names.
                dataFiles.Add(WebUtility.HtmlEncode(file.Name), stream.ToArray());
            }

            try
            {
                var uploaded = await ApiClient.WorkflowUploadDocuments(new UploadDocumentContext { ChannelId = Channel.Id, SubmittalId = SubmittalDto.Id }, dataFiles);
                if (qualifier is DocumentQualifierDto document)
                {
                    // A single-document qualifier takes the id and name of the first uploaded
                    // file; a multi-document one appends every uploaded file.
                    document.Value = uploaded[0].Id;
                    document.FileName = uploaded[0].Name;
                }
                else
                {
                    multiDocument.Documents.AddRange(uploaded.Select(x => new MultiDocumentRecordDto { Id = x.Id, FileName = x.Name }));
                }

                // The changed qualifier is then stored on the measure; an exception from either
                // call returns the generic message below.
                await ApiClient.UpdateMeasureDocuments(new DocumentUpdateRequest { ChannelId = Channel.Id, SubmittalId = SubmittalDto.Id, MeasureGuid = SelectedMeasure.Guid, Qualifier = qualifier });
            }
            catch
            {
                return "An error has occurred while uploading documents.";
            }

            // Reached only after both calls succeed; the measure's qualifiers are then
            // re-evaluated.
            await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure);
            return string.Empty;
        }

        private async Task<string> RemoveDocumentAsync(QualifierDto qualifier, string fileId, string measureGuid)
        {
            try
            {
                // The local qualifier is cleared only when the server returns true. On false it
                // stays as is, and no error is returned.
                if (await ApiClient.RemoveMeasureDocument(new DocumentUpdateRequest { ChannelId = Channel.Id, SubmittalId = SubmittalDto.Id, MeasureGuid = measureGuid, Qualifier = qualifier, DocumentId = fileId }))
                {
                    if (qualifier is DocumentQualifierDto document)
                    {
                        // A single document is emptied by clearing both its id and its file name.
                        document.Value = document.FileName = string.Empty;
                    }
                    else if (qualifier is MultiDocumentQualifierDto multiDocument)
                    {
                        multiDocument.Documents.RemoveAll(x => x.Id == fileId);
                    }
                }
            }
            catch
            {
                return "An error has occurred while removing documents";
            }

            await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure);
            return string.Empty;
        }

        /// <summary>
        /// Documents of the measure's own (opportunity) inputs: one per input unless it allows more.
        /// </summary>
        private async Task OnDocumentUploadHandler(IFileListEntry[] files, QualifierViewModel qualifierVM)
        {
            IsUpdatingDocument = true;
            // The input's document limit applies, with null, zero or negative treated as 1; the
            // size limit is fixed at 100 MB.
            qualifierVM.ErrorMessage = await UploadDocumentsAsync(files, qualifierVM._model, Math.Max(qualifierVM.EvaluationInput?.MaxNumberOfDocuments ?? 1, 1), 100);
            IsUpdatingDocument = false;
        }

        /// <summary>
        /// Documents of the incentive input being answered, within that input's limits.
        /// </summary>
        private async Task HandleDocumentFileSelected(IFileListEntry[] files)
        {
            IsUpdatingDocument = true;
            // A limit above 1 is used as given, anything else becomes 1; the size limit defaults
            // to 100 MB when no input definition was found.
            DocumentQualifierUploadErrorMessage = await UploadDocumentsAsync(files, SelectedQualifier,
                SelectedCoreInput is not null && SelectedCoreInput.MaxNumberOfDocuments > 1 ? SelectedCoreInput.MaxNumberOfDocuments : 1, SelectedCoreInput?.MaxFileSizeMB ?? 100);
            IsUpdatingDocument = false;
            // Forces a re-render so the new error message or file list appears.
            StateHasChanged();
        }

        /// <summary>
        /// Removes the named file of one of the measure's own inputs.
        /// </summary>
        private async Task RemoveDocumentHandler(QualifierViewModel qualifierVM, string fileName)
        {
            IsUpdatingDocument = true;
            // A multi-document qualifier finds the id by the first matching file name, and throws
            // if none matches; a single document uses its Value as the id.
            var fileId = qualifierVM._model is MultiDocumentQualifierDto multiDocument ? multiDocument.Documents.First(x => x.FileName == fileName).Id : ((DocumentQualifierDto)qualifierVM._model).Value;
            qualifierVM.ErrorMessage = await RemoveDocumentAsync(qualifierVM._model, fileId, SelectedMeasure.Guid);
            IsUpdatingDocument = false;
            // The removal dialog stays open only to show an error.
            IsDocumentRemoveDialogVisible = !string.IsNullOrEmpty(qualifierVM.ErrorMessage);
        }

        private async Task MeasureRemoveDocumentHandler(QualifierDto qualifier, string fileId, string measureGuid)
        {
            IsUpdatingDocument = true;
            DocumentQualifierUploadErrorMessage = await RemoveDocumentAsync(qualifier, fileId, measureGuid);
            IsUpdatingDocument = false;
            IsQualifierDocumentRemoveDialogVisible = !string.IsNullOrEmpty(DocumentQualifierUploadErrorMessage);
        }

        /// <summary>
        /// Waits until a running upload has finished.
        /// </summary>
        private async Task DelayInputTimer()
        {
            // Polls every 100 ms and returns at once when nothing is updating; there is no
            // timeout.
            while (IsUpdatingDocument)
            {
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// The "Select Measure" step of the measure wizard: the chosen measure and the incentive
        /// inputs its evaluation uses.
        /// </summary>
        private void RenderSelectMeasureStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(261, "label");
            builder.OpenElement(262, "strong");
            builder.AddContent(263, SelectedMeasure.CardTitle);
            builder.CloseElement();
            builder.CloseElement();
            // Only visible logic inputs appear here; visible non-logic inputs go to the Additional
            // Information step.
            foreach (var qualifier in SelectedMeasure.IncentiveQualifiersOrderedByVisibility.Where(x => x.IsVisible && !x.IsNonLogicInput))
            {
                // Every qualifier uses sequence 264; the region opened in RenderQualifier gives
                // each its own sequence space. Each lambda captures its own loop variable.
                RenderQualifier(builder, 264, qualifier, qualifier.FriendlyName, () => ShowIncentiveDocumentUpload(qualifier), record => ShowIncentiveDocumentRemoval(qualifier, record.Id));
            }
        }

        /// <summary>
        /// The "Additional Information" step: the shown inputs of the opportunity and the incentive
        /// inputs that do not enter its evaluation.
        /// </summary>
        private void RenderAdditionalInformationStep(RenderTreeBuilder builder)
        {
            // Opportunity inputs are filtered by the visibility of their model and labelled by the
            // evaluation input's friendly name when there is one.
            foreach (var qualifierVM in SelectedMeasure.OpportunityQualifiersOrderedByVisibility.Where(x => x._model.IsVisible))
            {
                RenderQualifier(builder, 415, qualifierVM._model, qualifierVM.EvaluationInput?.FriendlyName ?? qualifierVM.FriendlyName, () =>
                {
                    // The view model is remembered so the upload dialog knows which input receives
                    // the files.
                    SelectedQualifierVM = qualifierVM;
                    IsDocumentUploadVisible = true;
                }, record =>
                {
                    SelectedQualifierVM = qualifierVM;
                    // Removal here records the file name; RemoveDocumentHandler later resolves it
                    // to an id.
                    FileToRemove = record.FileName;
                    IsDocumentRemoveDialogVisible = true;
                });
            }

            foreach (var qualifier in SelectedMeasure.IncentiveQualifiersOrderedByVisibility.Where(x => x.IsVisible && x.IsNonLogicInput))
            {
                RenderQualifier(builder, 416, qualifier, qualifier.FriendlyName, () => ShowIncentiveDocumentUpload(qualifier), record => ShowIncentiveDocumentRemoval(qualifier, record.Id));
            }
        }

        private void ShowIncentiveDocumentUpload(QualifierDto qualifier)
        {
            SelectedQualifier = qualifier;
            // Finds the input definition by name in the template of the measure's incentive. The
            // result is null when either is missing, and HandleDocumentFileSelected then uses 1
            // document and 100 MB. IncentiveQualifier must be non-null.
            SelectedCoreInput = SelectApplicationProcess.ApplicationDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == SelectedMeasure.IncentiveQualifier.Id)?.IncentiveInputs.FirstOrDefault(x => x.Name == qualifier.Name);
            DocumentQualifierUploadErrorMessage = string.Empty;
            IsDocumentQualifierUploadVisible = true;
        }

        private void ShowIncentiveDocumentRemoval(QualifierDto qualifier, string fileId)
        {
            SelectedQualifier = qualifier;
            FileToRemove = fileId;
            IsQualifierDocumentRemoveDialogVisible = true;
        }

        /// <summary>
        /// One labelled input for a qualifier; a changed answer re-runs the measure's input logic.
        /// A document input lists its files with Upload and Remove.
        /// </summary>
        private void RenderQualifier(RenderTreeBuilder builder, int sequence, QualifierDto qualifier, string label, Action upload, Action<MultiDocumentRecordDto> remove)
        {
            // The region gives each qualifier a fresh sequence space, so the fixed numbers below
            // can repeat across calls and loop iterations.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row row-margin form-group");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", ScaleToMobile ? "col-12" : "col-4");
            builder.OpenElement(4, "label");
            builder.OpenElement(5, "strong");
            builder.AddContent(6, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", ScaleToMobile ? "col-12" : "col-8");
            // Each editor type has its own base sequence (10, 20 … 70) so different editor types
            // never share frame numbers. A qualifier of any other type leaves the value column
            // empty.
            switch (qualifier)
            {
                case StringQualifierDto stringQualifier:
                    RenderInput<TelerikTextBox, string>(builder, 10, stringQualifier.Value, v => stringQualifier.Value = v);
                    break;
                case NumberQualifierDto numberQualifier:
                    RenderInput<TelerikNumericTextBox<decimal?>, decimal?>(builder, 20, numberQualifier.Value, v => numberQualifier.Value = v);
                    break;
                case DateQualifierDto dateQualifier:
                    RenderInput<TelerikDatePicker<DateTime?>, DateTime?>(builder, 30, dateQualifier.Value, v => dateQualifier.Value = v);
                    break;
                case BooleanQualifierDto booleanQualifier:
                    RenderInput<TelerikDropDownList<BooleanDropDownDataDto, bool?>, bool?>(builder, 40, booleanQualifier.Value, v => booleanQualifier.Value = v, booleanQualifier.Options);
                    break;
                case EnumerationQualifierDto enumerationQualifier:
                    RenderInput<TelerikDropDownList<string, string>, string>(builder, 50, enumerationQualifier.Value, v => enumerationQualifier.Value = v, enumerationQualifier.Options);
                    break;
                case DocumentQualifierDto documentQualifier:
                    // A single document is shown as a one-item list, or an empty list when it has
                    // no Value, so both document kinds share RenderDocuments.
                    RenderDocuments(builder, 60, string.IsNullOrEmpty(documentQualifier.Value) ? new List<MultiDocumentRecordDto>() : new List<MultiDocumentRecordDto> { new() { Id = documentQualifier.Value, FileName = documentQualifier.FileName } }, upload, remove);
                    break;
                case MultiDocumentQualifierDto multiDocumentQualifier:
                    RenderDocuments(builder, 70, multiDocumentQualifier.Documents, upload, remove);
                    break;
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderInput<TInput, TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, object data = null) where TInput : IComponent
        {
            // Uses sequence to sequence + 6.
            builder.OpenComponent<TInput>(sequence);
            builder.AddAttribute(sequence + 1, "Width", "100%");
            builder.AddAttribute(sequence + 2, "Value", value);
            // A change writes the value into the qualifier first, then re-evaluates the whole
            // selected measure.
            builder.AddAttribute(sequence + 3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, async v =>
            {
                setValue(v);
                await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure);
            }));
            // Only the drop-down calls pass data; items are then bound through their Text and
            // Value members.
            if (data != null)
            {
                builder.AddAttribute(sequence + 4, "Data", data);
                builder.AddAttribute(sequence + 5, "TextField", "Text");
                builder.AddAttribute(sequence + 6, "ValueField", "Value");
            }

            builder.CloseComponent();
        }

        private void RenderDocuments(RenderTreeBuilder builder, int sequence, List<MultiDocumentRecordDto> documents, Action upload, Action<MultiDocumentRecordDto> remove)
        {
            // Every row reuses the same sequence numbers, which is allowed for frames emitted in a
            // loop.
            foreach (var document in documents)
            {
                builder.OpenElement(sequence, "div");
                builder.AddContent(sequence + 1, document.FileName);
                builder.OpenComponent<TelerikButton>(sequence + 2);
                builder.AddAttribute(sequence + 3, "Class", "transparent-button");
                builder.AddAttribute(sequence + 4, "Icon", Telerik.FontIcons.FontIcon.Trash);
                builder.AddAttribute(sequence + 5, "Title", "Remove");
                // Each remove button captures its own document.
                builder.AddAttribute(sequence + 6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => remove(document)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // One Upload button follows the list, even when the list is empty.
            builder.OpenComponent<TelerikButton>(sequence + 7);
            builder.AddAttribute(sequence + 8, "Icon", Telerik.FontIcons.FontIcon.Upload);
            builder.AddAttribute(sequence + 9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, upload));
            builder.AddAttribute(sequence + 10, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Upload")));
            builder.CloseComponent();
        }
    }
}
