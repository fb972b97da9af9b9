// Stand-in for the portal's backend API server: a channel's editable workspace, as the site administrator last
// saved it, and its publish history.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// Channel id to its saved, unpublished workspace; a channel without one edits what is published.
        /// </summary>
        public Dictionary<string, ChannelDto> ChannelDrafts { get; set; } = new Dictionary<string, ChannelDto>();
        public List<ChannelHistoryDto> ChannelHistories { get; set; } = new List<ChannelHistoryDto>();
    }
}
