/*
 * Builds a firm-level dashboard page for one channel. It shows two summary charts of submittal
 * statistics, the five newest submittals with status filter buttons and, when the channel enables
 * them, the newest file upload groups. OnInitializedAsync loads upload groups, submittals and five
 * months of statistics through ApiClientService. It then derives status lists and chart and filter
 * groups from the Channel configuration, and LoadChartData turns the statistics into bar and donut
 * series. BuildRenderTree and its helper render methods draw everything by hand. The filter,
 * delete and navigation handlers replace SubmittalsToView and rely on RefreshDisplayRecords to
 * rebuild InfoDisplayRecords before the next render.
 */
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Charts.Series;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using static ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User.FirmDashboard;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  /// <summary>
  /// The page binds to "/{ChannelID}/firmdashboard" inside UserLayout. Channel, Firm and
  /// AuthorizationResourceContext arrive as cascading values and are dereferenced directly during
  /// initialization and rendering, so an ancestor must supply them as non-null.
  /// </summary>
  [Layout(typeof(UserLayout))]
  [Route("/{ChannelID}/firmdashboard")]
  public class FirmDashboard : ComponentBase
  {
    /// <summary>
    /// Raw CSS emitted first in the render tree. It defines the badge colours used by the filter
    /// buttons and upload group cards, and shrinks labels and badges on screens up to 768px wide.
    /// </summary>
    private const string DashboardStyles = "<style>\r\n\r\n  .bg-info {\r\n    background-color: #0A5E71 !important;\r\n  }\r\n\r\n  .number-badge {\r\n    color: #FFF;\r\n  }\r\n\r\n  .upload-group-badge {\r\n    background-color: #e4e7eb;\r\n    font-weight: initial;\r\n    font-size: smaller;\r\n  }\r\n\r\n  @media (max-width: 768px) {\r\n    label,\r\n    .upload-group-badge {\r\n      font-size: 12px;\r\n    }\r\n  }\r\n\r\n  .appliedFilter,\r\n  .appliedFilter:hover {\r\n    background-color: rgb(76, 140, 43);\r\n    color: #FFF;\r\n  }\r\n\r\n  .subtitle {\r\n    color: #4E555A;\r\n  }\r\n</style>\r\n\r\n";

    /// <summary>
    /// The route segment from the URL. It serves only as the path prefix for every NavigateTo call,
    /// while API requests use Channel.Id instead.
    /// </summary>
    [Parameter]
    public string ChannelID { get; set; }

    /// <summary>
    /// Channel configuration drives the workflow choice, the editable and deletable status
    /// expressions, the chart and filter groups, and which dashboard sections are shown.
    /// </summary>
    [CascadingParameter(Name = "Channel")]
    public UserChannelDto Channel { get; set; }

    [CascadingParameter(Name = "AuthorizationResourceContext")]
    public AuthorizationResourceContext AuthorizationResourceContext { get; set; }

    /// <summary>
    /// ChannelFirmId from this value scopes every submittal, statistics and upload group request
    /// made by the page.
    /// </summary>
    [CascadingParameter(Name = "Firm")]
    public AuthenticateResponseChannelFirmSummary Firm { get; set; }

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

    public IEnumerable<object> BarChartSubmitted { get; set; }

    public IEnumerable<object> BarChartPaid { get; set; }

    /// <summary>
    /// Abbreviated month names for the column chart's category axis. It starts as an empty array so
    /// the axis has a value before LoadChartData runs.
    /// </summary>
    public string[] BarChartMonths { get; set; } = new string[0];

    /// <summary>
    /// Maps each chart status group name to its merged per-month values. LoadChartData fills it,
    /// and an empty dictionary makes the monthly chart show "No Chart Data Available."
    /// </summary>
    public Dictionary<string, List<object>> BarChartSeries = new Dictionary<string, List<object>>();

    /// <summary>
    ///  For the donut chart
    /// </summary>
    public List<DonutModelData> DonutChartData { get; set; } = new List<DonutModelData>();

    /// <summary>
    /// View models for every submittal returned by the API, which is capped at five by the request
    /// Limit.
    /// </summary>
    private List<SubmittalDashboardViewModel> Submittals = new List<SubmittalDashboardViewModel>();

    /// <summary>
    /// Either the same list reference as Submittals when unfiltered, or a new filtered list. The
    /// page never modifies Submittals itself through this field.
    /// </summary>
    private List<SubmittalDashboardViewModel> SubmittalsToView = new List<SubmittalDashboardViewModel>();

    /// <summary>
    /// The raw DTOs are kept alongside the view models because RefreshDisplayRecords builds each
    /// card's display records from the DTO with the matching Id.
    /// </summary>
    private List<SubmittalDashboardDto> SubmittalDtos { get; set; }

    /// <summary>
    /// Status names parsed from the channel's editable expression. They decide editability and the
    /// open route whenever the workflow V2 path does not apply.
    /// </summary>
    private List<string> SubmittalEditableStates { get; set; }

    /// <summary>
    /// Status names parsed from the channel's deletable expression. They feed the IsDeletable flag
    /// on cards outside the workflow V2 path.
    /// </summary>
    private List<string> SubmittalDeletableStates { get; set; }

    /// <summary>
    /// For the bar charts
    /// </summary>
    private List<DashboardStatusGroupDto> ChartStatusGroups { get; set; }

    /// <summary>
    /// For the filter buttons
    /// </summary>
    private List<DashboardStatusGroupDto> FilterStatusGroups { get; set; }

    /// <summary>
    /// Set by OpenSubmittal and DeleteSubmittal from the id the card passes. The delete dialog and
    /// DeleteSubmittalConfirm read it afterwards.
    /// </summary>
    private SubmittalDashboardViewModel SelectedSubmittal { get; set; }

    /// <summary>
    /// The filter group currently applied, or null when the full list is shown.
    /// </summary>
    private DashboardStatusGroupDto SelectedStatusGroup { get; set; }

    /// <summary>
    /// Filled only when file upload groups are enabled. It backs the upload group cards, the
    /// download lookup and the upload group links on submittal cards.
    /// </summary>
    private List<SubmittalFileUploadGroupViewModel> SubmittalFileUploadGroups { get; set; } = new List<SubmittalFileUploadGroupViewModel>();

    /// <summary>
    /// Keyed by submittal Id. Each submittal in SubmittalsToView needs an entry, because
    /// RenderSubmittalCardContent reads it with the indexer.
    /// </summary>
    private Dictionary<string, List<DisplayRecord>> InfoDisplayRecords { get; set; } = new Dictionary<string, List<DisplayRecord>>();

    public SubmittalStatisticsResponse SubmittalStatistics { get; set; }

    private GetSubmittalResponseDto GetSubmittalResponse { get; set; }

    private bool IsConfirmDeleteSubmittalDialogVisible { get; set; }

    /// <summary>
    /// True for the whole of OnInitializedAsync, so the authorized content renders only a spinner
    /// until every load finishes.
    /// </summary>
    private bool IsLoading { get; set; }

    /// <summary>
    /// True while a removal and reload are in progress. It disables the dialog's Ok button and
    /// switches its label to a spinner.
    /// </summary>
    private bool IsDeleting { get; set; }

    private string ConfirmDeleteSubmittalMessage { get; set; }

    /// <summary>
    /// Set only when the submittal request fails with an "Access Denied" description. It is shown
    /// only when there are no submittals to view.
    /// </summary>
    private string SubmittalsResultsError { get; set; }

    /// <summary>
    /// Picks the builder page from the channel's workflow flag: ProjectBuilderV2 when
    /// WorkflowV2Enabled is set, otherwise ProjectBuilderCards.
    /// </summary>
    private void GoToProjectBuilder()
    {
      if (Channel.WorkflowV2Enabled)
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderV2");
      }
      else
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderCards");
      }
    }

    protected override async Task OnInitializedAsync()
    {
      // The role check runs before IsLoading is set or any API call is made, so it is evaluated
      // against Channel.Id first.
      UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.Firm_Accountant);

      // Cleared only at the end of this method, after the statistics have been turned into chart
      // data.
      IsLoading = true;

      // file upload groups if configured
      if (Channel.DashboardStyle.StaticStyle.FileUploadGroupsEnabled)
      {
        var fileUploadGroupsRequest = new SubmittalFileUploadGroupRequest()
        {
          ChannelId = Channel.Id,
          ChannelFirmId = Firm.ChannelFirmId
        };
        var fileUploadGroups = await APIClient.GetSubmittalFileUploadGroups(fileUploadGroupsRequest);
        // Each DTO is wrapped in a view model and appended to the list created by the field
        // initializer.
        fileUploadGroups.ForEach(x => { SubmittalFileUploadGroups.Add(new SubmittalFileUploadGroupViewModel(x)); });
      }
      // submittals

      try
      {
        // Drafts and test submittals are included. Limit 5 matches the Take(5) in
        // RenderSubmittals, and DeleteSubmittalConfirm repeats this same request when it reloads.
        var getSubmittalRequest = new GetSubmittalRequestDto()
        {
          ChannelId = Channel.Id,
          ChannelFirmId = Firm.ChannelFirmId,
          IncludeDraft = true,
          IncludeTest = true,
          Limit = 5
        };
        GetSubmittalResponse = await APIClient.GetSubmittalDashboardDtos(getSubmittalRequest);
        SubmittalDtos = GetSubmittalResponse.SubmittalDtos;

        List<SubmittalDashboardViewModel> submittals = new List<SubmittalDashboardViewModel>();
        // View models are built from SubmittalDtos in order, so every view model Id has a DTO that
        // RefreshDisplayRecords can find.
        SubmittalDtos.ForEach(x => { submittals.Add(new SubmittalDashboardViewModel(x)); });
        Submittals = submittals;

        // Sharing the reference means the unfiltered view is exactly the loaded list.
        SubmittalsToView = Submittals;

        // This must follow the SubmittalsToView assignment, because the card renderer indexes
        // InfoDisplayRecords by every visible submittal Id.
        RefreshDisplayRecords();
      }
      catch (APIResponseException ex)
      {
        if (ex.Description.Contains("Access Denied"))
        {
          SubmittalsResultsError = "User role does not have access to submittals.";
        }
      }

      // The channel expression is reduced to bare status names. For example,
      // `[SubmittalProperty.SubmittalStatus] == "A" || [SubmittalProperty.SubmittalStatus] == "B"`
      // loses its prefixes, becoming `"A" || "B"`, then its quotes, becoming `A || B`, and then
      // splits on " || " into ["A", "B"]. A clause in any other form survives as literal text that
      // never equals a status.
      SubmittalEditableStates = Channel.SubmittalEditableQualifyingExpression.Replace("[SubmittalProperty.SubmittalStatus] == ", "").Replace("\"", "").Split(" || ").ToList();
      SubmittalDeletableStates = Channel.SubmittalDeletableQualifyingExpression.Replace("[SubmittalProperty.SubmittalStatus] == ", "").Replace("\"", "").Split(" || ").ToList();

      // Both lists come from the same display groups, filtered by different flags. Names carry the
      // DisplayText so GetDisplayGroup can later look up Order and ShowCount; when two groups
      // share a DisplayText, it finds the first one.
      ChartStatusGroups = Channel.DashboardStyle.SubmittalFilteredDisplayGroups.Where(x => x.ShowInCharts).Select(x => new DashboardStatusGroupDto { Name = x.DisplayText, StatusNames = x.FilteredStatusList }).ToList();
      FilterStatusGroups = Channel.DashboardStyle.SubmittalFilteredDisplayGroups.Where(x => x.ShowInFilterButtons).Select(x => new DashboardStatusGroupDto { Name = x.DisplayText, StatusNames = x.FilteredStatusList }).ToList();



      // Statistics cover the last five months up to now, in UTC. The server's returned categories
      // decide how many months the chart actually shows.
      var statisticsDateRange = new DateRangeDto()
      {
        EndTimestamp = DateTime.UtcNow,
        StartTimestamp = DateTime.UtcNow.AddMonths(-5)
      };
      // This call also sits outside the try block, so its API errors are not turned into
      // SubmittalsResultsError.
      var submittalStatistics = await APIClient.GetChannelFirmSubmittalStats(Firm.ChannelFirmId, statisticsDateRange);

      LoadChartData(submittalStatistics);

      IsLoading = false;
    }

    /// <summary>
    /// For each chart status group, this gathers the statistics groups whose GroupName is in the
    /// group's StatusNames. It sums them into one donut slice and adds their monthly arrays element
    /// by element into one column series.
    /// </summary>
    private void LoadChartData(SubmittalStatisticsResponse submittalStatistics)
    {
      // For donut chart

      DonutChartData = new List<DonutModelData>();
      // Clearing first keeps a repeat call from adding a duplicate key to BarChartSeries.
      BarChartSeries.Clear();
      // Each category string is parsed as a date and shown as its abbreviated month, for example a
      // category in March becomes "Mar". Parse uses the current culture and throws on text it
      // cannot read.
      BarChartMonths = submittalStatistics.BarChartCatagories.Count > 0 ? submittalStatistics.BarChartCatagories.Select(x => DateTime.Parse(x).ToString("MMM")).ToArray() : new string[0];

      //Takes in the groups defined in the SubmittalFilteredDisplayGroup. 
      //Then takes the configured group name and  merges them into that group. 
      foreach (var statusGroup in ChartStatusGroups)
      {
        // Groups with no matching statistics are skipped entirely, so they produce neither a zero
        // slice nor an empty series.
        if (submittalStatistics.BarChartSeriesDataGroups.Any(x => statusGroup.StatusNames.Contains(x.GroupName)))
        {
          var statisticsGroups = submittalStatistics.BarChartSeriesDataGroups.Where(x => statusGroup.StatusNames.Contains(x.GroupName)).ToList();
          // Example: a group with StatusNames {P, Q}, where P has count 3 and value 1000 and Q has
          // count 2 and value 500, gives a slice with TotalCount 5 and TotalValue 1500.
          DonutChartData.Add(new DonutModelData() { SubmittalStatus = statusGroup.Name, TotalCount = statisticsGroups.Sum(x => x.TotalCount), TotalValue = statisticsGroups.Sum(x => x.TotalValue) });
          List<decimal> mergedData = new();
          // The first matching group's values are appended as they are, and each later group adds
          // into the same positions. Positions beyond the current length are appended, so [100,
          // 200, 0] merged with [50, 0, 25, 10] gives [150, 200, 25, 10].
          int mergeGroupIndex = 0;
          statisticsGroups.ForEach(x =>
          {
            int position = 0;
            x.Data.ForEach(y => { if (mergeGroupIndex == 0 || mergedData.Count <= position) { mergedData.Add(Convert.ToDecimal(y)); } else { mergedData[position] = decimal.Add(mergedData[position], Convert.ToDecimal(y)); } position++; });
            mergeGroupIndex++;
          });
          // The decimals are boxed into a List<object> because the chart series Data attribute
          // takes IEnumerable<object>.
          List<object> mergedResults = new();
          mergedData.ForEach(x => { mergedResults.Add(x); });
          // Dictionary.Add throws if two chart groups share the same Name.
          BarChartSeries.Add(statusGroup.Name, mergedResults);
        }
      }
    }

    /// <summary>
    /// Chooses one of three destinations for the submittal with this id. The id must be in
    /// Submittals, since the FirstOrDefault result is dereferenced.
    /// </summary>
    public void OpenSubmittal(string id)
    {
      SelectedSubmittal = Submittals.FirstOrDefault(x => x.Id == id);
      // The V2 builder is used only when the channel has workflow V2, the submittal's workflow
      // process is valid, and the submittal reports itself editable.
      if (Channel.WorkflowV2Enabled && SelectedSubmittal.WorkflowProcessValid && SelectedSubmittal.IsEditable)
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderV2/{SelectedSubmittal.Id}");
      }
      else
      {
        // On the non-V2 path, editability comes from the status list parsed from the channel
        // expression.
        if (SubmittalEditableStates.Contains(SelectedSubmittal.Status))
        {
          NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderCards/{SelectedSubmittal.Id}");
        }
        else
        {
          // The current path and query are URL-encoded so they survive as a single returnUrl value
          // on the read-only details page.
          var currentPath = new Uri(NavigationManager.Uri).PathAndQuery;
          var returnUrl = System.Net.WebUtility.UrlEncode(currentPath);

          NavigationManager.NavigateTo($"{ChannelID}/Submittals/{SelectedSubmittal.Id}?returnUrl={returnUrl}", forceLoad: false);
        }
      }
    }

    /// <summary>
    /// Only records the target and shows the confirmation window; the removal happens in
    /// DeleteSubmittalConfirm.
    /// </summary>
    public void DeleteSubmittal(string id)
    {
      SelectedSubmittal = Submittals.FirstOrDefault(x => x.Id == id);
      IsConfirmDeleteSubmittalDialogVisible = true;
    }
    /// <summary>
    /// On confirmation, removes SelectedSubmittal, reloads the list with the initial request and
    /// rebuilds the view models and display records. After a successful delete the view shows the
    /// full reloaded list. The explicit StateHasChanged at the end is needed because this async
    /// void handler finishes after the event callback has already returned.
    /// </summary>
    public async void DeleteSubmittalConfirm(bool isConfirmed)
    {
      if (isConfirmed)
      {
        IsDeleting = true;
        try
        {
        // A false result is turned into an exception, so both failure kinds end in the same catch,
        // which writes the message to the console.
        if (await APIClient.RemoveSubmittal(SelectedSubmittal.Id))
        {
          // reload
          var getSubmittalRequest = new GetSubmittalRequestDto()
          {
            ChannelId = Channel.Id,
            ChannelFirmId = Firm.ChannelFirmId,
            IncludeDraft = true,
            IncludeTest = true,
            Limit = 5
          };
          GetSubmittalResponse = await APIClient.GetSubmittalDashboardDtos(getSubmittalRequest);
          SubmittalDtos = GetSubmittalResponse.SubmittalDtos;

          List<SubmittalDashboardViewModel> submittals = new List<SubmittalDashboardViewModel>();
          SubmittalDtos.ForEach(x => { submittals.Add(new SubmittalDashboardViewModel(x)); });
          Submittals = submittals;
          SubmittalsToView = Submittals;

          RefreshDisplayRecords();
        }
        else
        {
          throw new Exception("failed to remove submittal");
        }
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex.Message);
        }
        // Reset after either success or failure so the Ok button is enabled again.
        IsDeleting = false;
      }
      // Cancel, a failed delete and a successful delete all close the dialog.
      IsConfirmDeleteSubmittalDialogVisible = false;
      StateHasChanged();
    }

    /// <summary>
    /// Handler for the New button, routed by the same workflow flag as GoToProjectBuilder.
    /// </summary>
    public void CreateSubmittal()
    {
      if (Channel.WorkflowV2Enabled)
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderV2");
      }
      else
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderCards");
      }
    }

    /// <summary>
    /// Handler for the submittals "View All" button.
    /// </summary>
    public void ViewAllSubmittals()
    {
      NavigationManager.NavigateTo($"{ChannelID}/Submittals");
    }

    /// <summary>
    /// Toggles the list filter for the clicked status group. A second click on an applied group
    /// restores the full list.
    /// </summary>
    public void UpdateSubmittalsToView(MouseEventArgs e, DashboardStatusGroupDto statusGroup)
    {
      bool shouldRemoveFilter = false;

      // If the view filter is set to the Select group, then reset to show all Submittals
      if (SubmittalsToView.Count > 0 ? SubmittalsToView.All(x => statusGroup.StatusNames.Contains(x.Status)) : SelectedStatusGroup == statusGroup)
      {
        SelectedStatusGroup = null;
        SubmittalsToView = Submittals;
        shouldRemoveFilter = true;
      }
      else // Set filter to Submittals matching selected status group
      {
        SelectedStatusGroup = statusGroup;
        // A new list is built, so Submittals keeps every loaded submittal for the next reset.
        SubmittalsToView = Submittals.Where(x => statusGroup.StatusNames.Contains(x.Status)).ToList();
      }

      // Must run before rendering, because the card renderer requires an entry for each submittal
      // now in SubmittalsToView.
      RefreshDisplayRecords();

      // The script is told whether the filter was removed. Its task is not awaited, so
      // StateHasChanged runs without waiting for it.
      JsInterop.InvokeVoidAsync("updateFilterButton", shouldRemoveFilter);

      StateHasChanged();
    }

    public void ViewAllSubmittalFileUploadGroups()
    {
      NavigationManager.NavigateTo($"{ChannelID}/FileUploadGroups");
    }

    /// <summary>
    /// Opens an upload group's details, passing the current path and query URL-encoded as returnUrl
    /// so the details page can come back here.
    /// </summary>
    public void GoToSubmittalFileUploadGroupDetails(string fileUploadGroupId)
    {
      var currentPath = new Uri(NavigationManager.Uri).PathAndQuery;
      var returnUrl = System.Net.WebUtility.UrlEncode(currentPath);

      NavigationManager.NavigateTo($"{ChannelID}/FileUploadGroups/{fileUploadGroupId}?returnUrl={returnUrl}", forceLoad: false);
    }

    /// <summary>
    /// Resolves the group from the loaded list and fetches its document to get the Id and Name. The
    /// JS DownloadDocument function then receives the access token, the document URL and the file
    /// name. It throws when the group is not loaded or the document response is null, and passes an
    /// empty string when Name is null.
    /// </summary>
    public async Task DownloadSubmittalGroupFile(string fileUploadGroupId)
    {
      var fileUploadGroup = SubmittalFileUploadGroups.FirstOrDefault(x => x.Id == fileUploadGroupId);
      if (fileUploadGroup == null)
      {
        throw new Exception("Submittal file upload group not found");
      }

      var documentResponse = await APIClient.GetDocument(fileUploadGroup.DocumentId);
      if (documentResponse == null)
      {
        throw new Exception("Document not found");
      }

      await JsInterop.InvokeVoidAsync("DownloadDocument", APIClient.ApiClient.AccessToken, APIClient.ApiClient.APIBaseAddress + "document/" + documentResponse.Id, documentResponse.Name ?? "");
    }

    /// <summary>
    /// Rebuilds the card detail records for the visible submittals only. Each entry takes the DTO's
    /// top eight records for the channel and keeps only the enabled ones, so a card can show fewer
    /// than eight.
    /// </summary>
    private void RefreshDisplayRecords()
    {
      InfoDisplayRecords.Clear();
      SubmittalsToView.ForEach(x =>
      {
        // Both First and Dictionary.Add throw when their expectations are broken: First needs a
        // DTO with the same Id, and Add needs visible Ids to be unique.
        InfoDisplayRecords.Add(x.Id, SubmittalDtos.First(y => y.Id == x.Id).DashboardToDetails().GetTopEightRecords(Channel, null).Where(y => y.Enabled).ToList());
      });
    }

    /// <summary>
    /// Looks up the channel display group by its DisplayText and throws when none matches. Names
    /// taken from ChartStatusGroups or FilterStatusGroups come from this same list.
    /// </summary>
    private SubmittalFilteredDisplayGroupDto GetDisplayGroup(string displayText)
    {
      return Channel.DashboardStyle.SubmittalFilteredDisplayGroups.First(x => x.DisplayText == displayText);
    }

    /// <summary>
    /// Draws the page by hand. Each builder call has a fixed sequence number tied to its place in
    /// the code, and the helper methods share one numbering space, so the render diff depends on
    /// these numbers never moving between renders. A new element needs a fresh unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.AddMarkupContent(0, DashboardStyles);
      builder.OpenElement(1, "main");
      builder.AddAttribute(2, "role", "main");
      builder.AddAttribute(3, "id", "main");
      // Content is gated by the IsFirmMember policy, evaluated against
      // AuthorizationResourceContext. The Authorized fragment ignores the authentication state and
      // delegates to RenderAuthorizedContent.
      builder.OpenComponent<AuthorizeView>(4);
      builder.AddAttribute(5, "Policy", "IsFirmMember");
      builder.AddAttribute(6, "Resource", AuthorizationResourceContext);
      builder.AddAttribute(7, "Authorized", (RenderFragment<AuthenticationState>)(auth => RenderAuthorizedContent));
      builder.AddAttribute(273, "NotAuthorized", (RenderFragment<AuthenticationState>)(auth => notAuthorized =>
      {
        notAuthorized.AddMarkupContent(274, "\r\n      You are not authorized to access this resource.\r\n    ");
      }));
      builder.CloseComponent();
      builder.CloseElement();
      builder.AddMarkupContent(275, "\r\n\r\n");

      // The delete confirmation window sits outside AuthorizeView, and its visibility follows
      // IsConfirmDeleteSubmittalDialogVisible.
      builder.OpenComponent<TelerikWindow>(276);
      builder.AddAttribute(277, "Modal", true);
      builder.AddAttribute(278, "Width", "1000px");
      builder.AddAttribute(279, "Visible", IsConfirmDeleteSubmittalDialogVisible);
      builder.AddAttribute(280, "WindowTitle", (RenderFragment)(title =>
      {
        title.AddMarkupContent(281, "<strong>Delete Submittal</strong>");
      }));
      builder.AddAttribute(282, "WindowContent", (RenderFragment)RenderDeleteDialogContent);
      builder.AddAttribute(312, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(313);
        actions.AddAttribute(314, "Name", "Close");
        // The title bar's Close action only hides the window, without calling
        // DeleteSubmittalConfirm.
        actions.AddAttribute(315, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsConfirmDeleteSubmittalDialogVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// Asks for confirmation by showing the selected submittal's name and number, followed by
    /// Cancel and Ok buttons.
    /// </summary>
    private void RenderDeleteDialogContent(RenderTreeBuilder dialog)
    {
      dialog.OpenElement(283, "div");
      dialog.AddAttribute(284, "class", "row form-group");
      dialog.OpenElement(285, "div");
      dialog.AddAttribute(286, "class", "col-12");
      dialog.AddMarkupContent(287, "\r\n        Are you sure you want to delete the submittal ");
      dialog.OpenElement(288, "strong");
      dialog.AddContent(289, SelectedSubmittal.Name);
      dialog.AddContent(290, " (");
      dialog.AddContent(291, SelectedSubmittal.Number);
      dialog.AddContent(292, ")");
      dialog.CloseElement();
      dialog.AddMarkupContent(293, "?\r\n      ");
      dialog.CloseElement();
      dialog.CloseElement();
      dialog.AddMarkupContent(294, "\r\n    ");
      dialog.OpenElement(295, "div");
      dialog.AddAttribute(296, "class", "row form-group");
      dialog.OpenElement(297, "div");
      dialog.AddAttribute(298, "class", "col-12");
      dialog.OpenComponent<TelerikButton>(299);
      // Cancel goes through DeleteSubmittalConfirm(false), which only hides the dialog and
      // re-renders.
      dialog.AddAttribute(300, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSubmittalConfirm(false)));
      dialog.AddAttribute(301, "ChildContent", (RenderFragment)(cancelButton =>
      {
        cancelButton.AddContent(302, "Cancel");
      }));
      dialog.CloseComponent();
      dialog.AddMarkupContent(303, "\r\n        ");
      dialog.OpenComponent<TelerikButton>(304);
      dialog.AddAttribute(305, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteSubmittalConfirm(true)));
      // Disabled while a deletion runs, which blocks a second removal request. The label swaps to
      // a spinner with "Deleting..." while it runs.
      dialog.AddAttribute(306, "Enabled", !IsDeleting);
      dialog.AddAttribute(307, "ChildContent", (RenderFragment)(okButton =>
      {
        if (IsDeleting)
        {
          okButton.AddMarkupContent(308, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
          okButton.AddMarkupContent(309, "<span>&nbsp;</span>\r\n            ");
          okButton.AddMarkupContent(310, "<span>Deleting...</span>");
        }
        else
        {
          okButton.AddMarkupContent(311, "<span>Ok</span>");
        }
      }));
      dialog.CloseComponent();
      dialog.CloseElement();
      dialog.CloseElement();
    }

    /// <summary>
    /// Shows a spinner while loading. Otherwise it renders the charts, the submittals header, the
    /// submittal cards and the upload groups, in that order, inside one container.
    /// </summary>
    private void RenderAuthorizedContent(RenderTreeBuilder content)
    {
      if (IsLoading)
      {
        content.AddMarkupContent(272, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n          <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
        return;
      }

      content.OpenElement(8, "div");
      content.AddAttribute(9, "class", "mt-3");
      content.OpenElement(10, "div");
      content.AddAttribute(11, "class", "col-sm-10 container");

      RenderCharts(content);
      RenderSubmittalsHeader(content);
      RenderSubmittals(content);
      RenderFileUploadGroups(content);

      content.CloseElement();
      content.CloseElement();
    }

    /// <summary>
    /// Lays out two half-width columns for the monthly and total charts. Each column element is
    /// emitted even when its chart is turned off, which keeps the two-column layout.
    /// </summary>
    private void RenderCharts(RenderTreeBuilder content)
    {
      content.OpenElement(12, "div");
      content.AddAttribute(13, "class", "row form-group");

      content.OpenElement(14, "div");
      content.AddAttribute(15, "class", "col-sm-6");
      if (Channel.DashboardStyle.StaticStyle.ShowMonthlyStatusValuesChart)
      {
        content.OpenComponent<TelerikCard>(16);
        content.AddAttribute(17, "Width", "100%");
        content.AddAttribute(18, "ChildContent", (RenderFragment)(card =>
        {
          card.OpenComponent<CardHeader>(19);
          card.AddAttribute(20, "ChildContent", (RenderFragment)(header =>
          {
            header.OpenElement(21, "div");
            header.AddAttribute(22, "style", "color: #424242;");
            header.OpenComponent<CardTitle>(23);
            header.AddAttribute(24, "ChildContent", (RenderFragment)(title =>
            {
              title.AddContent(25, Channel.DashboardStyle.StaticStyle.MonthlyStatusValuesChartDisplayText);
            }));
            header.CloseComponent();
            header.CloseElement();
          }));
          card.CloseComponent();
          card.AddMarkupContent(26, "\r\n                    ");
          card.OpenComponent<CardBody>(27);
          card.AddAttribute(28, "ChildContent", (RenderFragment)RenderMonthlyChartBody);
          card.CloseComponent();
        }));
        content.CloseComponent();
      }
      content.CloseElement();

      content.AddMarkupContent(68, "\r\n              ");

      content.OpenElement(69, "div");
      content.AddAttribute(70, "class", "col-sm-6");
      if (Channel.DashboardStyle.StaticStyle.ShowTotalStatusValuesChart)
      {
        content.OpenComponent<TelerikCard>(71);
        content.AddAttribute(72, "Width", "100%");
        content.AddAttribute(73, "ChildContent", (RenderFragment)(card =>
        {
          card.OpenComponent<CardHeader>(74);
          card.AddAttribute(75, "ChildContent", (RenderFragment)(header =>
          {
            header.OpenElement(76, "div");
            header.AddAttribute(77, "style", "color: #424242;");
            header.OpenComponent<CardTitle>(78);
            header.AddAttribute(79, "ChildContent", (RenderFragment)(title =>
            {
              title.AddContent(80, Channel.DashboardStyle.StaticStyle.TotalStatusValuesChartDisplayText);
            }));
            header.CloseComponent();
            header.CloseElement();
          }));
          card.CloseComponent();
          card.AddMarkupContent(81, "\r\n                    ");
          card.OpenComponent<CardBody>(82);
          card.AddAttribute(83, "ChildContent", (RenderFragment)RenderTotalChartBody);
          card.CloseComponent();
        }));
        content.CloseComponent();
      }
      content.CloseElement();

      content.CloseElement();
    }

    /// <summary>
    /// Draws one column series per BarChartSeries key over the BarChartMonths categories. Values
    /// line up with months by position, and the tooltip formats the hovered value as currency in
    /// the current culture.
    /// </summary>
    private void RenderMonthlyChartBody(RenderTreeBuilder body)
    {
      if (BarChartSeries.Count == 0)
      {
        body.AddMarkupContent(67, "<span>No Chart Data Available.</span>");
        return;
      }

      body.OpenComponent<TelerikChart>(29);
      body.AddAttribute(30, "Width", "100%");
      body.AddAttribute(31, "Height", "50%");
      body.AddAttribute(32, "ChildContent", (RenderFragment)(chart =>
      {
        chart.OpenComponent<ChartTooltip>(33);
        chart.AddAttribute(34, "Visible", (bool?)true);
        chart.AddAttribute(35, "Template", (RenderFragment<ChartSeriesTooltipTemplateContext>)(context => tooltip =>
        {
          // The DataItem here is the boxed decimal from LoadChartData's merged list.
          tooltip.AddContent(36, string.Format("{0:C2}", ((ChartSeriesPoint)context).DataItem));
        }));
        chart.CloseComponent();
        chart.AddMarkupContent(37, "\r\n                          ");

        chart.OpenComponent<ChartSeriesItems>(38);
        chart.AddAttribute(39, "ChildContent", (RenderFragment)(items =>
        {
          foreach (var seriesName in BarChartSeries.Keys)
          {
            items.OpenComponent<ChartSeries>(40);
            items.AddAttribute(41, "Type", (ChartSeriesType?)ChartSeriesType.Column);
            items.AddAttribute(42, "Name", seriesName);
            items.AddAttribute(43, "Data", (IEnumerable<object>)BarChartSeries[seriesName]);
            items.CloseComponent();
          }
        }));
        chart.CloseComponent();
        chart.AddMarkupContent(44, "\r\n                          ");

        chart.OpenComponent<ChartCategoryAxes>(45);
        chart.AddAttribute(46, "ChildContent", (RenderFragment)(categoryAxes =>
        {
          categoryAxes.OpenComponent<ChartCategoryAxis>(47);
          categoryAxes.AddAttribute(48, "Categories", (object[])BarChartMonths);
          categoryAxes.AddAttribute(49, "Color", "#424242");
          categoryAxes.AddAttribute(50, "ChildContent", (RenderFragment)(categoryAxis =>
          {
            categoryAxis.OpenComponent<ChartCategoryAxisLabels>(51);
            categoryAxis.AddAttribute(52, "Color", "#424242");
            categoryAxis.CloseComponent();
          }));
          categoryAxes.CloseComponent();
        }));
        chart.CloseComponent();
        chart.AddMarkupContent(53, "\r\n                          ");

        chart.OpenComponent<ChartValueAxes>(54);
        chart.AddAttribute(55, "ChildContent", (RenderFragment)(valueAxes =>
        {
          valueAxes.OpenComponent<ChartValueAxis>(56);
          valueAxes.AddAttribute(57, "Color", "#424242");
          valueAxes.AddAttribute(58, "ChildContent", (RenderFragment)(valueAxis =>
          {
            valueAxis.OpenComponent<ChartValueAxisLabels>(59);
            valueAxis.AddAttribute(60, "Color", "#424242");
            valueAxis.CloseComponent();
          }));
          valueAxes.CloseComponent();
        }));
        chart.CloseComponent();
        chart.AddMarkupContent(61, "\r\n                          ");

        chart.OpenComponent<ChartLegend>(62);
        chart.AddAttribute(63, "Position", (ChartLegendPosition?)ChartLegendPosition.Right);
        chart.AddAttribute(64, "ChildContent", (RenderFragment)(legend =>
        {
          legend.OpenComponent<ChartLegendLabels>(65);
          legend.AddAttribute(66, "Color", "#424242");
          legend.CloseComponent();
        }));
        chart.CloseComponent();
      }));
      body.CloseComponent();
    }

    /// <summary>
    /// Draws one donut of DonutChartData. Slice size comes from TotalValue, slice names from
    /// SubmittalStatus, outside labels show TotalCount through the client-side template, and the
    /// tooltip shows TotalValue as currency.
    /// </summary>
    private void RenderTotalChartBody(RenderTreeBuilder body)
    {
      if (DonutChartData.Count == 0)
      {
        body.AddMarkupContent(114, "<span>No Chart Data Available.</span>");
        return;
      }

      body.OpenComponent<TelerikChart>(84);
      body.AddAttribute(85, "Height", "50%");
      body.AddAttribute(86, "ChildContent", (RenderFragment)(chart =>
      {
        chart.OpenComponent<ChartLegend>(87);
        chart.AddAttribute(88, "Visible", (bool?)true);
        chart.AddAttribute(89, "Position", (ChartLegendPosition?)ChartLegendPosition.Right);
        chart.AddAttribute(90, "ChildContent", (RenderFragment)(legend =>
        {
          legend.OpenComponent<ChartLegendLabels>(91);
          legend.AddAttribute(92, "Color", "#424242");
          legend.CloseComponent();
        }));
        chart.CloseComponent();
        chart.AddMarkupContent(93, "\r\n                          ");

        chart.OpenComponent<ChartSeriesItems>(94);
        chart.AddAttribute(95, "ChildContent", (RenderFragment)(items =>
        {
          items.OpenComponent<ChartSeries>(96);
          items.AddAttribute(97, "Type", (ChartSeriesType?)ChartSeriesType.Donut);
          items.AddAttribute(98, "Data", (IEnumerable<object>)DonutChartData);
          items.AddAttribute(99, "Field", "TotalValue");
          items.AddAttribute(100, "CategoryField", "SubmittalStatus");
          items.AddAttribute(101, "AutoFit", (bool?)true);
          items.AddAttribute(102, "ChildContent", (RenderFragment)(series =>
          {
            series.OpenComponent<ChartSeriesTooltip>(103);
            series.AddAttribute(104, "Visible", (bool?)true);
            series.AddAttribute(105, "Template", (RenderFragment<ChartSeriesTooltipTemplateContext>)(context => tooltip =>
            {
              // DataItem is cast back to DonutModelData, the item type placed in the series Data.
              tooltip.AddContent(106, string.Format("{0:C2}", (((ChartSeriesPoint)context).DataItem as DonutModelData).TotalValue));
            }));
            series.CloseComponent();
            series.AddMarkupContent(107, "\r\n                              ");
            series.OpenComponent<ChartSeriesLabels>(108);
            series.AddAttribute(109, "Position", (ChartSeriesLabelsPosition?)ChartSeriesLabelsPosition.OutsideEnd);
            series.AddAttribute(110, "Visible", (bool?)true);
            series.AddAttribute(111, "Background", "transparent");
            series.AddAttribute(112, "Template", "#=dataItem.TotalCount#");
            series.AddAttribute(113, "Color", "#424242");
            series.CloseComponent();
          }));
          items.CloseComponent();
        }));
        chart.CloseComponent();
      }));
      body.CloseComponent();
    }

    /// <summary>
    /// Draws the results title, one filter button per filter group sorted by its configured Order,
    /// and the "View All" and "New" buttons.
    /// </summary>
    private void RenderSubmittalsHeader(RenderTreeBuilder content)
    {
      content.AddMarkupContent(115, "\r\n            ");
      content.OpenElement(116, "div");
      content.AddAttribute(117, "class", "row mb-2 justify-content-between");

      content.OpenElement(118, "div");
      content.AddAttribute(119, "class", "col-md-3");
      content.OpenElement(120, "h5");
      content.AddAttribute(121, "style", "padding-top: 8px");
      content.AddContent(122, Channel.DashboardStyle.StaticStyle.DashboardSubmittalResultsTitle);
      content.CloseElement();
      content.CloseElement();
      content.AddMarkupContent(123, "\r\n              ");

      content.OpenElement(124, "div");
      content.AddAttribute(125, "id", "filter-buttons");
      content.AddAttribute(126, "class", "col-md-5 text-left row ml-0");
      foreach (var statusGroup in FilterStatusGroups.OrderBy(x => GetDisplayGroup(x.Name).Order))
      {
        content.OpenElement(127, "div");
        content.AddAttribute(128, "class", "mb-2 mr-2");
        content.OpenComponent<TelerikButton>(129);
        // A C# foreach variable is fresh on each iteration, so each button's lambda keeps its own
        // statusGroup.
        content.AddAttribute(130, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => UpdateSubmittalsToView(e, statusGroup)));
        content.AddAttribute(131, "Class", "filter-button");
        content.AddAttribute(132, "ChildContent", (RenderFragment)(button =>
        {
          if (GetDisplayGroup(statusGroup.Name).ShowCount)
          {
            button.OpenElement(133, "span");
            button.AddAttribute(134, "class", "badge number-badge bg-info");
            // Counts across all loaded Submittals rather than the filtered view, so the badge
            // numbers stay the same while a filter is applied.
            button.AddContent(135, Submittals.Count(x => statusGroup.StatusNames.Contains(x.Status)));
            button.CloseElement();
          }
          button.AddContent(136, "                      \u00A0");
          button.AddContent(137, statusGroup.Name);
        }));
        content.CloseComponent();
        content.CloseElement();
      }
      content.CloseElement();
      content.AddMarkupContent(138, "\r\n              ");

      content.OpenElement(139, "div");
      content.AddAttribute(140, "class", "col-md-4 text-right row justify-content-end mr-0");
      content.OpenElement(141, "span");
      content.AddAttribute(142, "class", "mb-2");
      content.OpenComponent<TelerikButton>(143);
      content.AddAttribute(144, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ViewAllSubmittals));
      content.AddAttribute(145, "ChildContent", (RenderFragment)(button =>
      {
        button.AddContent(146, "View All");
      }));
      content.CloseComponent();
      content.CloseElement();
      content.AddMarkupContent(147, "\r\n                ");
      content.OpenElement(148, "span");
      content.AddAttribute(149, "class", "mb-2 ml-2");
      content.OpenComponent<TelerikButton>(150);
      content.AddAttribute(151, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateSubmittal));
      content.AddAttribute(152, "ChildContent", (RenderFragment)(button =>
      {
        button.AddMarkupContent(153, "<span class=\"oi oi-plus\"></span>\r\n                    New\r\n                  ");
      }));
      content.CloseComponent();
      content.CloseElement();
      content.CloseElement();

      content.CloseElement();
    }

    /// <summary>
    /// Shows the newest five visible submittals by CreatedDate. When none are visible, it shows the
    /// access error if one was set, or else the "no records" message.
    /// </summary>
    private void RenderSubmittals(RenderTreeBuilder content)
    {
      if (SubmittalsToView.Count > 0)
      {
        content.OpenElement(154, "div");
        content.AddAttribute(155, "class", "form-group");
        foreach (var submittal in SubmittalsToView.OrderByDescending(x => x.CreatedDate).Take(5).ToList())
        {
          bool useWorkflow = Channel.WorkflowV2Enabled && submittal.WorkflowProcessValid;

          content.OpenComponent<SubmittalCard>(156);
          content.AddAttribute(157, "Open", EventCallback.Factory.Create<string>(this, OpenSubmittal));
          content.AddAttribute(158, "Delete", EventCallback.Factory.Create<string>(this, DeleteSubmittal));
          content.AddAttribute(159, "SubmittalID", submittal.Id);
          // The workflow-V2 flags decide editability and deletability when the channel has V2 and
          // the submittal's process is valid; otherwise the parsed status lists decide.
          // OpenSubmittal uses the same workflow test plus IsEditable.
          content.AddAttribute(160, "IsEditable", useWorkflow ? submittal.IsEditable : SubmittalEditableStates.Any(x => x == submittal.Status));
          content.AddAttribute(161, "IsDeletable", useWorkflow ? submittal.IsRemovable : SubmittalDeletableStates.Any(x => x == submittal.Status));
          content.AddAttribute(162, "ChildContent", (RenderFragment)(card => RenderSubmittalCardContent(card, submittal)));
          content.CloseComponent();
        }
        content.CloseElement();
      }
      else if (!string.IsNullOrEmpty(SubmittalsResultsError))
      {
        content.OpenElement(203, "div");
        content.AddAttribute(204, "class", "text-center my-3");
        content.OpenElement(205, "label");
        content.AddContent(206, SubmittalsResultsError);
        content.CloseElement();
        content.CloseElement();
      }
      else
      {
        content.AddMarkupContent(207, "<div class=\"text-center my-3\"><label>No submittal records found.</label></div>");
      }
    }

    /// <summary>
    /// The left column holds the name, the number, an optional upload group link and a Test badge.
    /// The right column lists the submittal's display records two per column.
    /// </summary>
    private void RenderSubmittalCardContent(RenderTreeBuilder card, SubmittalDashboardViewModel submittal)
    {
      card.OpenElement(163, "div");
      card.AddAttribute(164, "class", "col-md-2");
      card.OpenElement(165, "div");
      card.AddAttribute(166, "style", "color: #424242");
      card.OpenComponent<CardTitle>(167);
      card.AddAttribute(168, "ChildContent", (RenderFragment)(title =>
      {
        title.OpenElement(169, "strong");
        title.AddContent(170, submittal.Name);
        title.CloseElement();
      }));
      card.CloseComponent();
      card.CloseElement();
      card.AddMarkupContent(171, "\r\n                      ");
      card.OpenComponent<CardSubTitle>(172);
      card.AddAttribute(173, "Class", "subtitle");
      card.AddAttribute(174, "ChildContent", (RenderFragment)(subtitle =>
      {
        subtitle.OpenElement(175, "span");
        subtitle.AddContent(176, submittal.Number);
        subtitle.CloseElement();
        if (!string.IsNullOrEmpty(submittal.FileUploadGroupNumber))
        {
          // The link appears only when the submittal has a group number and a matching display
          // record exists.
          var fileUploadGroupRecord = DisplayRecord.GetFileUploadGroupNumber(submittal._model.DashboardToDetails(), Channel);
          if (fileUploadGroupRecord != null)
          {
            subtitle.OpenElement(177, "span");
            subtitle.AddAttribute(178, "class", "btn-link ml-1");
            subtitle.AddAttribute(179, "style", "font-size: smaller; cursor: pointer;");
            subtitle.AddAttribute(180, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
              GoToSubmittalFileUploadGroupDetails(SubmittalFileUploadGroups.First(x => x.FileUploadGroupNumber == submittal.FileUploadGroupNumber).Id)));
            // Prints the record's FriendlyName and Value directly next to each other inside
            // parentheses.
            subtitle.AddContent(181, string.Format("({0}{1})", fileUploadGroupRecord.FriendlyName, fileUploadGroupRecord.Value.ToString()));
            subtitle.CloseElement();
          }
        }
        if (submittal.TestMode)
        {
          subtitle.AddMarkupContent(182, "<span>&nbsp;</span>\r\n                          ");
          subtitle.AddMarkupContent(183, "<span class=\"badge bg-warning badge-display\">\r\n                            Test\r\n                          </span>");
        }
      }));
      card.CloseComponent();
      card.CloseElement();
      card.AddMarkupContent(184, "\r\n                    ");

      card.OpenElement(185, "div");
      card.AddAttribute(186, "class", "col-md-10 row");
      // Throws if RefreshDisplayRecords has not produced an entry for this submittal.
      var records = InfoDisplayRecords[submittal.Id];
      int index = 0;
      // Each pass consumes up to two records into one col-md-3 column. Five records, for example,
      // give the columns [0,1], [2,3] and [4].
      while (index < records.Count)
      {
        card.OpenElement(187, "div");
        card.AddAttribute(188, "class", "col-md-3");

        card.OpenElement(189, "label");
        card.AddAttribute(190, "class", "mb-0 d-block");
        if (records[index].ShowLabel)
        {
          card.OpenElement(191, "span");
          card.AddContent(192, records[index].FriendlyName);
          card.AddContent(193, ":\u00A0\u00A0");
          card.CloseElement();
        }
        card.OpenElement(194, "span");
        // The post-increment advances to the next record only after this one's value has been
        // read.
        card.AddContent(195, records[index++].Value);
        card.CloseElement();
        card.CloseElement();

        if (index < records.Count)
        {
          card.OpenElement(196, "label");
          card.AddAttribute(197, "class", "mb-0 d-block");
          if (records[index].ShowLabel)
          {
            card.OpenElement(198, "span");
            card.AddContent(199, records[index].FriendlyName);
            card.AddContent(200, ":\u00A0\u00A0");
            card.CloseElement();
          }
          card.OpenElement(201, "span");
          card.AddContent(202, records[index++].Value);
          card.CloseElement();
          card.CloseElement();
        }

        card.CloseElement();
      }
      card.CloseElement();
    }

    /// <summary>
    /// Gated by the same flag that controlled loading. When enabled, it shows the section title, a
    /// "View All" button and the newest five groups by UploadedTimestamp, or a "not found" message.
    /// </summary>
    private void RenderFileUploadGroups(RenderTreeBuilder content)
    {
      if (!Channel.DashboardStyle.StaticStyle.FileUploadGroupsEnabled)
      {
        return;
      }

      content.OpenElement(208, "div");
      content.AddAttribute(209, "class", "row mb-2 justify-content-between");
      content.OpenElement(210, "div");
      content.AddAttribute(211, "class", "col-md-8");
      content.OpenElement(212, "h5");
      content.AddAttribute(213, "style", "padding-top: 8px");
      content.AddContent(214, Channel.DashboardStyle.StaticStyle.DashboardFileUploadGroupsResultsTitle);
      content.CloseElement();
      content.CloseElement();
      content.AddMarkupContent(215, "\r\n                ");
      content.OpenElement(216, "div");
      content.AddAttribute(217, "class", "col-md-4 text-right");
      content.OpenElement(218, "span");
      content.AddAttribute(219, "class", "mb-2");
      content.OpenComponent<TelerikButton>(220);
      content.AddAttribute(221, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ViewAllSubmittalFileUploadGroups));
      content.AddAttribute(222, "ChildContent", (RenderFragment)(button =>
      {
        button.AddContent(223, "View All");
      }));
      content.CloseComponent();
      content.CloseElement();
      content.CloseElement();
      content.CloseElement();

      if (SubmittalFileUploadGroups.Count > 0)
      {
        foreach (var uploadGroup in SubmittalFileUploadGroups.OrderByDescending(x => x.UploadedTimestamp).Take(5).ToList())
        {
          content.OpenComponent<FileUploadGroupCard>(224);
          content.AddAttribute(225, "Open", EventCallback.Factory.Create<string>(this, GoToSubmittalFileUploadGroupDetails));
          // DownloadSubmittalGroupFile returns a Task, so the event callback awaits it and its
          // exceptions surface through that callback.
          content.AddAttribute(226, "Download", EventCallback.Factory.Create<string>(this, DownloadSubmittalGroupFile));
          content.AddAttribute(227, "SubmittalFileUploadGroup", uploadGroup);
          content.AddAttribute(228, "ChildContent", (RenderFragment)(card => RenderFileUploadGroupCardContent(card, uploadGroup)));
          content.CloseComponent();
        }
      }
      else
      {
        content.AddMarkupContent(271, "<div class=\"text-center my-3\"><label>No submittal file upload groups found.</label></div>");
      }
    }

    /// <summary>
    /// The card shows the group number and its total incentive value summed over the group's
    /// submittals. It then lists the firm and user, the short upload date in the current culture,
    /// and one badge per filter group counting the group's submittals in that status group.
    /// </summary>
    private void RenderFileUploadGroupCardContent(RenderTreeBuilder card, SubmittalFileUploadGroupViewModel uploadGroup)
    {
      card.OpenElement(229, "div");
      card.AddAttribute(230, "class", "col-sm-3");
      card.OpenElement(231, "div");
      card.AddAttribute(232, "style", "color: #424242");
      card.OpenComponent<CardTitle>(233);
      card.AddAttribute(234, "ChildContent", (RenderFragment)(title =>
      {
        title.OpenElement(235, "strong");
        title.AddContent(236, uploadGroup.FileUploadGroupNumber);
        title.CloseElement();
      }));
      card.CloseComponent();
      card.CloseElement();
      card.AddMarkupContent(237, "\r\n                      ");
      card.OpenComponent<CardSubTitle>(238);
      card.AddAttribute(239, "ChildContent", (RenderFragment)(subtitle =>
      {
        subtitle.AddContent(240, "Total Incentive Value: ");
        subtitle.AddContent(241, string.Format("{0:C2}", uploadGroup.Submittals.Sum(x => x.TotalValue)));
      }));
      card.CloseComponent();
      card.CloseElement();
      card.AddMarkupContent(242, "\r\n                    ");

      card.OpenElement(243, "div");
      card.AddAttribute(244, "class", "col-sm-3");
      card.OpenElement(245, "div");
      card.OpenElement(246, "label");
      card.AddAttribute(247, "class", "mb-0");
      card.AddContent(248, "Firm: ");
      card.AddContent(249, uploadGroup.FirmName);
      card.CloseElement();
      card.CloseElement();
      card.AddMarkupContent(250, "\r\n                      ");
      card.OpenElement(251, "div");
      card.OpenElement(252, "label");
      card.AddAttribute(253, "class", "mb-0");
      card.AddContent(254, "User: ");
      card.AddContent(255, uploadGroup.UserName);
      card.CloseElement();
      card.CloseElement();
      card.CloseElement();
      card.AddMarkupContent(256, "\r\n                    ");

      card.OpenElement(257, "div");
      card.AddAttribute(258, "class", "col-sm-6");
      card.OpenElement(259, "div");
      card.OpenElement(260, "label");
      card.AddAttribute(261, "class", "mb-0");
      card.AddContent(262, "Uploaded: ");
      card.AddContent(263, uploadGroup.UploadedTimestamp.ToShortDateString());
      card.CloseElement();
      card.CloseElement();
      foreach (var statusGroup in FilterStatusGroups.OrderBy(x => GetDisplayGroup(x.Name).Order))
      {
        card.OpenElement(264, "span");
        card.AddAttribute(265, "class", "badge upload-group-badge mr-2");
        if (GetDisplayGroup(statusGroup.Name).ShowCount)
        {
          card.OpenElement(266, "span");
          card.AddAttribute(267, "class", "badge number-badge bg-info");
          card.AddContent(268, uploadGroup.Submittals.Count(x => statusGroup.StatusNames.Contains(x.Status)));
          card.CloseElement();
          card.AddMarkupContent(269, "<span>&nbsp;</span>");
        }
        card.AddContent(270, statusGroup.Name);
        card.CloseElement();
      }
      card.CloseElement();
    }

    /// <summary>
    /// One donut slice. The chart binds to its property names as strings ("TotalValue",
    /// "SubmittalStatus" and the TotalCount label template), so renaming a property breaks that
    /// binding.
    /// </summary>
    public class DonutModelData
    {
      public string SubmittalStatus { get; set; }
      public decimal TotalCount { get; set; }
      public decimal TotalValue { get; set; }
    }
  }
}
