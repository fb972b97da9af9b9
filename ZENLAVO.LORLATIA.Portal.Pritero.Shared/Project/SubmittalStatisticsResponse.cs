/*
 * Returns bar chart data as BarChartCatagories labels plus a list of SubmittalStatisticsGroup
 * series.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalStatisticsResponse
    {
        public List<string> BarChartCatagories { get; set; }
        public List<SubmittalStatisticsGroup> BarChartSeriesDataGroups { get; set; }
    }
}
