/*
 * Requests submittal statistics for a channel over a time window, aggregated by week, month or
 * year and optionally filtered.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalStatisticsRequestDto
    {
        /// <summary>
        /// An unset value is Unknown, the enum's 0 member.
        /// </summary>
        public QueryAggregationDto QueryAggregation { get; set; }
        public string ChannelId { get; set; }
        public DateTime FilterQueryStartTime { get; set; }
        public DateTime FilterQueryEndTime { get; set; }
        public List<string> FilterOperatingCompanies { get; set; }
        public List<string> FilterApplications { get; set; }
        /// <summary>
        /// Only this filter starts as an empty list; the other two are null until set.
        /// </summary>
        public List<string> FilterOpportunities { get; set; } = new List<string>();
    }
}
