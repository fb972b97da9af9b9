/*
 * Names the channel and firm whose file upload groups are requested.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalFileUploadGroupRequest
    {
        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
    }
}
