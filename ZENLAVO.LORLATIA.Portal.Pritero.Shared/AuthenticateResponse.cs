/*
 * Result of an authentication attempt: a success flag, error text, a JWT, an EULA acceptance flag
 * and one summary per channel.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AuthenticateResponse
    {
        public bool IsSuccessful { get; set; }
        public string Error { get; set; }
        public string JwtToken { get; set; }
        public bool EULAAccepted { get; set; }
        public List<AuthenticateResponseChannelUserSummary> UserChannels { get; set; }
    }
}
