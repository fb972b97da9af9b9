/*
 * Summarises one firm as three string identifiers and a name, each null until assigned.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelFirmSearchSummaryDto
    {
        public string Id { get; set; }
        public string ChannelId { get; set; }
        public string CoreId { get; set; }
        public string FirmName { get; set; }        
    }
}
