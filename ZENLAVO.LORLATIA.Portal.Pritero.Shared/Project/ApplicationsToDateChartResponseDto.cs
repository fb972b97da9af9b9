/*
 * Wraps the time-bucketed groups of the applications-to-date chart; the list starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationsToDateChartResponseDto
    {
        public List<ApplicationsToDateChartTimeAggregateGroupDto> ApplicationsToDateChartTimeAggregateGroup { get; set; }
    }
}
