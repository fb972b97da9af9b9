/*
 * Request and response for updating one firm member. The request names the channel and firm and
 * carries a user summary. The response returns a summary and an invite result.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UpdateFirmMemberRequest
    {
        public string ChannelId { get; set; } = string.Empty;
        public string ChannelFirmId { get; set; } = string.Empty;
        public PortalUserSummaryDto PortalUser { get; set; } = new PortalUserSummaryDto();
    }

    public class UpdateFirmMemberResponse
    {
        public PortalUserSummaryDto PortalUser { get; set; } = new PortalUserSummaryDto();
        /// <summary>
        /// A public field, not a property, so it stays null until assigned.
        /// </summary>
        public InviteUserResponse InviteUserResponse;
    }
}
