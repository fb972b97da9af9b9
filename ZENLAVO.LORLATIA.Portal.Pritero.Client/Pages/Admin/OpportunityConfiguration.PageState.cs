/*
 * Holds the private state of an admin page that uses AdminLayout: the incentive templates on
 * offer, the selected opportunity, an incentive selection error message, a narrow-width flag, the
 * channel workspace with its stored hashes, and a validating flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    [Layout(typeof(AdminLayout))]
    public partial class OpportunityConfiguration
    {
        #region Properties

        private List<IncentiveTemplateDto> AvailableIncentiveTemplates { get; set; }

        private OpportunityDto? SelectedOpportunity { get; set; }

        private string? IncentiveSelectionErrorMessage { get; set; }

        private bool IsWidthSmall { get; set; }

        private ChannelWorkspaceDto ChannelWorkspace { get; set; }

        private WorkspaceHashesResponse StoredHashes { get; set; }

        /// <summary>
        /// Copies the incoming flag straight into IsWidthSmall, so the argument is taken as the new
        /// width state rather than as a toggle.
        /// </summary>
        private void WidthChanged(bool changed)
        {
            IsWidthSmall = changed;
        }

        private bool IsValidating { get; set; }
        #endregion Properties
    }
}
