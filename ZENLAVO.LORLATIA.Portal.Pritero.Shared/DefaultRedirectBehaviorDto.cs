/*
 * Redirect behavior choice: UserLogin, the zero default, or GuestLogin.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum DefaultRedirectBehaviorDto
    {
        UserLogin,
        GuestLogin
    }
}
