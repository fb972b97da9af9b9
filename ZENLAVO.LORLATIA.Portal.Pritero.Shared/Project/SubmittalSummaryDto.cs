/*
 * Holds a flat row describing one submittal, as listed in SubmittalFileUploadGroupDto.Submittals.
 * It covers identity, channel, firm and user, status, customer and location, dates, total value, a
 * measure count, and flags for measures with constraints or a manual incentive override. It
 * carries MeasureCount but none of the measures themselves, so measure detail must come from
 * elsewhere, such as SubmittalDto.Measures.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalSummaryDto
    {
        public decimal TotalValue { get; set; }
        public string Status { get; set; }
        public string Id { get; set; }
        public bool Deleted { get; set; }
        public string ChannelId { get; set; }
        public int ChannelVersion { get; set; }
        public string ChannelFirmId { get; set; }
        public string ChannelUserId { get; set; }
        public string FileUploadGroupNumber { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string FirmName { get; set; }
        public string UserName { get; set; }
        public string ApplicationDescription { get; set; }
        public string ZipCode { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// Both dates are DateTime.MinValue when not set.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime SubmittedDate { get; set; }
        public int MeasureCount { get; set; }
        public bool HasMeasuresWithConstraints { get; set; }
        public bool HasMeasureWithManualIncentiveOverride { get; set; }
        public string AccountNumber { get; set; }
    }
}
