using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/opportunityConfiguration/{channelId}/{applicationId}/{opportunityId}")]
    public partial class OpportunityConfiguration
    {
        /// <summary>
        /// The mapping tabs render only while this is non-null, and each mapping list is skipped
        /// when null or empty.
        /// </summary>
        private OpportunityDto SelectedOpportunity { get; set; }
        private DisplayInputDto SelectedDisplayInput { get; set; }
        /// <summary>
        /// This is two-way bound to the edit window's visibility, so closing the window writes
        /// false back here.
        /// </summary>
        private bool IsEditDisplayInputVisible { get; set; }
    }
}
