// Stand-in for the portal's backend API server: the processing events of uploaded submittal files.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        public List<SubmittalFileUploadChannelEventDto> FileUploadEvents { get; set; } = new List<SubmittalFileUploadChannelEventDto>();
    }
}
