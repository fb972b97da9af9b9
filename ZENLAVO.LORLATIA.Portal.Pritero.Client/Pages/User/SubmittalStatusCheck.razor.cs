/*
 * A channel-scoped Blazor page that looks up the status of an application by its number and shows
 * the result as a card or as a red message. A Telerik form is bound to ApplicationSearch, and a
 * valid submit runs ValidApplicationSearch, which sends the channel id and number to
 * APIClient.GetSubmittalStatus and copies the reply into SubmittalStatusResponse.
 * OnInitializedAsync runs the same lookup once when the URL carries a SubmittalNumber query value.
 * It also picks the href for the bottom link from the sign-in state and the channel's
 * WorkflowV2Enabled flag. BuildRenderTree then reads IsLoading, SubmittalNotFoundMessage,
 * InvalidSubmittalDate, SubmittalNumber and the response collection to choose between a spinner,
 * the card and the message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Security.Claims;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// Signed-out visitors can open the page, so the ChannelID route value and the cascaded
    /// Channel, not the user, decide which channel's data is queried.
    /// </summary>
    [AllowAnonymous]
    [Layout(typeof(ChannelLayout))]
    [Route("/{ChannelID}/SubmittalStatusCheck")]
    public class SubmittalStatusCheck : ComponentBase
    {
        [Inject]
        AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        IJSRuntime JsInterop { get; set; }  
        [Inject]
        NavigationManager NavigationManager { get; set; }
        [Inject]
        private ZENLAVO.LORLATIA.Portal.Pritero.Client.Services.ApiClientService APIClient { get; set; }
        [Parameter]
        public string ChannelID { get; set; }
        /// <summary>
        /// Cascaded under the name "Channel"; Channel.Id goes into every request and
        /// WorkflowV2Enabled picks the link target, and both are read without a null check, so it
        /// must be set before initialization.
        /// </summary>
        [CascadingParameter(Name = "Channel")]
        public ChannelStyleDto Channel { get; set; }
        /// <summary>
        /// Needs cascading authentication state from an ancestor; both OnInitializedAsync and
        /// CheckValidation await it.
        /// </summary>
        [CascadingParameter]
        private Task<AuthenticationState> authenticationStateTask { get; set; }

        private AuthenticationState authentication { get; set; }
        private ClaimsPrincipal user { get; set; }
        /// <summary>
        /// The bottom link's href, set once during initialization.
        /// </summary>
        private string NavigateTo { get; set; }
        private string Placeholder { get; set; } = "Enter Application number to begin search";
        /// <summary>
        /// While true, the render shows the "Looking for records" spinner in place of both the card
        /// and the message.
        /// </summary>
        private bool IsLoading { get; set; } = false;
        /// <summary>
        /// When non-empty, it replaces the formatted date in the card's "Submitted Date" cell.
        /// </summary>
        private string InvalidSubmittalDate { get; set; } = string.Empty;
        /// <summary>
        /// Any non-empty value hides the card and is shown in the red label; an empty value with no
        /// result still takes the label branch, drawing an empty label.
        /// </summary>
        private string SubmittalNotFoundMessage { get; set; } = string.Empty;
        /// <summary>
        /// Set only from the query string and cleared at the start of each form search, so after a
        /// form search the card depends on the collection count instead.
        /// </summary>
        public string SubmittalNumber { get; set; }
        private SubmittalStatusCheckRequest SubmittalStatusRequest { get; set; } = new SubmittalStatusCheckRequest();
        /// <summary>
        /// The one object the card reads; a form search replaces it with a new instance before
        /// filling it.
        /// </summary>
        private SubmittalStatusCheckResponse SubmittalStatusResponse { get; set; } = new SubmittalStatusCheckResponse();
        private FormApplicationSearch ApplicationSearch { get; set; } = new FormApplicationSearch();
        /// <summary>
        /// The render reads only Count: a successful form search appends, and a null reply clears
        /// it.
        /// </summary>
        ObservableCollection<SubmittalStatusCheckResponse> SubmittalStatusResponses = new ObservableCollection<SubmittalStatusCheckResponse>();
        /// <summary>
        /// Declared async void and wrapped by EventCallback.Factory.Create as a plain Action, so
        /// the callback's automatic re-render happens at the first await, while the spinner shows;
        /// the explicit StateHasChanged at the end draws the outcome.
        /// </summary>
        private async void ValidApplicationSearch() //When application number box is validated
        {
            // Earlier messages and the date flag are cleared first so they do not carry over into
            // this search's result.
            IsLoading = true;
            SubmittalNumber = string.Empty;
            SubmittalNotFoundMessage = string.Empty;
            InvalidSubmittalDate = string.Empty;
            // An empty box shows a prompt and returns before any await; the event callback's own
            // re-render then draws it, so no StateHasChanged is needed here.
            if (string.IsNullOrEmpty(ApplicationSearch.submittalNumber))
            {
                ApplicationSearch.submittalNumber = string.Empty;
                SubmittalNotFoundMessage = "Enter An Application number";
                IsLoading = false;
                return;
            }
            // A fresh instance keeps objects already added to SubmittalStatusResponses from being
            // overwritten by this reply.
            SubmittalStatusResponse = new SubmittalStatusCheckResponse();
            SubmittalStatusRequest = new SubmittalStatusCheckRequest
            {
                ChannelId = Channel.Id,
                SubmittalNumber = ApplicationSearch.submittalNumber
            };
            try
            {
                var response = await APIClient.GetSubmittalStatus(SubmittalStatusRequest);
                if (response == null)
                {
                    // The message quotes the typed number, so it is built before the box is
                    // cleared on the next line.
                    SubmittalNotFoundMessage = $"No record found for number: {ApplicationSearch.submittalNumber}";
                    ApplicationSearch.submittalNumber = string.Empty;
                    SubmittalStatusResponses.Clear();
                    IsLoading = false;
                    StateHasChanged();
                    return;
                }
                SubmittalStatusResponse.SubmittalStatus = response.SubmittalStatus;
                SubmittalStatusResponse.SubmittalNumber = response.SubmittalNumber;
                SubmittalStatusResponse.SubmittalDate = response.SubmittalDate;
                // Both DateTime extremes count as "no submission date"; an unset DateTime equals
                // MinValue, so a reply with no date shows "Not yet submitted".
                if (DateTime.Compare(SubmittalStatusResponse.SubmittalDate, DateTime.MaxValue) == 0 || DateTime.Compare(SubmittalStatusResponse.SubmittalDate, DateTime.MinValue) == 0)
                {
                    InvalidSubmittalDate = "Not yet submitted";
                }
                else
                {
                    SubmittalStatusResponse.SubmittalDate = response.SubmittalDate;
                }
                // Adding makes Count greater than zero, which is what lets the card render after a
                // form search.
                SubmittalStatusResponses.Add(SubmittalStatusResponse);
                ApplicationSearch.submittalNumber = string.Empty;
            }
            catch (APIResponseException)
            {
                // The collection keeps any earlier entries here, but the non-empty message alone
                // is enough to hide the card.
                SubmittalNotFoundMessage = $"No record found for number: {ApplicationSearch.submittalNumber}";
                ApplicationSearch.submittalNumber = string.Empty;
            }
            IsLoading = false;
            // Required because this async void handler finishes after the framework's post-event
            // render.
            StateHasChanged();
        }
        /// <summary>
        /// Runs when data-annotation validation rejects the input; it is synchronous, so the event
        /// callback's own re-render shows the generic message.
        /// </summary>
        private void InvalidApplicationSearch() //When application number box is invalidated
        {
            SubmittalNumber = string.Empty;
            ApplicationSearch.submittalNumber = string.Empty;
            SubmittalNotFoundMessage = "No record found";
        }
        /// <summary>
        /// Runs once per page instance; it sets the link target and then, if the URL asks for it,
        /// preloads a lookup.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            authentication = await authenticationStateTask;
            user = authentication.User;
            if (user.Identity.IsAuthenticated)
            {
                // Signed-in users go to one of two project builder pages chosen by the channel
                // flag; anyone else goes to guest login.
                NavigateTo = Channel.WorkflowV2Enabled ? $"/{ChannelID}/projectbuilderv2" : $"/{ChannelID}/projectbuildercards";
            }
            else
            {
                NavigateTo = $"/{ChannelID}/guestlogin";
            }
            var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
            // For example, ?SubmittalNumber=123 queries number "123" for Channel.Id; if the key
            // repeats, the StringValues-to-string conversion joins the values with commas.
            if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("SubmittalNumber", out var number))
            {
                // Set before the await so the render Blazor performs while initialization is
                // pending shows the spinner.
                IsLoading = true;
                SubmittalNumber = number;
                // Fills the request object created by the field initializer instead of building a
                // new one.
                SubmittalStatusRequest.ChannelId = Channel.Id;
                SubmittalStatusRequest.SubmittalNumber = SubmittalNumber;
                try
                {
                    var response = await APIClient.GetSubmittalStatus(SubmittalStatusRequest);
                    // On a null response the fields keep their defaults and a not-found message is
                    // set, so the red label renders instead of the card.
                    if (response != null)
                    {
                        SubmittalStatusResponse.SubmittalNumber = response.SubmittalNumber;
                        SubmittalStatusResponse.SubmittalStatus = response.SubmittalStatus;
                        SubmittalStatusResponse.SubmittalDate = response.SubmittalDate;
                    }
                    else
                    {
                        SubmittalNotFoundMessage = $"No record found for Application Number: {SubmittalNumber}";
                    }
                    // This also runs on the null path, where the default date equals MinValue and
                    // gets flagged, but the not-found message already hides the card.
                    if (DateTime.Compare(SubmittalStatusResponse.SubmittalDate, DateTime.MaxValue) == 0 || DateTime.Compare(SubmittalStatusResponse.SubmittalDate, DateTime.MinValue) == 0)
                    {
                        InvalidSubmittalDate = "Not yet submitted";
                    }
                }
                catch (APIResponseException)
                {
                    SubmittalNotFoundMessage = $"No record found for Application Number: {SubmittalNumber}";
                }
                // No StateHasChanged is needed because Blazor renders again once
                // OnInitializedAsync completes.
                IsLoading = false;
            }
        }
        /// <summary>
        /// Re-reads the authentication state when called instead of using the cached user, so a
        /// sign-in after initialization is honoured; it uses the same targets as NavigateTo, and
        /// forceLoad false keeps navigation client-side.
        /// </summary>
        private async Task CheckValidation()
        {
            var authState = await authenticationStateTask;
            if (authState.User.Identity.IsAuthenticated)
            {
                if (Channel.WorkflowV2Enabled)
                {
                    NavigationManager.NavigateTo($"/{ChannelID}/projectbuilderv2", false);
                }
                else
                {
                    NavigationManager.NavigateTo($"/{ChannelID}/projectbuildercards", false);
                }
            }
            else
            {
                NavigationManager.NavigateTo($"/{ChannelID}/guestlogin", false);
            }
        }
        /// <summary>
        /// Sequence numbers are fixed per source position so the diff can match frames across
        /// renders; each branch below uses its own range, and inserting content means picking
        /// unused numbers rather than renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Shrinks the main and card text to 14px on screens at most 768px wide.
            builder.AddMarkupContent(0, "<style>@media (max-width: 768px){\r\n    #l-main, .k-card-title, .k-card-subtitle{\r\n      font-size: 14px;\r\n    }\r\n  }\r\n</style>\r\n\r\n\r\n");
            builder.OpenElement(1, "main");
            builder.AddAttribute(2, "role", "main");
            builder.AddAttribute(3, "id", "main");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container col-xl-4 col-lg-6 col-md-7 col-sm-8");
            builder.AddMarkupContent(6, "<h3>Check Status</h3>\r\n    <br>\r\n    ");
            // The form validates ApplicationSearch on submit and calls exactly one of the two
            // handlers, depending on whether validation passes.
            builder.OpenComponent<TelerikForm>(7);
            builder.AddAttribute(8, "Model", ApplicationSearch);
            builder.AddAttribute(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidApplicationSearch));
            builder.AddAttribute(10, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidApplicationSearch));
            builder.AddAttribute(11, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(12);
                validationBuilder.CloseComponent();
            }));
            builder.AddAttribute(13, "FormItems", (RenderFragment)(itemsBuilder =>
            {
                itemsBuilder.OpenComponent<FormItem>(14);
                itemsBuilder.AddAttribute(15, "Template", (RenderFragment)(templateBuilder =>
                {
                    templateBuilder.AddMarkupContent(16, "<label>Application Number</label>\r\n            ");
                    templateBuilder.OpenComponent<TelerikTextBox>(17);
                    templateBuilder.AddAttribute(18, "Placeholder", Placeholder);
                    templateBuilder.AddAttribute(19, "Title", "Application Number");
                    templateBuilder.AddAttribute(20, "Value", ApplicationSearch.submittalNumber);
                    // Two-way binding written out by hand: ValueChanged stores the typed text, and
                    // ValueExpression gives the validator the field it checks.
                    templateBuilder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                    {
                        ApplicationSearch.submittalNumber = value;
                    }));
                    templateBuilder.AddAttribute(22, "ValueExpression", (Expression<Func<string>>)(() => ApplicationSearch.submittalNumber));
                    templateBuilder.CloseComponent();
                    templateBuilder.AddMarkupContent(23, "\r\n            ");
                    templateBuilder.OpenComponent<ValidationMessage<string>>(24);
                    // Shows the data-annotation errors for the same field the text box binds to.
                    templateBuilder.AddAttribute(25, "For", (Expression<Func<string>>)(() => ApplicationSearch.submittalNumber));
                    templateBuilder.CloseComponent();
                }));
                itemsBuilder.CloseComponent();
            }));
            builder.AddAttribute(26, "FormButtons", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<TelerikButton>(27);
                buttonsBuilder.AddAttribute(28, "Class", "k-button-primary");
                // A submit-type button, so clicking it runs form validation instead of a click
                // handler.
                buttonsBuilder.AddAttribute(29, "ButtonType", ButtonType.Submit);
                buttonsBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddContent(31, "Search");
                }));
                buttonsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\r\n    <br>");
            // Exactly one of three states renders: the spinner while loading, the result card, or
            // the red message label.
            if (!IsLoading)
            {
                // After a form search SubmittalNumber is empty, so the card needs at least one
                // collected result; after a query-string load the number alone is enough; in both
                // cases any not-found message wins.
                if ((!string.IsNullOrEmpty(SubmittalNumber) || SubmittalStatusResponses.Count > 0) && string.IsNullOrEmpty(SubmittalNotFoundMessage))
                {
                    builder.OpenElement(33, "div");
                    builder.AddAttribute(34, "class", "form-group");
                    builder.OpenComponent<TelerikCard>(35);
                    builder.AddAttribute(36, "Width", "100%");
                    builder.AddAttribute(37, "ChildContent", (RenderFragment)(cardBuilder =>
                    {
                        cardBuilder.OpenComponent<CardHeader>(38);
                        cardBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.OpenComponent<CardTitle>(40);
                            headerBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(titleBuilder =>
                            {
                                // The title uses the number echoed back by the API, not the text
                                // the user typed.
                                titleBuilder.AddContent(42, "Application: " + SubmittalStatusResponse.SubmittalNumber);
                            }));
                            headerBuilder.CloseComponent();
                        }));
                        cardBuilder.CloseComponent();
                        cardBuilder.AddMarkupContent(43, "\r\n            ");
                        cardBuilder.OpenComponent<CardBody>(44);
                        cardBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(bodyBuilder =>
                        {
                            bodyBuilder.OpenElement(46, "div");
                            bodyBuilder.AddAttribute(47, "class", "row");
                            bodyBuilder.OpenElement(48, "div");
                            bodyBuilder.AddAttribute(49, "class", "col-6");
                            bodyBuilder.OpenComponent<CardTitle>(50);
                            bodyBuilder.AddAttribute(51, "ChildContent", (RenderFragment)(titleBuilder =>
                            {
                                titleBuilder.AddContent(52, "Status");
                            }));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.CloseElement();
                            bodyBuilder.AddMarkupContent(53, "\r\n                ");
                            bodyBuilder.OpenElement(54, "div");
                            bodyBuilder.AddAttribute(55, "class", "col-6");
                            bodyBuilder.OpenComponent<CardSubTitle>(56);
                            bodyBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(subTitleBuilder =>
                            {
                                subTitleBuilder.AddContent(58, SubmittalStatusResponse.SubmittalStatus);
                            }));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.CloseElement();
                            bodyBuilder.CloseElement();
                            bodyBuilder.AddMarkupContent(59, "\r\n              ");
                            bodyBuilder.OpenElement(60, "div");
                            bodyBuilder.AddAttribute(61, "class", "row");
                            bodyBuilder.OpenElement(62, "div");
                            bodyBuilder.AddAttribute(63, "class", "col-6");
                            bodyBuilder.OpenComponent<CardTitle>(64);
                            bodyBuilder.AddAttribute(65, "ChildContent", (RenderFragment)(titleBuilder =>
                            {
                                titleBuilder.AddContent(66, "Submitted Date");
                            }));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.CloseElement();
                            bodyBuilder.AddMarkupContent(67, "\r\n                ");
                            bodyBuilder.OpenElement(68, "div");
                            bodyBuilder.AddAttribute(69, "class", "col-6");
                            bodyBuilder.OpenComponent<CardSubTitle>(70);
                            bodyBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(subTitleBuilder =>
                            {
                                // ToLocalTime treats an Unspecified-kind value as UTC, and
                                // ToString formats it with the current culture.
                                subTitleBuilder.AddContent(72, !string.IsNullOrEmpty(InvalidSubmittalDate)
                                    ? InvalidSubmittalDate
                                    : SubmittalStatusResponse.SubmittalDate.ToLocalTime().ToString());
                            }));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.CloseElement();
                            bodyBuilder.CloseElement();
                        }));
                        cardBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(73, "div");
                    builder.AddAttribute(74, "style", "padding-left: 0");
                    builder.OpenElement(75, "label");
                    builder.AddAttribute(76, "style", "color:red");
                    builder.AddContent(77, SubmittalNotFoundMessage);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddMarkupContent(78, "<div class=\"row justify-content-center align-self-center\" style=\"margin-bottom: 20px;\"><div class=\"spinner-border align-self-center\" role=\"status\" style=\"width: 1rem; height: 1rem;\"></div>\r\n        <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Looking for records...</div></div>");
            }
            // This link renders in every state, below the result area.
            builder.OpenElement(79, "div");
            builder.OpenElement(80, "span");
            builder.AddContent(81, "Looking to submit a new Application?");
            builder.OpenElement(82, "a");
            builder.AddAttribute(83, "href", NavigateTo);
            builder.AddContent(84, " Click here to begin the process.");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // These closes end the container div and then the main element opened at the top.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
