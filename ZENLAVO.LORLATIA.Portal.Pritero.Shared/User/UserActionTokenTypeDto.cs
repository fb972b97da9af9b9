/*
 * Three values, FirmLinking 0, PasswordSet 1 and PasswordReset 2; the other six names are aliases,
 * so Unlock and ChangeFirm both equal 2 and cannot be told apart once stored.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public enum UserActionTokenTypeDto
    {
        FirmLinking,
        PasswordSet,
        PasswordReset,
        SetInitialPassword = PasswordSet,
        Unlock = PasswordReset,
        User = PasswordSet,
        ChangeFirm = PasswordReset,
        UserRegistration = PasswordSet,
        UserSetPassword = PasswordReset
    }
}
