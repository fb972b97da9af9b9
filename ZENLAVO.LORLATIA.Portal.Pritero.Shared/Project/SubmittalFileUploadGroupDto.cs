/*
 * Describes one batch of submittals created from a single uploaded file, with the uploading firm
 * and user, the upload time, the channel ids, a document id and the summaries of the resulting
 * submittals.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalFileUploadGroupDto
    {
        public string FileUploadGroupNumber { get; set; }
        public string FirmName { get; set; }
        public string UserName { get; set; }
        public DateTime UploadedTimestamp { get; set; }
        public List<SubmittalSummaryDto> Submittals { get; set; }
        public string Id { get; set; }
        public string ChannelId { get; set; }
        public string ChannelUserId { get; set; }
        public string ChannelFirmId { get; set; }
        public string DocumentId { get; set; }
    }
}
