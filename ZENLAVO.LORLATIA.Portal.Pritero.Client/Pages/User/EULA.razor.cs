/*
 * Shows a channel's end-user license agreement in a modal window and, when the user ticks the
 * acceptance checkbox, records the acceptance and sends the user on to the next page. The cascaded
 * Channel supplies the agreement text, its version, the channel id and the login flags that choose
 * the destination. Acceptance runs through AcceptanceChanged. It reads the authentication state,
 * stores the accepted version through the API for named users, updates the cached acceptance
 * through the auth service, then hides the dialog and navigates. A returnUrl query parameter is
 * honoured only when IsLocalUrl finds it on the app's own scheme and host.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using System.Security.Claims;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    [Layout(typeof(UserLayout))]
    public class EULA : ComponentBase
    {
        /// <summary>
        /// Matched by name to a cascading value called "Channel". Rendering and every navigation
        /// path read it without a null check.
        /// </summary>
        [CascadingParameter(Name = "Channel")]
        public UserChannelDto Channel { get; set; }

        [Inject]
        private ApiClientService APIClient { get; set; }

        [Inject]
        private IJSRuntime JsInterop { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        private IAuthService AuthService { get; set; }

        [Inject]
        public AuthenticationStateProvider AuthProvider { get; set; }

        /// <summary>
        /// Starts true, so the dialog is open on first render. VisibleChanged keeps it in step with
        /// the window, and each acceptance path sets it to false before navigating.
        /// </summary>
        private bool IsEULADialogVisible { get; set; } = true;

        /// <summary>
        /// Sequence numbers must stay constant for each position, because the renderer diffs frames
        /// by them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<style>\r\n  .textarea {\r\n    background-color: #eee;\r\n    overflow: hidden;\r\n    height: 300px;\r\n    max-height: 300px;\r\n    border: 1px solid #000;\r\n    overflow-y: auto;\r\n    padding: 0 15px 0;\r\n  }\r\n\r\n  .checkbox {\r\n    outline: 1px solid #000;\r\n    align-self: center;\r\n  }\r\n\r\n  .eula-window {\r\n    width: 100%;\r\n    max-width: 800px;\r\n  }\r\n</style>\r\n\r\n");
            __builder.OpenElement(1, "main");
            __builder.AddAttribute(2, "role", "main");
            __builder.AddAttribute(3, "id", "main");

            __builder.OpenComponent<TelerikWindow>(4);
            __builder.AddAttribute(5, "Modal", true);
            __builder.AddAttribute(6, "Class", "eula-window");
            __builder.AddAttribute(7, "Visible", IsEULADialogVisible);
            __builder.AddAttribute(8, "VisibleChanged",
                EventCallback.Factory.Create<bool>(this, new Action<bool>(visible => IsEULADialogVisible = visible)));
            __builder.AddAttribute(9, "WindowContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "container p-0");

                __builder2.OpenElement(12, "div");
                __builder2.AddAttribute(13, "class", "textarea");
                // The agreement text is cast to MarkupString, so it is inserted as raw HTML rather
                // than encoded text.
                __builder2.AddContent(14, (MarkupString)Channel.EULAContent);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(15, "\r\n        ");

                __builder2.OpenElement(16, "div");
                __builder2.AddAttribute(17, "class", "row mx-0 my-3 mx-sm-3 form-group align-middle flex-nowrap");
                __builder2.OpenComponent<TelerikCheckBox<bool>>(18);
                __builder2.AddAttribute(19, "Id", "acceptCheckBox");
                // Only ValueChanged is wired and no Value is bound, so every toggle calls
                // AcceptanceChanged with the new checked state.
                __builder2.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<bool>(this, AcceptanceChanged));
                __builder2.AddAttribute(21, "Class", "checkbox");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(22, "\r\n          ");
                __builder2.AddMarkupContent(23, "<label for=\"acceptCheckBox\" class=\"mx-2 mb-0\"><strong>I have read, and I accept, these terms and conditions</strong></label>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(24, "\r\n        ");

                __builder2.AddMarkupContent(25, "<div style=\"background-color: #E7E9F8; font-size: 12px;\" class=\"p-2\"><p class=\"mb-2\"><strong style=\"color: #0B38AF;\">We are working to improve AMPLIFY on a daily basis.</strong> Until further notice, we may be pushing coding changes into production during nightly maintenance windows between 11 p.m. and 2 a.m. EST.</p>\r\n          <p class=\"mb-2\">Please feel free to contact me directly with any questions or feedback you may have and thank you for using AMPLIFY.</p>\r\n          <p class=\"mb-0\">Alex Morgan<br>AMPLIFY Product Manager<br><a style=\"color: #034B9B;\" href=\"mailto:alex.morgan@company.example\">alex.morgan@company.example</a></p></div>");
                __builder2.CloseElement();
            }));
            // An empty fragment is passed, so this component adds no actions to the window.
            __builder.AddAttribute(26, "WindowActions", (RenderFragment)(__builder2 => { }));
            __builder.CloseComponent();

            __builder.CloseElement();
        }

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // The firstRender flag is ignored, so the JavaScript function runs after every render,
            // not just the first.
            await JsInterop.InvokeVoidAsync("EULAAriaAttributes");
        }

        private async Task AcceptanceChanged(bool value)
        {
            // Unchecking the box does nothing. Nothing is recorded or reverted.
            if (!value) return;

            try
            {
                var authState = await AuthProvider.GetAuthenticationStateAsync();

                // On a guest-enabled channel, an unauthenticated visitor skips all recording and
                // gets a full page reload (forceLoad true) into whichever project builder the
                // channel's workflow flag selects.
                if (Channel.LoginStyle.GuestLoginEnabled && !authState.User.Identity.IsAuthenticated)
                {
                    if (Channel.WorkflowV2Enabled)
                    {
                        NavigationManager.NavigateTo($"{Channel.Id}/ProjectBuilderV2", true);
                    }
                    else
                    {
                        NavigationManager.NavigateTo($"{Channel.Id}/ProjectBuilderCards", true);
                    }

                    return;
                }

                // A user counts as a guest when they hold the role claim "Guest". SingleOrDefault
                // throws if the principal carries more than one name-identifier claim.
                var isGuest = authState.User.HasClaim(x => x.Type == ClaimTypes.Role && x.Value == "Guest");
                var userId = authState.User.Claims.SingleOrDefault(x => x.Type == ClaimTypes.NameIdentifier)?.Value;

                // An authenticated non-guest with no id stops here silently, and the dialog stays
                // open.
                if (string.IsNullOrEmpty(userId) && !isGuest)
                {
                    return;
                }

                // Only tracks EULA versions for named login users
                if (!isGuest)
                {
                    // The accepted version is stored server-side per user and channel, so later
                    // logins can compare it with the channel's current version.
                    await APIClient.SetUserAcceptedEULAVersion(userId, Channel.Id, Channel.EULAVersion);
                }

                // Update cached EULA acceptance
                await AuthService.SetUserEULAAcceptance(true);

                // returnUrl comes from the current page's query string. A missing parameter
                // becomes an empty string.
                var urlParams =
                        HttpUtility.ParseQueryString(new Uri(NavigationManager.Uri).Query);

                var redirectUrl = urlParams["returnUrl"] ?? "";

                // A returnUrl that is not local is discarded, which falls through to the default
                // destinations below.
                if (!string.IsNullOrEmpty(redirectUrl) && !IsLocalUrl(redirectUrl))
                {
                    redirectUrl = "";
                }

                if (string.IsNullOrEmpty(redirectUrl))
                {
                    // With no redirect, a named user on a channel with
                    // NavigateLoggedInUserToFirmDashboard goes to the firm dashboard. Everyone
                    // else goes to a project builder.
                    if (!isGuest && Channel.LoginStyle.NavigateLoggedInUserToFirmDashboard)
                    {
                        // Each exit hides the dialog, calls UserLayoutBase.UpdateEula and
                        // re-renders before navigating. These navigations omit forceLoad, unlike
                        // the unauthenticated guest path.
                        IsEULADialogVisible = false;

                        UserLayoutBase.UpdateEula();

                        StateHasChanged();
                        NavigationManager.NavigateTo($"{Channel.Id}/FirmDashboard");
                        return;
                    }

                    IsEULADialogVisible = false;

                    UserLayoutBase.UpdateEula();

                    StateHasChanged();

                    if (Channel.WorkflowV2Enabled)
                    {
                        NavigationManager.NavigateTo($"{Channel.Id}/projectbuilderv2");
                    }
                    else
                    {
                        NavigationManager.NavigateTo($"{Channel.Id}/ProjectBuilderCards");
                    }

                    return;
                }

                IsEULADialogVisible = false;
                UserLayoutBase.UpdateEula();

                StateHasChanged();
                // Only a local returnUrl reaches this line.
                NavigationManager.NavigateTo(redirectUrl);
            }
            catch (ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api.APIResponseException ex)
            {
                // Only APIResponseException is caught and written to the console. The dialog stays
                // open, and any other exception propagates out of the handler.
                Console.WriteLine(ex);
                Console.WriteLine(ex.ResponseCode);
                Console.WriteLine(ex.Description);
            }
        }

        /// <summary>
        /// Resolves the URL against the app's base URI and accepts it only if the result has the
        /// same scheme and authority, compared case-insensitively.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            var baseUri = new Uri(NavigationManager.BaseUri);
            if (!Uri.TryCreate(baseUri, url, out var target))
            {
                return false;
            }

            return string.Equals(target.Scheme, baseUri.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(target.Authority, baseUri.Authority, StringComparison.OrdinalIgnoreCase);
        }
    }
}
