/*
 * One chart time bucket from StartTime to EndTime holding per-application groups. Both times
 * default to DateTime.MinValue, and the list starts null.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationsToDateChartTimeAggregateGroupDto
    {
        public List<ApplicationChartGroupDto> ApplicationChartGroups { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
