/*
 * Runs the channel-administrator page that lists the batches of one batch type, creates new batch
 * instances and exports batches to spreadsheet files. Initialization loads the channel's batch
 * types and picks one. Setting SelectedBatchType then loads that type's batches and, for
 * application- or opportunity-specific types, the application and opportunity choices. The loaded
 * BatchVMs list is the source for searching, duplicate-name checks and custom export selection.
 * Each export path builds a BatchExportRequest in the shared property and sets
 * SelectedBatchExportType before calling ExportBatches, which downloads the file and opens it
 * through JavaScript.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Collections.ObjectModel;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  [Layout(typeof(UserLayout))]
  [Route("/{ChannelID}/batches")]
  public partial class Batches
  {
    [Parameter]
    public string ChannelID { get; set; }
    [Parameter]
    public string BatchTypeID { get; set; }
    [CascadingParameter(Name = "AuthorizationResourceContext")]
    public AuthorizationResourceContext AuthorizationResourceContext { get; set; }
    [Inject]
    private IJSRuntime JsInterop { get; set; }
    [Inject]
    private ApiClientService APIClient { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject]
    private IAuthService AuthService { get; set; }
    [CascadingParameter(Name = "Channel")]
    public UserChannelDto Channel { get; set; }
    private ObservableCollection<BatchTypeViewModel> BatchTypeVMs { get; set; } = new ObservableCollection<BatchTypeViewModel>();
    private BatchTypeViewModel SelectedBatchTypeVM { get; set; }
    private string _selectedBatchType = string.Empty;
    /// <summary>
    /// Changing the batch type loads its batches each time. The view model lookup and the
    /// application/opportunity load run only for a non-empty id, and First throws if the id is not
    /// in BatchTypeVMs.
    /// </summary>
    private string SelectedBatchType
    {
      get { return _selectedBatchType; }
      set
      {
        _selectedBatchType = value;
        if(!string.IsNullOrEmpty(value))
        {
          SelectedBatchTypeVM = BatchTypeVMs.First(x => x.Id == value);
          LoadApplicationsAndIncentives();
        }

        LoadBatches();
      }
    }
    private string NewBatchInstanceName { get; set; } = string.Empty;
    private ObservableCollection<BatchSummaryViewModel> BatchVMs { get; set; } = new ObservableCollection<BatchSummaryViewModel>();
    private BatchViewModel SelectedBatchVM { get; set; }
    private ObservableCollection<BatchSummaryViewModel> SearchedBatchVMs { get; set; } = new ObservableCollection<BatchSummaryViewModel>();
    private ObservableCollection<BatchSummaryViewModel> CustomExportBatchVMs { get; set; } = new ObservableCollection<BatchSummaryViewModel>();
    private ObservableCollection<BatchSummaryViewModel> SelectedExportBatchVMs { get; set; } = new ObservableCollection<BatchSummaryViewModel>();
    private BatchSummaryViewModel? SelectedBatchVMToExport { get; set; }
    private ObservableCollection<BatchSubmittalSummaryViewModel> BatchSubmittals { get; set; } = new ObservableCollection<BatchSubmittalSummaryViewModel>();
    private ObservableCollection<BatchSubmittalSummaryViewModel> SearchedBatchSubmittals { get; set; } = new ObservableCollection<BatchSubmittalSummaryViewModel>();
    private ObservableCollection<StringDropDownItem> AvailableApplications { get; set; } = new ObservableCollection<StringDropDownItem>(new List<StringDropDownItem>())!;
    /// <summary>
    /// Maps an application id to the number of submittals that can currently be batched for it. It
    /// is filled by LoadApplicationsAndIncentives.
    /// </summary>
    private Dictionary<string, int> BatchableSubmittalCountByApplication { get; set; } = new Dictionary<string, int>();
    private string _selectedApplication = string.Empty;
    /// <summary>
    /// For opportunity-specific batch types, a non-empty application id rebuilds
    /// AvailableOpportunities from that application's ProjectOpportunities, using name as text and
    /// Guid as value. The &amp;&amp; stops SelectedBatchTypeVM from being read when the value is
    /// empty, so clearing the selection works before any type is chosen. First throws if the id is
    /// not among Channel.Applications.
    /// </summary>
    private string SelectedApplication
    {
      get { return _selectedApplication; }
      set
      {
        if(!string.IsNullOrEmpty(value)
          && SelectedBatchTypeVM.BatchIsOpportunitySpecific)
        {
          var availableOpportunities = new List<StringDropDownItem>();
          var currentApplicationVersion = Channel.Applications.First(x => x.ApplicationId == value);

          if(currentApplicationVersion.ProjectOpportunities != null && currentApplicationVersion.ProjectOpportunities.Count > 0)
          {
            currentApplicationVersion.ProjectOpportunities.ForEach(x => availableOpportunities.Add(new StringDropDownItem() { Text = x.Name, Value = x.Guid}));
          }

          AvailableOpportunities = new ObservableCollection<StringDropDownItem>(availableOpportunities);
        }

        _selectedApplication = value;
        StateHasChanged();
      }
    }
    private ObservableCollection<StringDropDownItem> AvailableOpportunities { get; set; } = new ObservableCollection<StringDropDownItem>(new List<StringDropDownItem>());
    private string _selectedOpportunity = string.Empty;
    private string SelectedOpportunity
    {
      get { return _selectedOpportunity; }
      set
      {
        _selectedOpportunity = value;
      }
    }
    /// <summary>
    /// Holds the request most recently built by an export path. ExportBatches sends this property,
    /// and the custom export dialog edits its dates in place.
    /// </summary>
    private BatchExportRequest BatchExportRequest { get; set; }
    private bool NewBatchInstanceWindowVisible { get; set; }
    private bool IsCustomExportWindowVisible { get; set; }
    private bool IsSavingBatchInstance { get; set; }
    private bool IsLoading { get; set; } = true;
    private bool IsExporting { get; set; }
    private bool IsMedium { get; set; } = false;
    private bool IsSmall { get; set; } = false;
    private string BatchSearchTerm { get; set; }
    /// <summary>
    /// The search date filter defaults to January 1 of the current UTC year through the current UTC
    /// time.
    /// </summary>
    private DateTime BatchModifiedStartDate { get; set; } = new DateTime(DateTime.UtcNow.Year, 1, 1);
    private DateTime BatchModifiedEndDate { get; set; } = DateTime.UtcNow;
    private bool BatchCreationErrorMessageVisible { get; set; }
    private string NewBatchInstanceError { get; set; } = string.Empty;
    private bool FileExportErrorMessageVisible { get; set; }
    private string FileExportError { get; set; } = string.Empty;
    /// <summary>
    /// Used with BatchesPage to keep the current page within range after a search narrows the
    /// results.
    /// </summary>
    private int BatchesPageSize { get; set; } = 10;
    private int BatchesPage { get; set; } = 1;
    private BatchExportType SelectedBatchExportType { get; set; }
    /// <summary>
    /// Records which export path started the current export.
    /// </summary>
    internal enum BatchExportType
    {
      Single,
      YearToDate,
      Last12Months,
      Custom
    }

    /// <summary>
    /// The role check runs before anything is fetched. A BatchTypeID route value picks the matching
    /// type; otherwise the first type is used. If a BatchTypeID is given but not found while other
    /// types exist, nothing is selected and IsLoading stays true. With zero types, IsLoading is
    /// cleared so the page can stop showing its loading state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
      UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.Administrator);

      var fetchedTypes = await APIClient.GetBatchTypesForChannel(Channel.Id);

      var batchTypeVMs = new List<BatchTypeViewModel>();
      fetchedTypes.ForEach(x => batchTypeVMs.Add(new BatchTypeViewModel(x)));

      BatchTypeVMs = new ObservableCollection<BatchTypeViewModel>(batchTypeVMs);

      var selectedBatchType = string.IsNullOrEmpty(BatchTypeID) ? BatchTypeVMs.FirstOrDefault() : BatchTypeVMs.FirstOrDefault(x => x.Id == BatchTypeID);

      if (selectedBatchType != null) 
      {
        SelectedBatchType = selectedBatchType.Id;
      }
      else if (BatchTypeVMs.Count < 1)
      {
        IsLoading = false;
      }
    }

    /// <summary>
    /// Runs after every render, not only the first.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
      await JsInterop.InvokeVoidAsync("BatchesAriaAttributes");
    }

    /// <summary>
    /// Replaces BatchVMs with fresh summaries for the selected type. It also points
    /// SearchedBatchVMs at that same collection, which drops any earlier search filtering until
    /// UpdateBatchSearch runs again.
    /// </summary>
    private async Task LoadBatches()
    {
			IsLoading = true;

      var fetchedBatches = await APIClient.GetBatchSummariesForBatchType(Channel.Id, SelectedBatchTypeVM.Id);

      var batchesVms = new List<BatchSummaryViewModel>();
      fetchedBatches.ForEach(x => batchesVms.Add(new BatchSummaryViewModel(x)));

      BatchVMs = new ObservableCollection<BatchSummaryViewModel>(batchesVms);

      SearchedBatchVMs = BatchVMs;

			IsLoading = false;
      StateHasChanged();
    }

    private void EditBatchClick(BatchSummaryViewModel batch)
    {
      ShowBatchView(batch.Id);
    }

    private void ShowBatchView(string selectedBatchId)
    {
      // Passes the current path and query, URL-encoded, as returnUrl so the batch detail page can
      // navigate back here.
      string returnUrl = System.Net.WebUtility.UrlEncode(new Uri(NavigationManager.Uri).PathAndQuery);
      NavigationManager.NavigateTo($"{ChannelID}/batches/{selectedBatchId}?returnUrl={returnUrl}");
    }

    /// <summary>
    /// Resets the dialog fields before opening it. Clearing SelectedApplication with an empty
    /// string leaves AvailableOpportunities unchanged, because the setter only rebuilds them for a
    /// non-empty id.
    /// </summary>
    private void AddBatchInstance()
    {
      NewBatchInstanceName = string.Empty;
      SelectedApplication = string.Empty;
      SelectedOpportunity = string.Empty;
      NewBatchInstanceError = string.Empty;
      NewBatchInstanceWindowVisible = true;
    }

    /// <summary>
    /// Validates in order: name present, name unique, application chosen, then opportunity chosen.
    /// Each failure sets one message and stops. The application and opportunity checks apply only
    /// to the batch type flags that need them.
    /// </summary>
    private async void SaveBatchInstance()
    {
      IsSavingBatchInstance = true;
      NewBatchInstanceError = string.Empty;

      if(string.IsNullOrEmpty(NewBatchInstanceName))
      {
        NewBatchInstanceError = "You must supply a name for the instance.";
        IsSavingBatchInstance = false;
        return;
      }

      // The name comparison ignores case against all loaded batches, not only the searched subset.
      // For example, "March" collides with an existing "march".
      if(BatchVMs.Any(x => x.Name.ToLower() == NewBatchInstanceName.ToLower()))
      {
        NewBatchInstanceError = "A batch instance named '" + NewBatchInstanceName + "' already exists.";
        IsSavingBatchInstance = false;
        return;
      }

      if(SelectedBatchTypeVM.BatchIsApplicationSpecific
      || SelectedBatchTypeVM.BatchIsOpportunitySpecific)
      {
        if(string.IsNullOrEmpty(SelectedApplication))
        {
          NewBatchInstanceError = "You must select an application.";
          IsSavingBatchInstance = false;
          return;
        }

        if(SelectedBatchTypeVM.BatchIsOpportunitySpecific
         && string.IsNullOrEmpty(SelectedOpportunity))
        {
          NewBatchInstanceError = "You must select an opportunity.";
          IsSavingBatchInstance = false;
          return;
        }
      }

      // ApplicationId and OpportunityId are added only when the batch type's flags call for them,
      // so plain batch types send just name, type and channel.
      var request = new GetBatchRequest { Name = NewBatchInstanceName, BatchTypeId = SelectedBatchTypeVM.Id, ChannelId = Channel.Id };
      if(SelectedBatchTypeVM.BatchIsApplicationSpecific
      || SelectedBatchTypeVM.BatchIsOpportunitySpecific)
      {
        request.ApplicationId = SelectedApplication;

        if(SelectedBatchTypeVM.BatchIsOpportunitySpecific)
        {
          request.OpportunityId = SelectedOpportunity;
        }
      }

      BatchDto createdBatch;
      try
      {
        createdBatch = await APIClient.CreateBatch(request);
      }
      catch (APIResponseException ex)
      {
        // Pulls the title out of the error description text. The description is split on commas,
        // the segment containing "title": is found, and its text after ": " has its quotes
        // trimmed. For example, "title": "Name taken" yields Name taken. First throws if no
        // segment contains that key.
        var titleParts = ex.Description.Split(",").First(x => x.Contains("\"title\":")).Split(": ");
        var suppliedMessage = titleParts.Last().Trim('"');

        if(suppliedMessage.Contains("No submittals included in request"))
        {
          NewBatchInstanceError = "The batch could not be created because there are no qualifying submittals currently available.";
        }
        else
        {
          NewBatchInstanceError = suppliedMessage;
        }

        // The failure message is shown in its own dialog, so the creation dialog is closed here.
        BatchCreationErrorMessageVisible = true;
        NewBatchInstanceWindowVisible = false;
        IsSavingBatchInstance = false;
        StateHasChanged();
        return;
      }

      // Reloads the list before leaving so the new batch is present if the user navigates back.
      await LoadBatches();

      NewBatchInstanceWindowVisible = false;

      ShowBatchView(createdBatch.Id);
      StateHasChanged();
    }

    /// <summary>
    /// Clears both drop-down lists first, then fills them only for application- or
    /// opportunity-specific types. The submittal counts stay null while the request is outstanding.
    /// After that they are rebuilt with every value converted to int.
    /// </summary>
    private async void LoadApplicationsAndIncentives()
    {
      AvailableApplications = new ObservableCollection<StringDropDownItem>(new List<StringDropDownItem>());
      AvailableOpportunities = new ObservableCollection<StringDropDownItem>(new List<StringDropDownItem>());

      if(SelectedBatchTypeVM.BatchIsApplicationSpecific
        || SelectedBatchTypeVM.BatchIsOpportunitySpecific)
      {
        var availableApplications = new List<StringDropDownItem>();

        // Request the batchable submittal count by application for the selected batch type
        BatchableSubmittalCountByApplication = null;
        var batchableSubmittalCountByApplication = await APIClient.GetBatchableSubmittalCountByApplication(new GetBatchRequest
        {
          ChannelId = Channel.Id,
          BatchTypeId = SelectedBatchTypeVM.Id,
          Name = "GetBatchableSubmittalCountByApplication"
        });

        BatchableSubmittalCountByApplication = new Dictionary<string, int>();
        batchableSubmittalCountByApplication.ToList().ForEach(x => BatchableSubmittalCountByApplication.Add(x.Key, Convert.ToInt32(x.Value)));
        StateHasChanged();

        // Lists every channel application, whether or not it has batchable submittals.
        Channel.Applications!.ForEach(x => availableApplications.Add(new StringDropDownItem { Text = x.Name, Value = x.ApplicationId}));

        AvailableApplications = new ObservableCollection<StringDropDownItem>(availableApplications);

				// Rebuilds the opportunities for an already selected application, because the
				// lists were cleared above when the batch type changed.
				if (!string.IsNullOrEmpty(SelectedApplication) && SelectedBatchTypeVM.BatchIsOpportunitySpecific)
				{
					var availableOpportunities = new List<StringDropDownItem>();
					var currentApplicationVersion = Channel.Applications.First(x => x.ApplicationId == SelectedApplication);

					if (currentApplicationVersion.ProjectOpportunities != null && currentApplicationVersion.ProjectOpportunities.Count > 0)
					{
						currentApplicationVersion.ProjectOpportunities.ForEach(x => availableOpportunities.Add(new StringDropDownItem() { Text = x.Name, Value = x.Guid}));
					}

					AvailableOpportunities = new ObservableCollection<StringDropDownItem>(availableOpportunities);
				}
			}
    }

    /// <summary>
    /// Text matching ignores case and checks name, number and last-modified user. The date filter
    /// is applied afterwards in every case, including an empty term.
    /// </summary>
    private async void UpdateBatchSearch(string searchTerm)
    {
      BatchSearchTerm = searchTerm;
      var searchedBatchVMs = new List<BatchSummaryViewModel>();
      if (!string.IsNullOrWhiteSpace(BatchSearchTerm))
      {
        searchedBatchVMs = BatchVMs.Where(x => x.Name.ToLower().Contains(BatchSearchTerm.ToLower()) || x.Number.ToLower().Contains(BatchSearchTerm.ToLower()) || x.LastModifiedUser.ToLower().Contains(BatchSearchTerm.ToLower())).ToList();

        // A six-character term is also looked up as a submittal number on the server. Only batches
        // that are already in BatchVMs are added from that lookup.
        if (BatchSearchTerm.Length == 6)
        {
          var batches = await APIClient.GetBatchesBySubmittalNumber(Channel.Id, BatchSearchTerm);
          searchedBatchVMs.AddRange(BatchVMs.Where(x => batches.Any(y => y.Id == x.Id)));
        }
      }
      else
      {
        searchedBatchVMs = BatchVMs.ToList();
      }

			// Both bounds compare only the date part and include their end days.
			searchedBatchVMs = searchedBatchVMs.Where(x => x.LastModifiedDate.Date >= BatchModifiedStartDate.Date && x.LastModifiedDate.Date <= BatchModifiedEndDate.Date).ToList();

			SearchedBatchVMs = new ObservableCollection<BatchSummaryViewModel>(searchedBatchVMs.OrderByDescending(x => x.LastModifiedDate));

      // Integer division gives the page count. For example, 23 results with 10 per page gives (22
      // / 10) + 1 = 3. Zero results gives (-1 / 10) + 1 = 1, so BatchesPage falls back to 1.
      var totalPageCount = ((SearchedBatchVMs.Count - 1) / BatchesPageSize) + 1;
      BatchesPage = BatchesPage > totalPageCount ? totalPageCount : BatchesPage;

      StateHasChanged();
    }

    private void BatchCreationErrorMessageConfirmed()
    {
      BatchCreationErrorMessageVisible = false;
    }

    private void FileExportErrorMessageConfirmed()
    {
      FileExportErrorMessageVisible = false;
    }

    /// <summary>
    /// The year-to-date range runs from January 1 of the current UTC year to the current UTC time.
    /// The export has no BatchIds, which leaves the choice of batches to the date range.
    /// </summary>
    private async void ExportYTD()
    {
      BatchExportRequest = new BatchExportRequest()
      {
        BatchTypeId = SelectedBatchType,
        ChannelId = Channel.Id,
        StartDate = new DateTime(DateTime.UtcNow.Year, 1, 1),
        EndDate = DateTime.UtcNow
      };

      SelectedBatchExportType = BatchExportType.YearToDate;
      await ExportBatches(BatchExportRequest);
    }

    private async void ExportLast12Months()
    {
      BatchExportRequest = new BatchExportRequest()
      {
        BatchTypeId = SelectedBatchType,
        ChannelId = Channel.Id,
        StartDate = DateTime.UtcNow.AddMonths(-12),
        EndDate = DateTime.UtcNow
      };

      SelectedBatchExportType = BatchExportType.Last12Months;
      await ExportBatches(BatchExportRequest);
    }

    /// <summary>
    /// Opens the custom dialog with a default range covering the last twelve months. Starting the
    /// selection from all of BatchVMs and then filtering means every batch in the range begins
    /// selected.
    /// </summary>
    private void ExportCustom()
    {
      BatchExportRequest = new BatchExportRequest()
      {
        BatchTypeId = SelectedBatchType,
        ChannelId = Channel.Id,
        StartDate = DateTime.UtcNow.AddMonths(-12),
        EndDate = DateTime.UtcNow
      };

      IsCustomExportWindowVisible = true;

      CustomExportBatchVMs = BatchVMs;
      SelectedExportBatchVMs = CustomExportBatchVMs;

      CustomExportDateRangeChanged();
    }

    /// <summary>
    /// Filters on CreatedAt, unlike the search, which uses LastModifiedDate. Selected batches that
    /// fall outside the new range are dropped from the selection. Batches that come into range are
    /// not added to it.
    /// </summary>
    private void CustomExportDateRangeChanged()
    {
      CustomExportBatchVMs = new ObservableCollection<BatchSummaryViewModel>(BatchVMs.Where(x => x.CreatedAt >= BatchExportRequest.StartDate && x.CreatedAt <= BatchExportRequest.EndDate));

      var exportBatchIds = CustomExportBatchVMs.Select(x => x.Id).ToList();
      SelectedExportBatchVMs = new ObservableCollection<BatchSummaryViewModel>(SelectedExportBatchVMs.Where(x => exportBatchIds.Contains(x.Id)));

      StateHasChanged();
    }

    private void CustomExportSelectedBatchesChanged(IEnumerable<BatchSummaryViewModel> selectedBatchVMs)
    {
      SelectedExportBatchVMs = new ObservableCollection<BatchSummaryViewModel>(selectedBatchVMs);
    }

    /// <summary>
    /// Copies the chosen ids into the shared request just before sending. The dialog closes only
    /// after the export finishes.
    /// </summary>
    private async void ExportCustomConfirmed()
    {
      BatchExportRequest.BatchIds = SelectedExportBatchVMs.Select(x => x.Id).ToList();

      SelectedBatchExportType = BatchExportType.Custom;
      await ExportBatches(BatchExportRequest);

      IsCustomExportWindowVisible = false;
      StateHasChanged();
    }

    /// <summary>
    /// Setting SelectedBatchVMToExport makes ExportBatches name the file after this batch instead
    /// of the batch type.
    /// </summary>
    private async void ExportSingleBatch(BatchSummaryViewModel batch)
    {
      SelectedBatchVMToExport = batch;

      BatchExportRequest = new BatchExportRequest()
      {
        BatchTypeId = SelectedBatchType,
        ChannelId = Channel.Id,
        BatchIds = new List<string>() { batch.Id }
      };

      SelectedBatchExportType = BatchExportType.Single;
      await ExportBatches(BatchExportRequest);
    }

    /// <summary>
    /// An API error about a missing eligible export document shows a message. Any other
    /// APIResponseException leaves exportFileResponse null, so nothing is opened and no message is
    /// shown.
    /// </summary>
    private async Task ExportBatches(BatchExportRequest request)
    {
      IsExporting = true;
      FileExportError = null;

      BatchExportFileResponse exportFileResponse = null;

      try
      { 
        exportFileResponse = await APIClient.GenerateBatchExportFile(BatchExportRequest);
      }
      catch (APIResponseException ex)
      {
        if(ex.Description.Contains("eligible export document was not found"))
        {
          FileExportError = "An eligible export document was not found.";
          FileExportErrorMessageVisible = true;
        }
      }

      if(exportFileResponse is not null)
      {
        // The file name is the single batch's name, or "<type name> Aggregate", plus a UTC
        // timestamp when the type asks for one, plus the returned extension. For example, type
        // "Monthly" with extension xlsx and no timestamp gives "Monthly Aggregate.xlsx". The data
        // is sent to JavaScript as Base64.
        await JsInterop.InvokeVoidAsync("jsOpenFileNewTab", $"{(SelectedBatchVMToExport is not null ? SelectedBatchVMToExport.Name : $"{SelectedBatchTypeVM.Name} Aggregate")}{(SelectedBatchTypeVM.IncludeTimestampInExportName ? $" {DateTime.UtcNow.ToString()}" : string.Empty)}.{exportFileResponse.Extension}", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Convert.ToBase64String(exportFileResponse.Data));
      }

      IsExporting = false;
      StateHasChanged();

      // Clearing the single-batch selection after the export keeps later aggregate exports from
      // reusing that batch's name.
      SelectedBatchVMToExport = null;
    }

    ObservableCollection<BatchSubmittalSummaryViewModel> FilteredSubmittalListForSelectedBatch = new ObservableCollection<BatchSubmittalSummaryViewModel>(new List<BatchSubmittalSummaryViewModel>());
  }
}
