/*
 * Holds one time bucket, from StartTime to EndTime, with its list of per-status summary groups.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class TimeAggregateGroupDto
    {
        public List<SubmittalStatusGroupDto> SubmittalStatusGroups { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
