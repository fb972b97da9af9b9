/*
 * One firm within a channel summary: its name, its channel firm id and its authorization type as
 * text.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AuthenticateResponseChannelFirmSummary
    {
        public string FirmName { get; set; }
        public string ChannelFirmId { get; set; }
        public string FirmAuthorizationType { get; set; }
    }
}
