/*
 * Renders an administrator's preview of a channel's primary login page, with email and password
 * fields. OnInitializedAsync fetches the channel workspace by ChannelId and then sets
 * IsWorkspaceLoaded. Until that happens, BuildRenderTree draws only a style block; afterwards it
 * reads Channel.LoginStyle for the title and the optional custom HTML. The EditForm's fields come
 * from BuildPrimaryLoginForm and bind straight to PrimaryLoginRequest. Unlike the guest preview,
 * this page has no enabled switch and always shows the form once loaded.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin.Preview
{
    [Layout(typeof(PreviewLayout))]
    [Route("/admin/preview/{ChannelId}/login")]
    public class Login : ComponentBase
    {
        #region Injections and Parameters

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

        #endregion Injections and Parameters

        public ChannelWorkspaceDto ChannelWorkspace { get; set; } = new ChannelWorkspaceDto();
        public SiteAdminAuthenticateRequest PrimaryLoginRequest { get; set; } = new SiteAdminAuthenticateRequest();
        /// <summary>
        /// Stays false until the workspace call returns. Rendering checks it before touching
        /// ChannelWorkspace.Channel, because until then ChannelWorkspace is only the freshly
        /// constructed default.
        /// </summary>
        public bool IsWorkspaceLoaded { get; set; } = false;

        protected override async Task OnInitializedAsync()
        {
            // An exception from the API call is rethrown unchanged, so the flag below is never set
            // and the page keeps rendering only the style block.
            try
            {
                ChannelWorkspace = await APIClient.Admin_GetUserChannelWorkspace(ChannelId);
            }
            catch { throw; }

            IsWorkspaceLoaded = true;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsWorkspaceLoaded)
            {
                // Upper custom HTML is drawn outside the login container only when non-empty.
                // MarkupString inserts it without encoding, so it must be well-formed markup.
                if (!string.IsNullOrEmpty(ChannelWorkspace.Channel.LoginStyle.MainLoginUpperCustomContent))
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "id", "primary-upper-custom-content");
                    builder.AddAttribute(2, "class", "form-group");
                    builder.AddContent(3, new MarkupString(ChannelWorkspace.Channel.LoginStyle.MainLoginUpperCustomContent));
                    builder.CloseElement();
                }

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "container");
                builder.AddAttribute(6, "id", "login-container");

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "id", "primary-login-form");
                // A null or empty PrimaryTitle falls back to a fixed "Login" heading, so the form
                // always has a heading.
                if (!string.IsNullOrEmpty(ChannelWorkspace.Channel.LoginStyle.PrimaryTitle))
                {
                    builder.OpenElement(9, "h2");
                    builder.AddContent(10, ChannelWorkspace.Channel.LoginStyle.PrimaryTitle);
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(11, "<h2>Login</h2>");
                }
                builder.OpenComponent<EditForm>(12);
                builder.AddAttribute(13, "Model", PrimaryLoginRequest);
                // The EditContext passed in is unused. BuildPrimaryLoginForm is a separate
                // fragment, so its sequence numbers restart at 0 without clashing with the ones
                // here.
                builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => BuildPrimaryLoginForm));
                builder.CloseComponent();
                builder.CloseElement();

                // Lower custom HTML sits inside the container after the form and is skipped when
                // empty.
                if (!string.IsNullOrEmpty(ChannelWorkspace.Channel.LoginStyle.MainLoginLowerCustomContent))
                {
                    builder.OpenElement(15, "div");
                    builder.AddAttribute(16, "id", "primary-lower-custom-content");
                    builder.AddContent(17, new MarkupString(ChannelWorkspace.Channel.LoginStyle.MainLoginLowerCustomContent));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // Written on every render path, so the submit class never receives pointer clicks in
            // the preview.
            builder.AddMarkupContent(18, "<style>\r\n  .submit {\r\n    pointer-events: none;\r\n  }\r\n</style>");
        }

        private void BuildPrimaryLoginForm(RenderTreeBuilder builder)
        {
            // Makes the EditForm validate PrimaryLoginRequest against its data annotations. Each
            // ValidationMessage below shows only the errors for the property named in its For
            // expression.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.AddMarkupContent(3, "<label for=\"email\">Email address</label>");
            builder.OpenComponent<InputText>(4);
            builder.AddAttribute(5, "Id", "email");
            builder.AddAttribute(6, "Class", "form-control");
            builder.AddAttribute(7, "Value", PrimaryLoginRequest.Email);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PrimaryLoginRequest.Email = value));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => PrimaryLoginRequest.Email));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(10);
            builder.AddAttribute(11, "For", (Expression<Func<string>>)(() => PrimaryLoginRequest.Email));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "form-group");
            builder.AddMarkupContent(14, "<label for=\"password\">Password</label>");
            builder.OpenComponent<InputText>(15);
            builder.AddAttribute(16, "Id", "password");
            // InputText has no parameter named type, so this attribute passes through to the
            // rendered input element, and the browser masks the typed password.
            builder.AddAttribute(17, "type", "password");
            builder.AddAttribute(18, "Class", "form-control");
            builder.AddAttribute(19, "Value", PrimaryLoginRequest.Password);
            builder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PrimaryLoginRequest.Password = value));
            builder.AddAttribute(21, "ValueExpression", (Expression<Func<string>>)(() => PrimaryLoginRequest.Password));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(22);
            builder.AddAttribute(23, "For", (Expression<Func<string>>)(() => PrimaryLoginRequest.Password));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "form-group");
            // ButtonType.Submit would submit the EditForm, but the style block emitted by
            // BuildRenderTree turns off pointer events for the submit class.
            builder.OpenComponent<TelerikButton>(26);
            builder.AddAttribute(27, "Class", "submit k-button-primary");
            builder.AddAttribute(28, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Submit")));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
