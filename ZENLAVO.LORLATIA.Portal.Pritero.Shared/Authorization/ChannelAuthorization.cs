using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Newtonsoft.Json;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    /// <summary>
    /// Reads the signed-in user's token claims: the role claim (Guest, SiteAdministrator) and the
    /// UserAuthorizationData claim (plain JSON of UserAuthorizationData).
    /// </summary>
    public static class ChannelAuthorization
    {
        public const string UserAuthorizationDataClaimType = "UserAuthorizationData";

        public static bool IsGuest(ClaimsPrincipal user)
        {
            return user?.HasClaim(ClaimTypes.Role, nameof(GlobalUserRoleType.Guest)) == true;
        }

        public static bool IsSiteAdministrator(ClaimsPrincipal user)
        {
            return user?.HasClaim(ClaimTypes.Role, nameof(GlobalUserRoleType.SiteAdministrator)) == true;
        }

        /// <summary>
        /// True when the user belongs to the firm (by its channel firm id) in the channel.
        /// </summary>
        public static bool IsFirmMember(ClaimsPrincipal user, string channelId, string channelFirmId)
        {
            return !string.IsNullOrEmpty(channelFirmId)
                && GetChannel(user, channelId)?.Firms?.Any(x => x.ChannelFirmId == channelFirmId) == true;
        }

        /// <summary>
        /// True when the user holds at least one of the roles in the channel.
        /// </summary>
        public static bool IsChannelMemberWithRole(ClaimsPrincipal user, string channelId, List<string> roles)
        {
            return roles != null && GetChannel(user, channelId)?.Roles?.Any(roles.Contains) == true;
        }

        private static ChannelAuthorizationRecord GetChannel(ClaimsPrincipal user, string channelId)
        {
            var json = user?.FindFirst(UserAuthorizationDataClaimType)?.Value;
            if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(channelId))
            {
                return null;
            }
            try
            {
                var data = JsonConvert.DeserializeObject<UserAuthorizationData>(json);
                return data?.Channels?.FirstOrDefault(x => x.ChannelId == channelId);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
