/*
 * Bundles a channel id with the loaded channel, one application version and a publish task.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ChannelWorkspaceDto
    {
        public string ChannelId { get; set; }
        public ChannelDto Channel { get; set; }
        public ApplicationVersionDto Application { get; set; }
        public ChannelPublishTasksDto PublishTask { get; set; }
    }
}
