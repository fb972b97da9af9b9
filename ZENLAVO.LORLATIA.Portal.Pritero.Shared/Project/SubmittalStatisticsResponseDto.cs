/*
 * Returns statistics split into time buckets of per-status groups, with incentive codes, the total
 * submittal count and a string-to-string dictionary of operating companies.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalStatisticsResponseDto
    {
        public List<TimeAggregateGroupDto> TimeAggregateGroups { get; set; }
        public List<string> CoreIncentiveCodes { get; set; }
        public int TotalSubmittals { get; set; }
        public Dictionary<string, string> OperatingCompanies { get; set; }
    }
}
