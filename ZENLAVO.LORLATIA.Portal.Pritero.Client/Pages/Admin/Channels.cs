/*
 * A Blazor admin page that loads channel summaries from the API client, shows them in a Telerik
 * grid, and lets a site administrator create a channel, copy an existing one, open one for
 * editing, or delete a channel's workspace. Two modal windows share the same input and error
 * fields: the add window sends a name, API Id and API Key, while the copy window sends a name and
 * a source channel Id. Both navigate to the channel configuration route once the server returns an
 * Id. Deleting a workspace goes through a confirmation dialog, which needs the row stored
 * beforehand because the dialog only reports a bool. The render tree is built by hand with fixed
 * sequence numbers, so each call site needs a number that stays constant across renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
  /// <summary>
  /// Served at /admin/channels inside AdminLayout; all visible content sits under an AuthorizeView,
  /// so the policy check gates the whole page body.
  /// </summary>
  [Layout(typeof(AdminLayout))]
  [Route("/admin/channels")]
  public class Channels : ComponentBase
  {
    [Inject]
    private IJSRuntime JsInterop { get; set; } = null!;
    [Inject]
    private ApiClientService APIClient { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Starts true, so the first render shows the spinner instead of an empty grid until
    /// OnInitializedAsync finishes, whether loading succeeded or failed.
    /// </summary>
    private bool ChannelsLoading { get; set; } = true;
    /// <summary>
    /// Holds load and delete errors; BuildAuthorizedContent renders it under the grid as plain
    /// text, so an empty string shows nothing.
    /// </summary>
    private string ChannelsError { get; set; } = string.Empty;


    private bool IsDeleteWorkspaceDialogVisible { get; set; } = false;
    private string DeleteWorkspaceDialogMessage { get; set; } = string.Empty;
    /// <summary>
    /// Set by RemoveChannelClick before the confirmation dialog opens and read by
    /// DeleteWorkspaceClickConfirmed, which only receives the dialog's bool.
    /// </summary>
    private ChannelSummaryDto SelectedChannelSummary { get; set; } = null!;

    private bool IsNewChannelDialogVisible { get; set; } = false;
    private bool IsCopyNewChannelDialogVisible { get; set; } = false;
    /// <summary>
    /// True only while the copy request is awaited; it switches the copy button's label to a
    /// spinner with "Copying...".
    /// </summary>
    private bool IsCopyingChannel { get; set; } = false;
    /// <summary>
    /// Bound in both the add window and the copy window, so a value typed in one shows up in the
    /// other unless AddNewChannelClick clears it first.
    /// </summary>
    private string NewChannelName { get; set; } = string.Empty;
    private string NewChannelAPIId { get; set; } = string.Empty;
    private string NewChannelAPIKey { get; set; } = string.Empty;
    /// <summary>
    /// Receives the Id of the source channel picked in the copy window's dropdown, because the
    /// dropdown's ValueField is Id.
    /// </summary>
    private string NewChannelId { get; set; } = string.Empty;
    /// <summary>
    /// One message shared by both windows and by the page body; where it appears depends on which
    /// window is visible (see BuildAuthorizedContent).
    /// </summary>
    private string NewChannelErrorMessage { get; set; } = string.Empty;

    /// <summary>
    /// Starts as an empty list, so the grid and the duplicate-name checks work before loading and
    /// after a failed load.
    /// </summary>
    private List<ChannelSummaryDto> ChannelSummaries { get; set; } = new List<ChannelSummaryDto>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "main");
      builder.AddAttribute(1, "role", "main");
      builder.AddAttribute(2, "id", "main");
      // Users who fail the IsSiteAdministrator policy get only the NotAuthorized text; nothing
      // else on the page is built for them.
      builder.OpenComponent<AuthorizeView>(3);
      builder.AddAttribute(4, "Policy", "IsSiteAdministrator");
      // The AuthenticationState argument is ignored; the method group is returned as the fragment,
      // and it uses sequence numbers 6 to 216 from its own builder scope.
      builder.AddAttribute(5, "Authorized", (RenderFragment<AuthenticationState>)(Auth => BuildAuthorizedContent));
      builder.AddAttribute(217, "NotAuthorized", (RenderFragment<AuthenticationState>)(Auth => notAuthorizedBuilder =>
        notAuthorizedBuilder.AddContent(218, "You are not authorized to access this resource.")));
      builder.CloseComponent();
      builder.CloseElement();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
      builder.AddMarkupContent(6, "<h2>Channels</h2>");
      if (!ChannelsLoading)
      {
        BuildChannelGrid(builder);
      }
      else
      {
        builder.AddMarkupContent(75, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>"
          + "<div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading Channel List...</div></div>");
      }
      // Added after both branches, so a load error appears below the spinner or the grid,
      // whichever is showing.
      builder.AddContent(76, ChannelsError);

      // While the copy window is open, its own error area shows the message, so it is suppressed
      // here. After a failed copy closes that window, the message moves to this span on the page.
      if (!string.IsNullOrEmpty(NewChannelErrorMessage) && IsCopyNewChannelDialogVisible == false)
      {
        builder.OpenElement(77, "span");
        builder.AddAttribute(78, "style", "color: red;");
        builder.AddContent(79, NewChannelErrorMessage);
        builder.CloseElement();
      }

      BuildNewChannelWindow(builder);
      BuildCopyChannelWindow(builder);

      // Visibility is driven only by IsDeleteWorkspaceDialogVisible; Finished reports true for
      // Delete and false for Cancel to DeleteWorkspaceClickConfirmed.
      builder.OpenComponent<GenericConfirmationDialog>(210);
      builder.AddAttribute(211, "Title", "Delete Channel Workspace");
      builder.AddAttribute(212, "IsVisible", IsDeleteWorkspaceDialogVisible);
      builder.AddAttribute(213, "Finished", EventCallback.Factory.Create<bool>(this, DeleteWorkspaceClickConfirmed));
      builder.AddAttribute(214, "Content", DeleteWorkspaceDialogMessage);
      builder.AddAttribute(215, "Confirm", "Delete");
      builder.AddAttribute(216, "Deny", "Cancel");
      builder.CloseComponent();
    }

    private void BuildChannelGrid(RenderTreeBuilder builder)
    {
      builder.OpenComponent<TelerikGrid<ChannelSummaryDto>>(7);
      // Bound to the list reference itself. DeleteWorkspaceClickConfirmed assigns a new list so
      // this parameter receives a different instance.
      builder.AddAttribute(8, "Data", ChannelSummaries);
      builder.AddAttribute(9, "Height", "600px");
      builder.AddAttribute(10, "Width", "100%");
      builder.AddAttribute(11, "Pageable", true);
      builder.AddAttribute(12, "FilterMode", GridFilterMode.FilterMenu);
      builder.AddAttribute(13, "RowHeight", 38m);
      builder.AddAttribute(14, "PageSize", 25);
      // Virtual scrolling is used only above one page of rows. For example, 26 channels use
      // Virtual and 25 use Scrollable, matching PageSize 25.
      builder.AddAttribute(15, "ScrollMode", ChannelSummaries.Count > 25 ? GridScrollMode.Virtual : GridScrollMode.Scrollable);
      builder.AddAttribute(16, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
      {
        toolbarBuilder.OpenComponent<GridCommandButton>(17);
        // Both toolbar buttons call AddNewChannelClick; the bool picks the copy window (true) or
        // the add window (false).
        toolbarBuilder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, _ => AddNewChannelClick(false)));
        toolbarBuilder.AddAttribute(19, "Icon", FontIcon.Plus);
        toolbarBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(21, "Add Channel")));
        toolbarBuilder.CloseComponent();

        toolbarBuilder.OpenComponent<GridCommandButton>(23);
        toolbarBuilder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, _ => AddNewChannelClick(true)));
        toolbarBuilder.AddAttribute(25, "Icon", FontIcon.Copy);
        toolbarBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(27, "Copy Channel")));
        toolbarBuilder.CloseComponent();
      }));
      builder.AddAttribute(28, "GridColumns", (RenderFragment)(columnsBuilder =>
      {
        columnsBuilder.OpenComponent<GridColumn>(29);
        columnsBuilder.AddAttribute(30, "Title", "Name");
        columnsBuilder.AddAttribute(31, "Field", "Name");
        columnsBuilder.AddAttribute(32, "Template", (RenderFragment<object>)(context => templateBuilder =>
          templateBuilder.AddContent(33, (context as ChannelSummaryDto)!.Name)));
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<GridColumn>(35);
        columnsBuilder.AddAttribute(36, "Title", "Revision");
        columnsBuilder.AddAttribute(37, "Field", "ActiveVersion");
        columnsBuilder.AddAttribute(38, "Template", (RenderFragment<object>)(context => templateBuilder =>
          templateBuilder.AddContent(39, ((context as ChannelSummaryDto)!.ActiveVersion > 0) ? (object)((context as ChannelSummaryDto)!.ActiveVersion) : string.Empty)));
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<GridColumn>(41);
        columnsBuilder.AddAttribute(42, "Title", "Workspace");
        columnsBuilder.AddAttribute(43, "Field", "WorkspaceExists");
        columnsBuilder.AddAttribute(44, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
          // Rows without a workspace render nothing in this column, not a "missing" badge.
          if ((context as ChannelSummaryDto)!.WorkspaceExists)
          {
            templateBuilder.AddMarkupContent(45, "<span class=\"badge bg-warning\">Exists</span>");
          }
        }));
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<GridColumn>(47);
        columnsBuilder.AddAttribute(48, "Title", "Active Version State");
        columnsBuilder.AddAttribute(49, "Field", "Enabled");
        columnsBuilder.AddAttribute(50, "Template", (RenderFragment<object>)(context => templateBuilder =>
          templateBuilder.AddContent(51, (context as ChannelSummaryDto)!.Enabled)));
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<GridCommandColumn>(53);
        columnsBuilder.AddAttribute(54, "Title", "");
        columnsBuilder.AddAttribute(55, "Width", "70px");
        columnsBuilder.AddAttribute(56, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
        {
          commandBuilder.OpenComponent<GridCommandButton>(57);
          commandBuilder.AddAttribute(58, "Command", "EditChannel");
          commandBuilder.AddAttribute(59, "Icon", FontIcon.File);
          commandBuilder.AddAttribute(60, "ShowInEdit", false);
          // EditChannelClick takes the row from GridCommandEventArgs.Item, not from this
          // template's context.
          commandBuilder.AddAttribute(61, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, EditChannelClick));
          commandBuilder.AddAttribute(62, "Title", "Edit Channel");
          commandBuilder.CloseComponent();
        }));
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<GridCommandColumn>(64);
        columnsBuilder.AddAttribute(65, "Title", "");
        columnsBuilder.AddAttribute(66, "Width", "70px");
        columnsBuilder.AddAttribute(67, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
        {
          commandBuilder.OpenComponent<GridCommandButton>(68);
          commandBuilder.AddAttribute(69, "Command", "RemoveChannel");
          commandBuilder.AddAttribute(70, "Icon", FontIcon.Trash);
          commandBuilder.AddAttribute(71, "ShowInEdit", false);
          commandBuilder.AddAttribute(72, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RemoveChannelClick));
          // The delete button is disabled for rows whose WorkspaceExists is false, so
          // RemoveChannelClick only runs for channels that have a workspace.
          commandBuilder.AddAttribute(73, "Enabled", (context as ChannelSummaryDto)!.WorkspaceExists);
          commandBuilder.AddAttribute(74, "Title", "Remove Channel");
          commandBuilder.CloseComponent();
        }));
        columnsBuilder.CloseComponent();
      }));
      builder.CloseComponent();
    }

    private void BuildNewChannelWindow(RenderTreeBuilder builder)
    {
      builder.OpenComponent<TelerikWindow>(80);
      builder.AddAttribute(81, "Width", "60%");
      builder.AddAttribute(82, "Modal", true);
      builder.AddAttribute(83, "Visible", IsNewChannelDialogVisible);
      // Keeps the flag in sync when the window closes itself through its Close action, so the next
      // render does not reopen it.
      builder.AddAttribute(84, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsNewChannelDialogVisible = value));
      builder.AddAttribute(85, "WindowTitle", (RenderFragment)(titleBuilder => titleBuilder.AddContent(86, "Add Channel")));
      builder.AddAttribute(87, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenElement(88, "div");
        contentBuilder.AddAttribute(89, "class", "row form-group");
        contentBuilder.AddMarkupContent(90, "<div class=\"col-2\"><label>Name</label></div>");
        contentBuilder.OpenElement(91, "div");
        contentBuilder.AddAttribute(92, "class", "col-10");
        // Passing the current value, a setter and a lambda expression mirrors what two-way binding
        // would supply to the TelerikTextBox.
        BuildTextBox(contentBuilder, 93, "Add Channel Name", NewChannelName, value => NewChannelName = value, () => NewChannelName);
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(100, "div");
        contentBuilder.AddAttribute(101, "class", "row form-group");
        contentBuilder.AddMarkupContent(102, "<div class=\"col-2\"><label>API Id</label></div>");
        contentBuilder.OpenElement(103, "div");
        contentBuilder.AddAttribute(104, "class", "col-10");
        BuildTextBox(contentBuilder, 105, "Add Channel Api Id", NewChannelAPIId, value => NewChannelAPIId = value, () => NewChannelAPIId);
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(112, "div");
        contentBuilder.AddAttribute(113, "class", "row form-group");
        contentBuilder.AddMarkupContent(114, "<div class=\"col-2\"><label>API Key</label></div>");
        contentBuilder.OpenElement(115, "div");
        contentBuilder.AddAttribute(116, "class", "col-10");
        BuildTextBox(contentBuilder, 117, "Add Channel Api Key", NewChannelAPIKey, value => NewChannelAPIKey = value, () => NewChannelAPIKey);
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(124, "div");
        contentBuilder.AddAttribute(125, "class", "row form-group");
        contentBuilder.OpenElement(126, "div");
        contentBuilder.AddAttribute(127, "class", "col-12");
        contentBuilder.OpenComponent<TelerikButton>(128);
        contentBuilder.AddAttribute(129, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewChannelSave));
        contentBuilder.AddAttribute(130, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(131, "Save")));
        contentBuilder.CloseComponent();
        contentBuilder.OpenComponent<TelerikButton>(133);
        // Only hides the window. NewChannelErrorMessage keeps its value, so the page-level span in
        // BuildAuthorizedContent can then show it until the next open clears it.
        contentBuilder.AddAttribute(134, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsNewChannelDialogVisible = false));
        contentBuilder.AddAttribute(135, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(136, "Cancel")));
        contentBuilder.CloseComponent();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(138, "div");
        contentBuilder.AddAttribute(139, "class", "row form-group");
        contentBuilder.OpenElement(140, "div");
        contentBuilder.AddAttribute(141, "class", "col-12");
        contentBuilder.OpenElement(142, "label");
        contentBuilder.AddAttribute(143, "style", "color:red");
        // Rendered unconditionally; an empty message produces an empty red label.
        contentBuilder.AddContent(144, NewChannelErrorMessage);
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
      }));
      builder.AddAttribute(145, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(146);
        actionsBuilder.AddAttribute(147, "Name", "Close");
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();
    }

    private void BuildCopyChannelWindow(RenderTreeBuilder builder)
    {
      builder.OpenComponent<TelerikWindow>(149);
      builder.AddAttribute(150, "Modal", true);
      builder.AddAttribute(151, "Width", "40%");
      builder.AddAttribute(152, "Visible", IsCopyNewChannelDialogVisible);
      builder.AddAttribute(153, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsCopyNewChannelDialogVisible = value));
      builder.AddAttribute(154, "WindowTitle", (RenderFragment)(titleBuilder => titleBuilder.AddContent(155, "Copy Channel")));
      builder.AddAttribute(156, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenElement(157, "div");
        contentBuilder.AddAttribute(158, "class", "row form-group");
        contentBuilder.AddMarkupContent(159, "<div class=\"col-4\"><label>Name</label></div>");
        contentBuilder.OpenElement(160, "div");
        contentBuilder.AddAttribute(161, "class", "col-8");
        BuildTextBox(contentBuilder, 162, "Add Channel Name", NewChannelName, value => NewChannelName = value, () => NewChannelName);
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(169, "div");
        contentBuilder.AddAttribute(170, "class", "row form-group");
        contentBuilder.AddMarkupContent(171, "<div class=\"col-4\"><label>Copy Channel</label></div>");
        contentBuilder.OpenElement(172, "div");
        contentBuilder.AddAttribute(173, "class", "col-8");
        contentBuilder.OpenComponent<TelerikDropDownList<ChannelSummaryDto, string>>(174);
        // Only channels whose Enabled text equals "Enabled" can be copied, listed alphabetically
        // by Name.
        contentBuilder.AddAttribute(175, "Data", ChannelSummaries.Where(x => x.Enabled == "Enabled").OrderBy(x => x.Name));
        contentBuilder.AddAttribute(176, "TextField", "Name");
        contentBuilder.AddAttribute(177, "ValueField", "Id");
        contentBuilder.AddAttribute(178, "Value", NewChannelId);
        contentBuilder.AddAttribute(179, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewChannelId = value));
        // Supplied alongside Value and ValueChanged, as the component expects for a bound value.
        contentBuilder.AddAttribute(180, "ValueExpression", (Expression<Func<string>>)(() => NewChannelId));
        contentBuilder.AddAttribute(181, "DropDownListSettings", (RenderFragment)(settingsBuilder =>
        {
          settingsBuilder.OpenComponent<DropDownListPopupSettings>(182);
          settingsBuilder.AddAttribute(183, "Height", "auto");
          settingsBuilder.AddAttribute(184, "MaxHeight", "250px");
          settingsBuilder.CloseComponent();
        }));
        contentBuilder.CloseComponent();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(186, "div");
        contentBuilder.AddAttribute(187, "class", "error");
        contentBuilder.AddAttribute(188, "style", "margin-bottom: 5px;");
        // This span is the only place the message shows while the copy window is open, because the
        // page-level span is suppressed then.
        if (!string.IsNullOrEmpty(NewChannelErrorMessage))
        {
          contentBuilder.OpenElement(189, "span");
          contentBuilder.AddAttribute(190, "style", "color: red;");
          contentBuilder.AddContent(191, NewChannelErrorMessage);
          contentBuilder.CloseElement();
        }
        contentBuilder.CloseElement();

        contentBuilder.OpenElement(193, "div");
        contentBuilder.OpenComponent<TelerikButton>(194);
        // OnSaveNewCopiedChannel takes no arguments, so the factory wraps it as a plain action and
        // the MouseEventArgs is discarded.
        contentBuilder.AddAttribute(195, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveNewCopiedChannel));
        contentBuilder.AddAttribute(196, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          // Re-evaluated on each render. The spinner appears because the event callback re-renders
          // when OnSaveNewCopiedChannel first awaits, after IsCopyingChannel has been set.
          if (IsCopyingChannel)
          {
            buttonBuilder.AddMarkupContent(197, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>");
            buttonBuilder.AddMarkupContent(198, "<span>Copying...</span>");
          }
          else
          {
            buttonBuilder.AddMarkupContent(199, "<span>Copy</span>");
          }
        }));
        contentBuilder.CloseComponent();
        contentBuilder.OpenComponent<TelerikButton>(201);
        // Clears the error as well as hiding the window; otherwise the message would reappear on
        // the page through the span in BuildAuthorizedContent.
        contentBuilder.AddAttribute(202, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsCopyNewChannelDialogVisible = false; NewChannelErrorMessage = string.Empty; }));
        contentBuilder.AddAttribute(203, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(204, "Cancel")));
        contentBuilder.CloseComponent();
        contentBuilder.CloseElement();
      }));
      builder.AddAttribute(205, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(206);
        actionsBuilder.AddAttribute(207, "Name", "Close");
        // Uses the same reset as the Cancel button, so closing the window from its title bar
        // leaves no error on the page either.
        actionsBuilder.AddAttribute(208, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsCopyNewChannelDialogVisible = false; NewChannelErrorMessage = string.Empty; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();
    }

    /// <summary>
    /// OpenRegion gives the helper its own sequence-number scope starting at 0, so it can be called
    /// several times with different outer sequence numbers (93, 105, 117, 162) without the inner
    /// numbers colliding.
    /// </summary>
    private void BuildTextBox(RenderTreeBuilder builder, int sequence, string title, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
    {
      builder.OpenRegion(sequence);
      builder.OpenComponent<TelerikTextBox>(0);
      builder.AddAttribute(1, "Width", "100%");
      builder.AddAttribute(2, "Title", title);
      builder.AddAttribute(3, "Value", value);
      builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
      builder.AddAttribute(5, "ValueExpression", valueExpression);
      builder.CloseComponent();
      builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
      try
      {
        // On an exception ChannelSummaries stays the initial empty list, and the exception message
        // is shown instead.
        ChannelSummaries = await APIClient.Admin_GetChannelSummaries();
      }
      catch (Exception e)
      {
        ChannelsError = e.Message;
      }
      // Placed after the try/catch so the spinner is replaced by the grid even when loading
      // failed.
      ChannelsLoading = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
      // Runs after every render, not only the first. It passes "k-grid-filter" to a JavaScript
      // function named RemoveAriaLabel, which must exist on the page or the call throws.
      await JsInterop.InvokeVoidAsync("RemoveAriaLabel", "k-grid-filter");
    }

    private void AddNewChannelClick(bool copyChannel)
    {
      // clear out fields
      NewChannelName = string.Empty;
      // NewChannelId is cleared here too, so the copy dropdown opens with nothing selected and the
      // copy validation reports a missing selection until one is chosen.
      NewChannelAPIId = string.Empty;
      NewChannelAPIKey = string.Empty;
      NewChannelId = string.Empty;
      NewChannelErrorMessage = string.Empty;

      // Only the flag for the requested window is set; the other window's flag is left as it is.
      if (copyChannel)
      {
        IsCopyNewChannelDialogVisible = true;
      }
      else
      {
        IsNewChannelDialogVisible = true;
      }

    }

    /// <summary>
    /// Both dialogs share NewChannelName and NewChannelErrorMessage, so every field is reset before
    /// either dialog opens. This keeps input from a previous add or copy from carrying over.
    /// copyChannel chooses which dialog to show.
    /// </summary>
    private async void OnSaveNewCopiedChannel()
    {
      // Checks run in order: source channel selected, name present, name not taken. Each early
      // return leaves IsCopyingChannel false and the window open, and the callback's automatic
      // render shows the message.
      NewChannelErrorMessage = string.Empty;
      if (string.IsNullOrEmpty(NewChannelId))
      {
        NewChannelErrorMessage = @"A channel was not selected to copy.";
        return;
      }
      if (string.IsNullOrEmpty(NewChannelName))
      {
        NewChannelErrorMessage = @"You must supply a name for the channel.";
        return;
      }
      // Compares case-insensitively with the input trimmed and existing names untrimmed. For
      // example, input " Alpha " matches an existing "alpha".
      if (ChannelSummaries.Any(x => x.Name.ToLower() == NewChannelName.ToLower().Trim()))
      {
        NewChannelErrorMessage = "A channel named '" + NewChannelName + "' already exists.";
        return;
      }

      // Set before the first await so the render triggered when the handler yields shows the
      // "Copying..." button.
      IsCopyingChannel = true;
      try
      {
        var channelId = await APIClient.Admin_CopyChannel(
          new CreateChannelRequest
          {
            Name = NewChannelName,
            CopyChannelId = NewChannelId
          }
        );

        // An empty or null Id from the server is treated as a failure, not as a created channel.
        if (!string.IsNullOrEmpty(channelId))
        {
          Navigate(channelId);
        }
        else
        {
          NewChannelErrorMessage = "An internal error occurred. Could not create channel '" + NewChannelName + "'";
        }
      }
      catch
      {
        NewChannelErrorMessage = "An internal error occurred. Could not create channel '" + NewChannelName + "'";
      }

      // Reached on success and on failure. After a failure the window closes and the error moves
      // to the page-level span.
      IsCopyNewChannelDialogVisible = false;
      IsCopyingChannel = false;
      // The callback's automatic render already happened when the method first awaited, so these
      // later changes need an explicit re-render.
      StateHasChanged();
    }

    /// <summary>
    /// Runs synchronously up to the API call, so validation messages are shown by the event
    /// callback's normal re-render after the handler returns.
    /// </summary>
    private async void AddNewChannelSave()
    {
      if (string.IsNullOrEmpty(NewChannelName))
      {
        NewChannelErrorMessage = @"You must supply a name for the channel.";
        return;
      }
      // Case-insensitive, but unlike the copy path the input is not trimmed. "Alpha " does not
      // match an existing "alpha" here.
      if (ChannelSummaries.Any(x => x.Name.ToLower() == NewChannelName.ToLower()))
      {
        NewChannelErrorMessage = "A channel named '" + NewChannelName + "' already exists.";
        return;
      }
      if (string.IsNullOrEmpty(NewChannelAPIId)) 
      {
        NewChannelErrorMessage = @"You must supply an API Id";
        return;
      }
      if (string.IsNullOrEmpty(NewChannelAPIKey)) 
      {
        NewChannelErrorMessage = @"You must supply an API Key";
        return;
      }

      CreateChannelRequest newChannel = new CreateChannelRequest
        {
          Name = NewChannelName,
          ApiId = NewChannelAPIId,
          ApiKey = NewChannelAPIKey,
        };

      try
      {
        var result = await APIClient.Admin_CreateChannel(newChannel);
        // On success the page navigates away, so the add window is not closed explicitly.
        Navigate(result.ChannelId);
      }
      catch
      {
        NewChannelErrorMessage = "An internal error occurred. Could not create channel '" + NewChannelName + "'";
        // Needed because this runs after the await, once the callback's automatic render has
        // already happened.
        StateHasChanged();
      }
    }

    private void EditChannelClick(GridCommandEventArgs args)
    {
      var channelSummary = args.Item as ChannelSummaryDto;
      // The null-forgiving operator assumes the grid always passes a ChannelSummaryDto; navigation
      // goes to the configuration page for that Id.
      Navigate(channelSummary!.Id);
    }

    private void RemoveChannelClick(GridCommandEventArgs args)
    {
      SelectedChannelSummary = (args.Item as ChannelSummaryDto)!;
      DeleteWorkspaceDialogMessage = "Are you sure you want to delete the '" + SelectedChannelSummary.Name + "' channel workspace?";
      // The dialog only reports a bool when it finishes, so the target row and its message are
      // stored here for DeleteWorkspaceClickConfirmed.
      IsDeleteWorkspaceDialogVisible = true;
    }

    private async Task DeleteWorkspaceClickConfirmed(bool shouldRemove)
    {
      // Hidden before anything else, so both Delete and Cancel close the dialog, even when the API
      // call then fails.
      IsDeleteWorkspaceDialogVisible = false;
      if (!shouldRemove) return;

      try
      {
        var removed = await APIClient.Admin_DeleteWorkspace(SelectedChannelSummary.Id);
        if (!removed)
        {
          // A false result leaves the grid row unchanged and shows the message through
          // ChannelsError.
          ChannelsError = "Error: Failed to delete channel [" + SelectedChannelSummary.Name + "] workspace.";
          return;
        }
      }
      catch (Exception e)
      {
        ChannelsError = e.Message;
        return;
      }

      List<ChannelSummaryDto> allChannelSummaries = new List<ChannelSummaryDto>();
      // The new list holds the same item objects, so the change below is also visible through the
      // old list. Assigning a new list gives the grid a fresh Data reference.
      ChannelSummaries.ForEach(x => allChannelSummaries.Add(x));
      // First needs a matching Id. SelectedChannelSummary came from this same list, so the match
      // is that same row.
      var allChannel = allChannelSummaries.First(x => x.Id == SelectedChannelSummary.Id);
      allChannel.WorkspaceExists = false;
      // Resetting to 0 blanks the Revision cell. WorkspaceExists false removes the Exists badge
      // and disables this row's delete button.
      allChannel.ActiveVersion = 0;
      ChannelSummaries = allChannelSummaries;
      StateHasChanged();
    }

    private void Navigate(string id)
    {
      // forceLoad is false, so this is client-side navigation within the app rather than a full
      // page reload.
      NavigationManager.NavigateTo("/admin/channelConfiguration/" + id, false);
    }
  }
}
