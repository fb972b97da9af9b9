/*
 * Data needed to create a submittal: the channel, firm, core user id and name, the submittal name,
 * and a test mode flag.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class CreateSubmittalRequest
    {
        public bool TestMode { get; set; }
        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
        public string CoreUserId { get; set; }
        public string CoreUserName { get; set; }
        public string Name { get; set; }
    }
}
