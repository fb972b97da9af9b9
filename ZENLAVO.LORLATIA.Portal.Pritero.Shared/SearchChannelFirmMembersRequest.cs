/*
 * Filters a firm's members by name and permissions, paged with Limit and Page, both 0 unless set.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SearchChannelFirmMembersRequest
    {
        public string ChannelFirmId { get; set; }
        public string NameFilter { get; set; }
        public int Limit { get; set; }
        public int Page { get; set; }
        public List<string> Permissions { get; set; }
    }
}
