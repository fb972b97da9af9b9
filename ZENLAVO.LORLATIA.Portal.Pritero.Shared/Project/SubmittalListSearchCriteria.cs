/*
 * Gathers the filters and paging for a submittal list search, including a date range and draft and
 * test visibility.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalListSearchCriteria
    {
        public DateTime SearchStartDate { get; set; }
        /// <summary>
        /// Takes today's local date at midnight when the object is constructed; SearchStartDate
        /// stays DateTime.MinValue unless set.
        /// </summary>
        public DateTime SearchEndDate { get; set; } = DateTime.Today;
        public List<string> ApplicationIds { get; set; } = new List<string>();
        public string ChannelId { get; set; }
        public string SearchTerm { get; set; }
        public string SearchStatus { get; set; }
        public string BatchTypeId { get; set; }
        public string BatchId { get; set; }
        /// <summary>
        /// Defaults to 10; Page defaults to 0 and ApplicationIds to an empty list.
        /// </summary>
        public int PageSize { get; set; } = 10;
        public int Page { get; set; }
        public bool CanViewDraftSubmittals { get; set; }
        public bool CanViewTestSubmittals { get; set; }
    }
}
