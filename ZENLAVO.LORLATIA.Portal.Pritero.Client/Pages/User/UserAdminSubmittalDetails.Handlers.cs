/*
 * Holds the state of the submittal-detail page and the handlers its rendered controls call.
 * OnInitializedAsync fills the context, the submittal view model, its measure view models, the
 * application details and the document list from ApiClientService; an APIResponseException at any
 * step leaves the context null. Status, property, measure-inclusion and post-equipment edits
 * change only the view models and set IsSubmittalChanged, and SaveSubmittalDetails sends the
 * wrapped model in one upsert before Close navigates back. Document handlers call the API at once
 * instead. They share SelectedQualifier, SelectedMeasureGuid and DocumentToRemove, which
 * ShowQualifierDocumentDialog must set before UploadFiles or RemoveQualifierDocument runs, and
 * they keep Documents in step with those calls.
 */
using System.Web;
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// The page's state, its loading and its handlers: a channel's checker changes a submittal's
    /// status, submittal properties, measure inclusion and documents, and saves them in one request.
    /// </summary>
    public partial class UserAdminSubmittalDetails
    {
        /// <summary>
        /// Close builds its fallback address from this route value, while the API calls take
        /// Channel.Id from the cascaded channel.
        /// </summary>
        [Parameter] public string ChannelID { get; set; }
        [Parameter] public string SubmittalID { get; set; }
        /// <summary>
        /// Must be cascaded under the name Channel before initialization, because
        /// OnInitializedAsync, DocumentRequest and UploadFiles dereference it without a null check.
        /// </summary>
        [CascadingParameter(Name = "Channel")] public UserChannelDto Channel { get; set; }

        [Inject] private ApiClientService APIClient { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IJSRuntime JsInterop { get; set; }

        /// <summary>
        /// Starts true and is cleared when OnInitializedAsync finishes, whether the load succeeded
        /// or an APIResponseException was caught.
        /// </summary>
        private bool IsLoading { get; set; } = true;
        /// <summary>
        /// Null after a failed load, and also before the first load completes.
        /// </summary>
        private AdminSubmittalDetailContextDto AdminSubmittalDetailContext { get; set; }
        private SubmittalDetailsAdminViewModel SelectedSubmittal { get; set; }
        private ApplicationDetailsDto CoreApplicationDetails { get; set; }
        /// <summary>
        /// Keeps its empty list when the channel defines no property named SubmittalStatus.
        /// </summary>
        private List<string> ChannelSubmittalStates { get; set; } = new List<string>();
        private List<SubmittalDetailsMeasureViewModel> MeasureVMs { get; set; } = new List<SubmittalDetailsMeasureViewModel>();
        private List<DocumentDto> Documents { get; set; } = new List<DocumentDto>();
        /// <summary>
        /// Set by every edit of the status, a property or a measure; Cancel then asks before leaving.
        /// </summary>
        private bool IsSubmittalChanged { get; set; }
        private bool SubmittalCardOpen { get; set; }
        private bool EquipmentPropertiesVisible { get; set; }

        private DocumentDto SelectedDocumentToView { get; set; }
        /// <summary>
        /// Set by the grid's Delete button before the confirmation modal opens, and read by
        /// DeleteDocumentHandler.
        /// </summary>
        private DocumentDto SelectedDocumentToDelete { get; set; }
        private DocumentDto SelectedDocumentToEdit { get; set; }
        private string EditedDocumentNotes { get; set; }
        /// <summary>
        /// A data URL that ViewDocument builds from the document's bytes.
        /// </summary>
        private string DocumentUrl { get; set; }
        private string DocumentErrorMessage { get; set; }
        private bool LoadingDocument { get; set; }
        private bool IsUpdatingDocument { get; set; }
        /// <summary>
        /// The document qualifier (of the application, or of the measure SelectedMeasureGuid names)
        /// whose document is uploaded or removed.
        /// </summary>
        private QualifierDto SelectedQualifier { get; set; }
        /// <summary>
        /// Null means the dialog concerns an application document. DocumentRequest sends null as an
        /// empty string.
        /// </summary>
        private string SelectedMeasureGuid { get; set; }
        /// <summary>
        /// Null while an upload window is open; it holds the document id while a removal window is
        /// open.
        /// </summary>
        private string DocumentToRemove { get; set; }

        private bool ShowDocumentEditorDialog { get; set; }
        /// <summary>
        /// Besides opening the general upload window, UploadFiles reads this flag to tell a plain
        /// upload from one made for a qualifier.
        /// </summary>
        private bool ShowUploadDialog { get; set; }
        private bool ShowMeasureUploadDialog { get; set; }
        private bool ShowMeasureDocumentRemovalDialog { get; set; }
        private bool ShowApplicationUploadDialog { get; set; }
        private bool ShowApplicationDocumentRemovalDialog { get; set; }
        private bool ShowConfirmCancelModal { get; set; }
        private bool ShowDeleteDocumentModal { get; set; }
        private bool IsDocumentDownloadErrorModalVisible { get; set; }
        private bool IsPropertyHistoryModalVisible { get; set; }
        private bool IsTermsAndConditionsSignatureVisible { get; set; }

        private string PropertyHistorySearchTerm { get; set; }
        private List<SubmittalPropertyValueHistoryDto> SearchedPropertyHistories { get; set; } = new List<SubmittalPropertyValueHistoryDto>();
        /// <summary>
        /// One-based page of SearchedPropertyHistories; each new search term sets it back to 1.
        /// </summary>
        private int PropertyHistoryPage { get; set; } = 1;
        private int PropertyHistoryPageSize { get; set; } = 10;
        private RenderFragment PropertyHistoryCloseButtonContent => builder => builder.AddContent(1845, "Close");

        private bool IsPostEquipmentWindowVisible { get; set; }
        private bool IsAddSearchCriterionWindowVisible { get; set; }
        private bool IsSearching { get; set; }
        private IncentiveTemplateTypeDto PostEquipmentIncentiveTemplateType { get; set; }
        private string PostEquipmentScopeId { get; set; }
        private string PostEquipmentManufacturer { get; set; }
        private List<string> PostEquipmentManufacturers { get; set; } = new List<string>();
        private string PostEquipmentModel { get; set; }
        private bool PostEquipmentOnlyIncludeQualifiedEquipment { get; set; }
        private List<SystemConfigurationWithValueDto> PostEquipmentSystemConfigurationWithValueDtos { get; set; } = new List<SystemConfigurationWithValueDto>();
        private int PostEquipmentSearchResultsPage { get; set; } = 1;
        private int PostEquipmentSearchResultsPageSize { get; set; } = 10;
        /// <summary>
        /// Emptied whenever the post-equipment window opens or closes, together with the search
        /// results below it.
        /// </summary>
        private List<AdditionalCriterion> AdditionalCriteria { get; set; } = new List<AdditionalCriterion>();
        private AdditionalCriterion NewCriterion { get; set; } = new AdditionalCriterion();
        private List<EquipmentSearchResultStyleDto> EquipmentSearchResultStyles { get; set; } = new List<EquipmentSearchResultStyleDto>();
        private List<VirtualProductPropertyDto> PropertyMappings { get; set; } = new List<VirtualProductPropertyDto>();

        /// <summary>
        /// Wraps everything RenderSubmittalDetails emits in a main landmark. Sequence numbers 0 to
        /// 2 belong to this wrapper; the helpers start from higher fixed numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "main");
            builder.AddAttribute(1, "role", "main");
            builder.AddAttribute(2, "id", "main");
            RenderSubmittalDetails(builder);
            builder.CloseElement();
        }

        /// <summary>
        /// A submittal the backend refuses to show this user (or cannot find) leaves the context null,
        /// which the page reports.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // If SubmittalProperties is null or has no SubmittalStatus entry, the ?? keeps the
            // empty list set at declaration.
            ChannelSubmittalStates = Channel.SubmittalProperties?.FirstOrDefault(x => x.Name == "SubmittalStatus")?.Options ?? ChannelSubmittalStates;
            try
            {
                // The context is fetched first, so a throw here skips every later request.
                AdminSubmittalDetailContext = await APIClient.GetPrivilegedSubmittalDetailsContext(SubmittalID);
                // The DTO is wrapped in a view model whose _model is what SaveSubmittalDetails
                // upserts.
                SelectedSubmittal = new SubmittalDetailsAdminViewModel(await APIClient.GetSubmittalDetailAdmin(SubmittalID));
                MeasureVMs = SelectedSubmittal.Measures.Select(x => new SubmittalDetailsMeasureViewModel(x)).ToList();
                // Application details load only when at least one measure exists. With none,
                // CoreApplicationDetails stays null, so its readers must allow for that.
                if (MeasureVMs.Any())
                {
                    CoreApplicationDetails = await APIClient.GetApplicationDetails(Channel.Id, SelectedSubmittal.ApplicationId);
                }
                Documents = await APIClient.ListSubmittalDocuments(SubmittalID);
            }
            catch (APIResponseException)
            {
                // Reset in case the context call succeeded and a later call threw, so a null
                // context always means the whole load failed.
                AdminSubmittalDetailContext = null;
            }
            // Runs after both paths so the page leaves its loading state. An exception of any
            // other type escapes before this line and leaves IsLoading true.
            IsLoading = false;
        }

        /// <summary>
        /// The value is ignored. The handler only marks the page dirty so that Cancel asks first.
        /// </summary>
        private void OnStatusChange(object value) => IsSubmittalChanged = true;

        private void HandleIncludedStateChange() => IsSubmittalChanged = true;

        /// <summary>
        /// Writes the value to the row's view model, so the input shows it, and through
        /// UpdateSubmittalPropertyValue into the submittal view model, keyed by
        /// SubmittalPropertyId.
        /// </summary>
        private void SetPropertyValue(SubmittalPropertyValueViewModel property, object value)
        {
            property.Value = value;
            SelectedSubmittal.UpdateSubmittalPropertyValue(property.SubmittalPropertyId, value);
            IsSubmittalChanged = true;
        }

        private async Task SaveSubmittalDetails(MouseEventArgs args)
        {
            // When the upsert returns false the page stays open with the edits and
            // IsSubmittalChanged unchanged.
            if (await APIClient.UpsertSubmittalFromDetailsDto(SelectedSubmittal._model))
            {
                Close();
            }
        }

        private void ConfirmCancel(MouseEventArgs args)
        {
            // With no edits, the page closes without asking.
            if (IsSubmittalChanged)
            {
                ShowConfirmCancelModal = true;
            }
            else
            {
                Close();
            }
        }

        private void ConfirmCancelHandler(bool close)
        {
            ShowConfirmCancelModal = false;
            // False comes from the modal's cancel choice and keeps both the page and its edits.
            if (close)
            {
                Close();
            }
        }

        /// <summary>
        /// Back to the page that opened this one (SubmittalHistory passes its address as returnUrl).
        /// </summary>
        private void Close()
        {
            // The query parser URL-decodes the value: ?returnUrl=%2Fx%2Fy navigates to /x/y.
            // Without the parameter, ChannelID 42 gives 42/SubmittalHistory, a path relative to
            // the app's base address.
            NavigationManager.NavigateTo(HttpUtility.ParseQueryString(new Uri(NavigationManager.Uri).Query)["returnUrl"] ?? $"{ChannelID}/SubmittalHistory");
        }

        /// <summary>
        /// The submittal card and the measure cards open one at a time; an id of none closes them all.
        /// </summary>
        private void OpenCard(string id)
        {
            // The equipment panel closes on every switch, so it never shows the equipment of a
            // measure that is no longer open.
            EquipmentPropertiesVisible = false;
            // OpenCard(SelectedSubmittal.Id) opens only the submittal card, while
            // OpenCard(measure.Guid) opens that measure and closes the submittal card.
            SubmittalCardOpen = id != null && id == SelectedSubmittal.Id;
            MeasureVMs.ForEach(x => x.IsVisible = id != null && x.Guid == id);
        }

        /// <summary>
        /// Matching helpers for the measure cards: the opportunity matches by Guid, and the
        /// incentive and the template match by the Id of the measure's incentive qualifier.
        /// </summary>
        private bool IsOpportunityForMeasure(OpportunityDto opportunity, SubmittalDetailsMeasureViewModel measure) => opportunity.Guid == measure.ProductOpportunityGuid;

        private bool IsIncentiveForMeasure(IncentiveDto incentive, SubmittalDetailsMeasureViewModel measure) => incentive.Id == measure.IncentiveQualifier?.Id;

        private bool IsTemplateForMeasure(IncentiveTemplateDto template, SubmittalDetailsMeasureViewModel measure) => template.Id == measure.IncentiveQualifier?.Id;

        private void ViewPropertyHistory(MouseEventArgs args)
        {
            // An empty term lets every history entry through, newest first.
            UpdatePropertyHistorySearch(string.Empty);
            SetPropertyHistoryModalVisible(true);
        }

        /// <summary>
        /// The history entries whose property name holds the term (any case), newest first.
        /// </summary>
        private void UpdatePropertyHistorySearch(string term)
        {
            PropertyHistorySearchTerm = term;
            PropertyHistoryPage = 1;
            // A null history counts as empty. The search uses FriendlyName when present and falls
            // back to SubmittalPropertyId. An entry without SubmittalPropertyValue matches only
            // the empty term, and the term "stat" keeps an entry named "Submittal Status".
            SearchedPropertyHistories = (SelectedSubmittal.SubmittalPropertyValueHistory ?? new List<SubmittalPropertyValueHistoryDto>())
                .Where(x => string.IsNullOrEmpty(term) || ((x.SubmittalPropertyValue?.FriendlyName ?? x.SubmittalPropertyValue?.SubmittalPropertyId) ?? "").Contains(term, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.Timestamp).ToList();
        }

        private void OnAddDocumentClick(MouseEventArgs args) => ShowUploadDialog = true;

        /// <summary>
        /// Shows a PDF or an image in the viewer, from the document's bytes.
        /// </summary>
        private async Task ViewDocument(DocumentDto document)
        {
            // The document is selected before the download starts, so the viewer can show which
            // file is loading.
            SelectedDocumentToView = document;
            DocumentErrorMessage = null;
            LoadingDocument = true;
            try
            {
                var data = await APIClient.GetDocumentData(document.Id);
                var extension = document.FileExtension?.ToLower();
                // The extension is lowercased: "PDF" gives application/pdf and "png" gives
                // image/png. A null extension yields the bare type "image/".
                DocumentUrl = $"data:{(extension == "pdf" ? "application/pdf" : "image/" + extension)};base64,{Convert.ToBase64String(data)}";
            }
            catch (APIResponseException ex)
            {
                // The error modal shows the API's description. DocumentUrl keeps whatever an
                // earlier view set.
                DocumentErrorMessage = ex.Description;
                IsDocumentDownloadErrorModalVisible = true;
            }
            LoadingDocument = false;
        }

        private void DownloadDocument(string id, string name)
        {
            // The download is handed to a JavaScript function named DownloadDocument, together
            // with the access token, the document endpoint URL and the file name. The returned
            // task is not awaited, so script errors do not reach this method.
            JsInterop.InvokeVoidAsync("DownloadDocument", APIClient.ApiClient.AccessToken, APIClient.ApiClient.APIBaseAddress + "document/" + id, name ?? "");
        }

        /// <summary>
        /// The modal's value is ignored; it always closes.
        /// </summary>
        private void OnDocumentDownloadErrorFinished(bool value) => OnDocumentDownloadErrorModalVisibleChanged(false);

        private void EditDocument(DocumentDto document)
        {
            SelectedDocumentToEdit = document;
            // Notes are copied into EditedDocumentNotes, so closing the dialog without saving
            // leaves the document as it was.
            EditedDocumentNotes = document.Notes;
            ShowDocumentEditorDialog = true;
        }

        private async Task SaveDocumentProperties()
        {
            IsUpdatingDocument = true;
            // The local DTO takes the new notes only after the API reports success. The dialog
            // closes either way.
            if (await APIClient.UpdateDocumentProperties(new UpdateDocumentPropertiesRequest { Id = SelectedDocumentToEdit.Id, Notes = EditedDocumentNotes }))
            {
                SelectedDocumentToEdit.Notes = EditedDocumentNotes;
            }
            IsUpdatingDocument = ShowDocumentEditorDialog = false;
        }

        private async Task DeleteDocumentHandler(bool delete)
        {
            // The modal closes first, whatever the choice.
            ShowDeleteDocumentModal = false;
            if (delete && await APIClient.RemoveDocument(SelectedDocumentToDelete.Id))
            {
                Documents.Remove(SelectedDocumentToDelete);
                // If the viewer shows the deleted document, it is cleared so it stops showing a
                // file that is gone.
                SelectedDocumentToView = SelectedDocumentToView == SelectedDocumentToDelete ? null : SelectedDocumentToView;
            }
        }

        /// <summary>
        /// The null pattern of documentId and measureGuid opens exactly one of four windows. For
        /// example, (qualifier, "m1", null) opens the measure upload window, and (qualifier, null,
        /// "d7") opens the application removal window.
        /// </summary>
        private void ShowQualifierDocumentDialog(QualifierDto qualifier, string measureGuid, string documentId)
        {
            SelectedQualifier = qualifier;
            SelectedMeasureGuid = measureGuid;
            DocumentToRemove = documentId;
            ShowMeasureDocumentRemovalDialog = documentId != null && measureGuid != null;
            ShowApplicationDocumentRemovalDialog = documentId != null && measureGuid == null;
            ShowMeasureUploadDialog = documentId == null && measureGuid != null;
            ShowApplicationUploadDialog = documentId == null && measureGuid == null;
        }

        /// <summary>
        /// Null measure and document ids are sent as empty strings.
        /// </summary>
        private DocumentUpdateRequest DocumentRequest(QualifierDto qualifier, string documentId) => new DocumentUpdateRequest
        {
            ChannelId = Channel.Id, SubmittalId = SelectedSubmittal.Id, MeasureGuid = SelectedMeasureGuid ?? "", DocumentId = documentId ?? "", Qualifier = qualifier
        };

        /// <summary>
        /// Uploads the picked files; from a document qualifier's dialog they become its documents.
        /// </summary>
        private async Task UploadFiles(IFileListEntry[] files)
        {
            IsUpdatingDocument = true;
            var data = new Dictionary<string, byte[]>();
            foreach (var file in files)
            {
                // Each file is read whole into memory. The dictionary is keyed by name, so two
                // files with the same name keep only the later bytes.
                var stream = new MemoryStream();
                await file.Data.CopyToAsync(stream);
                data[file.Name] = stream.ToArray();
            }
            var documents = await APIClient.UploadDocuments(new UploadDocumentContext { ChannelId = Channel.Id, SubmittalId = SelectedSubmittal.Id, ChannelFirmId = SelectedSubmittal.ChannelFirmId }, data);
            // The general upload window only adds to the list. From a qualifier window the new
            // documents are also attached to SelectedQualifier. An empty result attaches nothing.
            if (!ShowUploadDialog && documents.Any())
            {
                // A single-document qualifier holds one file. When several are uploaded, the last
                // one returned is kept: a.pdf then b.pdf leaves b.pdf.
                if (SelectedQualifier is DocumentQualifierDto single)
                {
                    single.Value = documents.Last().Id;
                    single.FileName = documents.Last().Name;
                }
                (SelectedQualifier as MultiDocumentQualifierDto)?.Documents.AddRange(documents.Select(x => new MultiDocumentRecordDto { Id = x.Id, FileName = x.Name }));
                var request = DocumentRequest(SelectedQualifier, null);
                // The measure window saves through UpdateMeasureDocuments and the application
                // window through UpdateApplicationDocument. The boolean result is discarded, so
                // the local changes stand whatever it is.
                _ = ShowMeasureUploadDialog ? await APIClient.UpdateMeasureDocuments(request) : await APIClient.UpdateApplicationDocument(request);
            }
            Documents.AddRange(documents);
            // Every upload window closes, whichever one was open.
            IsUpdatingDocument = ShowUploadDialog = ShowMeasureUploadDialog = ShowApplicationUploadDialog = false;
        }

        /// <summary>
        /// The measure removal window passes RemoveMeasureDocument instead, so one routine serves
        /// both kinds.
        /// </summary>
        private Task ApplicationRemoveDocumentHandler(QualifierDto qualifier, string documentId) => RemoveQualifierDocument(qualifier, documentId, APIClient.RemoveApplicationDocument);

        private async Task RemoveQualifierDocument(QualifierDto qualifier, string documentId, Func<DocumentUpdateRequest, Task<bool>> remove)
        {
            IsUpdatingDocument = true;
            // The result of remove is awaited but not checked, and the local removal below follows
            // either way.
            await remove(DocumentRequest(qualifier, documentId));
            if (qualifier is DocumentQualifierDto single)
            {
                // A single qualifier loses both its id and its file name. A multi qualifier loses
                // only the record whose Id matches.
                single.Value = single.FileName = null;
            }
            (qualifier as MultiDocumentQualifierDto)?.Documents.RemoveAll(x => x.Id == documentId);
            // Dropping the document here also keeps the documents grid in step with the qualifier
            // lists.
            Documents.RemoveAll(x => x.Id == documentId);
            IsUpdatingDocument = ShowApplicationDocumentRemovalDialog = ShowMeasureDocumentRemovalDialog = false;
        }

        private void PostEquipmentVisibleChangedHandler(bool visible)
        {
            IsPostEquipmentWindowVisible = visible;
            // Clearing on every open and close makes each visit start without old criteria or
            // results.
            AdditionalCriteria.Clear();
            PostEquipmentSystemConfigurationWithValueDtos.Clear();
        }

        private void CancelPostEquipmentOnClickHandler(MouseEventArgs args) => PostEquipmentVisibleChangedHandler(false);

        private void AddSearchCriteriaOnClickHandler(MouseEventArgs args)
        {
            // A fresh instance per dialog keeps the criteria already added from changing with
            // later input, because AddSearchCriterion stores the object itself.
            NewCriterion = new AdditionalCriterion();
            IsAddSearchCriterionWindowVisible = true;
        }

        private async Task AddSearchCriterion()
        {
            AdditionalCriteria.Add(NewCriterion);
            IsAddSearchCriterionWindowVisible = false;
            // Adding a criterion counts as a changed search, so the results go back to their first
            // page.
            await PostEquipmentSearchOnChangeHandler();
        }

        /// <summary>
        /// Results are kept by the window; a changed search starts again at their first page.
        /// </summary>
        private Task PostEquipmentSearchOnChangeHandler()
        {
            PostEquipmentSearchResultsPage = 1;
            return Task.CompletedTask;
        }

        private Task PostEquipmentSearchButtonOnClickHandler(MouseEventArgs args) => PostEquipmentSearchOnChangeHandler();

        /// <summary>
        /// The open measure takes the picked equipment as its post-installation equipment.
        /// </summary>
        private void SelectPostEquipmentOnClickHandler(SystemConfigurationWithValueDto configuration)
        {
            // The measure whose card is open receives the equipment. With no card open nothing
            // changes, but the window still closes.
            var measure = MeasureVMs.FirstOrDefault(x => x.IsVisible);
            if (measure != null)
            {
                // A new record copies the system type and the name/value pairs, replacing any
                // earlier post-equipment.
                measure.PostEquipment = new EquipmentRecordDto
                {
                    SystemType = configuration.SystemType,
                    Properties = configuration.SystemPropertyValues.Select(x => new EquipmentRecordPropertyDto { Name = x.Name, Value = x.Value }).ToList()
                };
                // Marks the equipment as overridden and the page as dirty in one assignment.
                measure.PostEquipmentOverride = IsSubmittalChanged = true;
            }
            PostEquipmentVisibleChangedHandler(false);
        }
    }
}
