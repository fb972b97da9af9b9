/*
 * Shows a channel's submittal history as a filterable, paged list of cards, and reads and writes
 * its search filters in browser local storage so they are restored on a later visit to the same
 * channel. On initialization the component restores or seeds the saved criteria, picks the display
 * properties, loads batch types and runs a first search. Every filter control, the pager and the
 * draft and test switches lead into UpdateSearch. UpdateSearch persists the criteria, waits 500 ms
 * so that a newer call can cancel it, and queries the API only when the request differs from the
 * last one sent. Results become view models plus a per-submittal cache of display records, which
 * the card renderer reads and the properties window rebuilds.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  /// <summary>
  /// Uses the user layout and takes ChannelID from the route; the channel object and the
  /// authorization context come from cascading values supplied by an ancestor.
  /// </summary>
  [Layout(typeof(UserLayout))]
  [Route("/{ChannelID}/SubmittalHistory")]
  public class SubmittalHistory : ComponentBase
  {
    /// <summary>
    /// Route value used to build navigation URLs for submittals and batches; filtering and API
    /// calls use Channel.Id instead.
    /// </summary>
    [Parameter] public string ChannelID { get; set; }
    [CascadingParameter(Name = nameof(Channel))] public UserChannelDto Channel { get; set; }
    [CascadingParameter(Name = nameof(AuthorizationResourceContext))] public AuthorizationResourceContext AuthorizationResourceContext { get; set; }


    [Inject] ILocalStorageService localStorage { get; set; }
    [Inject] IJSRuntime JsInterop { get; set; }
    /// <summary>
    /// Local storage key for the serialized SubmittalListSearchCriteria; one entry is shared by all
    /// channels, and ChannelId inside it tells which channel wrote it.
    /// </summary>
    const string SEARCHCRITERIA = "submittalSearchCriteria";

    [Inject] private ApiClientService APIClient { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private IAuthService AuthService { get; set; }

    /// <summary>
    /// Card view models for the current page, rebuilt on each completed query.
    /// </summary>
    List<SubmittalDashboardViewModel> SubmittalVMs = new List<SubmittalDashboardViewModel>();
    /// <summary>
    /// Raw dtos for the current page, kept so display records can be rebuilt from them when the
    /// chosen properties change.
    /// </summary>
    List<SubmittalDashboardDto> SubmittalDtos = new List<SubmittalDashboardDto>();
    /// <summary>
    /// Display records keyed by submittal id; BuildSubmittalCardContent indexes into it, so every
    /// id in SubmittalVMs needs an entry before the cards render.
    /// </summary>
    Dictionary<string, List<DisplayRecord>> InfoDisplayRecords { get; set; } = new Dictionary<string, List<DisplayRecord>>();
    /// <summary>
    /// Last API response; its SubmittalCount is the total the pagers page over.
    /// </summary>
    GetSubmittalResponseDto GetSubmittalResponse { get; set; } = new GetSubmittalResponseDto();
    /// <summary>
    /// Last request sent; UpdateSearch compares the current filters with it to skip repeated
    /// queries, and it is reset to null when a query throws so the next call retries.
    /// </summary>
    GetSubmittalRequestDto GetSubmittalRequest { get; set; }

    /// <summary>
    /// Backing store for all the filter properties below, so saving this one object to local
    /// storage saves every filter at once.
    /// </summary>
    SubmittalListSearchCriteria SavedSearchCriteria = new SubmittalListSearchCriteria();
    private DateTime SearchStartDate { get => SavedSearchCriteria.SearchStartDate; set => SavedSearchCriteria.SearchStartDate = value; }
    private DateTime SearchEndDate { get => SavedSearchCriteria.SearchEndDate; set => SavedSearchCriteria.SearchEndDate = value; }
    private List<string> ApplicationIds { get => SavedSearchCriteria.ApplicationIds; set => SavedSearchCriteria.ApplicationIds = value; }
    private string ChannelId { get => SavedSearchCriteria.ChannelId; set => SavedSearchCriteria.ChannelId = value; }
    private string SearchTerm { get => SavedSearchCriteria.SearchTerm; set => SavedSearchCriteria.SearchTerm = value; }
    private string SearchStatus { get => SavedSearchCriteria.SearchStatus; set => SavedSearchCriteria.SearchStatus = value; }
    private string SelectedBatchTypeIdToSearch { get => SavedSearchCriteria.BatchTypeId; set => SavedSearchCriteria.BatchTypeId = value; }
    private string SelectedBatchIdToSearch { get => SavedSearchCriteria.BatchId; set => SavedSearchCriteria.BatchId = value; }
    /// <summary>
    /// A size of zero or less is stored as 10, so Skip and Limit in UpdateSearch never use a
    /// non-positive page size.
    /// </summary>
    private int PageSize { get => SavedSearchCriteria.PageSize; set => SavedSearchCriteria.PageSize = value > 0 ? value : 10; }
    /// <summary>
    /// A page of zero or less is stored as 1; for example Page = 0 keeps Page at 1 and gives Skip =
    /// 0.
    /// </summary>
    private int Page { get => SavedSearchCriteria.Page; set => SavedSearchCriteria.Page = value > 0 ? value : 1; }
    private bool CanViewDraftSubmittals { get => SavedSearchCriteria.CanViewDraftSubmittals; set => SavedSearchCriteria.CanViewDraftSubmittals = value; }
    private bool CanViewTestSubmittals { get => SavedSearchCriteria.CanViewTestSubmittals; set => SavedSearchCriteria.CanViewTestSubmittals = value; }
    /// <summary>
    /// While true the list shows a spinner and the pagers are not rendered.
    /// </summary>
    private bool IsUpdatingResults { get; set; }
    private bool IsExporting { get; set; }
    private bool UserCanExportSubmittals { get; set; }
    private bool IsPropertiesToDisplayModalVisible { get; set; }
    /// <summary>
    /// Choices offered in the results-per-page box; the box does not accept custom values.
    /// </summary>
    private List<int> ResultsPerPage { get; set; } = new() { 10, 20, 50, 100, };
    private List<SubmittalInfoDisplayRecordDto> SelectedDisplayRecords { get; set; }
    private List<string> SelectedDisplayRecordNames { get; set; }
    private List<BatchTypeSummaryDto> BatchTypeSummaries { get; set; }
    private List<BatchTypeBatchDto> Batches { get; set; }
    private string SubmittalsResultsError { get; set; }
    //if textbox value used vs the EventCallback<string> ValueChanged it makes the callback diverge from the expected ordering of OnInitializedAsync, OnParametersSetAsync, OnAfterRenderAsync 
    //There are multiple values bound to the filtering values on change and ifthe OnChange is ran twice at the same time it can cause errors.
    //Watcher to help prevent this from happening until edge cases are contained or fixed
    private bool IsHandlingOnChangeEvent { get; set; }
    /// <summary>
    /// True only during OnInitializedAsync; SelectedSearchBatchTypeChanged checks it to keep a
    /// batch id restored from storage instead of clearing it.
    /// </summary>
    private bool IsLoading { get; set; }

    /// <summary>
    /// Replaced on each UpdateSearch call; cancelling the previous source is what stops an older
    /// call that is still in its delay.
    /// </summary>
    CancellationTokenSource tokenSource = new CancellationTokenSource();

    /// <summary>
    /// Page CSS rendered as raw markup: the media queries show exactly one of the three pagers by
    /// width, large above 992px, medium from 992px down, small at 576px and below.
    /// </summary>
    const string PageStyles = @"<style>
  .badge-display {
    font-size: 12px;
    display: inline;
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

  .subTitle {
    color: #4E555A;
  }

  .k-daterange-picker, .k-daterangepicker {
    width: auto;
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
</style>";

    /// <summary>
    /// Builds the page by hand; each call uses a fixed sequence number, and each builder method
    /// uses its own range of numbers so that Blazor's diffing can match elements between renders,
    /// so keep the numbers constant and unique in each method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.AddMarkupContent(0, PageStyles);
      builder.OpenElement(1, "main");
      builder.AddAttribute(2, "role", "main");
      builder.AddAttribute(3, "id", "main");
      builder.OpenComponent<AuthorizeView>(4);
      builder.AddAttribute(5, "Policy", "CanManageSubmittals");
      builder.AddAttribute(6, "Resource", AuthorizationResourceContext);
      // AuthorizeView checks the CanManageSubmittals policy against AuthorizationResourceContext
      // and renders the full page only on success; the state argument is not used.
      builder.AddAttribute(7, "Authorized", (RenderFragment<AuthenticationState>)(authState => BuildAuthorizedContent));
      builder.AddAttribute(8, "NotAuthorized", (RenderFragment<AuthenticationState>)(authState => content =>
        content.AddMarkupContent(9, "You are not authorized to access this resource.")));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Lays out filters and export buttons in one row, then the cards, the pagers and the modal
    /// window for choosing properties.
    /// </summary>
    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
      builder.OpenElement(10, "div");
      builder.AddAttribute(11, "class", "col-sm-10 container");
      builder.AddMarkupContent(12, "<h3><label for=\"statusDropDown\">Submittal History</label></h3>");
      builder.OpenElement(13, "div");
      builder.AddAttribute(14, "class", "row");
      builder.OpenElement(15, "div");
      // The filter column gives up one grid column when the export column is shown, so the two
      // together fill the 12-column row.
      builder.AddAttribute(16, "class", UserCanExportSubmittals ? "col-11" : "col-12");
      BuildSearchFilters(builder);
      builder.CloseElement();
      if (UserCanExportSubmittals)
      {
        BuildExportButtons(builder);
      }
      builder.CloseElement();
      BuildSubmittalList(builder);
      // Pagers are left out during a query, so they cannot start another page change while one is
      // running.
      if (!IsUpdatingResults)
      {
        BuildPager(builder, "large-pager", null);
        BuildPager(builder, "medium-pager", 5);
        BuildPager(builder, "small-pager", 1);
      }
      builder.CloseElement();
      // The window is rendered on every pass and shown or hidden only through its Visible value.
      BuildPropertiesWindow(builder);
    }

    /// <summary>
    /// Every control here stores its value in SavedSearchCriteria through the properties above;
    /// most of them then call UpdateSearch with page 0, which UpdateSearch turns into page 1.
    /// </summary>
    private void BuildSearchFilters(RenderTreeBuilder builder)
    {
      builder.OpenElement(20, "div");
      builder.AddAttribute(21, "class", "row form-group justify-content-between mx-0");
      builder.OpenElement(22, "div");
      builder.AddAttribute(23, "class", "d-flex flex-wrap");

      builder.OpenElement(24, "div");
      builder.AddAttribute(25, "class", "d-inline-block mb-2 mr-2 align-self-end");
      builder.OpenComponent<TelerikDropDownList<string, string>>(26);
      builder.AddAttribute(27, "Id", "statusDropDown");
      // Options of the channel property named SubmittalStatus, shown and valued by their Key; if
      // the channel has no such property the list gets null data.
      builder.AddAttribute(28, "Data", Channel.SubmittalProperties.FirstOrDefault(x => x.Name == "SubmittalStatus")?.Options);
      builder.AddAttribute(29, "Width", "230px");
      builder.AddAttribute(30, "TextField", "Key");
      builder.AddAttribute(31, "ValueField", "Key");
      builder.AddAttribute(32, "Value", SearchStatus);
      builder.AddAttribute(33, "DefaultText", "Search by status...");
      // The new status goes in as an argument, because UpdateSearch assigns SearchStatus from its
      // parameter.
      builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, status => UpdateSearch(SearchStartDate, SearchEndDate, status, SearchTerm, 0)));
      builder.AddAttribute(35, "DropDownListSettings", (RenderFragment)(settings =>
      {
        settings.OpenComponent<DropDownListPopupSettings>(36);
        settings.AddAttribute(37, "Height", "auto");
        settings.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseElement();

      builder.OpenElement(38, "div");
      builder.AddAttribute(39, "class", "d-inline-block mb-2 mr-2 align-self-end");
      builder.OpenComponent<TelerikMultiSelect<ApplicationVersionDto, string>>(40);
      // Only enabled applications are offered, sorted by name; values are application ids.
      builder.AddAttribute(41, "Data", Channel.Applications.Where(x => x.Enabled).OrderBy(x => x.Name));
      builder.AddAttribute(42, "Width", "230px");
      builder.AddAttribute(43, "TextField", "Name");
      builder.AddAttribute(44, "ValueField", "ApplicationId");
      builder.AddAttribute(45, "Value", ApplicationIds);
      builder.AddAttribute(46, "Placeholder", "Search by Application...");
      builder.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, OnMultiApplicationValueChanged));
      builder.AddAttribute(48, "AutoClose", false);
      builder.AddAttribute(49, "ClearButton", false);
      builder.AddAttribute(50, "MultiSelectSettings", (RenderFragment)(settings =>
      {
        settings.OpenComponent<MultiSelectPopupSettings>(51);
        settings.AddAttribute(52, "Height", "auto");
        settings.AddAttribute(53, "MaxHeight", "250px");
        settings.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseElement();

      builder.OpenComponent<TelerikDateRangePicker<DateTime>>(54);
      // The ValueChanged handlers only store each end of the range; the search runs from OnChange,
      // with the values already stored.
      builder.AddAttribute(55, "OnChange", EventCallback.Factory.Create<DateRangePickerChangeEventArgs>(this, args => UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, 0)));
      builder.AddAttribute(56, "Class", "mb-2");
      builder.AddAttribute(57, "StartId", "searchStartDateInput");
      builder.AddAttribute(58, "EndId", "searchEndDateInput");
      builder.AddAttribute(59, "StartValue", SearchStartDate);
      builder.AddAttribute(60, "StartValueChanged", EventCallback.Factory.Create<DateTime>(this, value => SearchStartDate = value));
      builder.AddAttribute(61, "StartValueExpression", (Expression<Func<DateTime>>)(() => SearchStartDate));
      builder.AddAttribute(62, "EndValue", SearchEndDate);
      builder.AddAttribute(63, "EndValueChanged", EventCallback.Factory.Create<DateTime>(this, value => SearchEndDate = value));
      builder.AddAttribute(64, "EndValueExpression", (Expression<Func<DateTime>>)(() => SearchEndDate));
      builder.CloseComponent();

      builder.OpenElement(65, "div");
      builder.AddAttribute(66, "class", "align-self-end");
      if (BatchTypeSummaries?.Any() == true)
      {
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "d-inline-block mb-2 mx-1");
        // When every summary shares one Id no choice is offered: that type is shown as a plain
        // label and set as the search type.
        if (BatchTypeSummaries.DistinctBy(x => x.Id).Count() == 1)
        {
          var batchType = BatchTypeSummaries.FirstOrDefault(x => !String.IsNullOrEmpty(x.Id));
          SelectedBatchTypeIdToSearch = batchType?.Id;
          _ = SelectedSearchBatchTypeChanged();
          builder.OpenElement(69, "label");
          builder.AddContent(70, batchType?.Name);
          builder.CloseElement();
        }
        else
        {
          builder.OpenComponent<TelerikComboBox<BatchTypeSummaryDto, string>>(71);
          builder.AddAttribute(72, "Id", "batchTypes");
          builder.AddAttribute(73, "Data", BatchTypeSummaries);
          builder.AddAttribute(74, "TextField", "Name");
          builder.AddAttribute(75, "ValueField", "Id");
          builder.AddAttribute(76, "Width", "250px");
          builder.AddAttribute(77, "OnChange", EventCallback.Factory.Create<object>(this, SelectedSearchBatchTypeChanged));
          builder.AddAttribute(78, "Placeholder", "Search by Batch Type...");
          builder.AddAttribute(79, "Value", SelectedBatchTypeIdToSearch);
          builder.AddAttribute(80, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedBatchTypeIdToSearch = value));
          builder.AddAttribute(81, "ValueExpression", (Expression<Func<string>>)(() => SelectedBatchTypeIdToSearch));
          builder.AddAttribute(82, "ComboBoxSettings", (RenderFragment)(settings =>
          {
            settings.OpenComponent<ComboBoxPopupSettings>(83);
            settings.AddAttribute(84, "Height", "auto");
            settings.AddAttribute(85, "MaxHeight", "200px");
            settings.CloseComponent();
          }));
          builder.CloseComponent();
        }
        builder.CloseElement();

        // The batch picker appears only after a batch type is chosen and its batches have been
        // loaded into Batches.
        if (!String.IsNullOrEmpty(SelectedBatchTypeIdToSearch) && Batches?.Any() == true)
        {
          builder.OpenElement(86, "div");
          builder.AddAttribute(87, "class", "d-inline-block mb-1 mr-2");
          builder.OpenComponent<TelerikComboBox<BatchTypeBatchDto, string>>(88);
          builder.AddAttribute(89, "Id", "batches");
          builder.AddAttribute(90, "Data", Batches);
          builder.AddAttribute(91, "TextField", "BatchName");
          builder.AddAttribute(92, "ValueField", "BatchId");
          builder.AddAttribute(93, "Width", "250px");
          // The batch id is stored by ValueChanged first; this handler then searches with it from
          // page 1.
          builder.AddAttribute(94, "OnChange", EventCallback.Factory.Create<object>(this, _ => UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, 0)));
          builder.AddAttribute(95, "Placeholder", "Select a Batch...");
          builder.AddAttribute(96, "Value", SelectedBatchIdToSearch);
          builder.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedBatchIdToSearch = value));
          builder.AddAttribute(98, "ValueExpression", (Expression<Func<string>>)(() => SelectedBatchIdToSearch));
          builder.AddAttribute(99, "ComboBoxSettings", (RenderFragment)(settings =>
          {
            settings.OpenComponent<ComboBoxPopupSettings>(100);
            settings.AddAttribute(101, "Height", "auto");
            settings.AddAttribute(102, "MaxHeight", "200px");
            settings.CloseComponent();
          }));
          builder.CloseComponent();
          builder.CloseElement();
        }
      }
      builder.CloseElement();
      builder.CloseElement();

      builder.OpenElement(103, "div");
      builder.AddAttribute(104, "class", "d-flex");
      builder.OpenComponent<TelerikTextBox>(105);
      builder.AddAttribute(106, "Title", "Search by name, number, username, or account number...");
      builder.AddAttribute(107, "Value", SearchTerm);
      builder.AddAttribute(108, "Width", "250px");
      // Each change of the text starts a search; the 500 ms delay in UpdateSearch lets a later
      // change cancel an earlier one before it reaches the API.
      builder.AddAttribute(109, "ValueChanged", EventCallback.Factory.Create<string>(this, term => UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, term, 0)));
      builder.AddAttribute(110, "Class", "mb-2 mr-2 align-self-end");
      builder.AddAttribute(111, "Placeholder", "Search by name, number, username, or account number...");
      builder.CloseComponent();

      builder.OpenElement(112, "div");
      builder.AddAttribute(113, "class", "d-inline-block mb-2 mr-2 align-self-end");
      builder.AddMarkupContent(114, "<label for=\"viewSubmittals\">View Draft Submittals:&nbsp;</label>");
      builder.OpenComponent<TelerikSwitch<bool>>(115);
      builder.AddAttribute(116, "Id", "viewSubmittals");
      builder.AddAttribute(117, "OnLabel", "Yes");
      builder.AddAttribute(118, "OffLabel", "No");
      // The switch stores its value through ValueChanged; OnChange then re-runs the search from
      // page 1 so the request picks up the new flag.
      builder.AddAttribute(119, "OnChange", EventCallback.Factory.Create<object>(this, _ => DraftTestTogglesHandler()));
      builder.AddAttribute(120, "TabIndex", -1);
      builder.AddAttribute(121, "Value", CanViewDraftSubmittals);
      builder.AddAttribute(122, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => CanViewDraftSubmittals = value));
      builder.AddAttribute(123, "ValueExpression", (Expression<Func<bool>>)(() => CanViewDraftSubmittals));
      builder.CloseComponent();
      builder.CloseElement();

      builder.OpenElement(124, "div");
      builder.AddAttribute(125, "class", "d-inline-block mb-2 mr-2 align-self-end");
      builder.AddMarkupContent(126, "<label for=\"testSubmittals\">View Test Submittals:&nbsp;</label>");
      builder.OpenComponent<TelerikSwitch<bool>>(127);
      builder.AddAttribute(128, "Id", "testSubmittals");
      builder.AddAttribute(129, "OnLabel", "Yes");
      builder.AddAttribute(130, "OffLabel", "No");
      builder.AddAttribute(131, "OnChange", EventCallback.Factory.Create<object>(this, _ => DraftTestTogglesHandler()));
      builder.AddAttribute(132, "TabIndex", -2);
      builder.AddAttribute(133, "Value", CanViewTestSubmittals);
      builder.AddAttribute(134, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => CanViewTestSubmittals = value));
      builder.AddAttribute(135, "ValueExpression", (Expression<Func<bool>>)(() => CanViewTestSubmittals));
      builder.CloseComponent();
      builder.CloseElement();

      builder.OpenElement(136, "div");
      builder.AddAttribute(137, "class", "d-inline-block mb-2 mr-2 align-self-end");
      builder.AddMarkupContent(138, "<label for=\"results\">Results Per Page:&nbsp;</label>");
      builder.OpenComponent<TelerikComboBox<int, int>>(139);
      builder.AddAttribute(140, "Id", "results");
      builder.AddAttribute(141, "Data", ResultsPerPage);
      builder.AddAttribute(142, "AllowCustom", false);
      builder.AddAttribute(143, "ClearButton", false);
      builder.AddAttribute(144, "Width", "110px");
      // Changing the page size restarts at page 1, since the old page number could point past the
      // new last page.
      builder.AddAttribute(145, "OnChange", EventCallback.Factory.Create<object>(this, _ => UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, 0)));
      builder.AddAttribute(146, "TabIndex", -3);
      builder.AddAttribute(147, "Value", PageSize);
      builder.AddAttribute(148, "ValueChanged", EventCallback.Factory.Create<int>(this, value => PageSize = value));
      builder.AddAttribute(149, "ValueExpression", (Expression<Func<int>>)(() => PageSize));
      builder.AddAttribute(150, "ComboBoxSettings", (RenderFragment)(settings =>
      {
        settings.OpenComponent<ComboBoxPopupSettings>(151);
        settings.AddAttribute(152, "Height", "auto");
        settings.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseElement();
      builder.CloseElement();

      builder.CloseElement();
    }

    /// <summary>
    /// Rendered only when UserCanExportSubmittals is true; one button opens the properties window,
    /// the other starts an export.
    /// </summary>
    private void BuildExportButtons(RenderTreeBuilder builder)
    {
      builder.OpenElement(200, "div");
      builder.AddAttribute(201, "class", "col-1 d-flex justify-content-end");
      builder.OpenElement(202, "div");
      builder.AddAttribute(203, "class", "text-right");
      builder.OpenComponent<TelerikButton>(204);
      builder.AddAttribute(205, "Class", "mb-2");
      builder.AddAttribute(206, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsPropertiesToDisplayModalVisible = true));
      builder.AddAttribute(207, "ChildContent", (RenderFragment)(content => content.AddContent(208, "Properties")));
      builder.CloseComponent();
      builder.OpenComponent<TelerikButton>(209);
      builder.AddAttribute(210, "Icon", FontIcon.Download);
      builder.AddAttribute(211, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnExportSubmittalsClick));
      builder.AddAttribute(212, "Class", "mb-4");
      // Disabled while an export runs, and its content becomes a spinner with an exporting label.
      builder.AddAttribute(213, "Enabled", !IsExporting);
      builder.AddAttribute(214, "ChildContent", (RenderFragment)(content =>
      {
        if (IsExporting)
        {
          content.AddMarkupContent(215, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>");
          content.AddMarkupContent(216, "<span>&nbsp;</span>");
          content.AddMarkupContent(217, "<span>Exporting...</span>");
        }
        else
        {
          content.AddMarkupContent(218, "<span>Export</span>");
        }
      }));
      builder.CloseComponent();
      builder.CloseElement();
      builder.CloseElement();
    }

    /// <summary>
    /// Shows one of four states in order: spinner while a query runs, the cards, the error message,
    /// or a no-records message.
    /// </summary>
    private void BuildSubmittalList(RenderTreeBuilder builder)
    {
      builder.OpenElement(300, "div");
      builder.AddAttribute(301, "style", "overflow-y: auto; overflow-x: hidden");
      if (IsUpdatingResults)
      {
        builder.AddMarkupContent(302, "<div class=\"row justify-content-center align-self-center overflow-hidden\"><div class=\"spinner-border\" role=\"status\"></div><div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Updating results...</div></div>");
      }
      else if (SubmittalVMs.Count > 0)
      {
        foreach (var submittal in SubmittalVMs)
        {
          builder.OpenComponent<SubmittalCard>(303);
          // The card reports a submittal id through Open, which navigates to that submittal.
          builder.AddAttribute(304, "Open", EventCallback.Factory.Create<string>(this, OpenSubmittal));
          builder.AddAttribute(305, "SubmittalID", submittal.Id);
          builder.AddAttribute(306, "IsEditable", true);
          builder.AddAttribute(307, "ChildContent", (RenderFragment)(card => BuildSubmittalCardContent(card, submittal)));
          builder.CloseComponent();
        }
      }
      else if (!String.IsNullOrEmpty(SubmittalsResultsError))
      {
        builder.OpenElement(308, "div");
        builder.AddAttribute(309, "class", "text-center my-3");
        builder.OpenElement(310, "label");
        builder.AddContent(311, SubmittalsResultsError);
        builder.CloseElement();
        builder.CloseElement();
      }
      else
      {
        builder.AddMarkupContent(312, "<div class=\"text-center my-3\"><label>No submittal records found.</label></div>");
      }
      builder.CloseElement();
    }

    /// <summary>
    /// Left column shows the name and number, both clickable, plus a Test badge; right column shows
    /// the cached display records and batch badges.
    /// </summary>
    private void BuildSubmittalCardContent(RenderTreeBuilder builder, SubmittalDashboardViewModel submittal)
    {
      builder.OpenElement(400, "div");
      builder.AddAttribute(401, "class", "col-sm-2");
      builder.OpenElement(402, "div");
      builder.AddAttribute(403, "style", "color: #424242");
      builder.OpenComponent<CardTitle>(404);
      builder.AddAttribute(405, "ChildContent", (RenderFragment)(title =>
      {
        title.OpenElement(406, "strong");
        title.AddAttribute(407, "class", "k-cursor-pointer");
        title.AddAttribute(408, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenSubmittal(submittal.Id)));
        title.AddContent(409, submittal.Name);
        title.CloseElement();
      }));
      builder.CloseComponent();
      builder.CloseElement();
      builder.OpenElement(410, "div");
      builder.OpenComponent<CardSubTitle>(411);
      builder.AddAttribute(412, "Class", "d-inline-block subTitle");
      builder.AddAttribute(413, "ChildContent", (RenderFragment)(subTitle =>
      {
        subTitle.OpenElement(414, "span");
        subTitle.AddAttribute(415, "class", "k-cursor-pointer");
        subTitle.AddAttribute(416, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenSubmittal(submittal.Id)));
        subTitle.AddContent(417, submittal.Number);
        subTitle.CloseElement();
      }));
      builder.CloseComponent();
      if (submittal.TestMode)
      {
        builder.AddMarkupContent(418, "<span>&nbsp;</span>");
        builder.AddMarkupContent(419, "<span class=\"badge bg-warning badge-display\">Test</span>");
      }
      builder.CloseElement();
      builder.CloseElement();

      builder.OpenElement(420, "div");
      builder.AddAttribute(421, "class", "col-sm-10 row");
      // Throws if the id has no cached entry; UpdateSearch and SelectedDisplayPropertiesChanged
      // fill the cache for every submittal on the page.
      var records = InfoDisplayRecords[submittal.Id];
      int index = 0;
      // Records are laid out two per col-sm-3 column, so 8 records fill four columns and 5 records
      // give three columns, the last holding one record.
      while (index < records.Count)
      {
        builder.OpenElement(422, "div");
        builder.AddAttribute(423, "class", "col-sm-3");
        BuildDisplayRecordLabel(builder, records[index++]);
        if (index < records.Count)
        {
          BuildDisplayRecordLabel(builder, records[index++]);
        }
        builder.CloseElement();
      }
      // With at most 6 records the data uses at most three col-sm-3 columns, leaving the fourth
      // for batch badges; with 7 or 8 records the four data columns fill the row and no badges are
      // shown.
      if (records.Count <= 6)
      {
        builder.OpenElement(424, "div");
        builder.AddAttribute(425, "class", "col-sm-3 text-right");
        foreach (var batchSummary in submittal.BatchSummaries)
        {
          builder.OpenElement(426, "div");
          builder.AddAttribute(427, "class", "badge bg-warning badge-display k-cursor-pointer");
          builder.AddAttribute(428, "title", batchSummary.Name);
          builder.AddAttribute(429, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowBatchView(batchSummary.Id)));
          // Names longer than 43 characters are cut to 40 plus an ellipsis, so a shortened badge
          // is 43 characters long; a 43-character name is shown whole, and the full name stays in
          // the tooltip.
          builder.AddContent(430, batchSummary.Name.Length > 43 ? batchSummary.Name.Substring(0, 40) + "..." : batchSummary.Name);
          builder.CloseElement();
        }
        builder.CloseElement();
      }
      builder.CloseElement();
    }

    private void BuildDisplayRecordLabel(RenderTreeBuilder builder, DisplayRecord record)
    {
      builder.OpenElement(440, "label");
      builder.AddAttribute(441, "class", "mb-0 d-block");
      if (record.ShowLabel)
      {
        builder.OpenElement(442, "span");
        builder.AddContent(443, record.FriendlyName);
        // Two non-breaking spaces keep the label and its value apart on the same line.
        builder.AddContent(444, ":\u00A0\u00A0");
        builder.CloseElement();
      }
      builder.OpenElement(445, "span");
      builder.AddContent(446, record.Value);
      builder.CloseElement();
      builder.CloseElement();
    }

    /// <summary>
    /// A null buttonCount leaves ButtonCount unset so the pager uses its default; the three pagers
    /// differ only in id and button count.
    /// </summary>
    private void BuildPager(RenderTreeBuilder builder, string pagerId, int? buttonCount)
    {
      builder.OpenElement(500, "div");
      builder.AddAttribute(501, "id", pagerId);
      builder.OpenComponent<TelerikPager>(502);
      builder.AddAttribute(503, "Total", GetSubmittalResponse.SubmittalCount);
      builder.AddAttribute(504, "PageSize", PageSize);
      builder.AddAttribute(505, "Page", Page);
      if (buttonCount.HasValue)
      {
        builder.AddAttribute(506, "ButtonCount", buttonCount.Value);
      }
      builder.AddAttribute(507, "Class", "w-100");
      // The pager passes its new page number, which UpdateSearch keeps instead of resetting to 1.
      builder.AddAttribute(508, "PageChanged", EventCallback.Factory.Create<int>(this, page => UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, page)));
      builder.CloseComponent();
      builder.CloseElement();
    }

    private void BuildPropertiesWindow(RenderTreeBuilder builder)
    {
      builder.OpenComponent<TelerikWindow>(600);
      builder.AddAttribute(601, "Modal", true);
      builder.AddAttribute(602, "Visible", IsPropertiesToDisplayModalVisible);
      builder.AddAttribute(603, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsPropertiesToDisplayModalVisible = value));
      builder.AddAttribute(604, "WindowTitle", (RenderFragment)(title => title.AddContent(605, "Submittal Properties to Display")));
      builder.AddAttribute(606, "WindowContent", (RenderFragment)(content =>
      {
        // Titles of all form steps in the workflow; records named with a title followed by a dot
        // belong to a form and are offered only when WorkflowV2Enabled is set. OnInitializedAsync
        // uses the same filter, so keep the two the same.
        var formNames = Channel.ProjectWorkflow.Processes.SelectMany(y => y.ProcessSteps).OfType<FormStepDto>().Select(y => y.DisplayTitle);
        content.OpenElement(607, "div");
        content.AddAttribute(608, "class", "form-group");
        content.OpenComponent<TelerikMultiSelect<SubmittalInfoDisplayRecordDto, string>>(609);
        content.AddAttribute(610, "Data", Channel.DashboardStyle.SubmittalInfoDisplayRecords.Where(x => x.ShowForAdmin && (Channel.WorkflowV2Enabled || !formNames.Any(y => x.Name.Contains($"{y}.")))).OrderBy(x => x.Order));
        content.AddAttribute(611, "TextField", "FriendlyName");
        content.AddAttribute(612, "ValueField", "Name");
        content.AddAttribute(613, "Value", SelectedDisplayRecordNames);
        content.AddAttribute(614, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, SelectedDisplayPropertiesChanged));
        content.CloseComponent();
        content.CloseElement();
        content.OpenComponent<TelerikButton>(615);
        content.AddAttribute(616, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsPropertiesToDisplayModalVisible = false));
        content.AddAttribute(617, "ChildContent", (RenderFragment)(button => button.AddContent(618, "Close")));
        content.CloseComponent();
      }));
      builder.AddAttribute(619, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(620);
        actions.AddAttribute(621, "Name", "Close");
        actions.AddAttribute(622, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsPropertiesToDisplayModalVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// Order matters here: saved criteria must be in place before loading batches and running the
    /// first search, because both read the restored filters.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
      IsLoading = true;
      var formSteps = Channel.ProjectWorkflow.Processes.SelectMany(x => x.ProcessSteps).OfType<FormStepDto>().ToList();
      var formNames = formSteps.Select(x => x.DisplayTitle);
      UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.ChannelAdministrator);
      // Export needs both the channel setting and the ChannelUser role among the layout's user
      // roles.
      UserCanExportSubmittals = Channel.SubmittalHistoryStyle.UsersMayExportSubmittals && UserLayoutBase.UserRoles.Contains(ChannelUserRoleType.ChannelUser.ToString());
      var savedCriteria = await localStorage.GetItemAsync<SubmittalListSearchCriteria>(SEARCHCRITERIA);
      // Saved criteria are used only if they were written for this channel; otherwise the defaults
      // are written over them, so filters from another channel are not carried over.
      if (savedCriteria is not null && savedCriteria.ChannelId == Channel.Id)
      {
        SavedSearchCriteria = savedCriteria;
      }
      else
      {
        await localStorage.SetItemAsync(SEARCHCRITERIA, SavedSearchCriteria);
      }

      // The default display properties are the first 8 allowed records by Order.
      SelectedDisplayRecords = Channel.DashboardStyle.SubmittalInfoDisplayRecords.Where(x => x.ShowForAdmin && (Channel.WorkflowV2Enabled || !formNames.Any(y => x.Name.Contains($"{y}.")))).OrderBy(x => x.Order).Take(8).ToList();
      SelectedDisplayRecordNames = SelectedDisplayRecords.Select(x => x.Name).ToList();

      // A batch type restored from storage needs its batch list loaded before the batch picker can
      // show the restored batch.
      if (!String.IsNullOrEmpty(SelectedBatchTypeIdToSearch) && (Batches is null || Batches.Any(x => x.BatchTypeId != SelectedBatchTypeIdToSearch)))
      {
        Batches = await APIClient.GetBatchesByBatchType(Channel.Id, SelectedBatchTypeIdToSearch);
      }

      try
      {
        BatchTypeSummaries = await APIClient.GetBatchTypeSummariesForChannel(Channel.Id);
        // The restored page is passed so the user returns to the page they last viewed.
        await UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, Page);
      }
      catch (APIResponseException ex)
      {
        // An access-denied response shows a message in place of the list; any other
        // APIResponseException leaves the message empty, so the list shows its no-records text.
        if (ex.Description.Contains("Access Denied"))
        {
          SubmittalsResultsError = "User role does not have access to submittals.";
        }
      }
      IsLoading = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
      // Runs after every render, not only the first, so the script sees the markup as it is after
      // each update.
      await JsInterop.InvokeVoidAsync("SubmittalHistoryAriaAttributes");
    }

    public void OpenSubmittal(string id)
    {
      // The current path and query are URL-encoded and passed as returnUrl so the submittal page
      // can link back to this filtered view.
      string currentPathToEncode = System.Net.WebUtility.UrlEncode(new Uri(NavigationManager.Uri).PathAndQuery);
      // The path is relative to the app's base URI; no forced reload and no history replacement.
      NavigationManager.NavigateTo($"{ChannelID}/{id}?returnUrl={currentPathToEncode}", false, false);
    }

    public async Task OnMultiApplicationValueChanged(List<string> appIds)
    {
      // A new list is stored rather than the caller's one, so the list held by the last request
      // stays unchanged and the comparison in UpdateSearch can detect the change.
      ApplicationIds = new List<string>(appIds);
      await UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, 0);
    }

    /// <summary>
    /// Stores the filters, persists them, waits out the 500 ms delay, then queries only if the
    /// request would differ from the last one sent.
    /// </summary>
    public async Task UpdateSearch(DateTime searchStartDate, DateTime searchEndDate, string searchStatus = null, string searchTerm = null, int selectedPage = 0)
    {
      var submittals = new List<SubmittalDashboardViewModel>();
      // Page 0 means start over at page 1; any other page is kept.
      Page = selectedPage == 0 ? 1 : selectedPage;
      SearchStatus = searchStatus;
      SearchTerm = searchTerm;
      ChannelId = Channel.Id;
      // The end date is pushed to 23:59:59.999 of its day so the whole last day is included; a
      // value already at that time gives no change and is left as it is.
      var endDate = new DateTime(searchEndDate.Year, searchEndDate.Month, searchEndDate.Day, 23, 59, 59, 999);
      if (endDate > SearchEndDate)
        SearchEndDate = endDate;
      // Criteria are saved before the delay, so even a call that is later cancelled has persisted
      // its filters.
      await localStorage.SetItemAsync(SEARCHCRITERIA, SavedSearchCriteria);
      // Cancelling the previous source makes an earlier call still inside Task.Delay end with a
      // cancellation exception, so only the last of several quick changes reaches the API.
      tokenSource.Cancel();
      tokenSource.Dispose();
      tokenSource = new CancellationTokenSource();
      var cancellationToken = tokenSource.Token;
      await Task.Delay(500, cancellationToken);
      // Any differing field, or no previous request, triggers a query. Skip is derived from page
      // size and page: with PageSize 20 and Page 3, Skip is 20 × (3 − 1) = 40.
      if (GetSubmittalRequest == null ||
          GetSubmittalRequest.IncludeDraft != CanViewDraftSubmittals ||
          GetSubmittalRequest.IncludeTest != CanViewTestSubmittals ||
          GetSubmittalRequest.SearchStatus != SearchStatus ||
          GetSubmittalRequest.SearchTerm != SearchTerm ||
          GetSubmittalRequest.SearchStartDate != SearchStartDate ||
          GetSubmittalRequest.SearchEndDate != SearchEndDate ||
          GetSubmittalRequest.Skip != PageSize * (Page - 1) ||
          GetSubmittalRequest.Limit != PageSize ||
          GetSubmittalRequest.BatchId != SelectedBatchIdToSearch ||
          !GetSubmittalRequest.ApplicationIds.SequenceEqual(ApplicationIds))
      {
        // Render now so the spinner shows and the pagers are hidden while the query runs.
        IsUpdatingResults = true;
        StateHasChanged();
        GetSubmittalRequest = new GetSubmittalRequestDto()
        {
          ChannelId = Channel.Id,
          IncludeDraft = CanViewDraftSubmittals,
          IncludeTest = CanViewTestSubmittals,
          SearchStatus = searchStatus,
          SearchTerm = searchTerm,
          SearchStartDate = SearchStartDate,
          SearchEndDate = SearchEndDate,
          Skip = PageSize * (Page - 1),
          Limit = PageSize,
          BatchId = SelectedBatchIdToSearch,
          ApplicationIds = ApplicationIds
        };
        try
        {
          GetSubmittalResponse = await APIClient.GetPrivilegedSubmittalDashboardDtos(GetSubmittalRequest);
        }
        catch
        {
          // Clearing the last request means the next call queries again even with unchanged
          // filters; the flag is reset so the list is not stuck on the spinner before the
          // exception is rethrown.
          GetSubmittalRequest = null;
          IsUpdatingResults = false;
          throw;
        }
        // The view models are built into a new list and assigned in one step, so rendering sees
        // either the old page or the complete new one.
        SubmittalDtos = GetSubmittalResponse.SubmittalDtos;
        SubmittalDtos.ForEach((SubmittalDashboardDto submittal) =>
        {
          submittals.Add(new SubmittalDashboardViewModel(submittal));
        });
        SubmittalVMs = submittals;
        SubmittalVMs.ForEach(x =>
        {
          // Display records are cached by submittal id and added only for ids not already present.
          // A submittal seen on an earlier page keeps its cached records.
          // SelectedDisplayPropertiesChanged clears the cache and rebuilds the records for the current page.
          if (!InfoDisplayRecords.ContainsKey(x.Id))
          {
            // Records come from the dto's details and the currently selected properties, keeping
            // only those marked ShowForAdmin.
            InfoDisplayRecords.Add(x.Id, DisplayRecord.GetTopEightRecords(SubmittalDtos.First(y => y.Id == x.Id).DashboardToDetails(), Channel, SelectedDisplayRecords).Where(y => y.ShowForAdmin).ToList());
          }
        });
        IsUpdatingResults = false;
        StateHasChanged();
      }
    }

    /// <summary>
    /// Searches from page 1 with the switch values already stored by ValueChanged.
    /// </summary>
    public async Task DraftTestTogglesHandler()
    {
      await UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, 0);
    }

    /// <summary>
    /// Like OpenSubmittal but targets the batch page, also passing the encoded current path as
    /// returnUrl.
    /// </summary>
    private void ShowBatchView(string selectedBatchId)
    {
      var currentPathToEncode = System.Net.WebUtility.UrlEncode(new Uri(NavigationManager.Uri).PathAndQuery);
      NavigationManager.NavigateTo($"{ChannelID}/batches/{selectedBatchId}?returnUrl={currentPathToEncode}", false, false);
    }

    /// <summary>
    /// Exports with the current filters but leaves Skip and Limit unset; a failure in the API call
    /// or the script call is caught and the button returns to its idle state.
    /// </summary>
    private async void OnExportSubmittalsClick()
    {
      IsExporting = true;
      byte[] fileDataBytes = null;
      try
      {
        fileDataBytes = await APIClient.ExportSubmittals(new GetSubmittalRequestDto()
        {
          ChannelId = Channel.Id,
          IncludeDraft = CanViewDraftSubmittals,
          IncludeTest = CanViewTestSubmittals,
          SearchStatus = SearchStatus,
          SearchTerm = SearchTerm,
          SearchStartDate = SearchStartDate,
          SearchEndDate = SearchEndDate,
          ApplicationIds = ApplicationIds
        });
        // The file bytes go to a browser script as base64 along with a file name and the
        // spreadsheet MIME type.
        await JsInterop.InvokeVoidAsync("jsOpenFileNewTab", $"SubmittalHistoryExport.xlsx",
        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Convert.ToBase64String(fileDataBytes));
      }
      catch (Exception)
      {

      }
      IsExporting = false;
      // Needed to refresh the button after the awaits, since this handler is not awaited by the
      // event system.
      StateHasChanged();
    }

    /// <summary>
    /// Applies a new choice of display properties to the current page at once, without a new query.
    /// </summary>
    void SelectedDisplayPropertiesChanged(List<string> input)
    {
      // At most 8 names are kept; the multiselect is then re-rendered with the shortened list.
      SelectedDisplayRecordNames = input.Take(8).ToList();
      // Records keep the channel's list order, not the order in which they were picked.
      SelectedDisplayRecords = Channel.DashboardStyle.SubmittalInfoDisplayRecords.Where(x => SelectedDisplayRecordNames.Contains(x.Name)).ToList();
      // Clearing drops cached records for other pages too, so they are rebuilt with the new
      // properties when those submittals show up again.
      InfoDisplayRecords.Clear();
      SubmittalVMs.ForEach(x =>
      {
        InfoDisplayRecords[x.Id] = DisplayRecord.GetTopEightRecords(SubmittalDtos.First(y => y.Id == x.Id).DashboardToDetails(), Channel, SelectedDisplayRecords).Where(a => a.ShowForAdmin).ToList();
      });
      StateHasChanged();
    }

    /// <summary>
    /// Loads the batches for the chosen batch type when needed, then re-runs the search on the
    /// current page.
    /// </summary>
    public async Task SelectedSearchBatchTypeChanged()
    {
      // Re-entrant calls are ignored while one is already running. The flag is cleared when
      // UpdateSearch finishes or throws.
      if (!IsHandlingOnChangeEvent)
      {
        IsHandlingOnChangeEvent = true;
        try
        {
        // Batches are reloaded only when none are loaded or the loaded ones belong to another
        // type, so picking the same type again makes no API call.
        if (Batches is null || !Batches.Any() || Batches.Any(x => x.BatchTypeId != SelectedBatchTypeIdToSearch))
        {
          // No type selected: the batch filter is cleared.
          if (String.IsNullOrEmpty(SelectedBatchTypeIdToSearch))
          {
            SelectedBatchIdToSearch = null;
          }
          else
          {
            // During initialization the restored batch id is kept; after that, a type change
            // clears the batch because it belongs to the old type.
            if (!IsLoading) { SelectedBatchIdToSearch = null; }
            Batches = await APIClient.GetBatchesByBatchType(Channel.Id, SelectedBatchTypeIdToSearch);
          }
        }
        // Unlike the other filters this keeps the current Page instead of going back to page 1.
        await UpdateSearch(SearchStartDate, SearchEndDate, SearchStatus, SearchTerm, Page);
        }
        finally
        {
          IsHandlingOnChangeEvent = false;
        }
      }
    }
  }
}
