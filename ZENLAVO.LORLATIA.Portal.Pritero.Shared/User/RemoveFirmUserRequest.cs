/*
 * Names a channel, a firm by ChannelFirmId and a user by ChannelUserId.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class RemoveFirmUserRequest
    {
        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
        public string ChannelUserId { get; set; }
    }
}
