/*
 * Links a channel user id to its core id, its channel and its accepted EULA version.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ChannelUserDto
    {
        public string Id { get; set; }
        public string CoreId { get; set; }
        public string ChannelId { get; set; }
        public int EULAAcceptedVersion { get; set; }
    }
}
