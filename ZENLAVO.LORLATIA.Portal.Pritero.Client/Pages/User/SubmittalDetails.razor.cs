/*
 * Code-behind for a Blazor page that shows one submittal's details to a channel user. On
 * initialization it checks the user's role, then loads the submittal and its detail context from
 * the API. It wraps each measure and form result in view models, builds display records and picks
 * the required outputs. The handlers then switch which measure card is visible, pass document
 * downloads to a JavaScript function, and navigate back to either a checked local returnUrl or the
 * firm dashboard. IsLoading is true while the load runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Microsoft.AspNetCore.Components.Authorization;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  public partial class SubmittalDetails : ComponentBase
  {
    [Inject]
    private IJSRuntime JsInterop { get; set; }

    [Inject]
    private ApiClientService APIClient { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    [Inject]
    private IAuthService AuthService { get; set; }

    [Parameter]
    public string ChannelID { get; set; }

    [Parameter]
    public string FirmID { get; set; }

    [Parameter]
    public string SubmittalID { get; set; }

    [CascadingParameter(Name = "Channel")]
    public UserChannelDto Channel { get; set; }

    [CascadingParameter(Name = "AuthorizationResourceContext")]
    public AuthorizationResourceContext AuthorizationResourceContext { get; set; }

    [CascadingParameter(Name = "Firm")]
    public AuthenticateResponseChannelFirmSummary Firm { get; set; }

    private List<DisplayRecord> DisplayRecords { get; set; }

    private SubmittalDetailsViewModel SelectedSubmittal { get; set; }

    private SubmittalDetailContextDto SubmittalDetailContext { get; set; } = new SubmittalDetailContextDto();

    private ChannelContextDto ChannelContext { get; set; } = new ChannelContextDto();

    private List<SubmittalDetailsMeasureViewModel> SelectedSubmittalMeasureVMs { get; set; } = new List<SubmittalDetailsMeasureViewModel>();

    private SubmittalDetailsMeasureViewModel SelectedMeasure { get; set; }

    private List<FormComponentResultViewModel> FormComponentResults { get; set; } = new List<FormComponentResultViewModel>();

    private List<RequiredOutputDto> RequiredOutputs { get; set; } = new List<RequiredOutputDto>();

    private bool IsLoading { get; set; } = false;

    private bool EquipmentPropertiesVisible { get; set; } = false;

    private bool IsTermsAndConditionsSignatureVisible { get; set; } = false;

    protected async override Task OnInitializedAsync()
    {
      // The role check runs before any API call and dereferences the cascaded Channel, so Channel
      // must be supplied by an ancestor.
      UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.User);

      IsLoading = true;

#pragma warning disable CS0618
      SubmittalDetailsDto submittal = await APIClient.GetSubmittalDetail(SubmittalID);
#pragma warning restore CS0618

      SelectedSubmittal = new SubmittalDetailsViewModel(submittal);
      // If the context request throws, the context is set to null and initialization ends early.
      // DisplayRecords then stays null, no measure view models are added, and form results and
      // outputs stay empty.
      try
      {
        SubmittalDetailContext = await APIClient.GetSubmittalDetailsContext(SelectedSubmittal.Id);
      }
      catch
      {
        SubmittalDetailContext = null;
        IsLoading = false;
        return;
      }
      // Each measure gets one view model, and OpenCard later matches these by Guid to decide which
      // card is shown.
      SelectedSubmittal.Measures.ForEach(x =>
      {
        SelectedSubmittalMeasureVMs.Add(new SubmittalDetailsMeasureViewModel(x));
      });
      DisplayRecords = DisplayRecord.GetDisplayRecords(SelectedSubmittal._model, Channel, true, false, null, SubmittalDetailContext);

      FormComponentResults = new List<FormComponentResultViewModel>();
      SubmittalDetailContext.FormComponentResults.ForEach(x =>
      {
        FormComponentResults.Add(new FormComponentResultViewModel(x.FormId, x.FormTitle, x.Form));
      });

      // Runs only after the context loaded successfully, so SubmittalDetailContext is non-null
      // here.
      GetRequiredOutputs();

      IsLoading = false;
    }

    private void OpenCard(string id)
    {
      EquipmentPropertiesVisible = false;
      var measure = SelectedSubmittal.Measures.FirstOrDefault(x => x.Guid == id);

      // Only the view model whose Guid matches the chosen measure stays visible. If no measure has
      // that id, measure is null and every card with a non-null Guid is hidden.
      SelectedSubmittalMeasureVMs.ForEach(x => x.IsVisible = x.Guid == measure?.Guid);
    }

    private void CloseMeasureCard()
    {
      EquipmentPropertiesVisible = false;

      SelectedSubmittalMeasureVMs.ForEach(x => x.IsVisible = false);
    }

    private void DownloadDocument(string fileId, string fileName)
    {
      // The download URL is the API base address followed by "document/" and the file id. For
      // example, id "42" becomes the base address plus "document/42".
      var url = APIClient.ApiClient.APIBaseAddress + "document/" + fileId;

      // The call is not awaited, so JavaScript failures do not surface here. A null file name is
      // sent as an empty string.
      JsInterop.InvokeVoidAsync("DownloadDocument", APIClient.ApiClient.AccessToken, url, fileName ?? "");
    }

    public void GoBack()
    {
      // returnUrl comes from the current page's query string. If it is absent, the empty string
      // sends the user to the dashboard.
      string returnUrl = HttpUtility.ParseQueryString(new Uri(NavigationManager.Uri).Query)["returnUrl"] ?? "";
      if (string.IsNullOrEmpty(returnUrl) || !TryGetLocalUri(returnUrl, out string localUrl))
      {
        NavigationManager.NavigateTo($"{Channel.Id}/FirmDashboard");
      }
      else
      {
        NavigationManager.NavigateTo(localUrl);
      }
    }

    private bool TryGetLocalUri(string url, out string localUrl)
    {
      localUrl = null;
      string baseUri = NavigationManager.BaseUri;
      // Relative values are resolved against the app's base URI, and absolute values keep their
      // own host.
      if (!Uri.TryCreate(new Uri(baseUri), url, out Uri target))
      {
        return false;
      }
      // A target passes only when it uses http or https and its absolute form starts with the base
      // URI, compared without case. For example, "User/Page" resolves under the base and passes,
      // while a URL on another host fails and GoBack falls back to the dashboard.
      if ((target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps) ||
          !target.AbsoluteUri.StartsWith(baseUri, StringComparison.OrdinalIgnoreCase))
      {
        return false;
      }
      localUrl = target.AbsoluteUri;
      return true;
    }

    private void GetRequiredOutputs()
    {
      var application = SubmittalDetailContext.Application;
      // An application with the override flag set wins, even if its list is empty. Otherwise
      // non-empty channel outputs are used. If neither applies, RequiredOutputs keeps its initial
      // empty list.
      if (application != null && application.RequiredOutputsOverrideChannel)
      {
        RequiredOutputs = new List<RequiredOutputDto>(application.RequiredOutputs);
      }
      else if (SubmittalDetailContext.ChannelRequiredOutputs != null && SubmittalDetailContext.ChannelRequiredOutputs.Any())
      {
        RequiredOutputs = new List<RequiredOutputDto>( SubmittalDetailContext.ChannelRequiredOutputs);
      }
    }
  }
}
