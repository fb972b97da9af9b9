/*
 * Partial Blazor admin component: its state is three string identifiers, passed in as component
 * parameters, and an integer tab index that starts at zero.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using Telerik.Blazor.Components.TabStrip;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
  public partial class OpportunityConfiguration : ComponentBase
  {
    #region Private Fields

    /// <summary>
    /// Starts at 0, the first position in a zero-based index.
    /// </summary>
    int ActiveTabIndex = 0;

    #endregion Private Fields

    #region Public Properties

    /// <summary>
    /// Blazor sets these from the component's incoming parameters when it renders; each stays null
    /// until supplied, since none has an initializer.
    /// </summary>
    [Parameter]
    public string ChannelId { get; set; }

    [Parameter]
    public string ApplicationId { get; set; }

    [Parameter]
    public string OpportunityId { get; set; }

    #endregion Public Properties
  }
}
