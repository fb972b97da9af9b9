/*
 * Holds firm summaries plus a total stored apart from Firms.Count; the list starts empty, not
 * null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelFirmSearchResult
    {
        public int SearchResultTotal { get; set; }

        public List<ChannelFirmSearchSummaryDto> Firms { get; set; } = new List<ChannelFirmSearchSummaryDto>();
    }
}
