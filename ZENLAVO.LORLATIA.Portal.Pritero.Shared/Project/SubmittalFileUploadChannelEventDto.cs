/*
 * Records one processing event for an uploaded submittal file: who uploaded it, when, a message,
 * whether processing finished, how many submittals were created and any errors.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalFileUploadChannelEventDto
    {
        public string Id { get; set; }
        public string ChannelId { get; set; }
        public string ChannelUserId { get; set; }
        public string ChannelFirmId { get; set; }
        public DateTime Timestamp { get; set; }
        public string Message { get; set; }
        public bool IsProcessedComplete { get; set; }
        public string SubmittalFileUploadGroupId { get; set; }
        public int SubmittalsCreatedCount { get; set; }
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public List<string> Errors { get; set; }
    }
}
