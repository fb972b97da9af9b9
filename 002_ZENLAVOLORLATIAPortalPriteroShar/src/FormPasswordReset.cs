namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class FormPasswordReset
    {
        public string NewPassword { get; set; }
        public string ConfirmNewPassword { get; set; }
    }
}
