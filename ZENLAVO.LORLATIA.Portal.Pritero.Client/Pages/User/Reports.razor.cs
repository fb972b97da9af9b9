/*
 * Loads and shows submittal statistics for one channel as a per-period status table, a
 * per-application chart and a CSV download. Initialization checks the user's role, redirects when
 * the channel hides this page, builds chart series and month names, and runs one wide query to
 * find the year range of the data before the first real query. Every filter or aggregation handler
 * changes the one shared StatisticsRequest and then calls QueryData. QueryData fetches statistics,
 * renders them, then fetches chart data, switching the two loading flags so the table can appear
 * before the chart. GenerateCSV writes out the last loaded statistics and passes them to a
 * JavaScript function as base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using System.Globalization;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class Reports
    {
        /// <summary>
        /// Route value used to build the dashboard redirect path when the report page is disabled.
        /// </summary>
        [Parameter] public string? ChannelID { get; set; }

        [Inject] private IJSRuntime? JsInterop { get; set; }
        [Inject] private ApiClientService? APIClient { get; set; }
        [Inject] private NavigationManager? NavigationManager { get; set; }
        [Inject] private AuthenticationStateProvider? AuthenticationStateProvider { get; set; }
        [Inject] private IAuthService? AuthService { get; set; }

        [CascadingParameter(Name = "AuthorizationResourceContext")] public AuthorizationResourceContext? AuthorizationResourceContext { get; set; }
        /// <summary>
        /// Dereferenced with the null-forgiving operator at initialization, so it must be cascaded
        /// before this page initializes.
        /// </summary>
        [CascadingParameter(Name = "Channel")] public UserChannelDto? Channel { get; set; }

        /// <summary>
        /// StyleButtons sets one of the three button ids to "selected-button" for the active
        /// aggregation and clears the other two.
        /// </summary>
        private string? WeekButtonId { get; set; }

        private string? MonthButtonId { get; set; }

        private string? YearButtonId { get; set; }

        /// <summary>
        /// One entry per application shown in the chart; rebuilt whenever the application filter
        /// changes.
        /// </summary>
        private List<ApplicationChartSeries> AppChartSeries { get; set; } = new List<ApplicationChartSeries>();

        private List<TimeAggregateGroupDto> StatTimeAggregateGroups { get; set; } = new List<TimeAggregateGroupDto>();

        private List<ApplicationsToDateChartTimeAggregateGroupDto> ChartTimeAggregateGroups { get; set; } = new List<ApplicationsToDateChartTimeAggregateGroupDto>();

        private List<ApplicationVersionDto> Applications { get; set; } = new List<ApplicationVersionDto>();
        private Dictionary<string, string> OperatingCompanies { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Maps 1 through 12 to invariant English month names; filled once at initialization.
        /// </summary>
        private Dictionary<int, string> Months { get; set; } = new Dictionary<int, string>();

        private List<string> SelectedCompanies { get; set; } = new List<string>();

        private List<string> SelectedCodes { get; set; } = new List<string>();

        private List<string> SelectedApplications { get; set; } = new List<string>();

        /// <summary>
        /// Gathers incentive codes across every query without duplicates; it is never cleared here,
        /// so codes from earlier results remain.
        /// </summary>
        private List<string> CoreIncentiveCodes { get; set; } = new List<string>();

        /// <summary>
        /// Cache of application details keyed by application id, filled on demand when applications
        /// are selected and never evicted.
        /// </summary>
        private Dictionary<string, ApplicationDetailsDto> ApplicationDetails = new Dictionary<string, ApplicationDetailsDto>();

        /// <summary>
        /// Shared request that every handler changes; filters set earlier stay in force for later
        /// queries.
        /// </summary>
        private SubmittalStatisticsRequestDto StatisticsRequest { get; set; } = new SubmittalStatisticsRequestDto
        {
            QueryAggregation = QueryAggregationDto.ByMonth
        };

        private double IncentivesGrandTotal { get; set; }

        private double PercentageGrandTotal { get; set; }

        private int TotalSubmittalCount { get; set; } = 0;

        private int SubmittalsGrandTotal { get; set; } = 0;

        private int MeasuresGrandTotal { get; set; } = 0;

        /// <summary>
        /// Lowest start year in the initial full-range query, or the current year when that query
        /// returns no groups.
        /// </summary>
        private int SearchStartYear { get; set; } = 0;

        private int SearchEndYear { get; set; } = 0;

        /// <summary>
        /// When the aggregation is not Unknown and this is non-zero, QueryData limits the query to
        /// this calendar year.
        /// </summary>
        private int SelectedAggYear { get; set; } = DateTime.UtcNow.Year;

        /// <summary>
        /// Zero means no month; with ByWeek and a month of 1 to 12, QueryData limits the query to
        /// that month.
        /// </summary>
        private int SelectedWeekAggMonth { get; set; } = 0;

        private bool IsLoadingStats { get; set; } = true;

        private bool IsLoadingChart { get; set; } = true;

        private bool IsChartSubmittals { get; set; } = true;

        /// <summary>
        /// Reference of the selection list handled most recently; a handler returns early when its
        /// own list is still the last one handled.
        /// </summary>
        private object? OnChangeEventObject { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The role check runs before any data is requested.
            UserLayoutBase.CheckUserHasRequiredRole(NavigationManager!, Channel!.Id, ChannelUserRoleType.ChannelUser);

            // Returning here skips every query, so the page loads no data when the channel
            // disables it.
            if (!Channel.GlobalStyle.ShowSubmittalReportPage)
            {
                NavigationManager!.NavigateTo($"{ChannelID}/firmDashboard");
                return;
            }

            StatisticsRequest.ChannelId = Channel.Id;
            Applications = Channel.Applications;
            Applications.ForEach(x => AppChartSeries.Add(new ApplicationChartSeries
            {
                ApplicationId = x.ApplicationId,
                ApplicationName = x.Name,
                IsVisible = true
            }));
            // MonthNames has thirteen entries with an empty last one, so Take(12) keeps only real
            // months; IndexOf + 1 maps "January" to 1.
            var monthNames = DateTimeFormatInfo.InvariantInfo.MonthNames.Take(12).ToList();
            monthNames.ForEach(x => Months.Add((monthNames.IndexOf(x)+1), x));

            // The range from 2000 to now is used only to find the years that have data; QueryData
            // then sets its own range.
            StatisticsRequest.FilterQueryStartTime = new DateTime(2000, 1, 1);
            StatisticsRequest.FilterQueryEndTime = DateTime.UtcNow;

            var queryResponse = await APIClient!.QuerySubmittalStatistics(StatisticsRequest);
            // MinBy and MaxBy return null on an empty list, so both years fall back to the current
            // year.
            SearchStartYear = queryResponse.TimeAggregateGroups.MinBy(x => x.StartTime)?.StartTime.Year ?? DateTime.UtcNow.Year;
            SearchEndYear = queryResponse.TimeAggregateGroups.MaxBy(x => x.EndTime)?.EndTime.Year ?? DateTime.UtcNow.Year;

            await QueryData();
        }

        protected override Task OnParametersSetAsync()
        {
            // Keeps the highlighted aggregation button in step with the request whenever
            // parameters change.
            StyleButtons();

            StateHasChanged();

            return Task.CompletedTask;
        }

        // Tell period aggregation option to query for each submittal status for each time aggregated period and render a report table
        private async void GroupByTimePeriod(QueryAggregationDto selectedAggregation)
        {
            StatisticsRequest.QueryAggregation = selectedAggregation;
            await QueryData();
        }

        // Tell query to also filter submittals by companies selected
        private async void OnCompaniesSelected()
        {
            // Reference comparison, not a content comparison: a second change to the same list is
            // ignored unless another handler ran in between.
            if (OnChangeEventObject == SelectedCompanies)
            {
                return;
            }
            OnChangeEventObject = SelectedCompanies;

            // Assigns the list itself, so later edits to SelectedCompanies also change the request
            // filter.
            StatisticsRequest.FilterOperatingCompanies = SelectedCompanies;
            await QueryData();
        }

        // Tell query to also filter submittals by applications selected, update chart render content
        private async void OnApplicationsSelected()
        {
            if (OnChangeEventObject == SelectedApplications)
            {
                return;
            }
            OnChangeEventObject = SelectedApplications;

            StatisticsRequest.FilterApplications = SelectedApplications;

            IsLoadingStats = true;
            IsLoadingChart = true;

            // Details are fetched one at a time, only for ids that are not yet cached.
            foreach (var id in SelectedApplications)
            {
                if (!ApplicationDetails.ContainsKey(id))
                {
                    ApplicationDetails.Add(id, await APIClient!.GetApplicationDetails(Channel!.Id, id, null));
                }
            }

            // Collects every incentive code from the output rules of the selected applications'
            // incentive templates.
            var appIncentiveCodes = ApplicationDetails.Where(x => SelectedApplications.Contains(x.Key))
                .ToList()
                .SelectMany(x => x.Value.IncentiveTemplates
                    .SelectMany(y => y.OutputRules.Select(z => z.IncentiveCode)))
                .ToList();

            // Removes measure filters that no selected application produces; with no applications
            // selected the code list is empty, so every measure filter is removed. If the filter
            // is the SelectedCodes list, that list shrinks too.
            StatisticsRequest.FilterOpportunities.RemoveAll(x => !appIncentiveCodes.Contains(x));

            // An empty selection means all applications, so the chart then gets a series for each
            // one.
            AppChartSeries.Clear();
            Applications
                .Where(x => !SelectedApplications.Any() || SelectedApplications.Contains(x.ApplicationId))
                .ToList()
                .ForEach(x => AppChartSeries.Add(new ApplicationChartSeries
                {
                    ApplicationId = x.ApplicationId,
                    ApplicationName = x.Name,
                    IsVisible = true
                }));

            await QueryData();
        }

        // Tell query to also filter submittals by measures selected
        private async void OnCodesSelected()
        {
            if (OnChangeEventObject == SelectedCodes)
            {
                return;
            }
            OnChangeEventObject = SelectedCodes;

            StatisticsRequest.FilterOpportunities = SelectedCodes;
            await QueryData();
        }

        // Query for submittal status counts for each time aggregated group, re-render table data and chart if there are results
        private async Task QueryData()
        {
            // The flags are set and the page re-rendered before any await, so loading indicators
            // show during the queries.
            IsLoadingStats = true;
            IsLoadingChart = true;
            StyleButtons();
            StateHasChanged();

            // Example: ByWeek, year 2023, month 2 gives 2023-02-01 to 2023-02-28 23:59:59.999;
            // ByMonth, year 2023 gives the whole year; Unknown or year 0 gives 2000 to now.
            if (StatisticsRequest.QueryAggregation != QueryAggregationDto.Unknown && SelectedAggYear != 0)
            {
                if (StatisticsRequest.QueryAggregation == QueryAggregationDto.ByWeek && SelectedWeekAggMonth != 0)
                {
                    StatisticsRequest.FilterQueryStartTime = new DateTime(SelectedAggYear, SelectedWeekAggMonth, 1);
                    StatisticsRequest.FilterQueryEndTime = new DateTime(SelectedAggYear, SelectedWeekAggMonth, DateTime.DaysInMonth(SelectedAggYear, SelectedWeekAggMonth), 23, 59, 59, 999);
                }
                else
                {
                    StatisticsRequest.FilterQueryStartTime = new DateTime(SelectedAggYear, 1, 1);
                    StatisticsRequest.FilterQueryEndTime = new DateTime(SelectedAggYear, 12, 31, 23, 59, 59, 999);
                }
            }
            else
            {
                StatisticsRequest.FilterQueryStartTime = new DateTime(2000, 1, 1);
                StatisticsRequest.FilterQueryEndTime = DateTime.UtcNow;
            }

            SubmittalStatisticsResponseDto statsData = await APIClient!.QuerySubmittalStatistics(StatisticsRequest);

            StatTimeAggregateGroups = statsData.TimeAggregateGroups;
            // Adds only codes not already present, keeping first-seen order.
            statsData.CoreIncentiveCodes.ForEach(incentiveCode =>
            {
                if (!CoreIncentiveCodes.Contains(incentiveCode))
                {
                    CoreIncentiveCodes.Add(incentiveCode);
                }
            });
            TotalSubmittalCount = statsData.TotalSubmittals;
            OperatingCompanies = statsData.OperatingCompanies;

            // Grand totals add up every status group in every period.
            SubmittalsGrandTotal = StatTimeAggregateGroups.Sum(x => x.SubmittalStatusGroups.Sum(y => y.NumberOfSubmittals));
            MeasuresGrandTotal = StatTimeAggregateGroups.Sum(x => x.SubmittalStatusGroups.Sum(y => y.NumberOfMeasures));
            IncentivesGrandTotal = StatTimeAggregateGroups.Sum(x => x.SubmittalStatusGroups.Sum(y => y.SumOfIncentives));
            // Share of all submittals, e.g. 30 of 120 gives 0.25; with a total of zero the double
            // division gives NaN or infinity instead of throwing.
            PercentageGrandTotal = StatTimeAggregateGroups.Sum(x => x.SubmittalStatusGroups.Sum(y => y.NumberOfSubmittals)) / (double)TotalSubmittalCount;

            // Statistics are rendered before the chart query, so the table appears while the chart
            // is still loading.
            IsLoadingStats = false;
            StateHasChanged();

            ApplicationsToDateChartResponseDto chartData = await APIClient.QueryChartData(StatisticsRequest);

            // Groups are sorted by start time so the chart runs in chronological order.
            ChartTimeAggregateGroups = chartData.ApplicationsToDateChartTimeAggregateGroup.OrderBy(x => x.StartTime).ToList();

            IsLoadingChart = false;
            StateHasChanged();
        }

        private void StyleButtons()
        {
            WeekButtonId = default;
            MonthButtonId = default;
            YearButtonId = default;

            switch (StatisticsRequest.QueryAggregation)
            {
                case QueryAggregationDto.ByWeek:
                    WeekButtonId = "selected-button";
                    break;
                case QueryAggregationDto.ByMonth:
                    MonthButtonId = "selected-button";
                    break;
                case QueryAggregationDto.ByYear:
                    YearButtonId = "selected-button";
                    break;
                // Any other aggregation, including Unknown, highlights the week button.
                default:
                    WeekButtonId = "selected-button";
                    break;
            }
        }

        /// <summary>
        /// Writes a header row, then for each period a summary row followed by one row per status,
        /// then a grand-total row. Fields are joined with ", ". Period rows use ".00" for
        /// incentives and divide by TotalSubmittalCount; status rows use "$0.00" and the server's
        /// PercentOfAppStatus.
        /// </summary>
        private async void GenerateCSV()
        {
            var csv = new StringBuilder();
            var newLine = $"Time Aggregate, Status, Submittals, Measures, Sum of Confirmed Incentives, Percentage of Total Submitted";
            csv.AppendLine(newLine);
            StatTimeAggregateGroups.ForEach(timeGroup =>
            {
                // Dates use the current culture's short format, and the status column is left
                // empty on summary rows.
                newLine = $"{timeGroup.StartTime.ToShortDateString()} - {timeGroup.EndTime.ToShortDateString()}, , {timeGroup.SubmittalStatusGroups.Sum(x => x.NumberOfSubmittals)}, {timeGroup.SubmittalStatusGroups.Sum(x => x.NumberOfMeasures)}, {timeGroup.SubmittalStatusGroups.Sum(x => x.SumOfIncentives).ToString(".00")}, {(timeGroup.SubmittalStatusGroups.Sum(y => y.NumberOfSubmittals) / (double)TotalSubmittalCount).ToString("P02")}";
                csv.AppendLine(newLine);
                timeGroup.SubmittalStatusGroups.ForEach(statusGroup =>
                {
                    newLine = $", {statusGroup.SubmittalStatusValue}, {statusGroup.NumberOfSubmittals}, {statusGroup.NumberOfMeasures}, {statusGroup.SumOfIncentives.ToString("$0.00")}, {statusGroup.PercentOfAppStatus.ToString("P02")}";
                    csv.AppendLine(newLine);
                });
            });
            newLine = $"Grand Total, , {SubmittalsGrandTotal}, {MeasuresGrandTotal}, {IncentivesGrandTotal.ToString("$0.00")}, {PercentageGrandTotal.ToString("P02")}";
            csv.AppendLine(newLine);
            // The text is encoded as UTF-8 and sent as base64 with a file name and MIME type to
            // the JavaScript function, which handles the download.
            var bytes = Encoding.UTF8.GetBytes(csv.ToString());

            await JsInterop!.InvokeVoidAsync(
                    "jsOpenFileNewTab",
                    "Report.csv", "application/octet-stream",
                    Convert.ToBase64String(bytes)
                );
        }

        // Toggle chart between submittal and measure counts
        private void OnChartClickHandler(ChartSeriesClickEventArgs args)
        {
            // A click on any series switches the chart between submittal and measure counts.
            IsChartSubmittals = !IsChartSubmittals;
        }

        /// <summary>
        /// Chart row for one application; instances created here always start visible.
        /// </summary>
        public class ApplicationChartSeries
        {
            public string ApplicationId { get; set; }

            public string ApplicationName { get; set; }

            public ChartSeries Series { get; set; }

            public bool IsVisible { get; set; }
        }
    }
}
