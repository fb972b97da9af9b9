/*
 * One channel inside UserAuthorizationData; ChannelAuthorization finds it by ChannelId, then tests
 * Roles for role checks and each firm's ChannelFirmId for firm membership.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    public class ChannelAuthorizationRecord
    {
        public string ChannelId { get; set; }
        /// <summary>
        /// ChannelUserRoleType names.
        /// </summary>
        public List<string> Roles { get; set; } = new List<string>();
        public List<FirmAuthorizationRecord> Firms { get; set; } = new List<FirmAuthorizationRecord>();
    }
}
