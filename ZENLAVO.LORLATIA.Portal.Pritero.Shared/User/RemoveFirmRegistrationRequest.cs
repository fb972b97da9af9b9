/*
 * Pairs a channel id with the id of a firm request.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class RemoveFirmRegistrationRequest
    {
        public string ChannelId { get; set; }
        public string FirmRequestId { get; set; }
    }
}
