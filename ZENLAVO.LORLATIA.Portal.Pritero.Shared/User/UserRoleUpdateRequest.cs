/*
 * Pairs a channel user id with a list of role names, which is null unless assigned.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class UserRoleUpdateRequest
    {
        public string ChannelUserId { get; set; }
        public List<string> Roles { get; set; }
    }
}
