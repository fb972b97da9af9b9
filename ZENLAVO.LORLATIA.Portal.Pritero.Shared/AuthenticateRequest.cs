/*
 * Credential request made of a channel id, an email and a password, all plain unchecked strings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AuthenticateRequest
    {
        public string ChannelID { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
