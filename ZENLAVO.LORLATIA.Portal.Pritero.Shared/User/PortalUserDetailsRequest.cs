/*
 * Three id strings, for channel, channel user and user; any may be null when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class PortalUserDetailsRequest
    {
        public string ChannelId { get; set; }
        public string ChannelUserId { get; set; }
        public string UserId { get; set; }
    }
}
