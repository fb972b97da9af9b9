/*
 * Lists a channel in summary form; unlike ChannelStyleDto, Enabled here is a string, not a bool.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelSummaryDto
    {
        public string Id { get; set; }        
        public string Name { get; set; }
        public int ActiveVersion { get; set; }
        public bool WorkspaceExists { get; set; }        
        public string Enabled { get; set; }        
    }
}
