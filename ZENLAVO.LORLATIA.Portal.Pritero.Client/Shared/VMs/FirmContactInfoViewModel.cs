/*
 * Lets a form bind to a single ContactInformationDto: each of the eight string properties is a
 * pass-through getter and setter on _model. The view model therefore holds no contact data of its
 * own, and reading a property right after setting it returns the DTO's new value.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// Wraps one firm contact; every property reads and writes the wrapped DTO.
    /// </summary>
    public class FirmContactInfoViewModel
    {
        /// <summary>
        /// Must be non-null before any property is touched, because a null model makes every get or
        /// set throw NullReferenceException.
        /// </summary>
        public ContactInformationDto _model;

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

        public string EmailAddress
        {
            get => _model.EmailAddress;
            set => _model.EmailAddress = value;
        }

        public FirmContactInfoViewModel(ContactInformationDto model)
        {
            _model = model;
        }
    }
}
