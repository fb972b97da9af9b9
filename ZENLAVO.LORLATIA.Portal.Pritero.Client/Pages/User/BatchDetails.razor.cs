/*
 * Shows one batch and lets a user with the batch-manager role manage it: the batch's name, notes
 * and batch-type property values, the submittals it contains, and an export of the batch as a
 * file. OnInitializedAsync loads the batch, its batch type and its submittals through the API
 * client, then builds the property lists used for searching. Every later change follows the same
 * path: event handlers change state, call the API, reload BatchSubmittals where needed, and rerun
 * UpdateSubmittalSearch. That rebuilds SearchedBatchSubmittals and the current page slice,
 * FilteredSubmittalListForSelectedBatch, which the card list and pagers render. The render tree is
 * built by hand in BuildRenderTree and its helper methods, and boolean flags decide which modal
 * windows are open. The cascading Channel supplies the channel id, the submittal property
 * definitions, the applications and the display records, and initialization reads it directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Qualifiers = ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using Telerik.FontIcons;
using System.Web;
using Telerik.DataSource.Extensions;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    [Layout(typeof(UserLayout))]
    [Route("/{ChannelID}/batches/{BatchID}")]
    public partial class BatchDetails : ComponentBase
    {
        #region Dependency Injections

        /// <summary>
        /// JavaScript interop is used only by ExportBatch, which calls the browser function
        /// "jsOpenFileNewTab" with a file name, a MIME type and the file bytes as base64.
        /// </summary>
        [Inject]
        IJSRuntime JsInterop { get; set; } = default!;

        /// <summary>
        /// All batch, batch-type and submittal loads and saves on this page go through this client.
        /// </summary>
        [Inject]
        private ApiClientService APIClient { get; set; }

        /// <summary>
        /// Used by the role check, by GoBack to navigate, and as the base address that
        /// TryGetLocalReturnUri resolves return URLs against.
        /// </summary>
        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private IAuthService AuthService { get; set; }

        #endregion

        #region Parameters

        /// <summary>
        /// Route segment used only by GoBack to build the fallback dashboard path; API calls use
        /// Channel.Id instead.
        /// </summary>
        [Parameter]
        public string ChannelID { get; set; }
        /// <summary>
        /// Route segment passed to GetBatchById at start-up and to GetBatchSubmittals every time
        /// the submittal list is reloaded.
        /// </summary>
        [Parameter]
        public string BatchID { get; set; }

        /// <summary>
        /// Passed as the Resource of the AuthorizeView in BuildRenderTree, where the
        /// "CanManageBatches" policy is evaluated against it.
        /// </summary>
        [CascadingParameter(Name = "AuthorizationResourceContext")]
        public AuthorizationResourceContext AuthorizationResourceContext { get; set; }

        /// <summary>
        /// Many lookups into Channel.SubmittalProperties use First, so a property name that the
        /// channel does not define throws InvalidOperationException.
        /// </summary>
        [CascadingParameter(Name = "Channel")]
        public UserChannelDto Channel { get; set; }

        #endregion

        #region Properties
        /// <summary>
        /// Backing field for SubmittalSearchProperty. ResetSubmittalPropertySearch reads it
        /// directly, so the reset can pass on the current property without going back through the
        /// setter.
        /// </summary>
        private string _submittalSearchProperty;
        /// <summary>
        /// Null until OnInitializedAsync has loaded the batch. After each update its _model is
        /// replaced with the BatchDto the API returns.
        /// </summary>
        private BatchViewModel SelectedBatchVM { get; set; } = null;
        /// <summary>
        /// Set to the batch passed to ExportBatch when an export starts.
        /// </summary>
        private BatchViewModel SelectedBatchVMToExport { get; set; } = null;
        private BatchTypeViewModel SelectedBatchTypeVM { get; set; }
        /// <summary>
        /// Form component definition that matches the batch-type property being edited. It supplies
        /// the help content, the min/max limits, the precision and the enumeration options to the
        /// value editor.
        /// </summary>
        private InputFormComponentDto SelectedBatchTypeProperty { get; set; }
        /// <summary>
        /// Copy of the qualifier being edited, made by EditBatchTypePropertyValue. The editor
        /// changes only this copy until SaveBatchTypePropertyValue puts it into the batch's list.
        /// </summary>
        private QualifierDto SelectedBatchTypePropertyValue { get; set; }
        private BatchSubmittalSummaryViewModel SelectedSubmittal { get; set; }

        /// <summary>
        /// Every submittal in the batch as the API last returned it. Each reload replaces the whole
        /// collection, and it is the source for every search.
        /// </summary>
        private ObservableCollection<BatchSubmittalSummaryViewModel> BatchSubmittals { get; set; } = new ObservableCollection<BatchSubmittalSummaryViewModel>();
        /// <summary>
        /// BatchSubmittals after the term filter and the property filter, newest SubmittedDate
        /// first. The pagers take their Total from its count.
        /// </summary>
        private ObservableCollection<BatchSubmittalSummaryViewModel> SearchedBatchSubmittals { get; set; } = new ObservableCollection<BatchSubmittalSummaryViewModel>();
        /// <summary>
        /// Filled in SaveSubmittalProperties as a lazy query over BatchSubmittals for items whose
        /// IsSelected is true.
        /// </summary>
        public IEnumerable<BatchSubmittalSummaryViewModel> SelectedBatchSubmittals { get; set; } = new List<BatchSubmittalSummaryViewModel>();
        /// <summary>
        /// Union of the batch type's modifiable and read-only submittal property ids, without
        /// duplicates. It feeds the "Search by property" drop-down.
        /// </summary>
        private ObservableCollection<SubmittalPropertyViewModel> AllSubmittalProperties { get; set; } = new ObservableCollection<SubmittalPropertyViewModel>();
        /// <summary>
        /// Only the modifiable property ids. EditSubmittalProperties rebuilds it each time the
        /// update editor opens.
        /// </summary>
        private ObservableCollection<SubmittalPropertyViewModel> EditableSubmittalProperties { get; set; } = new ObservableCollection<SubmittalPropertyViewModel>();
        private string _selectedSubmittalProperty = string.Empty;
        /// <summary>
        /// New value as text for whichever editor is showing; the date and number editors convert
        /// their value to text through UpdateProperty.
        /// </summary>
        private string NewSubmittalPropertyValue { get; set; } = string.Empty;
        /// <summary>
        /// Shown under the property editor. It is set when no value was supplied and cleared each
        /// time the editor opens.
        /// </summary>
        private string NewSubmittalPropertyErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Choices for the add-submittals multi-select. Value holds the submittal id and Text holds
        /// "Name (Number)".
        /// </summary>
        private ObservableCollection<StringDropDownItem> AvailableSubmittalIdsToAdd { get; set; } = new ObservableCollection<StringDropDownItem>();
        /// <summary>
        /// Ids chosen in the multi-select; each ValueChanged replaces the list.
        /// </summary>
        private List<string> SelectedSubmittalIdsToAdd { get; set; } = new List<string>();
        /// <summary>
        /// Text for the export error dialog. ExportBatch sets it to null at the start of each
        /// export and fills it only for the "not found" case.
        /// </summary>
        private string FileExportError = string.Empty;

        /// <summary>
        /// Stays true until OnInitializedAsync finishes. While it is true only a spinner renders,
        /// so the page body can read SelectedBatchVM and SelectedBatchTypeVM without null checks.
        /// </summary>
        private bool IsLoading { get; set; } = true;

        private bool IsSubmittalPropertyEditorVisible { get; set; } = false;
        private string SubmittalPropertyEditorTitle { get; set; }
        private string SelectedSubmittalProperty { get; set; }
        /// <summary>
        /// Opens the removal confirmation; RemoveSubmittal sets it and RemoveSubmittalConfirmation
        /// clears it.
        /// </summary>
        private bool IsRemoveSubmittalDialogVisible { get; set; } = false;
        private string RemoveSubmittalMessage { get; set; }
        private string SubmittalIdToRemove { get; set; }
        /// <summary>
        /// Opens the SuccessDialog that shows FileExportError.
        /// </summary>
        private bool FileExportErrorMessageVisible = false;
        /// <summary>
        /// Opens the add-submittals window after AddSubmittalToBatch has loaded the choices.
        /// </summary>
        private bool AddSubmittalDialogVisible { get; set; } = false;
        /// <summary>
        /// While true, the export button is replaced by a disabled button with a spinner.
        /// </summary>
        private bool IsExporting = false;

        /// <summary>
        /// The date range defaults to January 1 of the current local year through the current UTC
        /// time. ResetSubmittalPropertySearch restores the same defaults.
        /// </summary>
        private DateTime SubmittalSearchStartDate { get; set; } = new DateTime(DateTime.Now.Year, 1, 1);
        private DateTime SubmittalSearchEndDate { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// For date properties this holds an encoded bound, "start:" or "end:" followed by a short
        /// date, rather than a value to match.
        /// </summary>
        private string SubmittalSearchPropertyValue { get; set; } = string.Empty;

        /// <summary>
        /// Five cards per page. Page 3, for example, skips (3 - 1) * 5 = 10 items and shows items
        /// 11 to 15.
        /// </summary>
        private int BatchSubmittalsPageSize { get; set; } = 5;
        /// <summary>
        /// One-based page number; 1 is the first page.
        /// </summary>
        private int _batchSubmittalsPage = 1;
        /// <summary>
        /// Copy of the channel's dashboard display records. A card shows a property after its first
        /// one only if a record with that name exists here.
        /// </summary>
        private List<SubmittalInfoDisplayRecordDto> DisplayRecords { get; set; } = new List<SubmittalInfoDisplayRecordDto>();

        // Grid Filtering 
        ObservableCollection<BatchSubmittalSummaryViewModel> FilteredSubmittalListForSelectedBatch = new ObservableCollection<BatchSubmittalSummaryViewModel>(new List<BatchSubmittalSummaryViewModel>());

        /// <summary>
        /// Matched case-insensitively against each submittal's Name and the text form of its
        /// Number.
        /// </summary>
        private string SubmittalSearchTerm { get; set; }

        /// <summary>
        /// The property chosen for the property-value filter; null or empty means no property
        /// filter.
        /// </summary>
        private string SubmittalSearchProperty
        {
            get => _submittalSearchProperty;
            set
            {
                // Clearing the property runs the reset first. The reset calls
                // UpdateSubmittalSearch with the old property still in the backing field, so the
                // list is refiltered by term only, and the empty value is then stored.
                if (string.IsNullOrEmpty(value))
                    ResetSubmittalPropertySearch();

                _submittalSearchProperty = value;
            }
        }

        /// <summary>
        /// Page number that also drives FilteredSubmittalListForSelectedBatch. Assigning it
        /// recomputes the visible slice.
        /// </summary>
        private int BatchSubmittalsPage
        {
            get => _batchSubmittalsPage;

            set
            {
                // The field is written first because the slice below reads the page back through
                // the getter.
                _batchSubmittalsPage = value;

                FilteredSubmittalListForSelectedBatch = new ObservableCollection<BatchSubmittalSummaryViewModel>(
                    SearchedBatchSubmittals
                    .Skip((BatchSubmittalsPage - 1) * BatchSubmittalsPageSize)
                    .Take(BatchSubmittalsPageSize));
            }
        }

        /// <summary>
        /// When true, the name heading is replaced by a text box bound to SelectedBatchVM.Name.
        /// </summary>
        private bool IsEditBatchName { get; set; } = false;
        /// <summary>
        /// Bound to the "Select all submittals" checkbox; ToggleSelectAllSubmittals copies it onto
        /// every submittal.
        /// </summary>
        private bool IsAllSubmittalsSelected { get; set; } = false;
        private bool IsViewBatchNoteDialogVisible { get; set; }
        private bool IsEditBatchNoteDialogVisible { get; set; }
        private bool IsEditBatchPropertiesModalVisible { get; set; }
        /// <summary>
        /// Opens the batch-type property value editor window.
        /// </summary>
        private bool IsBatchTypePropertyValueEditorVisible { get; set; }
        /// <summary>
        /// Opens the non-modal window that shows the property's help HTML.
        /// </summary>
        private bool IsBatchTypePropertyValueHelpContentVisible { get; set; }
        #endregion

        #region Component Lifecycle

        /// <summary>
        /// Loads in a fixed order: role check, batch, batch type (keyed by the batch's type id),
        /// display records, submittals, then the search property list. The final search builds the
        /// first page.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The BatchManager role for this channel is checked through UserLayoutBase before any
            // API call.
            UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.BatchManager);

            IsLoading = true;
            // The batch comes from the BatchID route value and is wrapped in a view model that
            // later edits change.
            var response = await APIClient.GetBatchById(BatchID);
            SelectedBatchVM = new BatchViewModel(response);

            // The batch type decides which submittal properties can be searched and edited, which
            // property values the batch has, and whether export names get a timestamp.
            var selectedBatchTypeDto = await APIClient.GetBatchType(SelectedBatchVM._model.BatchTypeId);
            SelectedBatchTypeVM = new BatchTypeViewModel(selectedBatchTypeDto);

            // Copied into a new list, so this page keeps its own list of display records.
            DisplayRecords = new List<SubmittalInfoDisplayRecordDto>(Channel.DashboardStyle.SubmittalInfoDisplayRecords);

            var submittals = await APIClient.GetBatchSubmittals(BatchID);
            var submittalVMs = new List<BatchSubmittalSummaryViewModel>();
            // Each submittal DTO is wrapped in a view model that also carries the IsSelected flag
            // used by the select-all and update features.
            submittals.ForEach(x => submittalVMs.Add(new BatchSubmittalSummaryViewModel(x)));

            BatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(submittalVMs);

            // Modifiable ids come first, then read-only ids, and Distinct drops repeats. For
            // example, modifiable [A, B] and read-only [B, C] give [A, B, C]. FriendlyName is null
            // for an id the channel does not define.
            var submittalProperties = selectedBatchTypeDto.ModifiableSubmittalPropertyIds.Concat(selectedBatchTypeDto.ReadonlySubmittalPropertyIds).Distinct().ToList().Select(p => new SubmittalPropertyViewModel()
            {
                SubmittalPropertyId = p,
                FriendlyName = Channel.SubmittalProperties.FirstOrDefault(x => x.Name == p)?.FriendlyName
            }).ToList();

            AllSubmittalProperties = new ObservableCollection<SubmittalPropertyViewModel>(submittalProperties);
            // At start-up the term and property are null and the value is empty, so this lists
            // every submittal newest first and shows page 1.
            UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, SubmittalSearchPropertyValue);

            // Only now does the page body replace the loading spinner.
            IsLoading = false;
        }
        #endregion

        /// <summary>
        /// Opens the read-only notes window.
        /// </summary>
        private void ViewSelectedBatchNote()
        {
            IsViewBatchNoteDialogVisible = true;
        }

        /// <summary>
        /// Opens the GenericInputDialog that edits the notes.
        /// </summary>
        private void EditSelectedBatchNote()
        {
            IsEditBatchNoteDialogVisible = true;
        }

        /// <summary>
        /// Finished callback of the note dialog. It stores the text on the view model, closes the
        /// dialog, and then saves the whole batch.
        /// </summary>
        private async void EditSelectedBatchNoteComplete(string notes)
        {
            SelectedBatchVM.Notes = notes;
            IsEditBatchNoteDialogVisible = false;
            await SaveSelectedBatch();
        }

        /// <summary>
        /// CloseWindow callback of the note dialog; it closes the dialog without saving.
        /// </summary>
        private void CloseBatchNoteEditDialog()
        {
            IsEditBatchNoteDialogVisible = false;
        }


        /// <summary>
        /// Sends the current state of the whole batch: name, submittal ids, notes, channel, type
        /// and property values. Any pending change to these fields is saved together.
        /// </summary>
        private async Task SaveSelectedBatch()
        {
            // Returns without doing anything before the batch has loaded.
            if (SelectedBatchVM == null)
                return;

            var updateRequest = new BatchUpdateRequest()
            {
                Name = SelectedBatchVM.Name,
                SubmittalIds = SelectedBatchVM.SubmittalIds,
                Notes = SelectedBatchVM.Notes,
                ChannelId = Channel.Id,
                BatchTypeId = SelectedBatchVM._model.BatchTypeId,
                BatchTypePropertyValues = SelectedBatchVM.BatchTypePropertyValues,
            };

            var response = await APIClient.UpdateBatch(SelectedBatchVM.Id, updateRequest);
            // The response is adopted only if its runtime type is exactly BatchDto; a null or any
            // other type leaves the view model unchanged.
            if (response != null && response.GetType() == typeof(BatchDto))
            {
                SelectedBatchVM._model = response;
                // The search is rerun on the existing BatchSubmittals; submittals are not reloaded
                // here.
                UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, SubmittalSearchPropertyValue);
            }
                
        }

        /// <summary>
        /// Opens the "Update Selected Submittals" editor with a fresh list of modifiable properties
        /// and an empty choice, value and error.
        /// </summary>
        private void EditSubmittalProperties()
        {
            var editableSubmittalProperties = SelectedBatchTypeVM.ModifiableSubmittalPropertyIds.Select(p => new SubmittalPropertyViewModel()
            {
                SubmittalPropertyId = p,
                FriendlyName = Channel.SubmittalProperties.FirstOrDefault(x => x.Name == p)?.FriendlyName
            });

            EditableSubmittalProperties = new ObservableCollection<SubmittalPropertyViewModel>(editableSubmittalProperties);
            SelectedSubmittalProperty = string.Empty;
            NewSubmittalPropertyValue = string.Empty;
            SubmittalPropertyEditorTitle = "Edit Submittal Property Value";
            NewSubmittalPropertyErrorMessage = string.Empty;
            IsSubmittalPropertyEditorVisible = true;
        }
        /// <summary>
        /// Applies one property value to every selected submittal through the API, then reloads the
        /// list. An empty value is allowed only for date properties.
        /// </summary>
        private async Task SaveSubmittalProperties()
        {
            string value = null;
            
            // An empty value for a Date property becomes today's UTC date as a short date string.
            // For any other type the error is shown and nothing is sent. This also covers the date
            // picker, which shows the current date without storing it.
            if(string.IsNullOrEmpty(NewSubmittalPropertyValue))
            {
                if(Channel.SubmittalProperties.First(x => x.Name == SelectedSubmittalProperty).Type == EvaluationInputTypeDto.Date)
                    value = DateTime.UtcNow.ToShortDateString();
                else
                {
                    NewSubmittalPropertyErrorMessage = "You must supply a new value for the property.";
                    return;
                }
            }

            // SubmittalPropertyId and DataType come from the channel's definition of the chosen
            // property. Value is the date default when one was set, otherwise the typed text.
            var request = new BatchSubmittalPropertyUpdateRequest()
            {
                BatchId = SelectedBatchVM.Id,
                SubmittalPropertyId = Channel.SubmittalProperties.First(x => x.Name == SelectedSubmittalProperty).Name,
                DataType = Channel.SubmittalProperties.First(x => x.Name == SelectedSubmittalProperty).Type,
                Value = value ?? NewSubmittalPropertyValue
            };

            // Selection is read from the full BatchSubmittals list, so selected submittals that
            // are hidden by the search or on other pages are included. If nothing is selected, an
            // empty id list is sent.
            SelectedBatchSubmittals = BatchSubmittals.Where(x => x.IsSelected);
            request.SubmittalIds = SelectedBatchSubmittals.ToList().Select(x => x.Id).ToList();

            var result = await APIClient.UpdateBatchSubmittalProperty(request);
            // On success the list is reloaded into new view model objects, which replaces the
            // objects that held the selection flags, so the select-all box is cleared to match.
            if (result == true)
            {
                var submittals = await APIClient.GetBatchSubmittals(BatchID);
                var submittalVMs = new List<BatchSubmittalSummaryViewModel>();
                submittals.ForEach(x => submittalVMs.Add(new BatchSubmittalSummaryViewModel(x)));

                BatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(submittalVMs);

                UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, SubmittalSearchPropertyValue);
                IsAllSubmittalsSelected = false;
            }

            // The editor closes whether or not the update succeeded.
            IsSubmittalPropertyEditorVisible = false;
            this.StateHasChanged();
        }
        /// <summary>
        /// Only prepares the confirmation. It stores the submittal id and the message, and
        /// RemoveSubmittalConfirmation does the removal.
        /// </summary>
        private void RemoveSubmittal(BatchSubmittalSummaryViewModel submittal)
        {
            RemoveSubmittalMessage = $"Are you sure you want to remove the submittal '{submittal.Name} ({submittal.Number})' from {SelectedBatchVM.Name}?";
            SubmittalIdToRemove = submittal.Id;
            IsRemoveSubmittalDialogVisible = true;
        }
        /// <summary>
        /// Finished callback of the confirmation dialog; false only closes the dialog.
        /// </summary>
        private async void RemoveSubmittalConfirmation(bool shouldRemove)
        {
            IsRemoveSubmittalDialogVisible = false;

            if (!shouldRemove)
                return;

            // The id is removed from the local list before the API call, and the list of
            // submittals is then reloaded from the server.
            SelectedBatchVM.SubmittalIds.Remove(SubmittalIdToRemove);
            var updatedBatchDto = await APIClient.RemoveSubmittalFromBatch(SelectedBatchVM.Id, SubmittalIdToRemove);
            var submittals = await APIClient.GetBatchSubmittals(BatchID);

            var submittalVMs = new List<BatchSubmittalSummaryViewModel>();
            submittals.ForEach(x => submittalVMs.Add(new BatchSubmittalSummaryViewModel(x)));

            BatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(submittalVMs);
            // BatchSubmittals has already been replaced, but the search, and therefore the visible
            // page, is rebuilt only when the API returned a BatchDto.
            if (updatedBatchDto != null && updatedBatchDto.GetType() == typeof(BatchDto))
            {
                SelectedBatchVM._model = updatedBatchDto;
                UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, SubmittalSearchPropertyValue);
            }
                
        }

        /// <summary>
        /// Asks the API which submittals can be added to this batch, using its name, channel, type,
        /// application and opportunity, and fills the multi-select with them.
        /// </summary>
        private async void AddSubmittalToBatch()
        {
            var getBatchRequest = new GetBatchRequest()
            {
                Name = SelectedBatchVM.Name,
                ChannelId = Channel.Id,
                BatchTypeId = SelectedBatchVM._model.BatchTypeId,
                ApplicationId = SelectedBatchVM.ApplicationId,
                OpportunityId = SelectedBatchVM.OpportunityId
            };

            var availableSubmittals = await APIClient.GetAvailableBatchSubmittals(getBatchRequest);

            var availableSubmittalsToAdd = new List<StringDropDownItem>();
            // Each choice shows as "Name (Number)" and carries the submittal id as its value.
            availableSubmittals.ForEach(x => availableSubmittalsToAdd.Add(new StringDropDownItem(){ Value = x.Id, Text = x.Name + " (" + x.Number + ")"}));

            AvailableSubmittalIdsToAdd = new ObservableCollection<StringDropDownItem>(availableSubmittalsToAdd);
            AddSubmittalDialogVisible = true;
            // This handler is async void, so the render after the click happens before the await
            // finishes; the explicit StateHasChanged shows the dialog once the data has arrived.
            StateHasChanged();
        }

        /// <summary>
        /// Adds the ids picked in the dialog to the batch, saves them, and reloads the list. With
        /// no ids picked it only closes the dialog and reruns the search.
        /// </summary>
        private async void AddSubmittalsToBatchConfirmed()
        {
            if (SelectedSubmittalIdsToAdd.Count > 0)
            {
                SelectedBatchVM.SubmittalIds.AddRange(SelectedSubmittalIdsToAdd);
                // Distinct drops ids that are already in the batch; for example, [a, b] plus [b,
                // c] gives [a, b, c]. The full list, not just the new ids, is sent.
                SelectedBatchVM.SubmittalIds = SelectedBatchVM.SubmittalIds.Distinct().ToList();

                var updatedBatchDto = await APIClient.AddSubmittalsToBatch(SelectedBatchVM.Id, SelectedBatchVM.SubmittalIds);

                // The response is adopted only if its runtime type is exactly BatchDto.
                if (updatedBatchDto != null && updatedBatchDto.GetType() == typeof(BatchDto))
                    SelectedBatchVM._model = updatedBatchDto;

                var submittals = await APIClient.GetBatchSubmittals(BatchID);

                var submittalVMs = new List<BatchSubmittalSummaryViewModel>();
                submittals.ForEach(x => submittalVMs.Add(new BatchSubmittalSummaryViewModel(x)));

                BatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(submittalVMs);
            }

            AddSubmittalDialogVisible = false;
            
            // UpdateSubmittalSearch ends with StateHasChanged, which renders the changes made
            // after the awaits in this async void handler.
            UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, SubmittalSearchPropertyValue);
        }

        /// <summary>
        /// Rebuilds SearchedBatchSubmittals from BatchSubmittals in two stages, term first and then
        /// the property value, and slices out the visible page. Every UI filter control calls it
        /// with the two values it leaves unchanged passed back in.
        /// </summary>
        private void UpdateSubmittalSearch(string searchTerm, string searchProperty, string searchPropertyValue)
        {
            SubmittalSearchTerm = searchTerm;

            // An empty property argument keeps the current property, so passing null never clears
            // it; clearing happens through the setter.
            if (!string.IsNullOrEmpty(searchProperty))
                SubmittalSearchProperty = searchProperty;

            SubmittalSearchPropertyValue = searchPropertyValue;

            // Case-insensitive substring match on Name or Number. For example, the term "rep"
            // matches a submittal named "Site Report". Either branch sorts by SubmittedDate,
            // newest first.
            if (!string.IsNullOrWhiteSpace(SubmittalSearchTerm))
            {
                SearchedBatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(
                    BatchSubmittals.Where(x =>    
                        x.Name.ToLower().Contains(SubmittalSearchTerm.ToLower())
                        || x.Number.ToString().ToLower().Contains(SubmittalSearchTerm.ToLower()))
                        .OrderByDescending(x => x.SubmittedDate));
            }
            else
            {
                SearchedBatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(
                    BatchSubmittals
                    .OrderByDescending(x => x.SubmittedDate));
            }

            // The property filter runs only once a value has been entered; choosing a property
            // alone does not narrow the list.
            if (!string.IsNullOrWhiteSpace(SubmittalSearchPropertyValue))
            {

                // Date properties use a range. The value changes one bound and the other bound
                // keeps its previous value.
                if (Channel.SubmittalProperties.First(x => x.Name == SubmittalSearchProperty).Type == EvaluationInputTypeDto.Date)
                {
                    // The value is split on ':' and only its first and last parts are used, so the
                    // date text after the last colon is parsed as the bound.
                    var dateParts = searchPropertyValue.Split(':');

                    if (dateParts.First() == "start")
                        SubmittalSearchStartDate = DateTime.Parse(dateParts.Last());
                    else if (dateParts.First() == "end")
                        SubmittalSearchEndDate = DateTime.Parse(dateParts.Last());

                    // Both bounds are inclusive. A submittal with no value for the search property
                    // is left out; any value present must be one DateTime.Parse accepts, or the
                    // Parse call throws.
                    SearchedBatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(
                        SearchedBatchSubmittals.Where(x =>
                            x.CurrentSubmittalPropertyValues.FirstOrDefault(y => y.SubmittalPropertyId == SubmittalSearchProperty)?.Value != null
                            && DateTime.Parse(x.CurrentSubmittalPropertyValues.First(y => y.SubmittalPropertyId == SubmittalSearchProperty).Value.ToString()) >= SubmittalSearchStartDate
                            && DateTime.Parse(x.CurrentSubmittalPropertyValues.First(y => y.SubmittalPropertyId == SubmittalSearchProperty).Value.ToString()) <= SubmittalSearchEndDate));

                }
                else
                {
                    // Other types match by equality on lowercased text. A submittal without the
                    // property yields null and never matches. Boolean values sent as "True" match
                    // stored "true" as well.
                    SearchedBatchSubmittals = new ObservableCollection<BatchSubmittalSummaryViewModel>(
                    SearchedBatchSubmittals.Where(x =>
                        x.CurrentSubmittalPropertyValues.FirstOrDefault(y => y.SubmittalPropertyId == SubmittalSearchProperty)?.Value?.ToString().ToLower() == SubmittalSearchPropertyValue.ToLower()));
                }
            }

            // The slice is first cut for the current page. The assignment of 1 to
            // BatchSubmittalsPage after the render recomputes it, so every search ends on the
            // first page.
            FilteredSubmittalListForSelectedBatch = new ObservableCollection<BatchSubmittalSummaryViewModel>(
            SearchedBatchSubmittals
            .Skip((BatchSubmittalsPage - 1) * BatchSubmittalsPageSize)
            .Take(BatchSubmittalsPageSize));

            StateHasChanged();
            BatchSubmittalsPage = 1;
        }

        /// <summary>
        /// Puts the property filter back to its defaults: no value, and the date range from January
        /// 1 of the current year to the current time. It then reruns the search.
        /// </summary>
        private void ResetSubmittalPropertySearch()
        {
            SubmittalSearchPropertyValue = string.Empty;
            SubmittalSearchStartDate = new DateTime(DateTime.Now.Year, 1, 1);
            SubmittalSearchEndDate = DateTime.UtcNow;

            // The backing field is passed instead of the property so that the call does not go
            // through the setter, which is what called this method.
            UpdateSubmittalSearch(SubmittalSearchTerm, _submittalSearchProperty, SubmittalSearchPropertyValue);
        }

        /// <summary>
        /// Called by the name text box's OnChange. ValueChanged has already written the new name
        /// into SelectedBatchVM, so saving the batch sends it; edit mode ends after the save
        /// returns.
        /// </summary>
        private async void EditBatchNameConfirmed()
        {
            await SaveSelectedBatch();
            IsEditBatchName = false;
        }

        /// <summary>
        /// Copies the select-all flag onto every submittal in the batch, including those the
        /// current search hides.
        /// </summary>
        private void ToggleSelectAllSubmittals()
        {
            BatchSubmittals.ToList().ForEach(x => x.IsSelected = IsAllSubmittalsSelected);
        }

        private void FileExportErrorMessageConfirmed()
        {
            FileExportErrorMessageVisible = false;
        }

        /// <summary>
        /// Opens the grid of batch-type property values.
        /// </summary>
        private void EditBatchProperties()
        {
            IsEditBatchPropertiesModalVisible = true;
        }

        /// <summary>
        /// Grid command handler. It copies the clicked qualifier into a new object of the same
        /// concrete type, so edits in the dialog do not change the grid row until they are saved.
        /// </summary>
        private void EditBatchTypePropertyValue(GridCommandEventArgs args)
        {
            var batchTypeProperty = args.Item as QualifierDto;

            // The type must match exactly (GetType); any other qualifier type leaves no copy.
            if (batchTypeProperty.GetType() == typeof(Qualifiers.BooleanQualifierDto))
                SelectedBatchTypePropertyValue = new Qualifiers.BooleanQualifierDto()
                {
                    Value = (batchTypeProperty as Qualifiers.BooleanQualifierDto).Value
                };
            else if (batchTypeProperty.GetType() == typeof(Qualifiers.DateQualifierDto))
                SelectedBatchTypePropertyValue = new Qualifiers.DateQualifierDto()
                {
                    Value = (batchTypeProperty as Qualifiers.DateQualifierDto).Value
                };
            else if (batchTypeProperty.GetType() == typeof(Qualifiers.EnumerationQualifierDto))
                SelectedBatchTypePropertyValue = new Qualifiers.EnumerationQualifierDto()
                {
                    Value = (batchTypeProperty as Qualifiers.EnumerationQualifierDto).Value,
                    Options = (batchTypeProperty as Qualifiers.EnumerationQualifierDto).Options
                };
            else if (batchTypeProperty.GetType() == typeof(Qualifiers.NumberQualifierDto))
                SelectedBatchTypePropertyValue = new Qualifiers.NumberQualifierDto()
                {
                    Value = (batchTypeProperty as Qualifiers.NumberQualifierDto).Value
                };
            else if (batchTypeProperty.GetType() == typeof(Qualifiers.StringQualifierDto))
                SelectedBatchTypePropertyValue = new Qualifiers.StringQualifierDto()
                {
                    Value = (batchTypeProperty as Qualifiers.StringQualifierDto).Value
                };
            else
                SelectedBatchTypePropertyValue = null;

            // These common fields are copied onto the new object so that the saved copy keeps the
            // original's name and flags.
            if(SelectedBatchTypePropertyValue != null)
            {
                SelectedBatchTypePropertyValue.Name = batchTypeProperty.Name;
                SelectedBatchTypePropertyValue.FriendlyName = batchTypeProperty.FriendlyName;
                SelectedBatchTypePropertyValue.InputMappingId = batchTypeProperty.InputMappingId;
                SelectedBatchTypePropertyValue.IsManaged = batchTypeProperty.IsManaged;
                SelectedBatchTypePropertyValue.IsVisible = batchTypeProperty.IsVisible;
                SelectedBatchTypePropertyValue.IsNonLogicInput = batchTypeProperty.IsNonLogicInput;
            }

            // The form component whose Id equals the qualifier's Name supplies the editor's
            // limits, options and help content.
            SelectedBatchTypeProperty = SelectedBatchTypeVM.BatchTypePropertyForm.Components.OfType<InputFormComponentDto>().FirstOrDefault(x => x.Id == SelectedBatchTypePropertyValue.Name);

            IsBatchTypePropertyValueEditorVisible = true;
        }

        /// <summary>
        /// Closes the value editor. With shouldSave true, it first puts the edited copy into the
        /// batch's list and saves the whole batch.
        /// </summary>
        private async void SaveBatchTypePropertyValue(bool shouldSave)
        {
            if (shouldSave)
            {
                // Matching is by Name. The copy takes the old entry's place at the same index, so
                // the grid order stays the same.
                var existingValue = SelectedBatchVM.BatchTypePropertyValues.FirstOrDefault(x => x.Name == SelectedBatchTypePropertyValue.Name);

                // If no entry has that name, nothing is replaced, but the batch is still saved.
                if (existingValue != null)
                    SelectedBatchVM.BatchTypePropertyValues[SelectedBatchVM.BatchTypePropertyValues.IndexOf(existingValue)] = SelectedBatchTypePropertyValue;

                await SaveSelectedBatch();
            }

            IsBatchTypePropertyValueEditorVisible = false;
            // An explicit render is needed because this async void handler continues after the
            // await.
            StateHasChanged();
        }

        /// <summary>
        /// Asks the API for an export file for this one batch and opens it in a new browser tab.
        /// </summary>
        private async void ExportBatch(BatchViewModel batch)
        {
            IsExporting = true;
            FileExportError = null;
            SelectedBatchVMToExport = batch;

            BatchExportFileResponse exportFileResponse = null;
            BatchExportRequest exportRequest =  new BatchExportRequest()
            {
                ChannelId = Channel.Id,
                BatchTypeId = SelectedBatchTypeVM.Id,
                BatchIds = new List<string>() { batch.Id }
            };

             // Only an API error whose Description contains the "eligible export document was not
             // found" text opens the error dialog. Any other APIResponseException leaves the
             // response null and nothing opens; other exception types are not caught here.
             try
            {
            exportFileResponse = await APIClient.GenerateBatchExportFile(exportRequest);                
            }
             catch (APIResponseException ex) 
            {
                if (ex.Description.Contains("eligible export document was not found"))
                {
                    FileExportError = "An eligible export document was not found.";
                    FileExportErrorMessageVisible = true; 
                }
            }

            // The file name is the batch name, then, if the batch type asks for it, a space and
            // the current UTC time, then "." and the returned extension. The MIME type passed is
            // always the spreadsheet type.
            if (exportFileResponse != null)
                await JsInterop.InvokeVoidAsync("jsOpenFileNewTab", batch.Name + (SelectedBatchTypeVM.IncludeTimestampInExportName ? " " + DateTime.UtcNow.ToString() : string.Empty) + "." + exportFileResponse.Extension, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Convert.ToBase64String(exportFileResponse.Data));

            // Clears the spinner and renders, because the click's own render ran before the awaits
            // finished.
            IsExporting = false;
            StateHasChanged();
        }

        /// <summary>
        /// Navigates to the "returnUrl" query parameter when it resolves inside this app. Otherwise
        /// it goes to "{ChannelID}/FirmDashboard", which NavigationManager resolves against the
        /// base URI.
        /// </summary>
        void GoBack()
        {
            var queryParameters = HttpUtility.ParseQueryString(new Uri(NavigationManager.Uri).Query);
            var returnUrl = queryParameters["returnUrl"] ?? "";

            if (string.IsNullOrEmpty(returnUrl) || !TryGetLocalReturnUri(returnUrl, out var returnUri))
                NavigationManager.NavigateTo($"{ChannelID}/FirmDashboard");
            else
                NavigationManager.NavigateTo(returnUri);
        }

        /// <summary>
        /// Resolves returnUrl against the app's base URI and accepts it only if the result starts
        /// with that base, compared case-insensitively. A relative path lands under the base and is
        /// accepted; an absolute URL for another host is rejected, and localUri stays null.
        /// </summary>
        private bool TryGetLocalReturnUri(string returnUrl, out string localUri)
        {
            localUri = null;
            if (!Uri.TryCreate(new Uri(NavigationManager.BaseUri), returnUrl, out var target))
                return false;

            if (!target.AbsoluteUri.StartsWith(NavigationManager.BaseUri, StringComparison.OrdinalIgnoreCase))
                return false;

            localUri = target.AbsoluteUri;
            return true;
        }

        #region Rendering

        /// <summary>
        /// Emitted as raw markup at the top of every render. The media queries show exactly one of
        /// the three pagers: large above 992px, medium from 577px to 992px, and small at 576px and
        /// below.
        /// </summary>
        private const string PageStyles = @"<style>
  .batch-card-padding {
    padding: .5rem 1rem;
  }

  .submittal-card-padding {
    padding: .5rem .5rem;
  }

  .responsive-window {
    width: 100%;
    max-width: 600px;
  }

  .batch-title-row {
    justify-content: space-between;
  }

  .batch-subtitle {
    font-size: smaller;
    margin-bottom: 0;
  }

  .batch-notes-summary-title {
    font-weight: initial;
  }

  #large-pager {
    display: block;
  }

  #medium-pager {
    display: none
  }

  #small-pager {
    display: none
  }

  @media (max-width: 992px) {
    #large-pager {
      display: none;
    }

    #medium-pager {
      display: block;
    }

    #small-pager {
      display: none;
    }
  }

  @media (max-width: 768px) {
    label {
      font-size: 12px;
    }

    .k-card-title,
    .k-card-subtitle {
      font-size: 1rem;
    }

    .batch-title-row {
      justify-content: start;
    }
  }

  @media (max-width: 576px) {
    #large-pager {
      display: none;
    }

    #medium-pager {
      display: none;
    }

    #small-pager {
      display: block;
    }
  }

  @media (max-width: 442px) {
    .k-pager-info.k-label {
      font-size: 14px;
    }

    .k-pager-nav,
    .k-pager-numbers .k-link {
      min-width: calc( 1em + 0.75rem + 2px);
      height: calc( 1em + 0.75rem + 2px);
    }
  }
</style>

";

        /// <summary>
        /// Wraps the whole page in an AuthorizeView that evaluates the "CanManageBatches" policy
        /// against the resource context. Authorized users get BuildBatchDetailsContent and others
        /// get a fixed message. Sequence numbers must stay the same at each call site so that
        /// Blazor's diff can match frames; they do not need to be consecutive.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyles);
            builder.OpenComponent<AuthorizeView>(1);
            builder.AddAttribute(2, "Policy", "CanManageBatches");
            builder.AddAttribute(3, "Resource", (object)AuthorizationResourceContext);
            builder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(auth => new RenderFragment(BuildBatchDetailsContent)));
            builder.AddAttribute(591, "NotAuthorized", (RenderFragment<AuthenticationState>)(auth => notAuthorizedBuilder =>
                notAuthorizedBuilder.AddMarkupContent(592, "\r\n    You are not authorized to access this resource.\r\n  ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Content added through AddContent is HTML-encoded; MarkupContent below adds its string as
        /// raw markup.
        /// </summary>
        private static RenderFragment TextContent(int sequence, string text) => builder => builder.AddContent(sequence, text);

        private static RenderFragment MarkupContent(int sequence, string markup) => builder => builder.AddMarkupContent(sequence, markup);

        /// <summary>
        /// Builds a "Close" WindowAction that runs onClose. It uses sequence, sequence + 1 and
        /// sequence + 2, so callers keep three numbers free; for example, 350 uses 350 to 352, and
        /// the next element starts at 353.
        /// </summary>
        private RenderFragment CloseWindowAction(int sequence, Action onClose) => builder =>
        {
            builder.OpenComponent<WindowAction>(sequence);
            builder.AddAttribute(sequence + 1, "Name", "Close");
            builder.AddAttribute(sequence + 2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClose));
            builder.CloseComponent();
        };

        /// <summary>
        /// Main page body: title row, notes card, toolbar and filters, submittal cards with pagers,
        /// then every modal window and dialog. The windows are always in the tree and their Visible
        /// flags decide which of them show.
        /// </summary>
        private void BuildBatchDetailsContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-sm-10 container");
            // While loading, only the spinner in the else branch renders.
            if (!IsLoading)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "row batch-title-row flex-wrap-reverse justify-content-between");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "col-md-9 row");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "col-md-6");
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", " form-group");
                // The heading with a pencil icon and the inline text box are exclusive;
                // IsEditBatchName switches between them.
                if (!IsEditBatchName)
                {
                    builder.OpenElement(15, "h5");
                    builder.AddContent(16, SelectedBatchVM.Name);
                    builder.AddContent(17, " \u00A0");
                    builder.OpenElement(18, "span");
                    builder.AddAttribute(19, "class", "oi oi-pencil");
                    builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsEditBatchName = true));
                    builder.AddAttribute(21, "style", "cursor: pointer; font-size: small;");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(22, "span");
                    builder.AddAttribute(23, "class", "mr-2");
                    builder.OpenComponent<TelerikTextBox>(24);
                    // OnChange commits the name; ValueChanged below only updates the view model as
                    // the text changes.
                    builder.AddAttribute(25, "OnChange", EventCallback.Factory.Create<object>(this, EditBatchNameConfirmed));
                    builder.AddAttribute(26, "Value", SelectedBatchVM.Name);
                    builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedBatchVM.Name = value));
                    builder.AddAttribute(28, "ValueExpression", (Expression<Func<string>>)(() => SelectedBatchVM.Name));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "mb-2");
                builder.OpenElement(31, "label");
                builder.AddAttribute(32, "class", "d-block batch-subtitle");
                builder.AddContent(33, SelectedBatchTypeVM.Name);
                builder.CloseElement();
                // The application label shows for application-specific and opportunity-specific
                // batch types. First throws if the batch's ApplicationId is not in the channel's
                // Applications.
                if (SelectedBatchTypeVM.BatchIsApplicationSpecific || SelectedBatchTypeVM.BatchIsOpportunitySpecific)
                {
                    var application = Channel.Applications.First(x => x.ApplicationId == SelectedBatchVM.ApplicationId);

                    builder.OpenElement(34, "label");
                    builder.AddAttribute(35, "class", "d-block batch-subtitle");
                    builder.AddContent(36, application.Name);
                    builder.CloseElement();
                    if (SelectedBatchTypeVM.BatchIsOpportunitySpecific)
                    {
                        builder.OpenElement(37, "label");
                        builder.AddAttribute(38, "class", "d-block batch-subtitle");
                        // The opportunity is found by matching its Guid to the batch's
                        // OpportunityId.
                        builder.AddContent(39, application.ProjectOpportunities?.FirstOrDefault(x => x.Guid == SelectedBatchVM.OpportunityId).Name);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(40, " ");

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "col-md-6 form-group");
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "row mx-0 justify-content-between");
                builder.OpenComponent<TelerikCard>(45);
                builder.AddAttribute(46, "Class", "mb-2");
                // The notes summary card is built by BuildBatchNotesCard.
                builder.AddAttribute(47, "ChildContent", new RenderFragment(BuildBatchNotesCard));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(80, " ");

                builder.OpenElement(81, "div");
                builder.AddAttribute(82, "class", "col-md-3 text-right");
                builder.OpenComponent<TelerikButton>(83);
                builder.AddAttribute(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                builder.AddAttribute(85, "Class", "mb-2");
                builder.AddAttribute(86, "ChildContent", TextContent(87, "Go Back"));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(88, " ");

                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "row justify-content-between flex-wrap-reverse");
                builder.OpenElement(91, "div");
                builder.AddAttribute(92, "class", "col-lg-9 col-md-8");
                builder.OpenElement(93, "div");
                builder.AddAttribute(94, "class", "row");
                builder.OpenComponent<TelerikButton>(95);
                builder.AddAttribute(96, "Class", "ml-3 mb-2");
                // AddSubmittalToBatch is async void, so it is bound here as a plain Action; the
                // event callback does not wait for its awaits.
                builder.AddAttribute(97, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSubmittalToBatch));
                builder.AddAttribute(98, "ChildContent", TextContent(99, "Add Submittal"));
                builder.CloseComponent();
                builder.AddMarkupContent(100, " ");
                builder.OpenComponent<TelerikButton>(101);
                builder.AddAttribute(102, "Class", "ml-3 mb-2");
                // Opens the editor that writes one property value to every selected submittal.
                builder.AddAttribute(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditSubmittalProperties));
                builder.AddAttribute(104, "ChildContent", TextContent(105, "Update Selected Submittals"));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(106, " ");

                builder.OpenElement(107, "div");
                builder.AddAttribute(108, "class", "col-12 row form-group align-items-center");
                builder.OpenElement(109, "div");
                builder.AddAttribute(110, "class", "mb-2");
                builder.OpenComponent<TelerikCheckBox<bool>>(111);
                // ValueChanged stores the checkbox state and OnChange then copies it onto every
                // submittal.
                builder.AddAttribute(112, "OnChange", EventCallback.Factory.Create<object>(this, ToggleSelectAllSubmittals));
                builder.AddAttribute(113, "Class", "mx-2");
                builder.AddAttribute(114, "Value", IsAllSubmittalsSelected);
                builder.AddAttribute(115, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => IsAllSubmittalsSelected = value));
                builder.AddAttribute(116, "ValueExpression", (Expression<Func<bool>>)(() => IsAllSubmittalsSelected));
                builder.CloseComponent();
                builder.AddMarkupContent(117, " ");
                builder.AddMarkupContent(118, "<label class=\"mb-0 mr-2\" style=\"font-size: smaller;\">Select all submittals</label>");
                builder.CloseElement();
                builder.AddMarkupContent(119, " ");

                builder.OpenComponent<TelerikTextBox>(120);
                builder.AddAttribute(121, "Value", SubmittalSearchTerm);
                builder.AddAttribute(122, "Placeholder", "Search by submittal name or number...");
                builder.AddAttribute(123, "Width", "300px");
                // Each text change reruns the search with the new term and keeps the current
                // property filter.
                builder.AddAttribute(124, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateSubmittalSearch(value, SubmittalSearchProperty, SubmittalSearchPropertyValue)));
                builder.AddAttribute(125, "Class", "mr-2 mb-2");
                builder.CloseComponent();
                builder.AddMarkupContent(126, " ");

                builder.OpenComponent<TelerikDropDownList<SubmittalPropertyViewModel, string>>(127);
                builder.AddAttribute(128, "Data", AllSubmittalProperties);
                builder.AddAttribute(129, "TextField", "FriendlyName");
                builder.AddAttribute(130, "ValueField", "SubmittalPropertyId");
                builder.AddAttribute(131, "Width", "250px");
                builder.AddAttribute(132, "DefaultText", "Search by property...");
                builder.AddAttribute(133, "Class", "mr-2 mb-2");
                builder.AddAttribute(134, "Value", SubmittalSearchProperty);
                // Choosing a property first clears the previous value and date range, then sets
                // it. An empty choice runs the reset through the setter. The value filter is
                // applied once a value is entered in the editor below.
                builder.AddAttribute(135, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { if (!string.IsNullOrEmpty(value)) ResetSubmittalPropertySearch(); SubmittalSearchProperty = value; }));
                // Lets the drop-down bind to SubmittalSearchProperty.
                builder.AddAttribute(136, "ValueExpression", (Expression<Func<string>>)(() => SubmittalSearchProperty));
                builder.CloseComponent();

                // Shows a value editor suited to the chosen property's type. Each editor reports
                // to UpdateSubmittalSearch as text.
                if (!string.IsNullOrEmpty(SubmittalSearchProperty))
                {
                    var searchProperty = Channel.SubmittalProperties.First(x => x.Name == SubmittalSearchProperty);

                    if (searchProperty.Type == EvaluationInputTypeDto.Enumeration)
                    {
                        // Enumeration values are chosen from the property's defined Options.
                        builder.OpenComponent<TelerikComboBox<string, string>>(137);
                        builder.AddAttribute(138, "Data", searchProperty.Options);
                        builder.AddAttribute(139, "Value", SubmittalSearchPropertyValue);
                        builder.AddAttribute(140, "Placeholder", "Select an Option to search");
                        builder.AddAttribute(141, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, value)));
                        builder.AddAttribute(142, "Class", "mr-2 mb-2");
                        builder.CloseComponent();
                    }
                    else if (searchProperty.Type == EvaluationInputTypeDto.Boolean)
                    {
                        // The boolean drop-down shows False when no value has been set or the
                        // stored text does not parse; showing False does not filter until a choice
                        // is made.
                        builder.OpenComponent<TelerikDropDownList<KeyValuePair<string, bool>, bool>>(143);
                        builder.AddAttribute(144, "Data", new Dictionary<string, bool>() { { "True", true }, { "False", false } });
                        builder.AddAttribute(145, "TextField", "Key");
                        builder.AddAttribute(146, "ValueField", "Value");
                        builder.AddAttribute(147, "Value", bool.TryParse(SubmittalSearchPropertyValue, out var boolSearchValue) ? boolSearchValue : false);
                        // bool.ToString gives "True" or "False"; the search compares it
                        // case-insensitively.
                        builder.AddAttribute(148, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, value.ToString())));
                        builder.AddAttribute(149, "Class", "mr-2 mb-2");
                        builder.CloseComponent();
                    }
                    else if (searchProperty.Type == EvaluationInputTypeDto.Date)
                    {
                        // The range picker is limited to January 1 of the current UTC year through
                        // the current time.
                        builder.OpenComponent<TelerikDateRangePicker<DateTime>>(150);
                        builder.AddAttribute(151, "Min", new DateTime(DateTime.UtcNow.Year, 1, 1));
                        builder.AddAttribute(152, "Max", DateTime.UtcNow);
                        builder.AddAttribute(153, "StartValue", SubmittalSearchStartDate);
                        builder.AddAttribute(154, "EndValue", SubmittalSearchEndDate);
                        // Each bound is sent as "start:" or "end:" followed by a short date, which
                        // UpdateSubmittalSearch splits apart and parses.
                        builder.AddAttribute(155, "StartValueChanged", EventCallback.Factory.Create<DateTime>(this, value => UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, "start:" + value.ToShortDateString())));
                        builder.AddAttribute(156, "EndValueChanged", EventCallback.Factory.Create<DateTime>(this, value => UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, "end:" + value.ToShortDateString())));
                        builder.AddAttribute(157, "Class", "mr-2 mb-2");
                        builder.AddAttribute(158, "Format", "MM/dd/yyyy");
                        builder.CloseComponent();
                    }
                    else if (searchProperty.Type == EvaluationInputTypeDto.Number)
                    {
                        builder.OpenComponent<TelerikNumericTextBox<int>>(159);
                        // The box shows 0 when the stored value is empty or not an integer.
                        builder.AddAttribute(160, "Value", int.TryParse(SubmittalSearchPropertyValue, out var numberSearchValue) ? numberSearchValue : 0);
                        builder.AddAttribute(161, "ValueChanged", EventCallback.Factory.Create<int>(this, value => UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, value.ToString())));
                        builder.AddAttribute(162, "Class", "mr-2 mb-2");
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenComponent<TelerikTextBox>(163);
                        builder.AddAttribute(164, "Value", SubmittalSearchPropertyValue);
                        builder.AddAttribute(165, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateSubmittalSearch(SubmittalSearchTerm, SubmittalSearchProperty, value)));
                        builder.AddAttribute(166, "Class", "mr-2 mb-2");
                        builder.CloseComponent();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(167, " ");

                builder.OpenElement(168, "div");
                builder.AddAttribute(169, "class", "col-lg-3 col-md-4 text-right");
                builder.OpenComponent<TelerikButton>(170);
                builder.AddAttribute(171, "Icon", (object)FontIcon.Pencil);
                builder.AddAttribute(172, "Class", "mb-2");
                builder.AddAttribute(173, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditBatchProperties));
                builder.AddAttribute(174, "ChildContent", TextContent(175, "Batch Properties"));
                builder.CloseComponent();
                // While an export runs, a disabled button with a spinner replaces the export
                // button.
                if (IsExporting)
                {
                    builder.OpenComponent<TelerikButton>(176);
                    builder.AddAttribute(177, "Enabled", false);
                    builder.AddAttribute(178, "Class", "mb-2 ml-2");
                    builder.AddAttribute(179, "ChildContent", (RenderFragment)(exportingBuilder =>
                    {
                        exportingBuilder.AddMarkupContent(180, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div> ");
                        exportingBuilder.AddMarkupContent(181, "<span>&nbsp;Exporting...</span>");
                    }));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<TelerikButton>(182);
                    builder.AddAttribute(183, "Icon", (object)FontIcon.FileExcel);
                    // Always exports the batch that this page shows.
                    builder.AddAttribute(184, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ExportBatch(SelectedBatchVM)));
                    builder.AddAttribute(185, "Class", "mb-2 ml-2");
                    builder.AddAttribute(186, "ChildContent", MarkupContent(187, "<span>Export Batch</span>"));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();

                // Cards render for the current page slice only. When the slice is empty, the "No
                // matching" message appears instead.
                if (FilteredSubmittalListForSelectedBatch?.Count > 0)
                {
                    foreach (var submittal in FilteredSubmittalListForSelectedBatch)
                    {
                        builder.OpenComponent<TelerikCard>(188);
                        // BuildSubmittalCard captures this submittal, so each card's checkbox and
                        // delete button act on their own item.
                        builder.AddAttribute(189, "ChildContent", BuildSubmittalCard(submittal));
                        builder.CloseComponent();
                    }

                    builder.OpenElement(243, "div");
                    builder.AddAttribute(244, "id", "large-pager");
                    builder.OpenComponent<TelerikPager>(245);
                    // Total is the count of the filtered list, not of the whole batch, so the page
                    // count follows the search.
                    builder.AddAttribute(246, "Total", SearchedBatchSubmittals.Count);
                    builder.AddAttribute(247, "PageSize", BatchSubmittalsPageSize);
                    builder.AddAttribute(248, "Class", "w-100");
                    builder.AddAttribute(249, "Page", BatchSubmittalsPage);
                    // Setting the page recomputes the visible slice through the
                    // BatchSubmittalsPage setter; the three pagers share that one state.
                    builder.AddAttribute(250, "PageChanged", EventCallback.Factory.Create<int>(this, value => BatchSubmittalsPage = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(251, " ");

                    builder.OpenElement(252, "div");
                    builder.AddAttribute(253, "id", "medium-pager");
                    builder.OpenComponent<TelerikPager>(254);
                    builder.AddAttribute(255, "Total", SearchedBatchSubmittals.Count);
                    builder.AddAttribute(256, "PageSize", BatchSubmittalsPageSize);
                    // The medium pager shows five page buttons and the small pager shows one.
                    builder.AddAttribute(257, "ButtonCount", 5);
                    builder.AddAttribute(258, "Class", "w-100");
                    builder.AddAttribute(259, "Page", BatchSubmittalsPage);
                    builder.AddAttribute(260, "PageChanged", EventCallback.Factory.Create<int>(this, value => BatchSubmittalsPage = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(261, " ");

                    builder.OpenElement(262, "div");
                    builder.AddAttribute(263, "id", "small-pager");
                    builder.OpenComponent<TelerikPager>(264);
                    builder.AddAttribute(265, "Total", SearchedBatchSubmittals.Count);
                    builder.AddAttribute(266, "PageSize", BatchSubmittalsPageSize);
                    builder.AddAttribute(267, "ButtonCount", 1);
                    builder.AddAttribute(268, "Class", "w-100");
                    builder.AddAttribute(269, "Page", BatchSubmittalsPage);
                    builder.AddAttribute(270, "PageChanged", EventCallback.Factory.Create<int>(this, value => BatchSubmittalsPage = value));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(271, "<div class=\"d-flex justify-content-center\"><p>No matching submittal records found</p></div>");
                }
            }
            else
            {
                builder.AddMarkupContent(272, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n          <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(273, " ");

            // Window for updating a property on the selected submittals; its body is
            // BuildSubmittalPropertyEditorContent.
            builder.OpenComponent<TelerikWindow>(274);
            builder.AddAttribute(275, "Modal", true);
            builder.AddAttribute(276, "Visible", IsSubmittalPropertyEditorVisible);
            builder.AddAttribute(277, "Class", "responsive-window");
            builder.AddAttribute(278, "WindowTitle", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.OpenElement(279, "strong");
                titleBuilder.AddContent(280, SubmittalPropertyEditorTitle);
                titleBuilder.CloseElement();
            }));
            builder.AddAttribute(281, "WindowContent", new RenderFragment(BuildSubmittalPropertyEditorContent));
            // Closing with the title-bar action only hides the window; nothing is saved.
            builder.AddAttribute(349, "WindowActions", CloseWindowAction(350, () => IsSubmittalPropertyEditorVisible = false));
            builder.CloseComponent();
            builder.AddMarkupContent(353, " ");

            // Window for adding submittals; its choices come from AddSubmittalToBatch.
            builder.OpenComponent<TelerikWindow>(354);
            builder.AddAttribute(355, "Modal", true);
            builder.AddAttribute(356, "Visible", AddSubmittalDialogVisible);
            builder.AddAttribute(357, "Class", "responsive-window");
            builder.AddAttribute(358, "WindowTitle", MarkupContent(359, "<strong>Add Submittals</strong>"));
            builder.AddAttribute(360, "WindowContent", new RenderFragment(BuildAddSubmittalsContent));
            builder.AddAttribute(392, "WindowActions", CloseWindowAction(393, () => AddSubmittalDialogVisible = false));
            builder.CloseComponent();
            builder.AddMarkupContent(396, " ");

            // Read-only notes window.
            builder.OpenComponent<TelerikWindow>(397);
            builder.AddAttribute(398, "Modal", true);
            builder.AddAttribute(399, "Visible", IsViewBatchNoteDialogVisible);
            builder.AddAttribute(400, "Class", "responsive-window");
            builder.AddAttribute(401, "WindowTitle", MarkupContent(402, "<strong>View Batch Note</strong>"));
            builder.AddAttribute(403, "WindowContent", new RenderFragment(BuildViewBatchNoteContent));
            builder.AddAttribute(422, "WindowActions", CloseWindowAction(423, () => IsViewBatchNoteDialogVisible = false));
            builder.CloseComponent();
            builder.AddMarkupContent(426, " ");

            // Window listing the batch-type property values in a grid.
            builder.OpenComponent<TelerikWindow>(427);
            builder.AddAttribute(428, "Modal", true);
            builder.AddAttribute(429, "Visible", IsEditBatchPropertiesModalVisible);
            builder.AddAttribute(430, "Class", "responsive-window");
            builder.AddAttribute(431, "WindowTitle", MarkupContent(432, "\r\n        Edit Batch Properties\r\n      "));
            builder.AddAttribute(433, "WindowContent", new RenderFragment(BuildBatchPropertiesContent));
            builder.AddAttribute(470, "WindowActions", CloseWindowAction(471, () => IsEditBatchPropertiesModalVisible = false));
            builder.CloseComponent();
            builder.AddMarkupContent(474, " ");

            // Editor for one batch-type property value. Its title reads SelectedBatchTypeProperty.
            builder.OpenComponent<TelerikWindow>(475);
            builder.AddAttribute(476, "Modal", true);
            builder.AddAttribute(477, "Visible", IsBatchTypePropertyValueEditorVisible);
            builder.AddAttribute(478, "Class", "responsive-window");
            builder.AddAttribute(479, "WindowTitle", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddMarkupContent(480, "\r\n        Edit '");
                titleBuilder.AddContent(481, SelectedBatchTypeProperty.Name);
                titleBuilder.AddMarkupContent(482, "' Batch Property Value\r\n      ");
            }));
            builder.AddAttribute(483, "WindowContent", new RenderFragment(BuildBatchTypePropertyValueEditorContent));
            // The title-bar close action discards the edited copy, like the Close button.
            builder.AddAttribute(552, "WindowActions", CloseWindowAction(553, () => SaveBatchTypePropertyValue(false)));
            builder.CloseComponent();
            builder.AddMarkupContent(556, " ");

            // Non-modal help window, so the value editor behind it stays usable.
            builder.OpenComponent<TelerikWindow>(557);
            builder.AddAttribute(558, "Visible", IsBatchTypePropertyValueHelpContentVisible);
            builder.AddAttribute(559, "Modal", false);
            builder.AddAttribute(560, "Class", "responsive-window position-fixed");
            builder.AddAttribute(561, "WindowTitle", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(562, "'");
                titleBuilder.AddContent(563, SelectedBatchTypeProperty.Name);
                titleBuilder.AddContent(564, "' Batch Property Value - Additional Information");
            }));
            builder.AddAttribute(565, "WindowContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenElement(566, "div");
                // The cast to MarkupString makes Blazor add the help HTML as markup without
                // encoding it.
                contentBuilder.AddContent(567, (MarkupString)SelectedBatchTypeProperty.HelpContentHTML);
                contentBuilder.CloseElement();
            }));
            builder.AddAttribute(568, "WindowActions", CloseWindowAction(569, () => IsBatchTypePropertyValueHelpContentVisible = false));
            builder.CloseComponent();
            builder.AddMarkupContent(572, " ");

            // Confirmation for removing a submittal. Finished passes the user's answer to
            // RemoveSubmittalConfirmation.
            builder.OpenComponent<GenericConfirmationDialog>(573);
            builder.AddAttribute(574, "Title", "Remove Submittal");
            builder.AddAttribute(575, "IsVisible", IsRemoveSubmittalDialogVisible);
            builder.AddAttribute(576, "Finished", EventCallback.Factory.Create<bool>(this, RemoveSubmittalConfirmation));
            builder.AddAttribute(577, "Content", RemoveSubmittalMessage);
            builder.CloseComponent();
            builder.AddMarkupContent(578, " ");

            // Notes editor. It is seeded with the current notes, and Finished sends the edited
            // text to EditSelectedBatchNoteComplete.
            builder.OpenComponent<GenericInputDialog>(579);
            builder.AddAttribute(580, "Title", "Edit Batch Note");
            builder.AddAttribute(581, "IsVisible", IsEditBatchNoteDialogVisible);
            builder.AddAttribute(582, "Finished", EventCallback.Factory.Create<string>(this, EditSelectedBatchNoteComplete));
            builder.AddAttribute(583, "Content", SelectedBatchVM?.Notes);
            builder.AddAttribute(584, "CloseWindow", EventCallback.Factory.Create(this, CloseBatchNoteEditDialog));
            builder.CloseComponent();
            builder.AddMarkupContent(585, " ");

            // SuccessDialog used here to show the export error message.
            builder.OpenComponent<SuccessDialog>(586);
            builder.AddAttribute(587, "Title", "Cannot Generate Export File");
            builder.AddAttribute(588, "IsVisible", FileExportErrorMessageVisible);
            builder.AddAttribute(589, "Finished", EventCallback.Factory.Create<bool>(this, FileExportErrorMessageConfirmed));
            builder.AddAttribute(590, "Content", FileExportError);
            builder.CloseComponent();
        }

        /// <summary>
        /// Header with View and Edit buttons over a short preview of the notes.
        /// </summary>
        private void BuildBatchNotesCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(48);
            builder.AddAttribute(49, "Class", "py-1");
            builder.AddAttribute(50, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(51, "div");
                headerBuilder.AddAttribute(52, "class", "row justify-content-between mx-0");
                headerBuilder.OpenComponent<CardTitle>(53);
                headerBuilder.AddAttribute(54, "Class", "align-self-center batch-notes-summary-title");
                headerBuilder.AddAttribute(55, "ChildContent", TextContent(56, "Notes"));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(57, " ");
                headerBuilder.AddMarkupContent(58, "<span>&nbsp;&nbsp;</span> ");
                headerBuilder.OpenElement(59, "div");
                headerBuilder.OpenComponent<TelerikButton>(60);
                headerBuilder.AddAttribute(61, "Class", "k-flat");
                headerBuilder.AddAttribute(62, "Icon", (object)FontIcon.Eye);
                headerBuilder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ViewSelectedBatchNote));
                headerBuilder.AddAttribute(64, "ChildContent", TextContent(65, "View"));
                headerBuilder.CloseComponent();
                headerBuilder.AddMarkupContent(66, " ");
                headerBuilder.OpenComponent<TelerikButton>(67);
                headerBuilder.AddAttribute(68, "Class", "k-flat");
                headerBuilder.AddAttribute(69, "Icon", (object)FontIcon.Pencil);
                headerBuilder.AddAttribute(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditSelectedBatchNote));
                headerBuilder.AddAttribute(71, "ChildContent", TextContent(72, "Edit"));
                headerBuilder.CloseComponent();
                headerBuilder.CloseElement();
                headerBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(73, " ");
            builder.OpenComponent<CardBody>(74);
            builder.AddAttribute(75, "Class", "py-1");
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(77, "label");
                bodyBuilder.OpenElement(78, "i");
                // Empty or whitespace notes show a placeholder. Notes longer than 27 characters
                // are cut to 27 characters plus "..."; for example, a 40-character note shows as
                // 30 characters.
                bodyBuilder.AddContent(79, string.IsNullOrWhiteSpace(SelectedBatchVM.Notes)
                    ? "notes currently empty"
                    : SelectedBatchVM.Notes.Length > 27 ? SelectedBatchVM.Notes.Substring(0, 27) + "..." : SelectedBatchVM.Notes);
                bodyBuilder.CloseElement();
                bodyBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that renders one submittal card: a checkbox, name and number,
        /// submitted date, up to five property values, and a delete button.
        /// </summary>
        private RenderFragment BuildSubmittalCard(BatchSubmittalSummaryViewModel submittal) => cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(190);
            cardBuilder.AddAttribute(191, "Class", "submittal-card-padding");
            cardBuilder.AddAttribute(192, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenElement(193, "div");
                builder.AddAttribute(194, "class", "row");
                builder.OpenElement(195, "div");
                builder.AddAttribute(196, "class", "col-9 col-sm-10 col-md-11");
                builder.OpenElement(197, "div");
                builder.AddAttribute(198, "class", "row");
                builder.OpenElement(199, "div");
                builder.AddAttribute(200, "class", "row col-sm-3 flex-nowrap");
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "class", "col-1 align-self-center");
                builder.OpenComponent<TelerikCheckBox<bool>>(203);
                builder.AddAttribute(204, "Value", submittal.IsSelected);
                // Writes the flag on the view model that SaveSubmittalProperties reads when it
                // collects the selected submittals.
                builder.AddAttribute(205, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => submittal.IsSelected = value));
                builder.AddAttribute(206, "ValueExpression", (Expression<Func<bool>>)(() => submittal.IsSelected));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(207, " ");
                builder.OpenElement(208, "div");
                builder.AddAttribute(209, "class", "col-11");
                builder.OpenComponent<CardTitle>(210);
                builder.AddAttribute(211, "ChildContent", TextContent(212, submittal.Name));
                builder.CloseComponent();
                builder.AddMarkupContent(213, " ");
                builder.OpenComponent<CardSubTitle>(214);
                builder.AddAttribute(215, "Class", "mt-0");
                builder.AddAttribute(216, "ChildContent", (RenderFragment)(subTitleBuilder => subTitleBuilder.AddContent(217, submittal.Number)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(218, " ");

                builder.OpenElement(219, "div");
                builder.AddAttribute(220, "class", "col-sm-3");
                builder.OpenElement(221, "label");
                builder.AddAttribute(222, "class", "mb-0 d-block");
                builder.AddContent(223, "Submitted On: ");
                builder.AddContent(224, submittal.SubmittedDate.ToShortDateString());
                builder.CloseElement();

                // Read-only ids sorted, then modifiable ids sorted, limited to five. For example,
                // read-only [Z, A] and modifiable [M] give [A, Z, M]. Duplicates are not removed
                // here.
                var properties = SelectedBatchTypeVM.ReadonlySubmittalPropertyIds.OrderBy(x => x)
                    .Concat(SelectedBatchTypeVM.ModifiableSubmittalPropertyIds.OrderBy(x => x))
                    .Take(5)
                    .ToList();

                // The first property is always shown under the submitted date. Its label is the
                // value's FriendlyName, or its id when that is empty, and its text is "N/A" when
                // the submittal has no value.
                if (properties.FirstOrDefault() != null)
                {
                    var firstPropertyValue = submittal.CurrentSubmittalPropertyValues.FirstOrDefault(y => y.SubmittalPropertyId == properties.First());
                    var firstPropertyName = !string.IsNullOrEmpty(firstPropertyValue?.FriendlyName) ? firstPropertyValue.FriendlyName : firstPropertyValue?.SubmittalPropertyId;
                    var firstPropertyText = firstPropertyValue?.Value == null ? "N/A" : firstPropertyValue.Value.ToString();

                    builder.OpenElement(225, "label");
                    builder.AddAttribute(226, "class", "mb-0 d-block");
                    builder.AddContent(227, firstPropertyName);
                    builder.AddContent(228, ": ");
                    builder.AddContent(229, firstPropertyText);
                    builder.CloseElement();
                }
                builder.CloseElement();

                // Properties after the first are shown only when DisplayRecords has a record with
                // that name and the name differs from the first property's name.
                for (var index = 1; index < properties.Count; index++)
                {
                    var displayRecord = DisplayRecords.FirstOrDefault(x => x.Name == properties[index] && x.Name != properties.First());
                    if (displayRecord != null)
                    {
                        builder.OpenElement(230, "div");
                        builder.AddAttribute(231, "class", "col-sm-3");
                        builder.OpenElement(232, "label");
                        builder.AddAttribute(233, "class", "mb-0 d-block");
                        // A friendly name gets a trailing colon; the raw id is shown without one.
                        builder.AddContent(234, string.IsNullOrEmpty(displayRecord.FriendlyName) ? properties[index] : displayRecord.FriendlyName + ":");
                        builder.AddContent(235, " ");
                        builder.AddContent(236, submittal.CurrentSubmittalPropertyValues.FirstOrDefault(y => y.SubmittalPropertyId == properties[index])?.Value?.ToString());
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(237, " ");

                builder.OpenElement(238, "div");
                builder.AddAttribute(239, "class", "col-3 col-sm-2 col-md-1 text-center");
                builder.OpenComponent<TelerikButton>(240);
                builder.AddAttribute(241, "Icon", (object)FontIcon.Trash);
                // Opens the removal confirmation for this submittal.
                builder.AddAttribute(242, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSubmittal(submittal)));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }));
            cardBuilder.CloseComponent();
        };

        /// <summary>
        /// Property picker first. Once a property is chosen, a value editor suited to its type
        /// appears, with an Update button and the error line.
        /// </summary>
        private void BuildSubmittalPropertyEditorContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(282, "div");
            builder.AddAttribute(283, "class", "row form-group");
            builder.OpenElement(284, "div");
            builder.AddAttribute(285, "class", "col-12");
            builder.OpenComponent<TelerikComboBox<SubmittalPropertyViewModel, string>>(286);
            builder.AddAttribute(287, "Data", EditableSubmittalProperties);
            builder.AddAttribute(288, "TextField", "FriendlyName");
            builder.AddAttribute(289, "ValueField", "SubmittalPropertyId");
            builder.AddAttribute(290, "Placeholder", "Select a Property to Modify");
            builder.AddAttribute(291, "Width", "100%");
            builder.AddAttribute(292, "Value", SelectedSubmittalProperty);
            builder.AddAttribute(293, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedSubmittalProperty = value));
            builder.AddAttribute(294, "ValueExpression", (Expression<Func<string>>)(() => SelectedSubmittalProperty));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The value editor and the Update button appear only after a property is chosen.
            if (!string.IsNullOrEmpty(SelectedSubmittalProperty))
            {
                var selectedProperty = Channel.SubmittalProperties.First(x => x.Name == SelectedSubmittalProperty);

                builder.OpenElement(295, "div");
                builder.AddAttribute(296, "class", "row form-group");
                builder.AddMarkupContent(297, "<div class=\"col-2\">\r\n              New Value\r\n            </div>");
                if (selectedProperty.Type == EvaluationInputTypeDto.Enumeration)
                {
                    builder.OpenElement(298, "div");
                    builder.AddAttribute(299, "class", "col-10");
                    builder.OpenComponent<TelerikComboBox<string, string>>(300);
                    builder.AddAttribute(301, "Data", selectedProperty.Options);
                    builder.AddAttribute(302, "Placeholder", "Select a Property to Modify");
                    builder.AddAttribute(303, "Width", "100%");
                    builder.AddAttribute(304, "Value", NewSubmittalPropertyValue);
                    builder.AddAttribute(305, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewSubmittalPropertyValue = value));
                    builder.AddAttribute(306, "ValueExpression", (Expression<Func<string>>)(() => NewSubmittalPropertyValue));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else if (selectedProperty.Type == EvaluationInputTypeDto.Boolean)
                {
                    builder.OpenElement(307, "div");
                    builder.AddAttribute(308, "class", "col-10");
                    // ValueField is "Key", so the stored value is the text "True" or "False".
                    builder.OpenComponent<TelerikDropDownList<KeyValuePair<string, bool>, string>>(309);
                    builder.AddAttribute(310, "Data", new Dictionary<string, bool>() { { "True", true }, { "False", false } });
                    builder.AddAttribute(311, "TextField", "Key");
                    builder.AddAttribute(312, "ValueField", "Key");
                    builder.AddAttribute(313, "Width", "100%");
                    builder.AddAttribute(314, "Value", NewSubmittalPropertyValue);
                    builder.AddAttribute(315, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewSubmittalPropertyValue = value));
                    builder.AddAttribute(316, "ValueExpression", (Expression<Func<string>>)(() => NewSubmittalPropertyValue));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else if (selectedProperty.Type == EvaluationInputTypeDto.Date)
                {
                    builder.OpenElement(317, "div");
                    builder.AddAttribute(318, "class", "col-10");
                    builder.OpenComponent<TelerikDatePicker<DateTime>>(319);
                    // Shows the stored value if it parses as a date, otherwise the current time.
                    // Showing the current time does not store it, which is why
                    // SaveSubmittalProperties fills in a date itself.
                    builder.AddAttribute(320, "Value", DateTime.TryParse(NewSubmittalPropertyValue, out var dateValue) ? dateValue : DateTime.UtcNow);
                    // UpdateProperty stores the chosen DateTime as its default ToString text.
                    builder.AddAttribute(321, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { UpdateProperty(value); }));
                    builder.AddAttribute(322, "Format", "MM/dd/yyyy");
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else if (selectedProperty.Type == EvaluationInputTypeDto.Number)
                {
                    builder.OpenElement(323, "div");
                    builder.AddAttribute(324, "class", "col-10");
                    builder.OpenComponent<TelerikNumericTextBox<int>>(325);
                    // Shows 0 when nothing has been entered or the text is not an integer.
                    builder.AddAttribute(326, "Value", int.TryParse(NewSubmittalPropertyValue, out var numberValue) ? numberValue : 0);
                    builder.AddAttribute(327, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { UpdateProperty(value); }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(328, "div");
                    builder.AddAttribute(329, "class", "col-10");
                    builder.OpenComponent<TelerikTextBox>(330);
                    builder.AddAttribute(331, "Width", "100%");
                    builder.AddAttribute(332, "Value", NewSubmittalPropertyValue);
                    builder.AddAttribute(333, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewSubmittalPropertyValue = value));
                    builder.AddAttribute(334, "ValueExpression", (Expression<Func<string>>)(() => NewSubmittalPropertyValue));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(335, " ");
                builder.OpenComponent<TelerikButton>(336);
                // Sends the value to every selected submittal through SaveSubmittalProperties.
                builder.AddAttribute(337, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSubmittalProperties));
                builder.AddAttribute(338, "ChildContent", TextContent(339, "Update"));
                builder.CloseComponent();
            }
            builder.AddContent(340, " \u00A0 ");
            builder.OpenComponent<TelerikButton>(341);
            builder.AddAttribute(342, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsSubmittalPropertyEditorVisible = false));
            builder.AddAttribute(343, "ChildContent", TextContent(344, "Cancel"));
            builder.CloseComponent();
            builder.AddMarkupContent(345, " ");
            builder.OpenElement(346, "div");
            builder.AddAttribute(347, "class", "mt-2");
            // Shows the "must supply a value" message set by SaveSubmittalProperties.
            builder.AddContent(348, NewSubmittalPropertyErrorMessage);
            builder.CloseElement();
        }

        /// <summary>
        /// The date and number editors keep their value as text, like the other editors.
        /// </summary>
        private void UpdateProperty(object value)
        {
            // A null value becomes an empty string, which SaveSubmittalProperties treats as no
            // value.
            NewSubmittalPropertyValue = value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Multi-select of the choices loaded by AddSubmittalToBatch, with Add and Cancel buttons.
        /// </summary>
        private void BuildAddSubmittalsContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(361, "div");
            builder.AddAttribute(362, "class", "row form-group");
            builder.OpenElement(363, "div");
            builder.AddAttribute(364, "class", "col-12");
            // Filtering is on and AutoClose is off, so several submittals can be searched for and
            // picked in one go.
            builder.OpenComponent<TelerikMultiSelect<StringDropDownItem, string>>(365);
            builder.AddAttribute(366, "Data", AvailableSubmittalIdsToAdd);
            builder.AddAttribute(367, "Placeholder", "Enter Submittal Number");
            builder.AddAttribute(368, "TextField", "Text");
            builder.AddAttribute(369, "ValueField", "Value");
            builder.AddAttribute(370, "Filterable", true);
            builder.AddAttribute(371, "AutoClose", false);
            builder.AddAttribute(372, "Value", SelectedSubmittalIdsToAdd);
            builder.AddAttribute(373, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => SelectedSubmittalIdsToAdd = value));
            builder.AddAttribute(374, "ValueExpression", (Expression<Func<List<string>>>)(() => SelectedSubmittalIdsToAdd));
            builder.AddAttribute(375, "MultiSelectSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<MultiSelectPopupSettings>(376);
                settingsBuilder.AddAttribute(377, "Height", "auto");
                settingsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(378, " ");
            builder.OpenElement(379, "div");
            builder.AddAttribute(380, "class", "row form-group");
            builder.OpenElement(381, "div");
            builder.AddAttribute(382, "class", "col-12");
            builder.OpenComponent<TelerikButton>(383);
            // Merges the picked ids into the batch and saves.
            builder.AddAttribute(384, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSubmittalsToBatchConfirmed));
            builder.AddAttribute(385, "ChildContent", TextContent(386, "Add"));
            builder.CloseComponent();
            builder.AddMarkupContent(387, " ");
            builder.OpenComponent<TelerikButton>(388);
            // Cancel only hides the window; the picked ids stay in SelectedSubmittalIdsToAdd.
            builder.AddAttribute(389, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddSubmittalDialogVisible = false));
            builder.AddAttribute(390, "ChildContent", TextContent(391, "Cancel"));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the full notes in a read-only text area.
        /// </summary>
        private void BuildViewBatchNoteContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(404, "div");
            builder.AddAttribute(405, "class", "row form-group");
            builder.OpenElement(406, "div");
            builder.AddAttribute(407, "class", "col-12");
            builder.OpenElement(408, "textarea");
            builder.AddAttribute(409, "rows", "10");
            builder.AddAttribute(410, "style", "width: 100%; border-top-width: 1.1px;");
            builder.AddAttribute(411, "readonly");
            builder.AddContent(412, SelectedBatchVM?.Notes);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(413, " ");
            builder.OpenElement(414, "div");
            builder.AddAttribute(415, "class", "row form-group");
            builder.OpenElement(416, "div");
            builder.AddAttribute(417, "class", "col-12");
            builder.OpenComponent<TelerikButton>(418);
            builder.AddAttribute(419, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsViewBatchNoteDialogVisible = false));
            builder.AddAttribute(420, "ChildContent", TextContent(421, "Close"));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Grid of the batch's property values with a pencil command on each row that opens the
        /// value editor.
        /// </summary>
        private void BuildBatchPropertiesContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(434, "div");
            builder.AddAttribute(435, "class", "form-group");
            builder.OpenComponent<TelerikGrid<QualifierDto>>(436);
            // Rows follow the Index of the matching form component. A value with no matching
            // component sorts last through int.MaxValue.
            builder.AddAttribute(437, "Data", SelectedBatchVM.BatchTypePropertyValues.OrderBy(x =>
                SelectedBatchTypeVM.BatchTypePropertyForm.Components.FirstOrDefault(y => y.Id == x.Name)?.Index ?? int.MaxValue));
            builder.AddAttribute(438, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(439);
                columnsBuilder.AddAttribute(440, "Title", "Show in Summary");
                columnsBuilder.AddAttribute(441, "Width", "150px");
                // "Yes" only when the batch type has an enabled display record with this name;
                // otherwise "No".
                columnsBuilder.AddAttribute(442, "Template", (RenderFragment<object>)(context => templateBuilder =>
                    templateBuilder.AddContent(443, (SelectedBatchTypeVM.BatchInfoDisplayRecords.FirstOrDefault(x => x.Name == (context as QualifierDto).Name)?.Enabled ?? false) ? "Yes" : "No")));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(444, " ");

                columnsBuilder.OpenComponent<GridColumn>(445);
                columnsBuilder.AddAttribute(446, "Title", "Name");
                // The name column is empty when the batch type has no display record for the
                // property.
                columnsBuilder.AddAttribute(447, "Template", (RenderFragment<object>)(context => templateBuilder =>
                    templateBuilder.AddContent(448, SelectedBatchTypeVM.BatchInfoDisplayRecords.FirstOrDefault(x => x.Name == (context as QualifierDto).Name)?.FriendlyName)));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(449, " ");

                columnsBuilder.OpenComponent<GridColumn>(450);
                columnsBuilder.AddAttribute(451, "Title", "Value");
                columnsBuilder.AddAttribute(452, "Template", (RenderFragment<object>)(context => templateBuilder =>
                    templateBuilder.AddContent(453, (context as QualifierDto).GetValueObject())));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(454, " ");

                columnsBuilder.OpenComponent<GridCommandColumn>(455);
                columnsBuilder.AddAttribute(456, "Title", "");
                columnsBuilder.AddAttribute(457, "Width", "70px");
                columnsBuilder.AddAttribute(458, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
                {
                    commandBuilder.OpenComponent<GridCommandButton>(459);
                    commandBuilder.AddAttribute(460, "Command", "EditBatchTypePropertyValue");
                    commandBuilder.AddAttribute(461, "Icon", (object)FontIcon.Pencil);
                    commandBuilder.AddAttribute(462, "ShowInEdit", false);
                    // Opens the value editor with a copy of this row's qualifier.
                    commandBuilder.AddAttribute(463, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, EditBatchTypePropertyValue));
                    commandBuilder.AddAttribute(464, "Title", "Edit Batch Type Property Value");
                    commandBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(465, " ");
            builder.OpenComponent<TelerikButton>(466);
            builder.AddAttribute(467, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsEditBatchPropertiesModalVisible = false));
            builder.AddAttribute(468, "ChildContent", TextContent(469, "Close"));
            builder.CloseComponent();
        }

        /// <summary>
        /// Value editor for the copy in SelectedBatchTypePropertyValue, chosen by its concrete
        /// qualifier type, with Save and Close buttons.
        /// </summary>
        private void BuildBatchTypePropertyValueEditorContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(484, "div");
            builder.AddAttribute(485, "class", "row form-group");
            builder.OpenElement(486, "div");
            builder.AddAttribute(487, "class", "col-2");
            builder.AddMarkupContent(488, "\r\n            Value\r\n");
            // The info icon appears only when the form component both enables help and has
            // non-empty help HTML.
            if (SelectedBatchTypeProperty.ShowHelpContent && !string.IsNullOrEmpty(SelectedBatchTypeProperty.HelpContentHTML))
            {
                builder.OpenElement(489, "span");
                builder.AddAttribute(490, "class", "k-icon k-i-info-circle");
                builder.AddAttribute(491, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsBatchTypePropertyValueHelpContentVisible = true));
                builder.AddAttribute(492, "style", "cursor: pointer;");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(493, " ");

            builder.OpenElement(494, "div");
            builder.AddAttribute(495, "class", "col-10");
            // Boolean choices come from the qualifier's own Options; changes write to the copy,
            // not to the grid row.
            if (SelectedBatchTypePropertyValue is Qualifiers.BooleanQualifierDto boolPropertyValue)
            {
                builder.OpenComponent<TelerikDropDownList<Qualifiers.BooleanDropDownDataDto, bool>>(496);
                builder.AddAttribute(497, "Data", boolPropertyValue.Options);
                builder.AddAttribute(498, "TextField", "Text");
                builder.AddAttribute(499, "ValueField", "Value");
                builder.AddAttribute(500, "Value", boolPropertyValue.Value.Value);
                builder.AddAttribute(501, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => boolPropertyValue.Value = value));
                builder.AddAttribute(502, "DropDownListSettings", (RenderFragment)(settingsBuilder =>
                {
                    settingsBuilder.OpenComponent<DropDownListPopupSettings>(503);
                    settingsBuilder.AddAttribute(504, "Height", "auto");
                    settingsBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (SelectedBatchTypePropertyValue is Qualifiers.DateQualifierDto datePropertyValue)
            {
                // The form component is cast to the date type to read its optional limits; with no
                // limit, the picker uses the full DateTime range.
                var dateComponent = (DateTimeInputFormComponentDto)SelectedBatchTypeProperty;

                builder.OpenComponent<TelerikDatePicker<DateTime>>(505);
                builder.AddAttribute(506, "Value", datePropertyValue.Value.Value);
                builder.AddAttribute(507, "Min", dateComponent.HasMin ? dateComponent.DateInputMin : DateTime.MinValue);
                builder.AddAttribute(508, "Max", dateComponent.HasMax ? dateComponent.DateInputMax : DateTime.MaxValue);
                builder.AddAttribute(509, "Format", "MM/dd/yyyy");
                builder.AddAttribute(510, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => datePropertyValue.Value = value));
                builder.CloseComponent();
                if (dateComponent.HasMin)
                {
                    builder.OpenElement(511, "div");
                    builder.AddMarkupContent(512, "\r\n                  Minimum: ");
                    builder.AddContent(513, dateComponent.DateInputMin.ToString());
                    builder.CloseElement();
                }
                if (dateComponent.HasMax)
                {
                    builder.OpenElement(514, "div");
                    builder.AddMarkupContent(515, "\r\n                  Maximum: ");
                    builder.AddContent(516, dateComponent.DateInputMax.ToString());
                    builder.CloseElement();
                }
            }
            else if (SelectedBatchTypePropertyValue is Qualifiers.EnumerationQualifierDto enumPropertyValue)
            {
                builder.OpenComponent<TelerikDropDownList<string, string>>(517);
                // Enumeration choices come from the form component's Options, not from the Options
                // copied onto the qualifier.
                builder.AddAttribute(518, "Data", ((EnumInputFormComponentDto)SelectedBatchTypeProperty).Options);
                builder.AddAttribute(519, "Value", enumPropertyValue.Value);
                builder.AddAttribute(520, "ValueChanged", EventCallback.Factory.Create<string>(this, value => enumPropertyValue.Value = value));
                builder.AddAttribute(521, "DropDownListSettings", (RenderFragment)(settingsBuilder =>
                {
                    settingsBuilder.OpenComponent<DropDownListPopupSettings>(522);
                    settingsBuilder.AddAttribute(523, "Height", "auto");
                    settingsBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (SelectedBatchTypePropertyValue is Qualifiers.NumberQualifierDto numberPropertyValue)
            {
                var numberComponent = (NumberInputFormComponentDto)SelectedBatchTypeProperty;

                // Decimal input limited by the component's optional min and max and rounded to its
                // Precision; the limits and precision are also shown as text.
                builder.OpenComponent<TelerikNumericTextBox<decimal>>(524);
                builder.AddAttribute(525, "Value", numberPropertyValue.Value.Value);
                builder.AddAttribute(526, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => numberPropertyValue.Value = value));
                builder.AddAttribute(527, "Min", numberComponent.HasMin ? numberComponent.MinValue : decimal.MinValue);
                builder.AddAttribute(528, "Max", numberComponent.HasMax ? numberComponent.MaxValue : decimal.MaxValue);
                builder.AddAttribute(529, "Decimals", numberComponent.Precision);
                builder.CloseComponent();
                if (numberComponent.HasMin)
                {
                    builder.OpenElement(530, "div");
                    builder.AddMarkupContent(531, "\r\n                  Minimum: ");
                    builder.AddContent(532, numberComponent.MinValue);
                    builder.CloseElement();
                }
                if (numberComponent.HasMax)
                {
                    builder.OpenElement(533, "div");
                    builder.AddMarkupContent(534, "\r\n                  Maximum: ");
                    builder.AddContent(535, numberComponent.MaxValue);
                    builder.CloseElement();
                }
                builder.OpenElement(536, "div");
                builder.AddMarkupContent(537, "\r\n                Precision: ");
                builder.AddContent(538, numberComponent.Precision);
                builder.CloseElement();
            }
            else if (SelectedBatchTypePropertyValue is Qualifiers.StringQualifierDto stringPropertyValue)
            {
                builder.OpenComponent<TelerikTextBox>(539);
                // Changes write to the copy's Value until Save is pressed.
                builder.AddAttribute(540, "Value", stringPropertyValue.Value);
                builder.AddAttribute(541, "ValueChanged", EventCallback.Factory.Create<string>(this, value => stringPropertyValue.Value = value));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(542, " ");

            builder.OpenComponent<TelerikButton>(543);
            // Save puts the copy into the batch's list, saves the batch, and closes the window.
            builder.AddAttribute(544, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveBatchTypePropertyValue(true)));
            builder.AddAttribute(545, "ChildContent", TextContent(546, "Save"));
            builder.CloseComponent();
            builder.AddMarkupContent(547, " ");
            builder.OpenComponent<TelerikButton>(548);
            // Close discards the copy and only hides the window.
            builder.AddAttribute(549, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveBatchTypePropertyValue(false)));
            builder.AddAttribute(550, "ChildContent", TextContent(551, "Close"));
            builder.CloseComponent();
        }

        #endregion
    }
}
