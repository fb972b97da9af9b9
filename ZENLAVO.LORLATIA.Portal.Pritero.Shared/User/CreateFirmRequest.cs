/*
 * Requests a firm in a channel for a user, carrying a registration request id, a CreateNew flag, a
 * FirmDto and an unlinked firm id.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class CreateFirmRequest
    {
        public string ChannelId { get; set; }
        public string Username { get; set; }
        public string FirmRegistrationRequestId { get; set; }
        public bool CreateNew { get; set; }
        public FirmDto Firm { get; set; }
        public string UnlinkedFirmId { get; set; }
    }
}
