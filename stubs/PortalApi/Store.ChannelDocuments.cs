// Stand-in for the portal's backend API server: the channel documents offered for download.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// Each one's Id is that of its file in Documents, whose ChannelId names its channel.
        /// </summary>
        public List<ChannelDocumentDto> ChannelDocuments { get; set; } = new List<ChannelDocumentDto>();
    }
}
