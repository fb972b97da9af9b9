/*
 * Holds one contact's name, title, mailing address, phone number and email address, all as free
 * text with no format checks in this class.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ContactInformationDto
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
    }
}
