/*
 * Carries an email and a password for site admin sign-in.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SiteAdminAuthenticateRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
