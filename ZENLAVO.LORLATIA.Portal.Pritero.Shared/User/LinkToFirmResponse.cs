/*
 * Reports a link outcome with two flags, both false by default, and a firm name and id.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class LinkToFirmResponse
    {
        public bool IsSuccessful { get; set; }
        public bool PreviouslyLinked { get; set; }
        public string FirmName { get; set; }
        public string FirmId { get; set; }
    }
}
