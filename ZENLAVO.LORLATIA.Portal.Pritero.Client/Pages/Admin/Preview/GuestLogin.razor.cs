/*
 * Renders an administrator's preview of a channel's guest login page. OnInitializedAsync loads the
 * channel workspace through the API client and only afterwards sets IsWorkspaceLoaded.
 * BuildRenderTree checks that flag before it reads any login style. When guest login is enabled,
 * the page puts the configured upper and lower custom HTML around an EditForm whose fields come
 * from BuildGuestLoginForm; otherwise it shows a fixed notice. Every render adds a style block
 * that turns off pointer events on the submit button, so the preview cannot be submitted with a
 * click.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin.Preview
{
    [Layout(typeof(PreviewLayout))]
    [Route("/admin/preview/{ChannelId}/guestlogin")]
    public class GuestLogin : ComponentBase
    {
        [Parameter]
        public string ChannelId { get; set; }
        [Inject]
        private ApiClientService APIClient { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private IAuthService AuthService { get; set; }

        public ChannelWorkspaceDto ChannelWorkspace { get; set; } = new ChannelWorkspaceDto();
        /// <summary>
        /// The form binds directly to this object, and the InputText callback writes the typed
        /// email into it.
        /// </summary>
        public AuthenticateGuestRequest GuestLoginRequest = new AuthenticateGuestRequest();

        private bool IsWorkspaceLoaded { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // If the call throws, the rethrow lets the exception escape and IsWorkspaceLoaded
            // stays false, so the page renders only the style block.
            try
            {
                ChannelWorkspace = await APIClient.Admin_GetUserChannelWorkspace(ChannelId);
            }
            catch { throw; }

            IsWorkspaceLoaded = true;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor renders once while the awaited call is pending, when ChannelWorkspace is
            // still the freshly constructed default. This check keeps that render from reading
            // Channel.LoginStyle.
            if (IsWorkspaceLoaded)
            {
                if (ChannelWorkspace.Channel.LoginStyle.GuestLoginEnabled)
                {
                    // Upper content is drawn outside the login container and only when it is
                    // non-empty. MarkupString inserts it as raw HTML without encoding.
                    if (!string.IsNullOrEmpty(ChannelWorkspace.Channel.LoginStyle.GuestLoginUpperCustomContent))
                    {
                        builder.OpenElement(0, "div");
                        builder.AddAttribute(1, "id", "guest-upper-custom-content");
                        builder.AddAttribute(2, "class", "form-group");
                        builder.AddContent(3, new MarkupString(ChannelWorkspace.Channel.LoginStyle.GuestLoginUpperCustomContent));
                        builder.CloseElement();
                    }

                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "container");
                    builder.AddAttribute(6, "id", "login-container");

                    builder.OpenElement(7, "div");
                    builder.AddAttribute(8, "id", "guest-login-form");
                    if (!string.IsNullOrEmpty(ChannelWorkspace.Channel.LoginStyle?.SecondaryTitle))
                    {
                        builder.OpenElement(9, "h2");
                        builder.AddContent(10, ChannelWorkspace.Channel.LoginStyle?.SecondaryTitle);
                        builder.CloseElement();
                    }
                    builder.OpenComponent<EditForm>(11);
                    builder.AddAttribute(12, "Model", GuestLoginRequest);
                    // The EditContext argument is ignored. The fragment is the BuildGuestLoginForm
                    // method, which binds to GuestLoginRequest directly and numbers its frames
                    // from 0 because it is a separate fragment.
                    builder.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => BuildGuestLoginForm));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.AddMarkupContent(14, "<br>");
                    // Unlike the upper content, the lower content has no emptiness check; it
                    // always follows a line break inside the container.
                    builder.OpenElement(15, "div");
                    builder.AddAttribute(16, "id", "guest-lower-custom-content");
                    builder.AddContent(17, new MarkupString(ChannelWorkspace.Channel.LoginStyle.GuestLoginLowerCustomContent));
                    builder.CloseElement();

                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(18, "<div class=\"container\"><span>Guest Login is not available.</span></div>");
                }
            }

            // Emitted on every path, including before loading, so pointer clicks never reach the
            // submit button in the preview.
            builder.AddMarkupContent(19, "<style>\r\n  .submit {\r\n    pointer-events: none;\r\n  }\r\n</style>");
        }

        private void BuildGuestLoginForm(RenderTreeBuilder builder)
        {
            // DataAnnotationsValidator makes the EditForm check the data annotations on
            // GuestLoginRequest. ValueExpression and For both point at Email, so the message shows
            // that field's errors.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.AddMarkupContent(3, "<label for=\"email\">Email address</label>");
            builder.OpenComponent<InputText>(4);
            builder.AddAttribute(5, "Id", "email");
            builder.AddAttribute(6, "Class", "form-control");
            builder.AddAttribute(7, "Value", GuestLoginRequest.Email);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => GuestLoginRequest.Email = value));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => GuestLoginRequest.Email));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(10);
            builder.AddAttribute(11, "For", (Expression<Func<string>>)(() => GuestLoginRequest.Email));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "form-group");
            builder.OpenComponent<TelerikButton>(14);
            builder.AddAttribute(15, "Class", "submit k-button-primary");
            builder.AddAttribute(16, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Submit")));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
