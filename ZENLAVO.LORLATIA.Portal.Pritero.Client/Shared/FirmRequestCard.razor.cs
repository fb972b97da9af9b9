/*
 * Shows one firm registration request as a collapsible card with three actions: create a new firm,
 * link the request to an existing unlinked firm, or decline it. A click on the header asks the
 * parent, through Open, to open or close the card, and the parent's IsOpen value then drives the
 * slide animation in OnParametersSet. The Create and Link buttons each open their own modal
 * window, and the modal's Ok writes the chosen name into the shared FirmRequest object before
 * raising AcceptAndCreate or LinkAndCreate with the request id. Each action button sets
 * bypassToggleEvent so that the same click, reaching the header div, does not also toggle the
 * card.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using System.Linq;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
  public class FirmRequestCard : ComponentBase
  {
    #region Parameters

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public EventCallback<string> Open { get; set; }

    [Parameter]
    public FirmRegistrationRequestViewModel FirmRequest { get; set; }

    /// <summary>
    /// Set by the parent and read in OnParametersSet to show or hide the body; the header chevron
    /// also follows it.
    /// </summary>
    [Parameter]
    public bool IsOpen { get; set; }

    /// <summary>
    /// Gives the names listed in the link combo box; the Link button is disabled when this is null
    /// or empty.
    /// </summary>
    [Parameter]
    public List<FirmDto> UnlinkedFirms { get; set; }

    /// <summary>
    /// AcceptAndCreate, LinkAndCreate and DenyFirm all receive FirmRequest.Id, after this component
    /// has already written any name or link changes into FirmRequest.
    /// </summary>
    [Parameter]
    public EventCallback<string> AcceptAndCreate { get; set; }

    [Parameter]
    public EventCallback<string> LinkAndCreate { get; set; }

    [Parameter]
    public EventCallback<string> DenyFirm { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Filled by the reference capture during rendering, so it is null until the first render and
    /// OnParametersSet does nothing before then.
    /// </summary>
    private Telerik.Blazor.Components.TelerikAnimationContainer? AnimationContainerRef { get; set; }

    /// <summary>
    /// One-shot flag set by the action buttons; the next Toggle call consumes it and returns, so a
    /// button click that bubbles to the header div does not open or close the card.
    /// </summary>
    private bool bypassToggleEvent { get; set; }

    /// <summary>
    /// While true, both modals disable their Ok and Cancel buttons and show a spinner, which blocks
    /// a second submission.
    /// </summary>
    private bool IsSaving { get; set; } = false;

    /// <summary>
    /// Editable copy of the requested name; it reaches FirmRequest only when the create modal's Ok
    /// is pressed.
    /// </summary>
    private string TemporaryCompanyName { get; set; } = string.Empty;

    private bool IsAcceptAndCreateFirmModalVisible { get; set; } = false;

    /// <summary>
    /// Shown in red under the card subtitle; both confirmation methods clear it at the start of
    /// each attempt.
    /// </summary>
    private string ErrorMessage { get; set; } = string.Empty;

    private string SelectedUnlinkedFirmName { get; set; } = string.Empty;

    private bool IsAcceptAndLinkToExistingFirmModalVisible { get; set; } = false;

    /// <summary>
    /// Non-empty once a firm is picked in the link modal, and shown there as a warning that the
    /// requested name will be replaced.
    /// </summary>
    private string LinkToFirmAlert { get; set; } = string.Empty;

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      // Sequence numbers are fixed literals that Blazor's diff uses to match frames between
      // renders; keep them constant and unique, and pick unused numbers for any new frame.
      builder.OpenComponent<TelerikCard>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
      {
        card.OpenElement(2, "div");
        // The whole header area is the click target, and Toggle decides whether a given click
        // really opens or closes the card.
        card.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => Toggle(e, FirmRequest.Id)));
        card.AddAttribute(4, "class", "w-100 h-100");
        card.AddAttribute(5, "style", "cursor: pointer");
        card.OpenComponent<CardHeader>(6);
        card.AddAttribute(7, "Class", "justify-content-between card-header-padding");
        card.AddAttribute(8, "ChildContent", (RenderFragment)RenderCardHeader);
        card.CloseComponent();
        card.CloseElement();
        // The numbers jump here because 9 to 59 are taken by RenderCardHeader.
        card.AddMarkupContent(60, "\r\n  ");
        card.OpenComponent<TelerikAnimationContainer>(61);
        card.AddAttribute(62, "AnimationDuration", 300);
        card.AddAttribute(63, "AnimationType", AnimationType.SlideDown);
        card.AddAttribute(64, "ParentInlineStyle", "display: block; position: relative;");
        card.AddAttribute(65, "ChildContent", (RenderFragment)(container =>
        {
          container.OpenComponent<CardBody>(66);
          container.AddAttribute(67, "ChildContent", (RenderFragment)(body => body.AddContent(68, ChildContent)));
          container.CloseComponent();
        }));
        // The captured container is what OnParametersSet calls ShowAsync or HideAsync on.
        card.AddComponentReferenceCapture(69, reference => AnimationContainerRef = (TelerikAnimationContainer)reference);
        card.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(70, "\r\n\r\n");

      builder.OpenComponent<TelerikWindow>(71);
      builder.AddAttribute(72, "Width", "600px");
      // Visibility is bound one way only; the confirmation methods close the window by clearing
      // this flag.
      builder.AddAttribute(73, "Visible", IsAcceptAndCreateFirmModalVisible);
      builder.AddAttribute(74, "Draggable", false);
      builder.AddAttribute(75, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(76, "\r\n    Create New Firm\r\n  ")));
      builder.AddAttribute(77, "WindowContent", (RenderFragment)RenderCreateFirmWindowContent);
      builder.CloseComponent();
      builder.AddMarkupContent(105, "\r\n\r\n");

      builder.OpenComponent<TelerikWindow>(106);
      builder.AddAttribute(107, "Width", "600px");
      builder.AddAttribute(108, "Visible", IsAcceptAndLinkToExistingFirmModalVisible);
      builder.AddAttribute(109, "Draggable", false);
      builder.AddAttribute(110, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(111, "\r\n    Link To New Firm\r\n  ")));
      builder.AddAttribute(112, "WindowContent", (RenderFragment)RenderLinkFirmWindowContent);
      builder.CloseComponent();
      builder.AddMarkupContent(150, "\r\n\r\n");

      builder.AddMarkupContent(151, "<style>\r\n  .k-card-header .k-card-title + .k-card-subtitle, .k-card-header .k-card-subtitle + .k-card-subtitle {\r\n    margin-top: 0;\r\n  }\r\n\r\n  .button-margin { \r\n    margin-bottom: 5px;\r\n  }\r\n</style>");
    }

    private void RenderCardHeader(RenderTreeBuilder header)
    {
      header.OpenElement(9, "div");
      header.AddAttribute(10, "class", "row justify-content-between");

      header.OpenElement(11, "div");
      header.AddAttribute(12, "class", "d-flex align-self-center");
      header.AddAttribute(13, "style", "margin-bottom: 5px;");
      header.OpenComponent<TelerikButton>(14);
      header.AddAttribute(15, "Class", "k-flat");
      // This button has no OnClick, so its click bubbles to the header div and toggles the card
      // like any other header click.
      header.AddAttribute(16, "Icon", (object)(IsOpen ? FontIcon.ChevronDown : FontIcon.ChevronRight));
      header.AddAttribute(17, "Title", "Expand");
      header.CloseComponent();
      header.AddMarkupContent(18, "\r\n          ");
      header.OpenElement(19, "div");
      header.OpenComponent<CardTitle>(20);
      header.AddAttribute(21, "ChildContent", (RenderFragment)(title =>
      {
        title.OpenElement(22, "strong");
        title.AddContent(23, FirmRequest.RequestedCompanyName);
        title.CloseElement();
      }));
      header.CloseComponent();
      header.AddMarkupContent(24, "\r\n            ");
      header.OpenComponent<CardSubTitle>(25);
      header.AddAttribute(26, "ChildContent", (RenderFragment)(subTitle => subTitle.AddContent(27, FirmRequest.EmailAddress)));
      header.CloseComponent();
      // The error row is rendered only while ErrorMessage is non-empty.
      if (!string.IsNullOrEmpty(ErrorMessage))
      {
        header.OpenElement(28, "div");
        header.AddAttribute(29, "style", "margin-top: 5px;");
        header.OpenElement(30, "span");
        header.AddAttribute(31, "style", "color: red;");
        header.AddContent(32, ErrorMessage);
        header.CloseElement();
        header.CloseElement();
      }
      header.CloseElement();
      header.CloseElement();
      header.AddMarkupContent(33, "                \r\n        ");

      header.OpenElement(34, "div");
      header.AddAttribute(35, "style", "margin: 0 10px 0 38px");

      header.OpenElement(36, "span");
      header.OpenComponent<TelerikButton>(37);
      header.AddAttribute(38, "Icon", (object)FontIcon.Plus);
      header.AddAttribute(39, "Title", "Accept and Create new Firm");
      // AcceptAndCreateOnClick sets the bypass flag before the bubbling click reaches Toggle.
      header.AddAttribute(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AcceptAndCreateOnClick));
      header.AddAttribute(41, "ChildContent", (RenderFragment)(content => content.AddContent(42, "Create")));
      header.CloseComponent();
      header.CloseElement();
      header.AddMarkupContent(43, "\r\n          ");

      header.OpenElement(44, "span");
      header.OpenComponent<TelerikButton>(45);
      header.AddAttribute(46, "Icon", (object)FontIcon.Link);
      header.AddAttribute(47, "Title", "Accept and Link to Existing Firm");
      header.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LinkAndCreateOnClick));
      // Linking needs at least one unlinked firm to choose from.
      header.AddAttribute(49, "Enabled", UnlinkedFirms != null && UnlinkedFirms.Any());
      header.AddAttribute(50, "ChildContent", (RenderFragment)(content => content.AddContent(51, "Link")));
      header.CloseComponent();
      header.CloseElement();
      header.AddMarkupContent(52, "\r\n          ");

      header.OpenElement(53, "span");
      header.OpenComponent<TelerikButton>(54);
      header.AddAttribute(55, "Icon", (object)FontIcon.X);
      header.AddAttribute(56, "Title", "Deny");
      // Decline raises DenyFirm at once, with no confirmation window.
      header.AddAttribute(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DenyFirmHandler));
      header.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddContent(59, "Decline")));
      header.CloseComponent();
      header.CloseElement();

      header.CloseElement();
      header.CloseElement();
    }

    private void RenderCreateFirmWindowContent(RenderTreeBuilder window)
    {
      window.OpenElement(78, "div");
      window.AddAttribute(79, "class", "row form-group");
      window.AddMarkupContent(80, "<div class=\"col-3\"><label>Company Name</label></div>\r\n      ");
      window.OpenElement(81, "div");
      window.AddAttribute(82, "class", "col-9");
      window.OpenComponent<TelerikTextBox>(83);
      // Value, ValueChanged and ValueExpression together form a two-way binding, so each edit
      // updates TemporaryCompanyName.
      window.AddAttribute(84, "Value", TemporaryCompanyName);
      window.AddAttribute(85, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { TemporaryCompanyName = value; }));
      window.AddAttribute(86, "ValueExpression", (Expression<Func<string>>)(() => TemporaryCompanyName));
      window.CloseComponent();
      window.CloseElement();
      window.CloseElement();
      window.AddMarkupContent(87, "\r\n    ");

      window.OpenElement(88, "div");
      window.AddAttribute(89, "class", "row form-group");
      window.OpenElement(90, "div");
      window.AddAttribute(91, "class", "col-12");
      window.OpenComponent<TelerikButton>(92);
      // Ok passes true and Cancel passes false to the same method, which uses the flag to choose
      // between saving and closing.
      window.AddAttribute(93, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AcceptAndCreateConfirmation(true)));
      window.AddAttribute(94, "Enabled", !IsSaving);
      window.AddAttribute(95, "ChildContent", (RenderFragment)(content =>
      {
        if (IsSaving)
        {
          content.AddMarkupContent(96, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
          content.AddMarkupContent(97, "<span>Saving...</span>");
        }
        else
        {
          content.AddMarkupContent(98, "<span>Ok</span>");
        }
      }));
      window.CloseComponent();
      window.AddMarkupContent(99, "\r\n        ");
      window.OpenComponent<TelerikButton>(100);
      window.AddAttribute(101, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AcceptAndCreateConfirmation(false)));
      window.AddAttribute(102, "Enabled", !IsSaving);
      window.AddAttribute(103, "ChildContent", (RenderFragment)(content => content.AddContent(104, "Cancel")));
      window.CloseComponent();
      window.CloseElement();
      window.CloseElement();
    }

    private void RenderLinkFirmWindowContent(RenderTreeBuilder window)
    {
      window.OpenElement(113, "div");
      window.AddAttribute(114, "class", "row form-group");
      window.AddMarkupContent(115, "<div class=\"col-4\"><label>Available Companies</label></div>\r\n      ");
      window.OpenElement(116, "div");
      window.AddAttribute(117, "class", "col-8");
      window.OpenComponent<TelerikComboBox<string, string>>(118);
      // Only names are bound; OnLinkFirmHandler maps the chosen name back to a firm.
      window.AddAttribute(119, "Data", UnlinkedFirms.Select(x => x.Name).ToList());
      // OnChange fires when a value is committed, and that is when the firm's id and name are
      // copied into FirmRequest.
      window.AddAttribute(120, "OnChange", EventCallback.Factory.Create<object>(this, OnLinkFirmHandler));
      window.AddAttribute(121, "Value", SelectedUnlinkedFirmName);
      window.AddAttribute(122, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SelectedUnlinkedFirmName = value; }));
      window.AddAttribute(123, "ValueExpression", (Expression<Func<string>>)(() => SelectedUnlinkedFirmName));
      window.AddAttribute(124, "ComboBoxSettings", (RenderFragment)(settings =>
      {
        settings.OpenComponent<ComboBoxPopupSettings>(125);
        settings.AddAttribute(126, "Height", "auto");
        settings.CloseComponent();
      }));
      window.CloseComponent();
      window.CloseElement();
      window.CloseElement();

      if (!string.IsNullOrEmpty(LinkToFirmAlert))
      {
        window.OpenElement(127, "div");
        window.AddAttribute(128, "class", "col-12");
        window.AddAttribute(129, "style", "padding-left: 0; padding-right: 0; padding-bottom: 10px;");
        window.OpenElement(130, "span");
        window.AddAttribute(131, "style", "color: red;");
        window.AddContent(132, LinkToFirmAlert);
        window.CloseElement();
        window.CloseElement();
      }

      window.OpenElement(133, "div");
      window.AddAttribute(134, "class", "row form-group");
      window.OpenElement(135, "div");
      window.AddAttribute(136, "class", "col-12");
      window.OpenComponent<TelerikButton>(137);
      window.AddAttribute(138, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => LinkAndCreateConfirmation(true)));
      // Ok also stays disabled until a firm name has been selected.
      window.AddAttribute(139, "Enabled", !IsSaving && !string.IsNullOrEmpty(SelectedUnlinkedFirmName));
      window.AddAttribute(140, "ChildContent", (RenderFragment)(content =>
      {
        if (IsSaving)
        {
          content.AddMarkupContent(141, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
          content.AddMarkupContent(142, "<span>Saving...</span>");
        }
        else
        {
          content.AddMarkupContent(143, "<span>Ok</span>");
        }
      }));
      window.CloseComponent();
      window.AddMarkupContent(144, "\r\n        ");
      window.OpenComponent<TelerikButton>(145);
      window.AddAttribute(146, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => LinkAndCreateConfirmation(false)));
      window.AddAttribute(147, "Enabled", !IsSaving);
      window.AddAttribute(148, "ChildContent", (RenderFragment)(content => content.AddContent(149, "Cancel")));
      window.CloseComponent();
      window.CloseElement();
      window.CloseElement();
    }

    #endregion

    #region Lifecycle Methods

    /// <summary>
    /// Runs each time the parent supplies parameters, so a change to IsOpen slides the body open or
    /// closed; the returned tasks are not awaited.
    /// </summary>
    protected override void OnParametersSet()
    {
      if (IsOpen) { AnimationContainerRef?.ShowAsync(); }
      else { AnimationContainerRef?.HideAsync(); }
    }

    #endregion

    #region Event Methods

    /// <summary>
    /// async void because it is called from the click lambda. Example: pressing Create sets the
    /// flag, then the bubbling click arrives here, clears the flag and returns, so the card keeps
    /// its state and the next header click toggles normally.
    /// </summary>
    private async void Toggle(MouseEventArgs args, string id)
    {
      if (bypassToggleEvent)
      {
        bypassToggleEvent = false;
        return;
      }

      if (!IsOpen) { await Open.InvokeAsync(id); }
      else { await Open.InvokeAsync(null!); }
    }

    /// <summary>
    /// Pre-fills the edit box with the current requested name each time the create modal opens.
    /// </summary>
    private void AcceptAndCreateOnClick() { bypassToggleEvent = true; TemporaryCompanyName = FirmRequest.RequestedCompanyName; IsAcceptAndCreateFirmModalVisible = true; }

    /// <summary>
    /// On Ok the edited name is written into FirmRequest before the callback runs, so the parent
    /// reads it from the shared object. Example: requested "A", edited to "B": the parent sees "B";
    /// if the callback throws, the name goes back to "A" and the exception message appears in the
    /// header.
    /// </summary>
    private async Task AcceptAndCreateConfirmation(bool create)
    {
      IsSaving = true;
      ErrorMessage = string.Empty;

      // Saved before the name is changed so the catch block can put it back.
      var requestedFirmName = FirmRequest.RequestedCompanyName;
      // Cancel closes the modal without touching FirmRequest.
      if (!create) { IsAcceptAndCreateFirmModalVisible = false; IsSaving = false; return; }

      try
      {
        FirmRequest.RequestedCompanyName = TemporaryCompanyName;
        await AcceptAndCreate.InvokeAsync(FirmRequest.Id);
      }
      catch (Exception ex)
      {
        FirmRequest.RequestedCompanyName = requestedFirmName;
        ErrorMessage = ex.Message;
      }

      // The modal closes whether the save succeeded or failed; any error is then visible on the
      // card itself.
      IsAcceptAndCreateFirmModalVisible = false;
      IsSaving = false;
    }

    /// <summary>
    /// Only opens the link modal; the selection and the FirmRequest link fields are filled later by
    /// OnLinkFirmHandler.
    /// </summary>
    private void LinkAndCreateOnClick() { bypassToggleEvent = true; IsAcceptAndLinkToExistingFirmModalVisible = true; }

    private void OnLinkFirmHandler(object input)
    {
      // An empty value is ignored, so the previous selection and warning remain.
      if (string.IsNullOrEmpty((string)input)) { return; }
      SelectedUnlinkedFirmName = (string)input;
      // Matching ignores case, and if several firms share a name the first one wins; if no firm
      // matches, only the selected name changes.
      var unlinkedFirm = UnlinkedFirms.FirstOrDefault(x => x.Name.ToLower() == SelectedUnlinkedFirmName.ToLower());
      if (unlinkedFirm is not null)
      {
        FirmRequest.UnlinkedFirmId = unlinkedFirm.Id;
        FirmRequest.UpdatedFirmName = unlinkedFirm.Name;
        LinkToFirmAlert = $"Company name '{FirmRequest.RequestedCompanyName}' will be overwritten with '{FirmRequest.UpdatedFirmName}'";
      }
    }

    private async Task LinkAndCreateConfirmation(bool create)
    {
      IsSaving = true;
      ErrorMessage = string.Empty;

      // Cancel clears the selection, the warning and the link fields on FirmRequest, so no stale
      // link is left behind.
      if (!create)
      {
        IsAcceptAndLinkToExistingFirmModalVisible = false;
        SelectedUnlinkedFirmName = string.Empty;
        FirmRequest.UnlinkedFirmId = string.Empty;
        FirmRequest.UpdatedFirmName = string.Empty;
        LinkToFirmAlert = string.Empty;
        IsSaving = false;
        return;
      }

      try
      {
        // The requested name is replaced by the linked firm's name before the callback runs; the
        // catch does not restore it, so the error text shows the linked name.
        FirmRequest.RequestedCompanyName = FirmRequest.UpdatedFirmName;
        LinkToFirmAlert = string.Empty;
        await LinkAndCreate.InvokeAsync(FirmRequest.Id);
      }
      catch
      {
        // The exception itself is dropped and a fixed message is shown instead.
        ErrorMessage = "An error occured while linking " + FirmRequest.RequestedCompanyName + ".";
      }

      IsAcceptAndLinkToExistingFirmModalVisible = false;
      IsSaving = false;
    }

    /// <summary>
    /// Sets the bypass flag so the bubbling click does not toggle the card; any exception from the
    /// callback passes up to the caller.
    /// </summary>
    private async Task DenyFirmHandler()
    {
      bypassToggleEvent = true;
      await DenyFirm.InvokeAsync(FirmRequest.Id);
    }

    #endregion
  }
}
