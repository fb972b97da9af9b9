using System.ComponentModel.DataAnnotations;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    /// <summary>
    /// The reset page validates these before it sends anything: both passwords must match and meet
    /// the length and complexity rule.
    /// </summary>
    public class FormPasswordReset
    {
        [Required]
        [MinLength(8)]
        [RegularExpression(@"^(?=.*[A-Za-z])(?=.*\d).+$", ErrorMessage = "The password needs at least one letter and one digit.")]
        public string NewPassword { get; set; }
        [Required]
        [Compare(nameof(NewPassword), ErrorMessage = "The passwords do not match.")]
        public string ConfirmNewPassword { get; set; }
    }
}
