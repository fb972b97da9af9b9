// Stand-in for the portal's backend API server: a firm's details, attributes and contacts, written from OrganizationManagement.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    /// <summary>
    /// A firm without a ChannelFirmId is not linked to its channel yet (GetUnlinkedFirms).
    /// </summary>
    public partial class FirmRecord
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string PhoneNumber { get; set; }
        public string Website { get; set; }
        public string FaxNumber { get; set; }
        /// <summary>
        /// The name of one of the contacts.
        /// </summary>
        public string PrimaryContact { get; set; }
        public List<ContactInformationDto> Contacts { get; set; } = new List<ContactInformationDto>();
        public List<FirmAttributeValueDto> Attributes { get; set; } = new List<FirmAttributeValueDto>();

        /// <summary>
        /// Takes the details of the firm as sent; an attribute sent without a value is removed.
        /// </summary>
        public void Update(FirmDto firm)
        {
            Name = firm.Name;
            Address = firm.Address;
            City = firm.City;
            State = firm.State;
            ZipCode = firm.ZipCode;
            PhoneNumber = firm.PhoneNumber;
            Website = firm.Website;
            FaxNumber = firm.FaxNumber;
            Contacts = firm.Contacts ?? new List<ContactInformationDto>();
            Attributes = (firm.Attributes ?? new List<FirmAttributeValueDto>()).Where(a => a.Value != null).ToList();
        }
    }
}
