/*
 * Carries the filters and paging values for fetching submittals: channel and firm, draft and test
 * flags, status and search text, a date window, a batch and application ids.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class GetSubmittalRequestDto
    {
        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
        public bool IncludeDraft { get; set; }
        public bool IncludeTest { get; set; }
        public int Limit { get; set; }
        public string SearchStatus { get; set; }
        public string SearchTerm { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset start or end date reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime SearchStartDate { get; set; }
        public DateTime SearchEndDate { get; set; }
        public int Skip { get; set; }
        public string BatchId { get; set; }
        public List<string> ApplicationIds { get; set; }
    }
}
