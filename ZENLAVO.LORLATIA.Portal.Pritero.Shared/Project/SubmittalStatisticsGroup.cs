/*
 * Holds one chart series group: its name, count, decimal total value and untyped data points.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalStatisticsGroup
    {
        public string GroupName { get; set; }
        public int TotalCount { get; set; }
        public decimal TotalValue { get; set; }
        public List<object> Data { get; set; }
    }
}
