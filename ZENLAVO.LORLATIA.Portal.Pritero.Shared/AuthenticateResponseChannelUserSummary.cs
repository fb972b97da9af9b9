/*
 * Per-channel summary inside an AuthenticateResponse: the channel's identity, the user's roles
 * there, the default firm id and the firm list.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AuthenticateResponseChannelUserSummary
    {
        public string ChannelId { get; set; }
        public string ChannelName { get; set; }
        public string ChannelAlias { get; set; }
        /// <summary>
        /// Starts as an empty list, while Firms stays null unless it is set.
        /// </summary>
        public List<string> ChannelUserRoles { get; set; } = new List<string>();
        public string DefaultChannelFirmId { get; set; }
        public List<AuthenticateResponseChannelFirmSummary> Firms { get; set; }
    }
}
