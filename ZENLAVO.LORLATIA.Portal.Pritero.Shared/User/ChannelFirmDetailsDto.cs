/*
 * Holds a firm's details: name, street address, city, state, zip, website, phone and fax, plus
 * contacts and attribute values.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ChannelFirmDetailsDto
    {
        public List<ContactInformationDto> Contacts { get; set; }
        /// <summary>
        /// Starts as an empty list, while Contacts stays null until assigned.
        /// </summary>
        public List<FirmAttributeValueDto> Attributes { get; set; } = new List<FirmAttributeValueDto>();
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Website { get; set; }
        public string PhoneNumber { get; set; }
        public string FaxNumber { get; set; }
    }
}
