/*
 * Holds a firm registration: channel id, an Id, first and last name, email and phone, the
 * requested company name and address, and attribute values. FirmAttributeValues has no
 * initializer, so it is null unless set.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class FirmRegistrationRequestDto
    {
        public string ChannelId { get; set; }
        public List<FirmAttributeValueDto> FirmAttributeValues { get; set; }
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string RequestedCompanyName { get; set; }
        public string CompanyAddress { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyState { get; set; }
        public string CompanyZipcode { get; set; }
    }
}
