/*
 * Renders a channel-specific guest login page, with its markup built by hand through
 * RenderTreeBuilder rather than Razor markup. On initialization it copies the cascaded channel's
 * Id into the login request, reads the authentication state and tries a token refresh for
 * anonymous users. If the user is already authenticated, it logs out site administrators and
 * redirects. Submitting the form calls AuthService.LoginGuest: success redirects through
 * AuthenticationSuccessful, and failure sets the error fields the next render shows. The redirect
 * follows a returnUrl query value only when it resolves to the app's own scheme, host and port;
 * otherwise it goes to the channel's project builder page.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using Microsoft.AspNetCore.Authorization;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// Two routes reach this page; ChannelID is bound only through the second one and stays null on
    /// the bare route.
    /// </summary>
    [AllowAnonymous]
    [Layout(typeof(ChannelLayout))]
    [Route("/guestlogin")]
    [Route("/{ChannelID}/guestlogin")]
    public class GuestLogin : ComponentBase
    {
        #region DI
        [Inject] private ApiClientService APIClient { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IAuthService AuthService { get; set; }
        /// <summary>
        /// Used only for the link shown when guest login is disabled; the login request takes its
        /// channel from Channel.Id instead.
        /// </summary>
        [Parameter] public string ChannelID { get; set; }

        /// <summary>
        /// The render and initialization code dereference Channel and Channel.LoginStyle without a
        /// null check, so an ancestor must cascade a value under the name "Channel".
        /// </summary>
        [CascadingParameter(Name = "Channel")]
        public ChannelStyleDto Channel { get; set; }
        #endregion


        #region Vars

        /// <summary>
        /// Set by HandleGuestLogin and read by BuildRenderTree to decide whether the alert block is
        /// emitted.
        /// </summary>
        private bool ShowLoginError;
        private string LoginErrorMessage;
        /// <summary>
        /// This one instance is the EditForm model and is mutated in place by the email input, so
        /// validation and submission see the same object.
        /// </summary>
        private AuthenticateGuestRequest GuestLoginRequest = new AuthenticateGuestRequest();
        #endregion

        #region Layout

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diffing can match frames
        /// between renders; the enabled and disabled branches use disjoint ranges.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "main");
            builder.AddAttribute(1, "role", "main");
            builder.AddAttribute(2, "id", "main");

            if (Channel.LoginStyle.GuestLoginEnabled)
            {
                if (!string.IsNullOrEmpty(Channel.LoginStyle.GuestLoginUpperCustomContent))
                {
                    builder.OpenElement(3, "div");
                    builder.AddAttribute(4, "id", "guest-upper-custom-content");
                    builder.AddAttribute(5, "class", "form-group");
                    // Casting to MarkupString inserts the channel's content as raw HTML instead of
                    // encoding it as text.
                    builder.AddContent(6, (MarkupString)Channel.LoginStyle.GuestLoginUpperCustomContent);
                    builder.CloseElement();
                }

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "container");
                builder.AddAttribute(9, "id", "login-container");

                if (ShowLoginError)
                {
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "alert alert-danger");
                    builder.AddAttribute(12, "role", "alert");
                    builder.OpenElement(13, "p");
                    builder.AddContent(14, LoginErrorMessage);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "id", "guest-login-form");

                if (!string.IsNullOrEmpty(Channel.LoginStyle.SecondaryTitle))
                {
                    builder.OpenElement(17, "h2");
                    builder.AddContent(18, Channel.LoginStyle.SecondaryTitle);
                    builder.CloseElement();
                }

                builder.OpenComponent<EditForm>(19);
                builder.AddAttribute(20, "Model", (object)GuestLoginRequest);
                // Creating the callback with this as receiver makes the component re-render after
                // HandleGuestLogin finishes, which is how error changes reach the screen;
                // OnValidSubmit fires only when validation reports no errors.
                builder.AddAttribute(21, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleGuestLogin)));
                builder.AddAttribute(22, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // Validates GuestLoginRequest against its data-annotation attributes on submit
                    // and on field change.
                    formBuilder.OpenComponent<DataAnnotationsValidator>(23);
                    formBuilder.CloseComponent();

                    formBuilder.OpenElement(25, "div");
                    formBuilder.AddAttribute(26, "class", "form-group");
                    formBuilder.AddMarkupContent(27, "<label for=\"email\">Email address</label>");
                    formBuilder.OpenComponent<InputText>(28);
                    formBuilder.AddAttribute(29, "Id", "email");
                    formBuilder.AddAttribute(30, "Class", "form-control");
                    // These three attributes are what @bind-Value expands to; ValueExpression lets
                    // the EditContext identify the Email field so ValidationMessage can show its
                    // errors.
                    formBuilder.AddAttribute(31, "Value", GuestLoginRequest.Email);
                    formBuilder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => GuestLoginRequest.Email = value));
                    formBuilder.AddAttribute(33, "ValueExpression", (Expression<Func<string>>)(() => GuestLoginRequest.Email));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<string>>(35);
                    formBuilder.AddAttribute(36, "For", (Expression<Func<string>>)(() => GuestLoginRequest.Email));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();

                    formBuilder.OpenElement(38, "div");
                    formBuilder.AddAttribute(39, "class", "form-group");
                    formBuilder.OpenComponent<TelerikButton>(40);
                    formBuilder.AddAttribute(41, "Class", "k-button-primary");
                    // A submit-type button triggers the EditForm's submit handling rather than a
                    // separate click handler.
                    formBuilder.AddAttribute(42, "ButtonType", ButtonType.Submit);
                    formBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(44, "Submit")));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.AddMarkupContent(45, "<br>");
                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "id", "guest-lower-custom-content");
                // Unlike the upper content, this is added even when empty or null.
                builder.AddContent(48, (MarkupString)Channel.LoginStyle.GuestLoginLowerCustomContent);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "container");
                builder.OpenElement(51, "span");
                builder.AddContent(52, "Guest Login is not available. ");
                builder.OpenElement(53, "a");
                builder.AddAttribute(54, "href", "/" + ChannelID + "/login");
                builder.AddContent(55, "Click here login as a Trade Ally or Dealer.");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Initialization sets the request's channel, then either leaves the form shown or
        /// redirects an already signed-in user.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            GuestLoginRequest.ChannelID = Channel.Id;
            // The cast throws InvalidCastException if the registered provider is not a
            // CustomAuthStateProvider.
            var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();

            if (authState.User.Identity.IsAuthenticated == false)
            {
                // Any exception from the refresh is swallowed so the page falls back to showing
                // the login form.
                try {
                    AuthService.RefreshToken(Channel.Id);
                }
                catch
                {
                    //load the login page
                }
            }
                
            // This check reads the state object captured before the refresh call, not a newly
            // fetched one.
            if (authState.User.Identity.IsAuthenticated)
            {
                // A site administrator session is ended before redirecting, so the redirect
                // proceeds under the guest flow.
                if(ChannelAuthorization.IsSiteAdministrator(authState.User))
                    await AuthService.Logout();

                AuthenticationSuccessful();
            }
        }

        /// <summary>
        /// Clears any previous error first; a failed response shows the server's error text, while
        /// an exception shows the generic "Login failed" message.
        /// </summary>
        private async Task HandleGuestLogin()
        {
            ShowLoginError = false;
            try
            {
                var response = await AuthService.LoginGuest(GuestLoginRequest);
                if (response.IsSuccessful)
                {
                    AuthenticationSuccessful();
                }
                else
                {
                    LoginErrorMessage = response.Error;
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
        /// Being async void, callers continue without waiting; navigation happens only after the
        /// provider's state has been re-read.
        /// </summary>
        private async void AuthenticationSuccessful()
        {
            await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();
            var uri = new Uri(NavigationManager.Uri);
            var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
            // A missing returnUrl becomes an empty string, which ToLocalUrl turns into null,
            // selecting the channel default.
            var returnUrl = query["returnUrl"] ?? "";
            var localReturnUrl = ToLocalUrl(returnUrl);
            if (localReturnUrl == null)
            {
                // The default target is a path relative to the base URI, chosen by whether the
                // channel has WorkflowV2Enabled.
                if (Channel.WorkflowV2Enabled)
                    NavigationManager.NavigateTo(Channel.Id + "/projectbuilderv2");
                else
                    NavigationManager.NavigateTo(Channel.Id + "/ProjectBuilderCards");
            }
            else
            {
                NavigationManager.NavigateTo(localReturnUrl);
            }
            
        }

        /// <summary>
        /// Resolves url against the base URI and keeps it only if the result has the same
        /// authority. For example, a relative path like /5/orders becomes an absolute URI under the
        /// base's scheme, host and port. An absolute URL whose host, port or scheme differs fails
        /// the comparison and yields null.
        /// </summary>
        private string ToLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;

            var baseUri = new Uri(NavigationManager.BaseUri);
            if (!Uri.TryCreate(baseUri, url, out var target))
                return null;

            // GetLeftPart(UriPartial.Authority) covers scheme, host and port, compared
            // case-insensitively.
            if (!string.Equals(target.GetLeftPart(UriPartial.Authority), baseUri.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase))
                return null;

            return target.AbsoluteUri;
        }

        #endregion
    }
}
