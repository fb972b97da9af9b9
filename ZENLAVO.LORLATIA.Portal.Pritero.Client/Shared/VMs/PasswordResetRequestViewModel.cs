using System.ComponentModel.DataAnnotations;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// Form model for asking a password reset link.
    /// </summary>
    public class PasswordResetRequestViewModel
    {
        [Required]
        public string EmailAddress { get; set; }
    }
}
