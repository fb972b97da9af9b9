/*
 * Names a user, a channel and firm ids; FirmsAsMember starts as an empty list, so it is not null
 * unless reassigned.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class PortalUserInviteRequestDto
    {
        public string Username { get; set; }
        public string ChannelId { get; set; }
        public List<string> FirmsAsMember { get; set; } = new List<string>();
    }
}
