/*
 * Request with an email and a channel id but, unlike AuthenticateRequest, no password.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AuthenticateGuestRequest
    {
        public string Email { get; set; }
        public string ChannelID { get; set; }
    }
}
