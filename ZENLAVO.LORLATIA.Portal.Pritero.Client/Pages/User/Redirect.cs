/*
 * Sends a bare channel address to that channel's login page without requiring sign-in. On
 * initialization it reads the cascaded channel's redirect behavior and navigates to the user login
 * or guest login path under the channel id. Any other behavior leaves the page where it is.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

[AllowAnonymous]
[Route("/{ChannelID}")]
[Layout(typeof(ChannelLayout))]
public partial class Redirect : ComponentBase
{
    [Inject] NavigationManager NavigationManager { get; set; } = default!;

    [Parameter] public string? ChannelID { get; set; }
    [CascadingParameter(Name = "Channel")] public ChannelStyleDto Channel { get; set; } = new();

    protected override void OnInitialized()
    {
        if (Channel.GlobalStyle.RedirectBehavior == DefaultRedirectBehaviorDto.UserLogin)
        {
            NavigationManager.NavigateTo($"{ChannelID}/Login");
        }
        else if (Channel.GlobalStyle.RedirectBehavior == DefaultRedirectBehaviorDto.GuestLogin)
        {
            NavigationManager.NavigateTo($"{ChannelID}/guestlogin");
        }
    }
}
