/*
 * Reports whether a reset token is valid, together with its username.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ResetPasswordTokenResponse
    {
        public bool ValidToken { get; set; }
        public string Username { get; set; }
    }
}
