/*
 * Signs the user out as soon as the page initializes and waits for the logout to finish before
 * navigating. It then goes to the query string's returnUrl if it passes LocalReturnUrl. Otherwise
 * it goes to the channel login page, or to the site login page when the route has no ChannelID.
 */
using Microsoft.AspNetCore.Components;
using System.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  [Layout(typeof(ChannelLayout))]
  public partial class Logout
  {
    [Parameter] public string ChannelID { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] private IAuthService AuthService { get; set; }

    protected override async Task OnInitializedAsync()
    {
      await AuthService.Logout();
      Uri myUri = new Uri(NavigationManager.Uri);
      string returnUrl = LocalReturnUrl(HttpUtility.ParseQueryString(myUri.Query)["returnUrl"] ?? "");
      if (string.IsNullOrEmpty(returnUrl) == true)
      {
        // With no channel in the route, NavigationManager resolves the relative path "Login"
        // against the base URI.
        if (string.IsNullOrEmpty(ChannelID))
        {
          //Go to site login
          NavigationManager.NavigateTo("Login");
        }
        else
        {
          //Go to Channel login
          NavigationManager.NavigateTo(ChannelID + "/Login");
        }
      }
      else
      {
        NavigationManager.NavigateTo(returnUrl);
      }
    }

    /// <summary>
    /// Follows the same rule as the login page: a URL is returned only if it resolves under
    /// BaseUri, and anything else gives an empty string.
    /// </summary>
    private string LocalReturnUrl(string returnUrl)
    {
      if (string.IsNullOrEmpty(returnUrl)) return "";
      if (!Uri.TryCreate(new Uri(NavigationManager.BaseUri), returnUrl, out var target)) return "";
      return target.AbsoluteUri.StartsWith(NavigationManager.BaseUri, StringComparison.OrdinalIgnoreCase) ? target.AbsoluteUri : "";
    }
  }
}
