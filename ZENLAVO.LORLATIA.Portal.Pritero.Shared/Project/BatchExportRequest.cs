/*
 * Picks batches of one type in a channel for export, by id list and a start-to-end date range.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchExportRequest
    {
        public string ChannelId { get; set; }
        public string BatchTypeId { get; set; }
        public List<string> BatchIds { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
