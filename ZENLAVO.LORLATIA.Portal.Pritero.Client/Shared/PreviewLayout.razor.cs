/*
 * Renders a preview of a channel's page shell for site administrators only.
 * PreviewLayoutBase.OnInitializedAsync reads ChannelId from the routed page, points ApiClient at
 * that channel, and checks that the user is a site administrator. It then loads the channel
 * workspace and sets IsWorkspaceLoaded only if the channel is enabled and has a non-zero
 * ActiveVersion. PreviewLayout wraps its output in an AuthorizeView. Authorized users see a
 * loading spinner until that flag is set, then the channel's own header, styling, page body and
 * footer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin.Preview;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    /// <summary>
    /// Nests this layout inside TelerikLayout.
    /// </summary>
    [Layout(typeof(TelerikLayout))]
    public class PreviewLayout : PreviewLayoutBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // Only a site administrator's preview loads; anyone else gets the not-authorized text.
            builder.AddAttribute(1, "Policy", "IsSiteAdministrator");
            // Ignores the authentication state and delegates to BuildAuthorizedContent, which
            // reads IsWorkspaceLoaded on each render.
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
            builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content => content.AddContent(0, "You are not authorized to access this resource.")));
            builder.CloseComponent();

            // Turns off pointer events on .headerContactInfo, so elements with that class in the
            // previewed header don't respond to clicks.
            builder.AddMarkupContent(4, "<style>\r\n  .headerContactInfo {\r\n    pointer-events: none;\r\n  }  \r\n</style>");
        }

        private void BuildAuthorizedContent(RenderTreeBuilder builder)
        {
            // IsWorkspaceLoaded stays false for non-administrators, a null workspace, a disabled
            // channel or an ActiveVersion of 0, so all of these cases keep showing the loading
            // markup.
            if (!IsWorkspaceLoaded)
            {
                builder.AddMarkupContent(0, "<br>");
                builder.AddMarkupContent(1, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div><div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
                return;
            }

            // Uses sequence numbers distinct from the spinner branch so the two branches produce
            // different render frames.
            builder.OpenComponent<TelerikRootComponent>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "l-header");
            // Inserts the channel's header as raw markup without encoding. Channel and GlobalStyle
            // are dereferenced directly here, unlike the next line.
            builder.AddContent(2, new MarkupString(ChannelWorkspace.Channel.GlobalStyle.Header));
            // If Styling or its parents are null, this emits an empty screen style element.
            builder.AddContent(3, new MarkupString("<style type='text/css' media='screen'>" + ChannelWorkspace.Channel?.GlobalStyle?.Styling + "</style>"));
            builder.AddMarkupContent(4, "<div class=\"l-page-menu-bar\"></div>");
            builder.CloseElement();

            builder.AddMarkupContent(5, "<div id=\"main-header-spacer\"></div>");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "id", "l-main");
            // For example, HeaderHeight 80 and FooterHeight 40 give "padding-top: 80px;
            // padding-bottom: 40px".
            builder.AddAttribute(8, "style", MainStyle);
            builder.AddContent(9, Body);
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "id", "l-footer");
            builder.AddContent(12, new MarkupString(ChannelWorkspace.Channel.GlobalStyle.Footer));
            builder.CloseElement();
        }
    }

    public class PreviewLayoutBase : LayoutComponentBase
    {
        [Inject]
        public ApiClientService ApiClient { get; set; }

        [Inject]
        public AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IJSRuntime IJSRuntime { get; set; }

        public string ChannelId { get; set; }

        public string Page { get; set; }

        /// <summary>
        /// Starts as an empty DTO, but OnInitializedAsync can replace it with null; rendering only
        /// reads it once IsWorkspaceLoaded is true.
        /// </summary>
        public ChannelWorkspaceDto ChannelWorkspace { get; set; } = new ChannelWorkspaceDto();

        /// <summary>
        /// Set to true only at the end of OnInitializedAsync, after every check has passed.
        /// </summary>
        public bool IsWorkspaceLoaded { get; set; } = false;

        public string MainStyle
        {
            get
            {
                return $"padding-top: {ChannelWorkspace.Channel.GlobalStyle.HeaderHeight}px; padding-bottom: {ChannelWorkspace.Channel.GlobalStyle.FooterHeight}px";
            }
        }


        protected override async Task OnInitializedAsync()
        {
            // Route values are only available when Body targets a RouteView. Otherwise ChannelId
            // stays null and ApiClient.ChannelContextId is left unchanged.
            if ((Body.Target as RouteView)?.RouteData.RouteValues?.TryGetValue("ChannelId", out var value) ?? false)
            {
                ChannelId = value?.ToString();

                // IMPORTANT!  This is required to be set or else the ApiClient will not know which db/channel it's requests belong to.
                ApiClient.ChannelContextId = ChannelId;
            }

            // Get Authorization state
            var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();
            var principal = authState.User;
            // Non-administrators return here, before any workspace request.
            var isSiteAdmin = ChannelAuthorization.IsSiteAdministrator(principal);

            if (!isSiteAdmin)
            {
                return;
            }

            // Get the workspace
            ChannelWorkspace = await ApiClient.Admin_GetUserChannelWorkspace(ChannelId);

            // A null workspace returns early and leaves ChannelWorkspace null.
            if (ChannelWorkspace == null)
            {
                return;
            }

            // A disabled channel or an ActiveVersion of 0 counts as not previewable, so the
            // workspace stays unloaded.
            if (!ChannelWorkspace.Channel.Enabled || ChannelWorkspace.Channel.ActiveVersion == 0)
            {
                return;
            }

            IsWorkspaceLoaded = true;
        }
    }
}
