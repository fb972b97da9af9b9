/*
 * Pairs a recorded submittal property value with the friendly name of its creator and the time it
 * was recorded.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalPropertyValueHistoryDto
    {
        public SubmittalPropertyValueDto SubmittalPropertyValue { get; set; }
        public string CreatedByFriendlyName { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
