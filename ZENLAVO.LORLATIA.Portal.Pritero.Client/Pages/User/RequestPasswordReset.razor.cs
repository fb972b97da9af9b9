/*
 * Renders a public page where a user enters an email address to request a password reset on a
 * given channel. On load it sends the user to the channel's login page if the channel's login
 * style has password reset turned off. A valid form submit sends the address and the channel id
 * through the API client, sets a busy flag that disables the submit button and shows a spinner,
 * then opens a modal window. The modal's Ok button and its Close action both lead to the channel's
 * login page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// Reachable without signing in; for example, /main/RequestPasswordReset binds ChannelID to
    /// "main".
    /// </summary>
    [AllowAnonymous]
    [Route("/{ChannelID}/RequestPasswordReset")]
    [Layout(typeof(ChannelLayout))]
    public class RequestPasswordReset : ComponentBase
    {
        [Parameter]
        public string ChannelID { get; set; }
        [CascadingParameter(Name = "Channel")]
        public ChannelStyleDto Channel { get; set; }
        [Inject]
        private ApiClientService APIClient { get; set; }
        [Inject]
        NavigationManager NavigationManager { get; set; }
        private bool DisplayRedirectModal { get; set; }
        /// <summary>
        /// True only while the API call in SubmitRequest is pending; the render tree reads it to
        /// disable the submit button and replace its label with a spinner.
        /// </summary>
        private bool IsSubmitting { get; set; }
        /// <summary>
        /// Model bound to the EditForm: its data annotations drive validation, and SubmitRequest
        /// reads EmailAddress from it.
        /// </summary>
        private PasswordResetRequestViewModel PasswordRequestVM { get; set; } = new PasswordResetRequestViewModel();
        /// <summary>
        /// Dereferences the cascaded Channel, so a value named "Channel" must already be cascaded
        /// before this runs.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!Channel.LoginStyle.PasswordResetEnabled)
            {
                // Relative path: with ChannelID "main" it resolves against the app's base URI to
                // main/Login.
                NavigationManager.NavigateTo($"{ChannelID}/Login");
            }
        }
        private async Task SubmitRequest()
        {
            // Set before the await so the render that happens while the call is pending shows the
            // disabled button and the spinner.
            IsSubmitting = true;
            // Any exception from the call is caught and dropped, so the steps below run and the
            // modal opens whether or not the request succeeded.
            try
            {
                await APIClient.PasswordResetRequest(new PasswordResetRequestDto()
                {
                    ChannelId = this.Channel.Id,
                    Username = this.PasswordRequestVM.EmailAddress
                });
            }
            catch
            {
                
            }
            // Both flags change together, and the event callback re-renders the component after
            // the handler finishes, so the spinner and the modal swap in a single render.
            IsSubmitting = false;
            DisplayRedirectModal = true;
        }

        /// <summary>
        /// Shared by the modal's Ok button and its Close action, so dismissing the window either
        /// way leaves this page.
        /// </summary>
        private void GoToLogin(MouseEventArgs args)
        {
            NavigationManager.NavigateTo($"{ChannelID}/Login");
        }

        /// <summary>
        /// The integer sequence numbers are constants that the renderer's diffing uses to match
        /// frames between renders, so each must stay unique and unchanged.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container col-5");
            builder.AddMarkupContent(2, "<h2>Password Reset Request</h2>\r\n  ");
            builder.AddMarkupContent(3, "<div class=\"form-group\"><span>Enter your email to request a password reset. A link to set a new password will be emailed to the address provided if it is associated with a valid user account.</span></div>\r\n  ");
            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", (object)PasswordRequestVM);
            // Created with this component as the receiver, so the component re-renders when
            // SubmitRequest yields at its await and again when it completes.
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitRequest));
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(8);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(9, "\r\n    ");
                formBuilder.OpenElement(10, "div");
                formBuilder.AddAttribute(11, "class", "form-group");
                formBuilder.AddAttribute(12, "style", "font-size: 15px;");
                formBuilder.AddMarkupContent(13, "<label for=\"email\">Email address</label>\r\n      ");
                formBuilder.OpenComponent<InputText>(14);
                formBuilder.AddAttribute(15, "Id", "email");
                formBuilder.AddAttribute(16, "Class", "form-control");
                // Value, ValueChanged and ValueExpression form a two-way binding: typing writes
                // back to the view model, and the expression identifies the field that the
                // EditContext validates.
                formBuilder.AddAttribute(17, "Value", PasswordRequestVM.EmailAddress);
                formBuilder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PasswordRequestVM.EmailAddress = value));
                formBuilder.AddAttribute(19, "ValueExpression", (Expression<Func<string>>)(() => PasswordRequestVM.EmailAddress));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(20, "\r\n      ");
                formBuilder.OpenComponent<ValidationMessage<string>>(21);
                // Uses the same field expression as the input, so the validation errors for
                // EmailAddress appear here.
                formBuilder.AddAttribute(22, "For", (Expression<Func<string>>)(() => PasswordRequestVM.EmailAddress));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(23, "    \r\n    ");
                formBuilder.OpenElement(24, "div");
                formBuilder.AddAttribute(25, "class", "form-group");
                formBuilder.OpenComponent<TelerikButton>(26);
                formBuilder.AddAttribute(27, "Class", "k-button-primary");
                formBuilder.AddAttribute(28, "ButtonType", ButtonType.Submit);
                // Blocks a second submit while a request is in flight.
                formBuilder.AddAttribute(29, "Enabled", !IsSubmitting);
                formBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    if (IsSubmitting)
                    {
                        buttonBuilder.AddMarkupContent(31, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n          ");
                        buttonBuilder.AddMarkupContent(32, "<span>Requesting...</span>");
                    }
                    else
                    {
                        buttonBuilder.AddMarkupContent(33, "<span>Request Reset</span>");
                    }
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(34, "\r\n\r\n");
            builder.OpenComponent<TelerikWindow>(35);
            builder.AddAttribute(36, "Modal", true);
            builder.AddAttribute(37, "Width", "30%");
            // Starts hidden until SubmitRequest sets the flag; VisibleChanged writes back any
            // visibility change that the window makes itself.
            builder.AddAttribute(38, "Visible", DisplayRedirectModal);
            builder.AddAttribute(39, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => DisplayRedirectModal = value));
            builder.AddAttribute(40, "WindowTitle", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(41, "Request Sent!");
            }));
            builder.AddAttribute(42, "WindowContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddMarkupContent(43, "<div class=\"form-group\"><span>A password reset link has been sent to the requested email address.</span></div>\r\n    ");
                contentBuilder.OpenElement(44, "div");
                contentBuilder.AddAttribute(45, "class", "form-group");
                contentBuilder.AddAttribute(46, "style", "margin-bottom: 0;");
                contentBuilder.OpenComponent<TelerikButton>(47);
                contentBuilder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToLogin));
                contentBuilder.AddAttribute(49, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(50, "Ok");
                }));
                contentBuilder.CloseComponent();
                contentBuilder.CloseElement();
            }));
            builder.AddAttribute(51, "WindowActions", (RenderFragment)(actionsBuilder =>
            {
                actionsBuilder.OpenComponent<WindowAction>(52);
                actionsBuilder.AddAttribute(53, "Name", "Close");
                // Closing the window navigates to login, the same as the Ok button, instead of
                // only hiding it.
                actionsBuilder.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToLogin));
                actionsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
