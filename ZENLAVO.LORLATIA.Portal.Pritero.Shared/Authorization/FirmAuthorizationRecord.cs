/*
 * A user's firm within a channel; membership checks match on ChannelFirmId, not FirmId.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    public class FirmAuthorizationRecord
    {
        public string ChannelFirmId { get; set; }
        public string FirmId { get; set; }
        public string Role { get; set; }
    }
}
