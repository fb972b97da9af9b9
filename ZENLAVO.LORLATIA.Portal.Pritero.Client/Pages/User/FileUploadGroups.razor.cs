/*
 * Shows a channel firm's submittal file upload groups and file upload events as paged card lists,
 * and has an inline dialog that uploads xls/xlsx files and downloads templates. The page is built
 * in code through BuildRenderTree, and the content is wrapped in an AuthorizeView that uses the
 * IsFirmMember policy. OnInitializedAsync loads the groups, the events, the channel documents and
 * the status filter groups once, and every render reads these fields. UpdateSearch rebuilds the
 * filtered group list from the master list whenever the status dropdown or the search box changes.
 * Every file download goes through the JavaScript function DownloadDocument, which is given the
 * API access token, an API URL and a file name.
 */
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// The component state lives in the properties below. Handlers are bound through
    /// EventCallback.Factory with this component as the receiver, so the page re-renders after each
    /// handler returns or reaches its first await.
    /// </summary>
    [Layout(typeof(UserLayout))]
    [Route("/{ChannelID}/fileuploadgroups")]
    public class FileUploadGroups : ComponentBase
    {
        /// <summary>
        /// Emitted at the top of every render. Each list has three pager containers, and the media
        /// queries show exactly one of them by viewport width: wider than 992px shows #large-pager,
        /// 577 to 992px shows #medium-pager, and 576px or less shows #small-pager. For example, an
        /// 800px width matches only the 992px rule, so only the medium pager is visible.
        /// </summary>
        private const string PageStyles = @"<style>
  .number-badge {
    color: #FFF;
  }

  .upload-group-badge {
    background-color: #e4e7eb;
    font-weight: initial;
    font-size: smaller;
  }

  #large-pager {
    display: block;
  }

  #medium-pager {
    display: none
  }

  #small-pager {
    display: none
  }

  @media (max-width: 992px) {
    #large-pager {
      display: none;
    }

    #medium-pager {
      display: block;
    }

    #small-pager {
      display: none;
    }
  }

  @media (max-width: 768px) {
    label,
    .upload-group-badge {
      font-size: 12px;
    }
  }

  @media (max-width: 576px) {
    #large-pager {
      display: none;
    }

    #medium-pager {
      display: none;
    }

    #small-pager {
      display: block;
    }
  }

  @media (max-width: 442px) {
    .k-pager-info.k-label {
      font-size: 14px;
    }

    .k-pager-nav,
    .k-pager-numbers .k-link {
      min-width: calc( 1em + 0.75rem + 2px);
      height: calc( 1em + 0.75rem + 2px);
    }
  }
</style>
";

        /// <summary>
        /// Used both for the DownloadDocument calls and for the ARIA script run after each render.
        /// </summary>
        [Inject]
        private IJSRuntime JsInterop { get; set; } = null!;

        [Inject]
        private ApiClientService APIClient { get; set; } = null!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        [Inject]
        private IAuthService AuthService { get; set; } = null!;

        /// <summary>
        /// Route segment that is reused to build the relative navigation URLs in
        /// GoToSubmittalDetails and GoBack.
        /// </summary>
        [Parameter]
        public string ChannelID { get; set; } = null!;

        [Parameter]
        public string FirmID { get; set; } = null!;

        /// <summary>
        /// Rendering and initialization read Channel.DashboardStyle for the feature flag, titles,
        /// placeholders and status display groups, so this cascading value must be present before
        /// the first render.
        /// </summary>
        [CascadingParameter(Name = "Channel")]
        public UserChannelDto Channel { get; set; } = null!;

        [CascadingParameter(Name = "AuthorizationResourceContext")]
        public AuthorizationResourceContext AuthorizationResourceContext { get; set; } = null!;

        [CascadingParameter(Name = "IsGuest")]
        public bool IsGuest { get; set; } = false!;

        /// <summary>
        /// Its ChannelFirmId scopes all three requests that carry a firm: loading groups, loading
        /// events and uploading files.
        /// </summary>
        [CascadingParameter(Name = "Firm")]
        public AuthenticateResponseChannelFirmSummary Firm { get; set; } = null!;

        /// <summary>
        /// Master list of every group returned for the channel firm. It is never filtered.
        /// UpdateSearch derives SearchedSubmittalFileUploadGroups from it, and the event cards look
        /// up user names in it.
        /// </summary>
        private List<SubmittalFileUploadGroupViewModel> SubmittalFileUploadGroups { get; set; } = new List<SubmittalFileUploadGroupViewModel>();
        /// <summary>
        /// Page is 1-based, and each render takes Skip((page - 1) * size).Take(size). For example,
        /// page 3 with size 5 skips 10 groups and shows the 11th to 15th.
        /// </summary>
        public int UploadGroupPageSize { get; set; } = 5;
        public int UploadGroupPage { get; set; } = 1;

        /// <summary>
        /// Holds every event returned for the channel firm, in API order. It is paged with
        /// ProcessEventPage and ProcessEventPageSize in the same way as the groups.
        /// </summary>
        private List<FileUploadChannelEventViewModel> FileUploadChannelEventVMs { get; set; } = new List<FileUploadChannelEventViewModel>();
        public int ProcessEventPageSize { get; set; } = 5;
        public int ProcessEventPage { get; set; } = 1;

        /// <summary>
        /// Filtered and newest-first view of the master list that the group cards and group pagers
        /// read. It stays null until OnInitializedAsync assigns it, and RenderAuthorized only reads
        /// it after loading has finished.
        /// </summary>
        private List<SubmittalFileUploadGroupViewModel> SearchedSubmittalFileUploadGroups { get; set; } = null!;
        /// <summary>
        /// Built from the channel's display groups that have ShowInFilterButtons set. It feeds the
        /// status dropdown, the status filter in UpdateSearch and the badges on each group card.
        /// </summary>
        private List<DashboardStatusGroupDto> FilterStatusGroups { get; set; } = null!;
        private List<ChannelDocumentDto> UploadTemplateDocuments { get; set; } = null!;
        /// <summary>
        /// Response of the most recent upload. It is null before any upload and after a failed one,
        /// which is why the dialog body reads it through null-conditional access.
        /// </summary>
        private SubmittalFileUploadProcessedResultsDto FileUploadResults { get; set; } = null!;

        private string SearchTerm { get; set; } = null!;
        private string SearchStatus { get; set; } = null!;
        private string UploadMessage { get; set; } = null!;
        private string SelectedTemplateName { get; set; } = null!;
        /// <summary>
        /// Extra CSS class on the drop zone, switched between "dropzone-drag" and empty by the drag
        /// enter and leave handlers.
        /// </summary>
        private string DropClass = string.Empty;

        /// <summary>
        /// Starts as true so that the first render, which happens while OnInitializedAsync is still
        /// awaiting the API, shows the spinner instead of lists that are not yet assigned.
        /// </summary>
        private bool IsLoading { get; set; } = true;
        private bool ShowUploadDialog { get; set; } = false;

        /// <summary>
        /// The literal sequence numbers let Blazor's diffing match each element across renders. The
        /// outer main element holds an AuthorizeView that checks the IsFirmMember policy against
        /// AuthorizationResourceContext.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Ignores the authentication state and converts the RenderAuthorized method group into
            // the fragment that is rendered for authorized users.
            RenderFragment<AuthenticationState> authorized = auth => RenderAuthorized;
            RenderFragment<AuthenticationState> notAuthorized = auth => content =>
                content.AddMarkupContent(0, "\r\n      You are not authorized to access this resource.\r\n    ");

            builder.AddMarkupContent(0, PageStyles);
            builder.OpenElement(1, "main");
            builder.AddAttribute(2, "role", "main");
            builder.AddAttribute(3, "id", "main");
            builder.OpenComponent<AuthorizeView>(4);
            builder.AddAttribute(5, "Policy", "IsFirmMember");
            builder.AddAttribute(6, "Resource", AuthorizationResourceContext);
            builder.AddAttribute(7, "Authorized", authorized);
            builder.AddAttribute(8, "NotAuthorized", notAuthorized);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderAuthorized(RenderTreeBuilder builder)
        {
            // The same flag decides whether OnInitializedAsync loads anything. Returning here
            // keeps a disabled page from reading lists that were never assigned.
            if (!Channel.DashboardStyle.StaticStyle.FileUploadGroupsEnabled)
            {
                builder.AddMarkupContent(0, "<div>This page is not available.</div>");
                return;
            }

            if (IsLoading)
            {
                builder.AddMarkupContent(1, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n            <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm-10 container");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "form-group");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row form-group");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-9");
            builder.OpenElement(12, "h5");
            builder.OpenElement(13, "label");
            builder.AddAttribute(14, "for", "fileUploadGroups");
            builder.AddContent(15, Channel.DashboardStyle.StaticStyle.FileUploadGroupsResultsTitle);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-sm-3 text-right");
            builder.OpenComponent<TelerikButton>(18);
            builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Back")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "form-group d-flex justify-content-between align-items-start");
            builder.OpenElement(23, "div");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "d-inline-block mb-1 mr-2");
            builder.OpenComponent<TelerikDropDownList<string, string>>(26);
            builder.AddAttribute(27, "Id", "fileUploadGroups");
            // The dropdown items are the display group names, and the selected name is later
            // passed to UpdateSearch as the status.
            builder.AddAttribute(28, "Data", FilterStatusGroups.Select(x => x.Name));
            builder.AddAttribute(29, "Width", "230px");
            builder.AddAttribute(30, "TextField", "Key");
            builder.AddAttribute(31, "ValueField", "Key");
            builder.AddAttribute(32, "Value", SearchStatus);
            builder.AddAttribute(33, "DefaultText", Channel.DashboardStyle.StaticStyle.FileUploadGroupsSearchStatusPlaceholder);
            // A new status is combined with the current search term, so the two filters always
            // apply together.
            builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, val => UpdateSearch(val, SearchTerm)));
            builder.AddAttribute(35, "DropDownListSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListPopupSettings>(0);
                settings.AddAttribute(1, "Height", "auto");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(36, "\r\n                    ");
            builder.OpenComponent<TelerikTextBox>(37);
            builder.AddAttribute(38, "Value", SearchTerm);
            builder.AddAttribute(39, "Placeholder", Channel.DashboardStyle.StaticStyle.FileUploadGroupsSearchTermPlaceholder);
            builder.AddAttribute(40, "Width", "330px");
            // A new search term keeps the selected status, the mirror image of the dropdown
            // callback.
            builder.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<string>(this, val => UpdateSearch(SearchStatus, val)));
            builder.AddAttribute(42, "Title", "Search Term");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(43, "\r\n                  ");
            builder.OpenComponent<TelerikButton>(44);
            // Only opens the inline dialog. UploadFile also clears any earlier upload message.
            builder.AddAttribute(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UploadFile));
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(0, "<span class=\"oi oi-plus\"></span>\r\n                    Upload\r\n                  ")));
            builder.CloseComponent();
            builder.CloseElement();

            // The dialog is rendered in place above the group list, not as a modal, and only while
            // ShowUploadDialog is true.
            if (ShowUploadDialog)
            {
                builder.AddContent(47, RenderUploadDialog);
            }

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "style", "overflow-y: auto; overflow-x: hidden");
            // A page number past the end yields an empty slice, which shows the "not found"
            // message below. UpdateSearch resets the page to 1 to avoid this after filtering.
            var uploadGroupsPage = SearchedSubmittalFileUploadGroups
                .Skip((UploadGroupPage - 1) * UploadGroupPageSize)
                .Take(UploadGroupPageSize)
                .ToList();
            if (uploadGroupsPage.Count > 0)
            {
                foreach (var uploadGroup in uploadGroupsPage)
                {
                    // Each card reports its actions back to this page by the group id string:
                    // opening it, downloading the group file, or viewing submittal details.
                    builder.OpenComponent<FileUploadGroupCard>(50);
                    builder.AddAttribute(51, "Open", EventCallback.Factory.Create<string>(this, OpenSubmittalFileUploadGroupCard));
                    builder.AddAttribute(52, "Download", EventCallback.Factory.Create<string>(this, DownloadSubmittalGroupFile));
                    builder.AddAttribute(53, "ViewSubmittalDetails", EventCallback.Factory.Create<string>(this, GoToSubmittalDetails));
                    builder.AddAttribute(54, "SubmittalFileUploadGroup", uploadGroup);
                    builder.AddAttribute(55, "IsDashboard", false);
                    // IsVisible is set by OpenSubmittalFileUploadGroupCard, which leaves at most
                    // one group card open.
                    builder.AddAttribute(56, "IsOpen", uploadGroup.IsVisible);
                    builder.AddAttribute(57, "ChildContent", UploadGroupCardContent(uploadGroup));
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.AddMarkupContent(58, "<div class=\"text-center my-3\"><label>No submittal file upload groups found.</label></div>");
            }
            builder.CloseElement();

            // The three pagers share the same page state, and the page styles show only one of
            // them. ButtonCount is null for the default, 5 for medium widths and 1 for small
            // widths, and each pager writes the new page number back through the lambda.
            builder.AddContent(59, Pager("large-pager", SearchedSubmittalFileUploadGroups.Count, UploadGroupPageSize, null, UploadGroupPage, value => UploadGroupPage = value));
            builder.AddContent(60, Pager("medium-pager", SearchedSubmittalFileUploadGroups.Count, UploadGroupPageSize, 5, UploadGroupPage, value => UploadGroupPage = value));
            builder.AddContent(61, Pager("small-pager", SearchedSubmittalFileUploadGroups.Count, UploadGroupPageSize, 1, UploadGroupPage, value => UploadGroupPage = value));
            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "form-group");
            builder.OpenElement(64, "h5");
            builder.AddContent(65, Channel.DashboardStyle.StaticStyle.FileUploadEventsResultsTitle);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "style", "overflow-y: auto; overflow-x: hidden");
            // Events are not filtered by the search controls. They are only sliced to the current
            // event page.
            var uploadEventsPage = FileUploadChannelEventVMs
                .Skip((ProcessEventPage - 1) * ProcessEventPageSize)
                .Take(ProcessEventPageSize)
                .ToList();
            if (uploadEventsPage.Count > 0)
            {
                foreach (var uploadEvent in uploadEventsPage)
                {
                    builder.OpenComponent<FileUploadEventCard>(68);
                    builder.AddAttribute(69, "Open", EventCallback.Factory.Create<string>(this, OpenUploadEventCard));
                    builder.AddAttribute(70, "Download", EventCallback.Factory.Create<string>(this, DownloadEventErrors));
                    builder.AddAttribute(71, "FileUploadEvent", uploadEvent);
                    builder.AddAttribute(72, "IsOpen", uploadEvent.IsVisible);
                    builder.AddAttribute(73, "ChildContent", UploadEventCardContent(uploadEvent));
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.AddMarkupContent(74, "<div class=\"text-center my-3\"><label>No file upload events found.</label></div>");
            }
            builder.CloseElement();

            // Same three responsive pagers as the group list, but bound to the event count and
            // ProcessEventPage.
            builder.AddContent(75, Pager("large-pager", FileUploadChannelEventVMs.Count, ProcessEventPageSize, null, ProcessEventPage, value => ProcessEventPage = value));
            builder.AddContent(76, Pager("medium-pager", FileUploadChannelEventVMs.Count, ProcessEventPageSize, 5, ProcessEventPage, value => ProcessEventPage = value));
            builder.AddContent(77, Pager("small-pager", FileUploadChannelEventVMs.Count, ProcessEventPageSize, 1, ProcessEventPage, value => ProcessEventPage = value));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The dialog is a full-width TelerikCard whose content is made of the header and body
        /// fragments below.
        /// </summary>
        private void RenderUploadDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "Width", "100%");
            builder.AddAttribute(2, "ChildContent", new RenderFragment(RenderUploadDialogContent));
            builder.CloseComponent();
        }

        private void RenderUploadDialogContent(RenderTreeBuilder card)
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", new RenderFragment(RenderUploadDialogHeader));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddAttribute(3, "ChildContent", new RenderFragment(RenderUploadDialogBody));
            card.CloseComponent();
        }

        private void RenderUploadDialogHeader(RenderTreeBuilder header)
        {
            header.OpenElement(0, "div");
            header.AddAttribute(1, "class", "row");
            header.OpenElement(2, "div");
            header.AddAttribute(3, "class", "col-9");
            header.OpenComponent<CardTitle>(4);
            header.AddAttribute(5, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Select submittal group file to upload")));
            header.CloseComponent();
            header.CloseElement();
            header.OpenElement(6, "div");
            header.AddAttribute(7, "class", "col-3 text-right");
            header.OpenComponent<TelerikButton>(8);
            // Done only hides the dialog. SelectedTemplateName and FileUploadResults are kept, so
            // reopening the dialog shows the last upload's status and errors again.
            header.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowUploadDialog = false));
            header.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Done")));
            header.CloseComponent();
            header.CloseElement();
            header.CloseElement();
        }

        private void RenderUploadDialogBody(RenderTreeBuilder body)
        {
            // Passed as ValueExpression along with Value and ValueChanged, which is the trio a
            // bound Blazor input component expects.
            Expression<Func<string>> selectedTemplateExpression = () => SelectedTemplateName;

            body.OpenElement(0, "div");
            body.AddAttribute(1, "class", "form-group");
            body.AddMarkupContent(2, "<div><label for=\"templateSearch\">Need a template to build your submittals? Select one here.</label></div>");
            body.OpenElement(3, "div");
            body.AddAttribute(4, "class", "row");
            body.OpenElement(5, "div");
            body.AddAttribute(6, "class", "col-sm-3");
            body.OpenComponent<TelerikComboBox<string, string>>(7);
            body.AddAttribute(8, "Id", "templateSearch");
            // Items are document names, and DownloadTemplateFile matches the selection by name, so
            // if two templates share a name the first one in the list is downloaded.
            body.AddAttribute(9, "Data", UploadTemplateDocuments.Select(x => x.DocumentName));
            body.AddAttribute(10, "Placeholder", "Select a template...");
            body.AddAttribute(11, "Value", SelectedTemplateName);
            body.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedTemplateName = value));
            body.AddAttribute(13, "ValueExpression", selectedTemplateExpression);
            body.CloseComponent();
            body.CloseElement();
            body.OpenElement(14, "div");
            body.AddAttribute(15, "class", "col-sm-3");
            body.OpenComponent<TelerikButton>(16);
            body.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadTemplateFile));
            body.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(0, "<span class=\"oi oi-cloud-download\"></span>Download Template")));
            body.CloseComponent();
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();

            body.OpenElement(19, "div");
            body.AddAttribute(20, "class", "col-12 p-0");
            body.OpenElement(21, "div");
            // DropClass is concatenated into the class list, so a drag over the zone renders
            // "dropzone dropzone-drag rounded".
            body.AddAttribute(22, "class", "dropzone " + DropClass + " rounded");
            body.OpenComponent<InputFile>(23);
            body.AddAttribute(24, "id", "dropzone");
            // HandleProductDocumentsFileSelected receives the selected or dropped files as
            // IFileListEntry entries.
            body.AddAttribute(25, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, HandleProductDocumentsFileSelected));
            body.AddAttribute(26, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
            body.AddAttribute(27, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
            body.CloseComponent();
            body.AddMarkupContent(28, "<label for=\"dropzone\">Drag and drop or click to Upload file.</label>");
            body.CloseElement();
            body.CloseElement();

            body.OpenElement(29, "div");
            body.AddAttribute(30, "class", "col-12 p-0 form-group");
            body.OpenElement(31, "p");
            body.AddContent(32, UploadMessage);
            body.CloseElement();
            body.CloseElement();

            // The status line appears only after an upload whose response carries a non-empty
            // event message.
            if (!string.IsNullOrEmpty(FileUploadResults?.EventResult?.Message))
            {
                body.OpenElement(33, "div");
                body.AddAttribute(34, "class", "col-12 p-0 form-group");
                body.OpenElement(35, "label");
                body.AddContent(36, "Process Status: ");
                body.AddContent(37, FileUploadResults.EventResult.Message);
                body.CloseElement();
                body.CloseElement();
            }

            // Lists each error from the last upload and offers the full error list as a download,
            // keyed by that upload's event Id.
            if (FileUploadResults?.EventResult?.Errors?.Count > 0)
            {
                body.OpenElement(38, "div");
                body.AddAttribute(39, "class", "col-12 p-0 form-group");
                body.AddMarkupContent(40, "<label>Errors:</label>");
                body.OpenElement(41, "ul");
                body.AddAttribute(42, "class", "list-unstyled");
                foreach (string error in FileUploadResults.EventResult.Errors)
                {
                    body.OpenElement(43, "li");
                    body.AddContent(44, error);
                    body.CloseElement();
                }
                body.CloseElement();
                body.AddMarkupContent(45, "\r\n                          <br>\r\n                          ");
                body.OpenElement(46, "button");
                body.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadEventErrors(FileUploadResults.EventResult.Id)));
                body.AddAttribute(48, "class", "btn btn-outline-secondary");
                body.AddAttribute(49, "type", "button");
                body.AddContent(50, "Download Error List");
                body.CloseElement();
                body.CloseElement();
            }
        }

        /// <summary>
        /// Builds a group card's body. The first column holds the group number and the sum of
        /// TotalValue across its submittals, formatted with {0:C2} in the current culture, so
        /// 1234.5 becomes "$1,234.50" under en-US. The other columns show firm, user, upload date
        /// and one badge per status group.
        /// </summary>
        private RenderFragment UploadGroupCardContent(SubmittalFileUploadGroupViewModel uploadGroup) => content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "col-sm-3");
            content.OpenElement(2, "div");
            content.AddAttribute(3, "style", "color: #424242");
            content.OpenComponent<CardTitle>(4);
            content.AddAttribute(5, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenElement(0, "strong");
                title.AddContent(1, uploadGroup.FileUploadGroupNumber);
                title.CloseElement();
            }));
            content.CloseComponent();
            content.CloseElement();
            content.OpenComponent<CardSubTitle>(6);
            content.AddAttribute(7, "ChildContent", (RenderFragment)(subTitle =>
            {
                subTitle.AddContent(0, "Total Incentive Value: ");
                subTitle.AddContent(1, string.Format("{0:C2}", uploadGroup.Submittals.Sum(x => x.TotalValue)));
            }));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(8, "div");
            content.AddAttribute(9, "class", "col-sm-3");
            content.OpenElement(10, "div");
            content.OpenElement(11, "label");
            content.AddAttribute(12, "class", "mb-0");
            content.AddContent(13, "Firm: ");
            content.AddContent(14, uploadGroup.FirmName);
            content.CloseElement();
            content.CloseElement();
            content.OpenElement(15, "div");
            content.OpenElement(16, "label");
            content.AddAttribute(17, "class", "mb-0");
            content.AddContent(18, "User: ");
            content.AddContent(19, uploadGroup.UserName);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(20, "div");
            content.AddAttribute(21, "class", "col-sm-6");
            content.OpenElement(22, "div");
            content.OpenElement(23, "label");
            content.AddAttribute(24, "class", "mb-0");
            content.AddContent(25, "Uploaded: ");
            content.AddContent(26, uploadGroup.UploadedTimestamp.ToShortDateString());
            content.CloseElement();
            content.CloseElement();

            // Sorts the badges by the Order of the display group whose DisplayText equals the
            // badge name. First always finds a match because FilterStatusGroups was built from
            // those same display groups.
            var orderedStatusGroups = FilterStatusGroups
                .OrderBy(x => Channel.DashboardStyle.SubmittalFilteredDisplayGroups.First(y => y.DisplayText == x.Name).Order);

            foreach (var statusGroup in orderedStatusGroups)
            {
                content.OpenElement(27, "span");
                content.AddAttribute(28, "class", "badge upload-group-badge mr-2");
                // When the display group has ShowCount set, the badge shows how many of this
                // group's submittals have a status in that group's StatusNames. For example, with
                // StatusNames {"Approved","Paid"} and submittal statuses Approved, Pending and
                // Paid, the count is 2.
                if (Channel.DashboardStyle.SubmittalFilteredDisplayGroups.First(x => x.DisplayText == statusGroup.Name).ShowCount)
                {
                    content.OpenElement(29, "span");
                    content.AddAttribute(30, "class", "badge number-badge bg-info");
                    content.AddContent(31, uploadGroup.Submittals.Count(x => statusGroup.StatusNames.Contains(x.Status)));
                    content.CloseElement();
                    content.AddMarkupContent(32, "<span>&nbsp;</span>");
                }
                content.AddContent(33, statusGroup.Name);
                content.CloseElement();
            }
            content.CloseElement();
        };

        /// <summary>
        /// Shortens the event message to its first 30 characters plus "...". A 45-character message
        /// renders as 33 characters, and a message of exactly 30 characters is shown whole.
        /// </summary>
        private RenderFragment UploadEventCardContent(FileUploadChannelEventViewModel uploadEvent) => content =>
        {
            var message = uploadEvent.Message.Length > 30
                ? uploadEvent.Message.Substring(0, 30) + "..."
                : uploadEvent.Message;

            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "row");

            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "col-sm-2");
            content.OpenElement(4, "label");
            content.AddAttribute(5, "class", "mb-0");
            // The outcome label and the count column both depend only on whether the event has any
            // errors.
            content.AddContent(6, uploadEvent.Errors.Count > 0 ? "Processing failed" : "Processed successfully");
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "col-sm-2");
            content.OpenElement(9, "label");
            content.AddAttribute(10, "class", "mb-0");
            content.AddContent(11, "Uploaded: ");
            content.AddContent(12, uploadEvent.Timestamp.ToString());
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(13, "div");
            content.AddAttribute(14, "class", "col-sm-3");
            content.OpenElement(15, "label");
            content.AddAttribute(16, "class", "mb-0");
            content.AddContent(17, "User: ");
            // The user name is taken from the master group list by the event's
            // SubmittalFileUploadGroupId. When no group matches, the ?. yields null and the label
            // shows nothing after "User: ".
            content.AddContent(18, SubmittalFileUploadGroups.FirstOrDefault(x => x.Id == uploadEvent.SubmittalFileUploadGroupId)?.UserName);
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(19, "div");
            content.AddAttribute(20, "class", "col-sm-2");
            content.OpenElement(21, "label");
            content.AddAttribute(22, "class", "mb-0");
            content.AddContent(23, uploadEvent.Errors.Count > 0 ? $"Error Count: {uploadEvent.Errors.Count}" : $"Submittal Count: {uploadEvent.SubmittalsCreatedCount}");
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(24, "div");
            content.AddAttribute(25, "class", "col-sm-3");
            content.OpenElement(26, "label");
            content.AddAttribute(27, "class", "mb-0");
            content.AddContent(28, "Message: ");
            content.AddContent(29, message);
            content.CloseElement();
            content.CloseElement();

            content.CloseElement();
        };

        /// <summary>
        /// Wraps a TelerikPager in a div whose id is matched by the page styles. ButtonCount is
        /// only set when a value is given, so the large pager keeps the component default. Page is
        /// passed in and pageChanged writes the new value back to the owning field.
        /// </summary>
        private RenderFragment Pager(string id, int total, int pageSize, int? buttonCount, int page, Action<int> pageChanged) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", id);
            builder.OpenComponent<TelerikPager>(2);
            builder.AddAttribute(3, "Total", total);
            builder.AddAttribute(4, "PageSize", pageSize);
            if (buttonCount.HasValue)
            {
                builder.AddAttribute(5, "ButtonCount", buttonCount.Value);
            }
            builder.AddAttribute(6, "Class", "w-100");
            builder.AddAttribute(7, "Page", page);
            builder.AddAttribute(8, "PageChanged", EventCallback.Factory.Create<int>(this, pageChanged));
            builder.CloseComponent();
            builder.CloseElement();
        };

        /// <summary>
        /// Runs the role check first. When the feature is enabled it then loads data in order:
        /// groups, events, the status filter groups, the initial sorted view and the template
        /// documents, each API call awaited before the next one starts.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Called with FirmAdmin as the required role for this channel, before any data is
            // requested.
            UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.FirmAdmin);

            IsLoading = true;

            if (Channel.DashboardStyle.StaticStyle.FileUploadGroupsEnabled)
            {
				var uploadResult = await APIClient.GetSubmittalFileUploadGroups(new SubmittalFileUploadGroupRequest()
				{
					ChannelId = Channel.Id,
					ChannelFirmId = Firm.ChannelFirmId
                });

				// Wraps each returned DTO in a view model, which carries the IsVisible flag that
				// the card toggling changes.
				uploadResult.ForEach(x =>
				{
					SubmittalFileUploadGroups.Add(new SubmittalFileUploadGroupViewModel(x));
				});

                var eventResult = await APIClient.ListEvents(new SubmittalFileUploadGroupRequest()
                {
                    ChannelId = Channel.Id,
                    ChannelFirmId = Firm.ChannelFirmId
                });

                eventResult.ForEach(x =>
                {
                    FileUploadChannelEventVMs.Add(new FileUploadChannelEventViewModel(x));
                });

                // Copies each display group shown in the filter buttons into a name plus its list
                // of status names, which is the shape that the search filter and the badges read.
                FilterStatusGroups = Channel.DashboardStyle.SubmittalFilteredDisplayGroups
                    .Where(x => x.ShowInFilterButtons)
                    .Select(x => new DashboardStatusGroupDto()
                    {
						Name = x.DisplayText,
						StatusNames = x.FilteredStatusList
					})
					.ToList();

                // Starts with every group, newest upload first, which matches what UpdateSearch
                // produces when both criteria are empty.
                SearchedSubmittalFileUploadGroups = SubmittalFileUploadGroups
					.OrderByDescending(x => x.UploadedTimestamp)
					.ToList();

                var channelDocuments = await APIClient.GetChannelDocument(Channel.Id);

                // Only documents in the Templates category are offered in the template combo box.
                UploadTemplateDocuments = channelDocuments
                    .Where(x => x.DocumentCategory == ChannelDocumentCategoryDto.Templates)
                    .ToList();
            }
			// Reached only if every awaited call above returned. The next render then replaces the
			// spinner with the lists.
			IsLoading = false;
        }

        /// <summary>
        /// firstRender is not checked, so FileUploadGroupsAriaAttributes is invoked after every
        /// render of the page.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await JsInterop.InvokeVoidAsync("FileUploadGroupsAriaAttributes");
        }

        /// <summary>
        /// Opens the card whose Id matches and closes all the others. An id that matches no group
        /// closes every card.
        /// </summary>
        public void OpenSubmittalFileUploadGroupCard(string id)
        {
			SubmittalFileUploadGroups
				.ForEach(x => { x.IsVisible = x.Id == id; });
		}

		/// <summary>
		/// Compares the id with each event's SubmittalFileUploadGroupId rather than an event's own
		/// id, so every event belonging to that group opens together and all other events close.
		/// </summary>
		public void OpenUploadEventCard(string id)
		{
			FileUploadChannelEventVMs
				.ForEach(x => { x.IsVisible = x.SubmittalFileUploadGroupId == id; });
		}

		/// <summary>
		/// Finds the group by id and then its document through the API, throwing if either lookup
		/// comes back empty. The browser download uses the API base address plus "document/{id}",
		/// the access token, and the document name, or an empty name when it is null.
		/// </summary>
		public async Task DownloadSubmittalGroupFile(string fileUploadGroupId)
        {
			var fileUploadGroup = SubmittalFileUploadGroups.FirstOrDefault(x => x.Id == fileUploadGroupId)
                ?? throw new Exception("Submittal file upload group not found");

			var doc = await APIClient.GetDocument(fileUploadGroup.DocumentId)
                ?? throw new Exception("Document not found");

			await JsInterop.InvokeVoidAsync(
				"DownloadDocument",
				APIClient.ApiClient.AccessToken,
				APIClient.ApiClient.APIBaseAddress + $"document/{doc.Id}",
				doc.Name ?? "");
		}

		/// <summary>
		/// Resets to the first page and stores both criteria, then rebuilds the filtered view from
		/// the master list. The term matches case-insensitively as a substring of the group number
		/// or the user name. For example, "ab" matches "GRP-AB12". The status matches when any
		/// submittal's status is in the selected group's StatusNames. With both criteria the result
		/// is their intersection, and every branch sorts newest upload first.
		/// </summary>
		public void UpdateSearch(string searchStatus, string searchTerm)
        {
            UploadGroupPage = 1;
            SearchStatus = searchStatus;
            SearchTerm = searchTerm;

            // The term is tested with IsNullOrWhiteSpace and the status with IsNullOrEmpty, so a
            // term made only of spaces counts as no term.
            if (!string.IsNullOrWhiteSpace(SearchTerm) && !string.IsNullOrEmpty(SearchStatus))
            {
                SearchedSubmittalFileUploadGroups = SubmittalFileUploadGroups
                    .Where(x => 
                        (x.FileUploadGroupNumber.ToLower().Contains(SearchTerm.ToLower()) || x.UserName.ToLower().Contains(SearchTerm.ToLower()))
                        &&
                        (x.Submittals.Any(y => FilterStatusGroups.First(z => z.Name == SearchStatus).StatusNames.Contains(y.Status)))
                    )
					.OrderByDescending(x => x.UploadedTimestamp)
					.ToList();
            }
            else if (!string.IsNullOrWhiteSpace(SearchTerm))
            {
                SearchedSubmittalFileUploadGroups = SubmittalFileUploadGroups
                    .Where(x => x.FileUploadGroupNumber.ToLower().Contains(SearchTerm.ToLower()) || x.UserName.ToLower().Contains(SearchTerm.ToLower()))
					.OrderByDescending(x => x.UploadedTimestamp)
					.ToList();
            }
            else if (!string.IsNullOrEmpty(SearchStatus))
            {
                SearchedSubmittalFileUploadGroups = SubmittalFileUploadGroups
					.Where(x => x.Submittals.Any(y => FilterStatusGroups.First(z => z.Name == SearchStatus).StatusNames.Contains(y.Status)))
					.OrderByDescending(x => x.UploadedTimestamp)
					.ToList();
            }
            else
            {
                SearchedSubmittalFileUploadGroups = SubmittalFileUploadGroups
                    .OrderByDescending(x => x.UploadedTimestamp)
                    .ToList();
            }
        }

        public void GoToSubmittalDetails(string id)
        {
			// The current path and query are URL-encoded so they fit in one query value. For
			// example, "/abc/fileuploadgroups" becomes "%2Fabc%2Ffileuploadgroups".
			string returnUrl = WebUtility.UrlEncode(
				new Uri(NavigationManager.Uri).PathAndQuery);

			// The URL has no leading slash, so NavigationManager resolves it against the app's
			// base URI.
			NavigationManager.NavigateTo($"{ChannelID}/Submittals/{id}?returnUrl={returnUrl}");
		}

		/// <summary>
		/// Clears only the upload message. Earlier upload results and the template selection stay
		/// in place.
		/// </summary>
		public void UploadFile()
        {
            UploadMessage = string.Empty;
            ShowUploadDialog = true;
        }

        /// <summary>
        /// Finds the template whose name equals the combo box selection. An empty selection or a
        /// name typed into the box that matches no document shows an error message instead of
        /// downloading.
        /// </summary>
        public async Task DownloadTemplateFile()
        {
            UploadMessage = string.Empty;
            var templateToDownload = UploadTemplateDocuments.FirstOrDefault(x => x.DocumentName == SelectedTemplateName);

            if (templateToDownload == null)
            {
                UploadMessage = "Error. Invalid template selection.";
                return;
            }

			await JsInterop.InvokeVoidAsync(
				"DownloadDocument",
				APIClient.ApiClient.AccessToken,
				APIClient.ApiClient.APIBaseAddress + $"document/{templateToDownload.Id}",
				templateToDownload.DocumentName ?? "");
		}

        /// <summary>
        /// Declared async void and bound as a plain Action, so Blazor treats the event as finished
        /// at the first await and re-renders only at that point. That is why the upload result and
        /// the failure path call StateHasChanged themselves.
        /// </summary>
        private async void HandleProductDocumentsFileSelected(IFileListEntry[] files)
        {
            // Every file is checked before any is read, so one bad extension rejects the whole
            // selection. The extension is the text after the last dot and is compared
            // case-sensitively, so "data.XLSX" is rejected, and a name without a dot is treated as
            // an extension in full.
            foreach (var file in files)
            {
                var fileExtension = file?.Name?.Split('.').Last();

				if (string.IsNullOrEmpty(fileExtension) || !(fileExtension == "xls" || fileExtension == "xlsx"))
                {
                    UploadMessage = "File must have an 'xls' or 'xlsx' extension";
                    return;
				}
            }

            // Builds a running status text that the loop below extends with each file's name and
            // size in bytes.
            UploadMessage = $"Processing {files.Count()} files.";

			var fileContents = new Dictionary<string, byte[]>();

			foreach (var file in files!)
            {
                UploadMessage = $"{UploadMessage} {file.Name} ({file.Data.Length} Bytes)";

                // Each file is buffered entirely in memory, and all of them are sent together in a
                // single request.
                var memory = new MemoryStream();
                await file.Data.CopyToAsync(memory);
                var bytes = memory.ToArray();

                // Keys are the HTML-encoded names, so "a&b.xlsx" is sent as "a&amp;b.xlsx". Two
                // selected files with the same name throw here, because Dictionary.Add rejects a
                // duplicate key.
                fileContents.Add(WebUtility.HtmlEncode(file.Name), bytes);
            }

            try
            {
                // Sends the channel id, the firm's ChannelFirmId and every file's bytes, keyed by
                // encoded name, in one call. The response drives the status and error sections of
                // the dialog.
                FileUploadResults = await APIClient.UploadGroupFile(new SubmittalFileUploadGroupRequest() { ChannelId = Channel.Id, ChannelFirmId = Firm.ChannelFirmId }, fileContents);
                StateHasChanged();
            }
            catch (Exception)
            {
                // Any exception from the call clears the earlier results, so the previous status
                // and errors are hidden behind the failure message.
                FileUploadResults = null!;
                UploadMessage = "Error. The file could not be uploaded.";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Adds the drag highlight class, which the drop zone picks up on the render that follows.
        /// </summary>
        private void HandleDragEnter()
        {
            DropClass = "dropzone-drag";
        }

        /// <summary>
        /// Removes the drag highlight so the drop zone goes back to its normal class.
        /// </summary>
        private void HandleDragLeave()
        {
            DropClass = "";
        }

        /// <summary>
        /// Also async void. The browser downloads the event's error list from the API errors
        /// endpoint and saves it as "Event-{id}-errors.txt".
        /// </summary>
        private async void DownloadEventErrors(string id)
        {
			await JsInterop.InvokeVoidAsync(
				"DownloadDocument",
				APIClient.ApiClient.AccessToken,
				APIClient.ApiClient.APIBaseAddress + $"submittalfileuploadgroup/errors/{id}",
				$"Event-{id}-errors.txt");
		}

		/// <summary>
		/// Goes to the firm dashboard of the same channel, using a relative URL built from
		/// ChannelID.
		/// </summary>
		public void GoBack()
		{
			NavigationManager.NavigateTo(ChannelID + "/firmDashboard");
		}
	}
}
