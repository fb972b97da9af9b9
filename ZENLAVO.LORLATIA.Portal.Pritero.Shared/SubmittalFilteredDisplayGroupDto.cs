/*
 * Groups submittal statuses under one display label, ordered by Order, with flags for showing
 * counts, filter buttons and charts.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SubmittalFilteredDisplayGroupDto
    {
        public int Order { get; set; }
        public bool ShowCount { get; set; }
        public string DisplayText { get; set; }
        public bool ShowInFilterButtons { get; set; }
        public bool ShowInCharts { get; set; }
        public List<string> FilteredStatusList { get; set; }
    }
}
