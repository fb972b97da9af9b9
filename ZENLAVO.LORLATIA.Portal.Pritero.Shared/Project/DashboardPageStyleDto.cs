/*
 * Dashboard layout: the static settings plus filtered display groups and both standard and custom
 * submittal info records. All four properties start null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DashboardPageStyleDto
    {
        public DashboardStaticStyleDto StaticStyle { get; set; }
        public List<SubmittalFilteredDisplayGroupDto> SubmittalFilteredDisplayGroups { get; set; }
        public List<SubmittalInfoDisplayRecordDto> SubmittalInfoDisplayRecords { get; set; }
        public List<CustomSubmittalInfoDisplayRecordDto> CustomSubmittalInfoDisplayRecords { get; set; }
    }
}
