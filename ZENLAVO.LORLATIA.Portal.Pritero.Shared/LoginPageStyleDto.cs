/*
 * Login page settings: two titles, whether guest login is on and what guests may download or view,
 * a switch sending a logged-in user to the firm dashboard, and password reset. All switches
 * default to false.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class LoginPageStyleDto
    {
        public string PrimaryTitle { get; set; }
        public string SecondaryTitle { get; set; }
        public bool GuestLoginEnabled { get; set; }
        public bool AllowGuestAccessToDownload { get; set; }
        public bool AllowGuestAccessToViewSubmittalDetails { get; set; }
        public bool NavigateLoggedInUserToFirmDashboard { get; set; }
        public bool PasswordResetEnabled { get; set; }
        /// <summary>
        /// Four custom content strings cover the upper and lower slots of both the main and the
        /// guest login forms.
        /// </summary>
        public string MainLoginUpperCustomContent { get; set; }
        public string MainLoginLowerCustomContent { get; set; }
        public string GuestLoginUpperCustomContent { get; set; }
        public string GuestLoginLowerCustomContent { get; set; }
    }
}
