namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public enum UserActionTokenTypeDto
    {
        FirmLinking,
        PasswordSet,
        PasswordReset,
        SetInitialPassword,
        Unlock,
        User,
        ChangeFirm,
        UserRegistration,
        UserSetPassword
    }
}
