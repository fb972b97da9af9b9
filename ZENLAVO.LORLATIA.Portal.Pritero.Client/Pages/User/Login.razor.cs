/*
 * Handles sign-in for a channel. On load it checks the current authentication state and, if the
 * user is already signed in, routes them onward. Otherwise the primary and guest login handlers
 * send their requests through AuthService. All three paths end in AuthenticationSuccessful, which
 * uses a local returnUrl from the query string if there is one, and otherwise picks a landing page
 * from the user's roles in this channel. The cascaded Channel must be set before initialization,
 * because both request objects take its Id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  using Shared = ZENLAVO.LORLATIA.Portal.Pritero.Shared;
  [AllowAnonymous]
  [Layout(typeof(ChannelLayout))]
  public partial class Login
  {
    [Parameter] public string ChannelID { get; set; }
    [CascadingParameter(Name = "Channel")] public ChannelStyleDto Channel { get; set; }
    [Inject] ApiClientService APIClient { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private IAuthService AuthService { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
      // Both requests get the channel Id before either form can be submitted, so a null cascaded
      // Channel throws here.
      PrimaryLoginRequest.ChannelID = Channel.Id;
      GuestLoginRequest.ChannelID = Channel.Id;
      var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();
      if (authState.User.Identity.IsAuthenticated == false)
      {
        // When the user is not signed in, the code tries to exchange a refresh token for this
        // channel. Any exception is swallowed so the page still renders its login forms.
        try
        {
          //Try to get new token using refresh token
          AuthService.RefreshToken(Channel.Id);
        }
        catch  
        {
        }
      }
      if (authState.User.Identity.IsAuthenticated == true)
      {
        // A site administrator is logged out here, and AuthenticationSuccessful is still called
        // afterwards.
        if (Shared.Authorization.ChannelAuthorization.IsSiteAdministrator(authState.User))
        {
          await AuthService.Logout();
        }
        AuthenticationSuccessful();
      }
    }

    /// <summary>
    /// Bound to the primary login form; its ChannelID is filled in by OnInitializedAsync.
    /// </summary>
    AuthenticateRequest PrimaryLoginRequest = new AuthenticateRequest();
    /// <summary>
    /// Hides any earlier error, then either routes onward on success or shows the error text the
    /// service returned. A thrown exception shows a fixed message instead.
    /// </summary>
    async Task HandlePrimaryLogin()
    {
      ShowLoginError = false;
      try
      {
        AuthenticateResponse loginResponse = await AuthService.Login(PrimaryLoginRequest);
        if (loginResponse.IsSuccessful) { 
          AuthenticationSuccessful();
        }
        else
        {
          LoginErrorMessage = loginResponse.Error;
          ShowLoginError = true;
        }
      }
      catch
      {
        LoginErrorMessage = "Login failed";
        ShowLoginError = true;
      }
    }

    /// <summary>
    /// Both login handlers share these two fields, so a failure in one replaces the message left by
    /// the other.
    /// </summary>
    bool ShowLoginError;
    string LoginErrorMessage;

    /// <summary>
    /// Bound to the guest login form; its ChannelID is also filled in by OnInitializedAsync.
    /// </summary>
    AuthenticateGuestRequest GuestLoginRequest = new AuthenticateGuestRequest();
    async Task HandleGuestLogin()
    {
      ShowLoginError = false;
      try
      {
        AuthenticateResponse loginResponse = await AuthService.LoginGuest(GuestLoginRequest);
        if (loginResponse.IsSuccessful)
        {
          AuthenticationSuccessful();
        }
        else
        {
          LoginErrorMessage = loginResponse.Error;
          ShowLoginError = true;
        }
      }
      catch
      {
        LoginErrorMessage = "Login failed";
        ShowLoginError = true;
      }
    }
    
    /// <summary>
    /// Routing order: a valid local returnUrl wins. Otherwise Firm or GContractor users and guests
    /// go to the project builder picked by WorkflowV2Enabled, and non-guests go to the firm
    /// dashboard instead when the channel style asks for it. Plancenter users go to
    /// SubmittalHistory and Agency users to Batches. A user who matches none of these, or who has
    /// no entry for this channel, is not navigated.
    /// </summary>
    private async void AuthenticationSuccessful()
    {
      //Get user channel
      var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();
      var userChannels = await AuthService.GetUserChannels();
      // SingleOrDefault gives null when the user has no entry for this channel, and it throws if
      // two entries share the same ChannelId.
      var channelUser = userChannels.SingleOrDefault(x => x.ChannelId == Channel.Id);
      Uri myUri = new Uri(NavigationManager.Uri);
      // A missing returnUrl parameter becomes an empty string, which LocalReturnUrl returns
      // unchanged as empty.
      string returnUrl = LocalReturnUrl(HttpUtility.ParseQueryString(myUri.Query)["returnUrl"] ?? "");
      if (string.IsNullOrEmpty(returnUrl) == true)
      {
        if (channelUser?.ChannelUserRoles.Any(x => x == Shared.Authorization.ChannelUserRoleType.Firm.ToString() || x == Shared.Authorization.ChannelUserRoleType.GContractor.ToString()) == true || Shared.Authorization.ChannelAuthorization.IsGuest(authState.User) == true)
        {
          if (this.Channel.LoginStyle.NavigateLoggedInUserToFirmDashboard == true && Shared.Authorization.ChannelAuthorization.IsGuest(authState.User) == false)
          {
            NavigationManager.NavigateTo(ChannelID + "/FirmDashboard");
          }
          else
          {
            if (Channel.WorkflowV2Enabled == true)
            {
              NavigationManager.NavigateTo(ChannelID + "/projectbuilderv2");
            }
            else
            {
              NavigationManager.NavigateTo(ChannelID + "/ProjectBuilderCards");
            }
          }
        }
        else if (channelUser?.ChannelUserRoles.Any(x => x == Shared.Authorization.ChannelUserRoleType.Plancenter.ToString()) == true)
        {
          //Send to Plancenter
          NavigationManager.NavigateTo(ChannelID + "/SubmittalHistory");
        }
        else if (channelUser?.ChannelUserRoles.Any(x => x == Shared.Authorization.ChannelUserRoleType.Agency.ToString()) == true)
        {
          //Send to AHJ
          NavigationManager.NavigateTo(ChannelID + "/Batches");
        }
      }
      else
      {
        NavigationManager.NavigateTo(returnUrl);
      }
    }

    private string LocalReturnUrl(string returnUrl)
    {
      if (string.IsNullOrEmpty(returnUrl)) return "";
      if (!Uri.TryCreate(new Uri(NavigationManager.BaseUri), returnUrl, out var target)) return "";
      return target.AbsoluteUri.StartsWith(NavigationManager.BaseUri, StringComparison.OrdinalIgnoreCase) ? target.AbsoluteUri : "";
    }

    /// <summary>
    /// Makes the same dashboard-or-builder choice as AuthenticationSuccessful, but without the
    /// guest check.
    /// </summary>
    private void NavigateToSelectedFirm()
    {
      if (this.Channel.LoginStyle.NavigateLoggedInUserToFirmDashboard == true)
      {
        NavigationManager.NavigateTo(ChannelID + "/FirmDashboard");
      }
      else
      {
        if (Channel.WorkflowV2Enabled == true)
        {
          NavigationManager.NavigateTo(ChannelID + "/projectbuilderv2");
        }
        else
        {
          NavigationManager.NavigateTo(ChannelID + "/ProjectBuilderCards");
        }
      }
    }

  }
}
