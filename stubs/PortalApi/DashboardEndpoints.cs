// Stand-in for the portal's backend API server: the firm dashboard, channel downloads and the reports,
// all counted from the stored submittals. Written from the callers: FirmDashboard, Downloads and Reports.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public static class DashboardEndpoints
    {
        private static decimal TotalValue(SubmittalRecord s) => SubmittalRecord.Value(s.Submittal.Measures ?? new List<MeasureDto>());

        private static SubmittalDashboardDto Dashboard(Store store, SubmittalRecord s)
        {
            var channel = store.Channel(s.ChannelId).Workspace;
            var d = s.Current();
            return new SubmittalDashboardDto
            {
                Id = d.Id, ChannelId = s.ChannelId, ChannelFirmId = s.ChannelFirmId, ChannelUserId = s.ChannelUserId, Name = d.Name, Number = d.Number,
                FileUploadGroupNumber = store.FileUploadGroups.FirstOrDefault(g => g.Submittals?.Any(x => x.Id == d.Id) == true)?.FileUploadGroupNumber,
                ChannelFirmName = store.Firms.FirstOrDefault(f => f.ChannelFirmId == s.ChannelFirmId)?.Name,
                ChannelUserName = store.User(s.ChannelUserId)?.Email,
                ApplicationId = d.ApplicationId, ApplicationDescription = d.ApplicationDescription, ZipCode = d.ZipCode, AccountNumber = d.AccountNumber,
                CreatedDate = s.CreatedDate, SubmittedDate = d.SubmittedDate, TotalValue = TotalValue(s), Status = s.Status, TestMode = d.TestMode,
                CurrentSubmittalPropertyValues = d.CurrentSubmittalPropertyValues,
                ApplicationQualifiers = d.ApplicationQualifiers, ChannelQualifiers = d.ChannelQualifiers,
                TermsAndConditionsAgreement = d.TermsAndConditionsAgreement, IsApplicationSigned = !string.IsNullOrEmpty(d.ApplicantSignature),
                WorkflowProcessValid = channel.ProjectWorkflow?.Processes?.Any(p => p.Id == d.CurrentWorkflowProcess) == true,
                IsEditable = SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(channel.SubmittalEditableQualifyingExpression, d),
                IsRemovable = SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(channel.SubmittalDeletableQualifyingExpression, d)
            };
        }

        /// <summary>
        /// The store keeps no utility account types, so a submittal's account type (id and
        /// description) stands for the operating company it carries.
        /// </summary>
        private static string OperatingCompany(SubmittalRecord s) => s.Submittal.UtilityAccountTypeId;

        private static string IncentiveCode(MeasureDto m) => m.SelectedOutputRule;

        private static List<MeasureDto> Measures(SubmittalRecord s, SubmittalStatisticsRequestDto r) => (s.Submittal.Measures ?? new List<MeasureDto>())
            .Where(m => r.FilterOpportunities?.Any() != true || r.FilterOpportunities.Contains(IncentiveCode(m))).ToList();

        /// <summary>
        /// The channel's submitted submittals (a draft has no submitted date) within the request's
        /// time and filters, grouped by the period of their submitted date.
        /// </summary>
        private static List<IGrouping<DateTime, SubmittalRecord>> Periods(Store store, SubmittalStatisticsRequestDto r) => store.Submittals
            .Where(s => s.ChannelId == r.ChannelId && s.Submittal.SubmittedDate != default
                && s.Submittal.SubmittedDate >= r.FilterQueryStartTime && s.Submittal.SubmittedDate <= r.FilterQueryEndTime
                && (r.FilterOperatingCompanies?.Any() != true || r.FilterOperatingCompanies.Contains(OperatingCompany(s)))
                && (r.FilterApplications?.Any() != true || r.FilterApplications.Contains(s.Submittal.ApplicationId))
                && (r.FilterOpportunities?.Any() != true || Measures(s, r).Any()))
            .GroupBy(s => PeriodStart(s.Submittal.SubmittedDate.Date, r.QueryAggregation)).OrderBy(g => g.Key).ToList();

        private static DateTime PeriodStart(DateTime d, QueryAggregationDto aggregation) => aggregation == QueryAggregationDto.ByYear ? new DateTime(d.Year, 1, 1)
            : aggregation == QueryAggregationDto.ByWeek ? d.AddDays(-(int)d.DayOfWeek) : new DateTime(d.Year, d.Month, 1);

        private static DateTime PeriodEnd(DateTime start, QueryAggregationDto aggregation) => (aggregation == QueryAggregationDto.ByYear ? start.AddYears(1)
            : aggregation == QueryAggregationDto.ByWeek ? start.AddDays(7) : start.AddMonths(1)).AddTicks(-1);

        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetSubmittalDashboardDtos", call =>
            {
                var request = call.Arg<GetSubmittalRequestDto>("request");
                var records = call.Store.Submittals.Where(s => s.ChannelId == request.ChannelId && s.ChannelFirmId == request.ChannelFirmId
                    && (request.IncludeDraft || s.Status != "Draft") && (request.IncludeTest || !s.Submittal.TestMode)).ToList();
                return new GetSubmittalResponseDto
                {
                    SubmittalCount = records.Count,
                    SubmittalDtos = records.OrderByDescending(s => s.CreatedDate).Take(request.Limit).Select(s => Dashboard(call.Store, s)).ToList()
                };
            });

            // One category per month of the range; per status the count, the value and each month's value, by created date.
            api.MapApi("GetChannelFirmSubmittalStats", call =>
            {
                var range = call.Arg<DateRangeDto>("dateRange");
                var months = new List<DateTime>();
                for (var month = new DateTime(range.StartTimestamp.Year, range.StartTimestamp.Month, 1); month <= range.EndTimestamp; month = month.AddMonths(1))
                {
                    months.Add(month);
                }
                var records = call.Store.Submittals.Where(s => s.ChannelFirmId == call.Arg<string>("channelFirmId")
                    && s.CreatedDate >= range.StartTimestamp && s.CreatedDate <= range.EndTimestamp).ToList();
                return new SubmittalStatisticsResponse
                {
                    BarChartCatagories = months.Select(m => m.ToString("yyyy-MM-dd")).ToList(),
                    BarChartSeriesDataGroups = records.GroupBy(s => s.Status).Select(g => new SubmittalStatisticsGroup
                    {
                        GroupName = g.Key,
                        TotalCount = g.Count(),
                        TotalValue = g.Sum(TotalValue),
                        Data = months.Select(m => (object)g.Where(s => s.CreatedDate.Year == m.Year && s.CreatedDate.Month == m.Month).Sum(TotalValue)).ToList()
                    }).ToList()
                };
            });

            api.MapApi("RemoveSubmittal", call => call.Store.Submittals.RemoveAll(s => s.Submittal.Id == call.Arg<string>("submittalId")) > 0);

            api.MapApi("GetSubmittalFileUploadGroups", call =>
            {
                var request = call.Arg<SubmittalFileUploadGroupRequest>("requestData");
                return call.Store.FileUploadGroups.Where(g => g.ChannelId == request.ChannelId && g.ChannelFirmId == request.ChannelFirmId).ToList();
            });

            api.MapApi("GetChannelDocument", call => call.Store.ChannelDocuments.Where(c => call.Store.Document(c.Id)?.ChannelId == call.Arg<string>("channelId")).ToList());

            // Per period and status: submittals, their measures (of the filtered codes) and those measures' value, and their share of all the channel's submitted submittals.
            api.MapApi("QuerySubmittalStatistics", call =>
            {
                var request = call.Arg<SubmittalStatisticsRequestDto>("request");
                var submitted = call.Store.Submittals.Where(s => s.ChannelId == request.ChannelId && s.Submittal.SubmittedDate != default).ToList();
                var periods = Periods(call.Store, request);
                return new SubmittalStatisticsResponseDto
                {
                    TotalSubmittals = submitted.Count,
                    OperatingCompanies = submitted.Where(s => OperatingCompany(s) != null).GroupBy(OperatingCompany).ToDictionary(g => g.Key, g => g.First().Submittal.UtilityAccountTypeDescription ?? g.Key),
                    CoreIncentiveCodes = periods.SelectMany(g => g).SelectMany(s => s.Submittal.Measures ?? new List<MeasureDto>()).Select(IncentiveCode).Where(c => c != null).Distinct().ToList(),
                    TimeAggregateGroups = periods.Select(g => new TimeAggregateGroupDto
                    {
                        StartTime = g.Key,
                        EndTime = PeriodEnd(g.Key, request.QueryAggregation),
                        SubmittalStatusGroups = g.GroupBy(s => s.Status).Select(status => new SubmittalStatusGroupDto
                        {
                            SubmittalStatusValue = status.Key,
                            NumberOfSubmittals = status.Count(),
                            NumberOfMeasures = status.Sum(s => Measures(s, request).Count),
                            SumOfIncentives = (double)status.Sum(s => SubmittalRecord.Value(Measures(s, request))),
                            PercentOfAppStatus = status.Count() / (double)submitted.Count
                        }).ToList()
                    }).ToList()
                };
            });

            api.MapApi("QueryChartData", call =>
            {
                var request = call.Arg<SubmittalStatisticsRequestDto>("request");
                return new ApplicationsToDateChartResponseDto
                {
                    ApplicationsToDateChartTimeAggregateGroup = Periods(call.Store, request).Select(g => new ApplicationsToDateChartTimeAggregateGroupDto
                    {
                        StartTime = g.Key,
                        EndTime = PeriodEnd(g.Key, request.QueryAggregation),
                        ApplicationChartGroups = g.GroupBy(s => s.Submittal.ApplicationId).Select(a => new ApplicationChartGroupDto
                        {
                            ApplicationId = a.Key,
                            NumberOfSubmittals = a.Count(),
                            NumberOfMeasures = a.Sum(s => Measures(s, request).Count)
                        }).ToList()
                    }).ToList()
                };
            });
        }
    }
}
