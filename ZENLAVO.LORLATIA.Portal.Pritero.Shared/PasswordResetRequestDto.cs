/*
 * Names the reset target by user id, channel id and username.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class PasswordResetRequestDto
    {
        public string UserId { get; set; }
        public string ChannelId { get; set; }
        public string Username { get; set; }
    }
}
