// Stand-in for the portal's backend API server: the incentive templates behind the applications' opportunities.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// Each template's id is the id of the opportunity incentive that uses it.
        /// </summary>
        public List<IncentiveTemplateDto> IncentiveTemplates { get; set; } = new List<IncentiveTemplateDto>();
    }
}
