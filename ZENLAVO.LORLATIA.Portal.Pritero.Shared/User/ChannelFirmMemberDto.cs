/*
 * Records one user's membership in a firm and its membership type.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ChannelFirmMemberDto
    {
        public string ChannelUserId { get; set; }
        public FirmMemberTypeDto MembershipType { get; set; }
    }
}
