/*
 * Backs the new-user form. Name, the address fields, PhoneNumber and EmailAddress pass through to
 * a ContactInformationDto. Username, Firm, Password and ConfirmPassword are plain properties that
 * never reach that DTO, so a caller must read them from this object.
 */
using System.ComponentModel.DataAnnotations;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// Form model for a new user: the contact fields read and write the wrapped DTO, while the
    /// account fields (user name, firm, passwords) are held here.
    /// </summary>
    public class UserContactInfoViewModel
    {
        /// <summary>
        /// Every contact property dereferences this, so it must be non-null before the form binds.
        /// </summary>
        public ContactInformationDto _model;

        public string Username { get; set; }
        public string Firm { get; set; }

        [Required]
        public string Password { get; set; }

        /// <summary>
        /// Only checks equality with Password. For example, "abc1" against "abc" fails with the
        /// message above, and leaving it unset while Password is set also fails, because null does
        /// not equal a string.
        /// </summary>
        [Compare(nameof(Password), ErrorMessage = "The passwords do not match.")]
        public string ConfirmPassword { get; set; }

        [Required]
        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        public string Title
        {
            get => _model.Title;
            set => _model.Title = value;
        }

        public string Address
        {
            get => _model.Address;
            set => _model.Address = value;
        }

        public string City
        {
            get => _model.City;
            set => _model.City = value;
        }

        public string State
        {
            get => _model.State;
            set => _model.State = value;
        }

        public string Zip
        {
            get => _model.Zip;
            set => _model.Zip = value;
        }

        public string PhoneNumber
        {
            get => _model.PhoneNumber;
            set => _model.PhoneNumber = value;
        }

        [Required]
        [EmailAddress]
        public string EmailAddress
        {
            get => _model.EmailAddress;
            set => _model.EmailAddress = value;
        }

        public UserContactInfoViewModel(ContactInformationDto model)
        {
            _model = model;
        }
    }
}
