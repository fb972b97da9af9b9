/*
 * Shows one submittal file upload group as a Blazor page. The left column holds the group's
 * number, firm, user and upload date, and the right column holds one card per submittal in the
 * group. OnInitializedAsync checks the staff role, fetches the group through ApiClientService and
 * wraps each submittal in a SubmittalSummaryViewModel. BuildRenderTree puts everything inside an
 * AuthorizeView and shows a spinner while IsLoading is set. RenderHeader, RenderBody and
 * RenderSubmittal build the card header, the body and each submittal card. Opening a submittal
 * passes the current path as returnUrl, and Back follows a returnUrl only when it resolves under
 * the app's base URI.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Authorization;
using System.Net;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using Telerik.Blazor.Components;
using System.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// The route supplies ChannelID and FileUploadGroupId as strings, and the group id is passed
    /// unchanged to the API call.
    /// </summary>
    [Layout(typeof(UserLayout))]
    [Route("/{ChannelID}/fileuploadgroups/{FileUploadGroupId}")]
    public class FileUploadGroupDetails : ComponentBase
    {
        [Parameter]
        public string ChannelID { get; set; }
        [Parameter]
        public string FirmID { get; set; }
        [Parameter]
        public string FileUploadGroupId { get; set; }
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

        [CascadingParameter(Name = "IsGuest")]
        public bool IsGuest { get; set; }

        [CascadingParameter(Name = "Channel")]
        public UserChannelDto Channel { get; set; }

        [CascadingParameter(Name = "AuthorizationResourceContext")]
        public AuthorizationResourceContext AuthorizationResourceContext { get; set; }

        [CascadingParameter(Name = "Firm")]
        public AuthenticateResponseChannelFirmSummary Firm { get; set; }
        /// <summary>
        /// Assigned in OnInitializedAsync. RenderBody reads its fields without null checks, so it
        /// must be set before IsLoading goes back to false.
        /// </summary>
        private SubmittalFileUploadGroupDto SelectedSubmittalFileUploadGroup { get; set; }
        /// <summary>
        /// Holds one view model per entry in the group's Submittals list, in the same order. It
        /// starts empty so RenderBody's loop has something to iterate before loading finishes.
        /// </summary>
        private List<SubmittalSummaryViewModel> SubmittalSummaryVMs { get; set; } = new();
        private SubmittalSummaryViewModel? SelectedSummary { get; set; }
        /// <summary>
        /// While true, the Authorized fragment renders only the spinner and returns early, so
        /// RenderBody never runs against a group that is not loaded yet.
        /// </summary>
        private bool IsLoading { get; set; }

        /// <summary>
        /// Each builder call gets a sequence number fixed to its source position rather than to the
        /// data, so Blazor's diffing can match frames between renders. The numbers continue across
        /// the helper methods, and each should stay tied to one spot when the markup changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n  .card-header-padding {\r\n    padding: 6px 16px;\r\n  }\r\n\r\n  .smallFont {\r\n    font-size: 12px;\r\n  }\r\n\r\n  @media (max-width: 768px) {\r\n    label {\r\n      font-size: 12px;\r\n    }\r\n  }\r\n</style>\r\n\r\n");
            // The card renders only when the IsFirmMember policy succeeds for
            // AuthorizationResourceContext, which is passed as the policy resource.
            builder.OpenComponent<AuthorizeView>(1);
            builder.AddAttribute(2, "Policy", "IsFirmMember");
            builder.AddAttribute(3, "Resource", (object)AuthorizationResourceContext);
            builder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(auth => content =>
            {
                // Returning here skips the card entirely, leaving only the loading markup inside
                // the authorized area.
                if (IsLoading)
                {
                    content.AddMarkupContent(114, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n        <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
                    return;
                }

                content.OpenElement(5, "div");
                content.AddAttribute(6, "style", "display: flex; justify-content: center;");
                content.OpenComponent<TelerikCard>(7);
                content.AddAttribute(8, "Width", "80%");
                content.AddAttribute(9, "ChildContent", (RenderFragment)(card =>
                {
                    // Header and body are built by separate methods passed as RenderFragment
                    // delegates, and they run only when the Telerik card renders its child
                    // content.
                    card.OpenComponent<CardHeader>(10);
                    card.AddAttribute(11, "Class", "card-header-padding");
                    card.AddAttribute(12, "ChildContent", (RenderFragment)RenderHeader);
                    card.CloseComponent();
                    card.AddMarkupContent(29, "\r\n          ");
                    card.OpenComponent<CardBody>(30);
                    card.AddAttribute(31, "ChildContent", (RenderFragment)RenderBody);
                    card.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();
            }));
            // Shown in place of the whole card when the IsFirmMember policy fails.
            builder.AddAttribute(115, "NotAuthorized", (RenderFragment<AuthenticationState>)(auth => content =>
            {
                content.AddMarkupContent(116, "\r\n    You are not authorized to access this resource.\r\n  ");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Splits the header row into two halves: the title on the left and a Back button on the
        /// right that calls GoBack.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder header)
        {
            header.OpenElement(13, "div");
            header.AddAttribute(14, "class", "row");
            header.OpenElement(15, "div");
            header.AddAttribute(16, "class", "col-sm-6");
            header.OpenElement(17, "div");
            header.AddAttribute(18, "style", "padding-top: 6px;");
            header.OpenComponent<CardTitle>(19);
            header.AddAttribute(20, "ChildContent", (RenderFragment)(title => title.AddContent(21, "Submittal File Upload Group Details")));
            header.CloseComponent();
            header.CloseElement();
            header.CloseElement();
            header.AddMarkupContent(22, "\r\n              ");
            header.OpenElement(23, "div");
            header.AddAttribute(24, "class", "col-sm-6 text-right");
            header.OpenComponent<TelerikButton>(25);
            header.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
            header.AddAttribute(27, "ChildContent", (RenderFragment)(label => label.AddContent(28, "Back")));
            header.CloseComponent();
            header.CloseElement();
            header.CloseElement();
        }

        /// <summary>
        /// The left column shows four label rows from SelectedSubmittalFileUploadGroup, with the
        /// upload timestamp cut to a short date in the current culture. The right column shows one
        /// SubmittalCard per view model.
        /// </summary>
        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenElement(32, "div");
            body.AddAttribute(33, "class", "row");
            body.OpenElement(34, "div");
            body.AddAttribute(35, "class", "col-sm-6");

            body.OpenElement(36, "div");
            body.AddAttribute(37, "class", "row");
            body.AddMarkupContent(38, "<label class=\"col-5\">Number:</label>\r\n                  ");
            body.OpenElement(39, "label");
            body.AddAttribute(40, "class", "col-7");
            body.AddContent(41, SelectedSubmittalFileUploadGroup.FileUploadGroupNumber);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(42, "\r\n                ");

            body.OpenElement(43, "div");
            body.AddAttribute(44, "class", "row");
            body.AddMarkupContent(45, "<label class=\"col-5\">Firm:</label>\r\n                  ");
            body.OpenElement(46, "label");
            body.AddAttribute(47, "class", "col-7");
            body.AddContent(48, SelectedSubmittalFileUploadGroup.FirmName);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(49, "\r\n                ");

            body.OpenElement(50, "div");
            body.AddAttribute(51, "class", "row");
            body.AddMarkupContent(52, "<label class=\"col-5\">User:</label>\r\n                  ");
            body.OpenElement(53, "label");
            body.AddAttribute(54, "class", "col-7");
            body.AddContent(55, SelectedSubmittalFileUploadGroup.UserName);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(56, "\r\n                ");

            body.OpenElement(57, "div");
            body.AddAttribute(58, "class", "row");
            body.AddMarkupContent(59, "<label class=\"col-5\">Uploaded On:</label>\r\n                  ");
            body.OpenElement(60, "label");
            body.AddAttribute(61, "class", "col-7");
            body.AddContent(62, SelectedSubmittalFileUploadGroup.UploadedTimestamp.ToShortDateString());
            body.CloseElement();
            body.CloseElement();

            body.CloseElement();
            body.AddMarkupContent(63, "\r\n              ");
            body.OpenElement(64, "div");
            body.AddAttribute(65, "class", "col-sm-6");
            // Each card receives the submittal Id and an Open callback wired to OpenCard. The
            // lambda captures the foreach variable, which is fresh on each iteration in C#, so
            // every card renders its own submittal.
            foreach (var submittal in SubmittalSummaryVMs)
            {
                body.OpenComponent<SubmittalCard>(66);
                body.AddAttribute(67, "SubmittalID", submittal.Id);
                body.AddAttribute(68, "Open", EventCallback.Factory.Create<string>(this, OpenCard));
                body.AddAttribute(69, "IsDashboard", true);
                body.AddAttribute(70, "ChildContent", (RenderFragment)(cardContent => RenderSubmittal(cardContent, submittal)));
                body.CloseComponent();
            }
            body.CloseElement();
            body.CloseElement();
        }

        /// <summary>
        /// Static, and called once per card. The same sequence numbers 71 to 113 repeat inside each
        /// SubmittalCard's own child content, where they do not clash with one another.
        /// </summary>
        private static void RenderSubmittal(RenderTreeBuilder card, SubmittalSummaryViewModel submittal)
        {
            card.OpenElement(71, "div");
            card.AddAttribute(72, "class", "col-sm-4");
            card.OpenElement(73, "div");
            card.AddAttribute(74, "style", "color: #424242");
            card.OpenComponent<CardTitle>(75);
            card.AddAttribute(76, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(77, "strong");
                title.AddContent(78, submittal.Name);
                title.CloseElement();
            }));
            card.CloseComponent();
            card.CloseElement();
            card.AddMarkupContent(79, "\r\n                      ");
            card.OpenComponent<CardSubTitle>(80);
            card.AddAttribute(81, "ChildContent", (RenderFragment)(subTitle => subTitle.AddContent(82, submittal.Number)));
            card.CloseComponent();
            card.CloseElement();
            card.AddMarkupContent(83, "\r\n                    ");

            card.OpenElement(84, "div");
            card.AddAttribute(85, "class", "col-sm-3");
            card.OpenElement(86, "div");
            card.AddAttribute(87, "class", "row");
            card.OpenElement(88, "label");
            card.AddAttribute(89, "class", "col-sm-12 mb-0");
            card.AddContent(90, submittal.Status);
            card.CloseElement();
            card.CloseElement();
            card.AddMarkupContent(91, "\r\n                      ");
            card.OpenElement(92, "div");
            card.AddAttribute(93, "class", "row");
            card.OpenElement(94, "label");
            card.AddAttribute(95, "class", "col-sm-12 mb-0");
            // C2 formats the value as currency in the current culture with two decimals; for
            // example, 1234.5 becomes $1,234.50 under en-US.
            card.AddContent(96, string.Format("{0:C2}", submittal.TotalValue));
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
            card.AddMarkupContent(97, "\r\n                    ");

            card.OpenElement(98, "div");
            card.AddAttribute(99, "class", "col-sm-5");
            card.OpenElement(100, "div");
            card.AddAttribute(101, "class", "row");
            card.AddMarkupContent(102, "<label class=\"col-6 mb-0\">Created:</label>\r\n                        ");
            card.OpenElement(103, "label");
            card.AddAttribute(104, "class", "col-6 mb-0");
            card.AddContent(105, submittal.CreatedDate.ToShortDateString());
            card.CloseElement();
            card.CloseElement();
            card.AddMarkupContent(106, "\r\n                      ");
            card.OpenElement(107, "div");
            card.AddAttribute(108, "class", "row");
            // Any non-null status other than exactly "Draft" (a case-sensitive comparison) shows
            // the submitted date. A null or Draft status shows "Not yet submitted" instead.
            if (submittal.Status != null && !submittal.Status.Equals("Draft"))
            {
                card.AddMarkupContent(109, "<label class=\"col-6 mb-0\">Submitted:</label>\r\n                          ");
                card.OpenElement(110, "label");
                card.AddAttribute(111, "class", "col-6 mb-0");
                card.AddContent(112, submittal.SubmittedDate.ToShortDateString());
                card.CloseElement();
            }
            else
            {
                card.AddMarkupContent(113, "<label class=\"col-sm-12 mb-0\"><i>Not yet submitted</i></label>");
            }
            card.CloseElement();
            card.CloseElement();
        }

        /// <summary>
        /// Runs before the first render. IsLoading is set before the await because Blazor renders
        /// when the await yields, and RenderBody would otherwise read a null group. The fetched
        /// group and its Submittals list are dereferenced directly, so both are expected to be
        /// non-null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Channel comes from a cascading parameter and must already be set, since its Id is
            // read before anything else here.
            UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.Staff);
            IsLoading = true;
            SelectedSubmittalFileUploadGroup = await APIClient.GetSubmittalFileUploadGroup(FileUploadGroupId);
            SelectedSubmittalFileUploadGroup.Submittals.ForEach(x => SubmittalSummaryVMs.Add(new SubmittalSummaryViewModel(x)));
            IsLoading = false;
        }
        /// <summary>
        /// Opens the submittal page and passes the current path and query, URL-encoded, as
        /// returnUrl so that page can come back here. For example, /c1/fileuploadgroups/7 becomes
        /// %2Fc1%2Ffileuploadgroups%2F7. The target path is relative, so NavigationManager resolves
        /// it against the base URI.
        /// </summary>
        private void OpenCard(string id)
        {
            var uri = WebUtility.UrlEncode(new Uri(NavigationManager.Uri).PathAndQuery);
            NavigationManager.NavigateTo($"{ChannelID}/Submittals/{id}?returnUrl={uri}");
        }
        private void DownloadDocument(string fileId, string? fileName)
        {
            JsInterop.InvokeVoidAsync("DownloadDocument", APIClient.ApiClient.AccessToken, APIClient.ApiClient.APIBaseAddress + "document/" + fileId, fileName ?? "");
        }

        /// <summary>
        /// Goes to returnUrl from the current query string when it resolves under the app base, and
        /// otherwise to the channel's FirmDashboard. ParseQueryString decodes the value, so a
        /// return path encoded by OpenCard arrives in readable form.
        /// </summary>
        public void GoBack()
        {
            var myUri = new Uri(NavigationManager.Uri);
            var originalInvite = HttpUtility.ParseQueryString(myUri.Query)["returnUrl"];
            if (string.IsNullOrEmpty(originalInvite) || !TryResolveLocalUri(originalInvite, out var target))
                NavigationManager.NavigateTo(ChannelID + "/FirmDashboard");
            else
                NavigationManager.NavigateTo(target.AbsoluteUri);
        }

        private bool TryResolveLocalUri(string url, out Uri target)
        {
            var baseUri = new Uri(NavigationManager.BaseUri);
            return Uri.TryCreate(baseUri, url, out target)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase);
        }
    }
}
