/*
 * Binds the registration form to a FirmRegistrationRequestDto through pass-through properties and
 * carries the data-annotation rules that a form validates against. Id, the contact fields, the
 * company fields and FirmAttributeValues all read and write _model. FirmAttributeVMs, IsVisible,
 * UnlinkedFirmId and UpdatedFirmName live only on this object, so they reach the DTO only if a
 * caller copies them across.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// Wraps a firm registration request. The request fields read and write the wrapped DTO, which
    /// is what gets sent; visibility, the attribute view models and the firm to link to are UI
    /// state kept here.
    /// </summary>
    public class FirmRegistrationRequestViewModel
    {
        public FirmRegistrationRequestDto _model;

        public string Id
        {
            get => _model.Id;
            set => _model.Id = value;
        }

        /// <summary>
        /// EmailAddressAttribute lets null through, so Required is what rejects an empty address.
        /// </summary>
        [Required]
        [EmailAddress]
        public string EmailAddress
        {
            get => _model.EmailAddress;
            set => _model.EmailAddress = value;
        }

        /// <summary>
        /// Nullable in type only: Required still rejects null, an empty string and a
        /// whitespace-only name.
        /// </summary>
        [Required]
        public string? FirstName
        {
            get => _model.FirstName;
            set => _model.FirstName = value;
        }

        [Required]
        public string LastName
        {
            get => _model.LastName;
            set => _model.LastName = value;
        }

        [Required]
        public string PhoneNumber
        {
            get => _model.PhoneNumber;
            set => _model.PhoneNumber = value;
        }

        public string RequestedCompanyName
        {
            get => _model.RequestedCompanyName;
            set => _model.RequestedCompanyName = value;
        }

        public string CompanyAddress
        {
            get => _model.CompanyAddress;
            set => _model.CompanyAddress = value;
        }

        public string CompanyCity
        {
            get => _model.CompanyCity;
            set => _model.CompanyCity = value;
        }

        public string CompanyState
        {
            get => _model.CompanyState;
            set => _model.CompanyState = value;
        }

        /// <summary>
        /// The only company field marked Required; the other company fields may be left blank.
        /// </summary>
        [Required]
        public string CompanyZipcode
        {
            get => _model.CompanyZipcode;
            set => _model.CompanyZipcode = value;
        }

        /// <summary>
        /// Get and set hand over the DTO's own list reference, and nothing here keeps it in step
        /// with FirmAttributeVMs.
        /// </summary>
        public List<FirmAttributeValueDto> FirmAttributeValues
        {
            get => _model.FirmAttributeValues;
            set => _model.FirmAttributeValues = value;
        }

        public List<FirmAttributeViewModel> FirmAttributeVMs { get; set; } = new();
        public bool IsVisible { get; set; }
        public string UnlinkedFirmId { get; set; } = string.Empty;
        public string UpdatedFirmName { get; set; } = string.Empty;

        public FirmRegistrationRequestViewModel(FirmRegistrationRequestDto model)
        {
            _model = model;
        }
    }
}
