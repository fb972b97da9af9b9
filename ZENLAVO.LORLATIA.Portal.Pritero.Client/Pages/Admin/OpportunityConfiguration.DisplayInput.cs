/*
 * Adds two pieces of page state for display inputs: the selected DisplayInputDto and a flag for
 * whether its edit view is shown.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class OpportunityConfiguration
    {
        private DisplayInputDto SelectedDisplayInput { get; set; }
        /// <summary>
        /// Starts false, so the edit view stays hidden until code sets this flag.
        /// </summary>
        private bool IsEditDisplayInputVisible { get; set; }
    }
}
