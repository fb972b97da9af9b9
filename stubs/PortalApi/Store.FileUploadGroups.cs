// Stand-in for the portal's backend API server: groups of submittals uploaded in one file.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        public List<SubmittalFileUploadGroupDto> FileUploadGroups { get; set; } = new List<SubmittalFileUploadGroupDto>();
    }
}
