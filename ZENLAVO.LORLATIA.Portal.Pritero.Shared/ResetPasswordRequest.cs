/*
 * Carries the channel, the reset token id and the new password text.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ResetPasswordRequest
    {
        public string ChannelId { get; set; }
        public string TokenId { get; set; }
        public string Password { get; set; }
    }
}
