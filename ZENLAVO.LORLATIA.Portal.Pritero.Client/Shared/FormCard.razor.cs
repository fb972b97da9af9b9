/*
 * Renders a data-driven form inside a Telerik card entirely through RenderTreeBuilder calls. Each
 * FormComponentViewModel becomes either a label with an editor bound to its Qualifier, or, for a
 * visible group, a nested FormCard. Components appear with logic inputs first and then by Index.
 * Editor blur or change events go to OnInputFormChangedHandler, which validates the value, records
 * HasValue and InputValue, then either re-runs sibling visibility through
 * ValidateComponentPrerequisites and ValidateExpression or hands non-logic inputs to
 * ApplicationStepVM, and finally invokes Refresh. Document inputs share CurrentComponent,
 * FileToRemove and IsUpdatingDocument with an upload window and a removal dialog, and an upload
 * may first create the submittal and then navigate to a URL ending in its new id.
 */
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Text.RegularExpressions;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
  /// <summary>
  /// Blazor component with no markup file: every element, child component and style is emitted by
  /// BuildRenderTree and BuildFormBody, and one instance renders each level of group nesting.
  /// </summary>
  public class FormCard : ComponentBase
  {
    /// <summary>
    /// Components shown in this card. On a nested card this is the group's Components list, so
    /// handlers that mutate items here change the same objects the outer card holds.
    /// </summary>
    [Parameter]
    public List<FormComponentViewModel> FormComponents { get; set; } = new List<FormComponentViewModel>();

    /// <summary>
    /// Null on the top-level card. A nested card's header reads its Title and SubTitle without a
    /// null check, and OnInputFormChangedHandler uses its Components as the set of siblings to
    /// revalidate whenever it is present.
    /// </summary>
    [Parameter]
    public FormComponentViewModel? ParentComponent { get; set; }

    /// <summary>
    /// May arrive with an empty Id; OnDocumentUploadHandler then creates a submittal through
    /// ApiClient and replaces this reference, which changes only this component's copy of the
    /// parameter.
    /// </summary>
    [Parameter]
    public SubmittalDto Submittal { get; set; }

    /// <summary>
    /// Read only by ValidateNonLogicApplicationInput; nested cards created by this component do not
    /// receive it.
    /// </summary>
    [Parameter]
    public UserChannelDto Channel { get; set; }

    [Parameter]
    public AuthenticationStateProvider AuthStateProvider { get; set; }

    [Parameter]
    public NavigationManager NavigationManager { get; set; }

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Subtitle { get; set; } = string.Empty;

    /// <summary>
    /// Invoked after each handled edit and after document removal; nested cards receive a callback
    /// that invokes this same one, so a change deep inside a group reaches the outermost owner.
    /// </summary>
    [Parameter]
    public EventCallback Refresh { get; set; }

    [Parameter]
    public ApiClientService ApiClient { get; set; }

    /// <summary>
    /// Consulted only for inputs flagged IsNonLogicInput; while it is null those inputs take the
    /// ordinary dependent-visibility path instead.
    /// </summary>
    [Parameter]
    public SelectApplicationStepViewModel? ApplicationStepVM { get; set; }

    [Parameter]
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// True for the outermost card, which shows the Title/Subtitle header and the mandatory-fields
    /// note; nested group cards are always created with false.
    /// </summary>
    [Parameter]
    public bool IsBaseForm { get; set; }

    /// <summary>
    /// Copied into CreateSubmittalRequest.TestMode when an upload has to create the submittal
    /// first.
    /// </summary>
    [Parameter]
    public bool UseTestMode { get; set; }

    /// <summary>
    /// ChannelId and ChannelFirmId go into submittal creation, and ChannelId also goes into every
    /// upload context.
    /// </summary>
    [Parameter]
    public string ChannelId { get; set; }

    [Parameter]
    public string ChannelFirmId { get; set; }

    /// <summary>
    /// Passed unchanged to both ApplicationStepVM blur handlers; nested cards created here never
    /// receive it, so it stays null inside them.
    /// </summary>
    [Parameter]
    public Dictionary<string, List<string>>? SelectedInputOptionSubsets { get; set; }

    [Parameter]
    public string Width { get; set; } = string.Empty;

    /// <summary>
    /// Component whose document upload, document removal or help window is open. The windows read
    /// it when their buttons fire, so each opener sets it before flipping the visibility flag.
    /// </summary>
    public FormComponentViewModel CurrentComponent { get; set; }

    /// <summary>
    /// File name shown in the removal dialog and passed to RemoveDocument; it is set together with
    /// CurrentComponent by the remove button on each document row.
    /// </summary>
    public string FileToRemove { get; set; } = string.Empty;

    public bool IsDocumentUploadVisible { get; set; }

    public bool IsDocumentRemoveDialogVisible { get; set; }

    /// <summary>
    /// True while an upload or removal is running; it disables the window buttons and swaps their
    /// labels for a spinner with "Uploading..." or "Confirming...".
    /// </summary>
    public bool IsUpdatingDocument { get; set; }

    /// <summary>
    /// Extra CSS class on the drop zone: "dropzone-drag" while a drag hovers over it, empty
    /// otherwise.
    /// </summary>
    private string DropClass { get; set; } = string.Empty;

    /// <summary>
    /// Updated by the media query when the viewport crosses 850px; when true, the label, editor and
    /// check-box columns all become full width (col-12).
    /// </summary>
    public bool IsSmall { get; set; }

    /// <summary>
    /// Builds the card, the two document windows, the optional help window and an inline style
    /// block. The integers are sequence numbers Blazor uses to match frames between renders; they
    /// must stay literal constants per call site, and reusing one for a different frame in the same
    /// fragment makes the diff rebuild content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "flex-center");
      builder.OpenComponent<TelerikMediaQuery>(2);
      builder.AddAttribute(3, "Media", "(max-width: 850px)");
      // OnChange receives true while the width query matches; because the callback is bound to
      // this component, setting IsSmall also re-renders the form with the narrow layout.
      builder.AddAttribute(4, "OnChange", EventCallback.Factory.Create<bool>(this, changed => { IsSmall = changed; }));
      builder.CloseComponent();
      builder.OpenComponent<TelerikCard>(6);
      builder.AddAttribute(7, "Width", Width);
      builder.AddAttribute(8, "ChildContent", (RenderFragment)(cardBuilder =>
      {
        // The top-level header shows this card's Title and an optional Subtitle, while a nested
        // group card shows its ParentComponent's Title and SubTitle, so ParentComponent must be
        // set whenever IsBaseForm is false or rendering throws a NullReferenceException.
        if (IsBaseForm)
        {
          cardBuilder.OpenComponent<CardHeader>(9);
          cardBuilder.AddAttribute(10, "Class", "justify-content-between");
          cardBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(headerBuilder =>
          {
            headerBuilder.OpenElement(12, "div");
            headerBuilder.AddAttribute(13, "class", "float-left");
            headerBuilder.OpenElement(14, "div");
            headerBuilder.AddAttribute(15, "class", "form-group");
            headerBuilder.AddAttribute(16, "style", "margin-bottom: 0;");
            headerBuilder.OpenComponent<CardTitle>(17);
            headerBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(19, Title)));
            headerBuilder.CloseComponent();
            if (!string.IsNullOrEmpty(Subtitle))
            {
              headerBuilder.OpenComponent<CardSubTitle>(20);
              headerBuilder.AddAttribute(21, "Class", "subtitle-style");
              headerBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(subtitleBuilder => subtitleBuilder.AddContent(23, Subtitle)));
              headerBuilder.CloseComponent();
            }
            headerBuilder.CloseElement();
            headerBuilder.CloseElement();
          }));
          cardBuilder.CloseComponent();
        }
        else
        {
          cardBuilder.OpenComponent<CardHeader>(24);
          cardBuilder.AddAttribute(25, "Class", "justify-content-between");
          cardBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(headerBuilder =>
          {
            headerBuilder.OpenElement(27, "div");
            headerBuilder.AddAttribute(28, "class", "float-left");
            headerBuilder.OpenElement(29, "div");
            headerBuilder.AddAttribute(30, "class", "form-group group-form-header");
            headerBuilder.OpenElement(31, "div");
            headerBuilder.AddAttribute(32, "class", "form-group");
            headerBuilder.AddAttribute(33, "style", "margin-bottom: 0;");
            headerBuilder.OpenComponent<CardTitle>(34);
            headerBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(36, ParentComponent!.Title)));
            headerBuilder.CloseComponent();
            if (!string.IsNullOrEmpty(ParentComponent!.SubTitle))
            {
              headerBuilder.OpenComponent<CardSubTitle>(37);
              headerBuilder.AddAttribute(38, "Class", "subtitle-style");
              headerBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(subtitleBuilder => subtitleBuilder.AddContent(40, ParentComponent!.SubTitle)));
              headerBuilder.CloseComponent();
            }
            headerBuilder.CloseElement();
            headerBuilder.CloseElement();
            headerBuilder.CloseElement();
          }));
          cardBuilder.CloseComponent();
        }

        cardBuilder.OpenComponent<CardBody>(41);
        // The body is a method group cast to RenderFragment, so BuildFormBody runs again each time
        // the card renders its child content.
        cardBuilder.AddAttribute(42, "ChildContent", (RenderFragment)BuildFormBody);
        cardBuilder.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseElement();

      // Upload window; Visible is two-way through VisibleChanged, so closing it from the window
      // also updates IsDocumentUploadVisible.
      builder.OpenComponent<TelerikWindow>(181);
      builder.AddAttribute(182, "Width", "40%");
      builder.AddAttribute(183, "Modal", true);
      builder.AddAttribute(184, "Visible", IsDocumentUploadVisible);
      builder.AddAttribute(185, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsDocumentUploadVisible = value; }));
      builder.AddAttribute(186, "WindowTitle", (RenderFragment)(titleBuilder => titleBuilder.AddContent(187, "Upload Documents")));
      builder.AddAttribute(188, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenElement(189, "div");
        contentBuilder.AddAttribute(190, "class", "col-12 p-0");
        contentBuilder.OpenElement(191, "div");
        contentBuilder.AddAttribute(192, "class", "dropzone " + DropClass + " rounded");
        // Choosing or dropping files starts the upload at once: OnChange hands the files and the
        // CurrentComponent of that moment to OnDocumentUploadHandler. The drag handlers only
        // toggle DropClass for styling.
        contentBuilder.OpenComponent<InputFile>(193);
        contentBuilder.AddAttribute(194, "multiple", true);
        contentBuilder.AddAttribute(195, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
        contentBuilder.AddAttribute(196, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
        contentBuilder.AddAttribute(197, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, files => OnDocumentUploadHandler(files, CurrentComponent)));
        contentBuilder.CloseComponent();
        contentBuilder.AddMarkupContent(198, "\r\n        Drag and drop or click to Upload file(s).\r\n      ");
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.OpenElement(200, "div");
        contentBuilder.AddAttribute(201, "class", "row form-group mt-2");
        contentBuilder.OpenElement(202, "div");
        contentBuilder.AddAttribute(203, "class", "col-2");
        // Done only hides the window and uploads nothing; it is disabled while IsUpdatingDocument
        // is true.
        contentBuilder.OpenComponent<TelerikButton>(204);
        contentBuilder.AddAttribute(205, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsDocumentUploadVisible = false; }));
        contentBuilder.AddAttribute(206, "Enabled", !IsUpdatingDocument);
        contentBuilder.AddAttribute(207, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          if (IsUpdatingDocument)
          {
            buttonBuilder.AddMarkupContent(208, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
            buttonBuilder.AddMarkupContent(209, "<span>Uploading...</span>");
            return;
          }
          buttonBuilder.AddMarkupContent(210, "<span>Done</span>");
        }));
        contentBuilder.CloseComponent();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
      }));
      builder.AddAttribute(211, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(212);
        actionsBuilder.AddAttribute(213, "Name", "Close");
        actionsBuilder.AddAttribute(214, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsDocumentUploadVisible = false; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // Confirmation dialog for removing one document; FileToRemove and CurrentComponent must
      // already be set by the row's remove button when it opens.
      builder.OpenComponent<TelerikWindow>(216);
      builder.AddAttribute(217, "Width", "40%");
      builder.AddAttribute(218, "Modal", true);
      builder.AddAttribute(219, "Visible", IsDocumentRemoveDialogVisible);
      builder.AddAttribute(220, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsDocumentRemoveDialogVisible = value; }));
      builder.AddAttribute(221, "WindowTitle", (RenderFragment)(titleBuilder => titleBuilder.AddMarkupContent(222, "\r\n    Remove Document\r\n  ")));
      builder.AddAttribute(223, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenElement(224, "div");
        contentBuilder.AddAttribute(225, "class", "row form-group");
        contentBuilder.OpenElement(226, "div");
        contentBuilder.AddAttribute(227, "class", "col-12");
        contentBuilder.AddContent(228, "Are you sure you want to remove document '" + FileToRemove + "'?");
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
        contentBuilder.OpenElement(230, "div");
        contentBuilder.AddAttribute(231, "class", "row form-group");
        contentBuilder.OpenElement(232, "div");
        contentBuilder.AddAttribute(233, "class", "col-12");
        contentBuilder.OpenComponent<TelerikButton>(234);
        contentBuilder.AddAttribute(235, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsDocumentRemoveDialogVisible = false; }));
        contentBuilder.AddAttribute(236, "Enabled", !IsUpdatingDocument);
        contentBuilder.AddAttribute(237, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(238, "Cancel")));
        contentBuilder.CloseComponent();
        contentBuilder.AddMarkupContent(239, "\r\n        ");
        contentBuilder.OpenComponent<TelerikButton>(240);
        // Confirm passes the current FileToRemove and CurrentComponent to RemoveDocument, which
        // closes this dialog itself when finished; Cancel only hides it.
        contentBuilder.AddAttribute(241, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveDocument(FileToRemove, CurrentComponent)));
        contentBuilder.AddAttribute(242, "Enabled", !IsUpdatingDocument);
        contentBuilder.AddAttribute(243, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          if (IsUpdatingDocument)
          {
            buttonBuilder.AddMarkupContent(244, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
            buttonBuilder.AddMarkupContent(245, "<span>Confirming...</span>");
            return;
          }
          buttonBuilder.AddMarkupContent(246, "<span>Confirm</span>");
        }));
        contentBuilder.CloseComponent();
        contentBuilder.CloseElement();
        contentBuilder.CloseElement();
      }));
      builder.AddAttribute(247, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(248);
        actionsBuilder.AddAttribute(249, "Name", "Close");
        actionsBuilder.AddAttribute(250, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsDocumentRemoveDialogVisible = false; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // The help window exists only once some component has been made current, and its visibility
      // comes from that component's own IsHelpContentDialogVisible flag rather than a field here;
      // Close clears the flag on whichever component is current.
      if (CurrentComponent != null)
      {
        builder.OpenComponent<TelerikWindow>(251);
        builder.AddAttribute(252, "Visible", CurrentComponent.IsHelpContentDialogVisible);
        builder.AddAttribute(253, "Modal", false);
        builder.AddAttribute(254, "Class", "responsive-window position-fixed");
        builder.AddAttribute(255, "WindowTitle", (RenderFragment)(titleBuilder =>
        {
          titleBuilder.AddContent(256, CurrentComponent.Description);
          titleBuilder.AddContent(257, " - Additional Information");
        }));
        builder.AddAttribute(258, "WindowContent", (RenderFragment)(contentBuilder =>
        {
          if (CurrentComponent._model is InputFormComponentDto input)
          {
            contentBuilder.OpenElement(259, "div");
            // HelpContentHTML is cast to MarkupString, so it is inserted as raw HTML rather than
            // encoded text. A component whose model is not an InputFormComponentDto opens an empty
            // window.
            contentBuilder.AddContent(260, (MarkupString)input.HelpContentHTML);
            contentBuilder.CloseElement();
          }
        }));
        builder.AddAttribute(261, "WindowActions", (RenderFragment)(actionsBuilder =>
        {
          actionsBuilder.OpenComponent<WindowAction>(262);
          actionsBuilder.AddAttribute(263, "Name", "Close");
          actionsBuilder.AddAttribute(264, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { CurrentComponent.IsHelpContentDialogVisible = false; }));
          actionsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
      }

      // Page-level CSS is emitted as markup on every render, once per FormCard instance, including
      // every nested one.
      builder.AddMarkupContent(265, "<style>  \r\n  .card-body-color { \r\n    background-color: #f8f9fa;\r\n  }\r\n\r\n  .component-color { \r\n    background-color: #fff;\r\n  }\r\n\r\n  .error-icon { \r\n    color: red;\r\n    margin: 3px 0 0 5px; \r\n  }\r\n\r\n  .file-icon-color {\r\n    color: #6c757d;\r\n  }\r\n\r\n  .group-form-header {\r\n    margin-bottom: 0;\r\n  }\r\n\r\n  .k-card-list { \r\n    gap: 0;\r\n  }\r\n\r\n  .k-upload .k-dropzone, .k-upload .k-upload-dropzone {\r\n      background-color: #fff;\r\n  }\r\n \r\n  .multi-select-container {\r\n    display: table;\r\n    width: 100%;\r\n    table-layout: fixed;\r\n  }\r\n\r\n  .multi-select-item {\r\n    display: block;\r\n    width: 100px;\r\n    height: 50px;\r\n    float: left;\r\n  }\r\n\r\n  .submit-button {\r\n    background-color: #448529;\r\n    border-color: #448529;\r\n    color: #fff;\r\n  }\r\n\r\n  .submit-button:hover {\r\n    background-color: #37651f;\r\n    border-color: #37651f;\r\n    color: #fff;\r\n  }\r\n</style>");
    }

    /// <summary>
    /// Writes the card body: an optional mandatory-fields note, then one block per component.
    /// OrderBy on the bool puts false before true, so logic inputs come first and ties break by
    /// Index; for example A(non-logic false, Index 3), B(true, 1) and C(false, 1) render as C, A,
    /// B.
    /// </summary>
    private void BuildFormBody(RenderTreeBuilder builder)
    {
      if (IsBaseForm)
      {
        builder.AddMarkupContent(43, "<div class=\"form-group\"><span style=\"color: #A6A6A6;\"><em>Fields marked with <span style=\"color: #B30000;\">*</span> are mandatory.</em></span></div>");
      }

      foreach (FormComponentViewModel component in FormComponents.OrderBy(x => x.IsNonLogicInput).ThenBy(x => x.Index).ToList())
      {
        // Only visible groups become nested cards. A hidden group falls through to the generic
        // path below, where IsVisible is false, so it leaves just an empty form-group div.
        if (component._model is GroupFormComponentDto && component.IsVisible)
        {
          builder.OpenElement(44, "div");
          builder.AddAttribute(45, "style", "margin-bottom: 1.5rem;");
          // The nested card receives only these parameters. ApplicationStepVM, Channel and the
          // rest keep their defaults inside it.
          builder.OpenComponent<FormCard>(46);
          builder.AddAttribute(47, "ParentComponent", component);
          builder.AddAttribute(48, "FormComponents", component.Components);
          builder.AddAttribute(49, "IsBaseForm", false);
          builder.AddAttribute(50, "Width", "100%");
          builder.AddAttribute(266, "IsReadOnly", IsReadOnly);
          builder.AddAttribute(267, "Submittal", Submittal);
          builder.AddAttribute(268, "ApiClient", ApiClient);
          builder.AddAttribute(269, "AuthStateProvider", AuthStateProvider);
          builder.AddAttribute(270, "NavigationManager", NavigationManager);
          builder.AddAttribute(271, "ChannelId", ChannelId);
          builder.AddAttribute(272, "ChannelFirmId", ChannelFirmId);
          builder.AddAttribute(273, "UseTestMode", UseTestMode);
          // Wraps this card's Refresh in a new callback so the nested card's Update reaches the
          // same handler.
          builder.AddAttribute(51, "Refresh", EventCallback.Factory.Create(this, Refresh));
          builder.CloseComponent();
          builder.CloseElement();
          continue;
        }

        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "form-group");
        // Hidden components and those with HideEditFromUser still get an empty form-group div, so
        // there is one wrapper per component.
        if (component.IsVisible && !component.HideEditFromUser)
        {
          if (component._model is MessageFormComponentDto messageComponent)
          {
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col-12");
            builder.AddAttribute(56, "style", "background-color: #d1ecf1; border-color: #bee5eb; color: #0c5460; padding: 0.4rem 0.8rem;");
            builder.AddContent(57, messageComponent.Message);
            builder.CloseElement();
          }
          else
          {
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "row form-group");
            builder.AddAttribute(60, "style", "margin-bottom: 0;");
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", IsSmall ? "col-12" : "col-4");
            builder.OpenElement(63, "label");
            builder.AddAttribute(64, "for", "l-utility-type");
            builder.AddAttribute(65, "class", "k-label k-form-label");
            builder.OpenElement(66, "strong");
            builder.AddContent(67, component.Description);
            // Required only adds the red asterisk here; the required-field message itself is set
            // by OnInputFormChangedHandler, and only for string inputs.
            if (component.Required)
            {
              builder.AddMarkupContent(68, "<label style=\"color: #B30000;\" title=\"Required\">&nbsp;*</label>");
            }
            // The info icon appears only for input models with ShowHelpContent set; clicking it
            // opens the help window for this component.
            if (component._model is InputFormComponentDto inputComponent && inputComponent.ShowHelpContent)
            {
              builder.OpenElement(69, "span");
              builder.AddAttribute(70, "class", "k-icon k-i-info-circle");
              builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowHelpContentHTMLModal(component)));
              builder.AddAttribute(72, "style", "cursor: pointer; margin-bottom: 2px; margin-left: 5px;");
              builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(74, "div");
            // Editor column width is full on small screens and col-8 otherwise, with multi-selects
            // left-aligned and every other editor right-aligned.
            builder.AddAttribute(75, "class", IsSmall ? "col-12" : component._model is MultiSelectInputFormComponentDto ? "col-8" : "col-8 text-right");
            if (component._model is DateTimeInputFormComponentDto dateComponent)
            {
              // Each branch casts Qualifier to the type that matches the model, so a model and
              // qualifier that disagree throw InvalidCastException during render. ValueChanged
              // writes straight into the qualifier, and for date, number and text inputs
              // validation runs only on blur, through OnInputFormChangedHandler.
              DateQualifierDto dateQualifier = (DateQualifierDto)component.Qualifier;
              builder.OpenComponent<TelerikDatePicker<DateTime?>>(76);
              builder.AddAttribute(77, "Width", "100%");
              builder.AddAttribute(78, "OnBlur", EventCallback.Factory.Create(this, () => OnInputFormChangedHandler(component)));
              builder.AddAttribute(79, "Min", dateComponent.DateInputMin);
              builder.AddAttribute(80, "Max", dateComponent.DateInputMax);
              builder.AddAttribute(81, "Enabled", !IsReadOnly);
              builder.AddAttribute(82, "Format", "MM/dd/yyyy");
              builder.AddAttribute(83, "Value", dateQualifier.Value);
              builder.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { dateQualifier.Value = value; }));
              // ValueExpression identifies the bound value for the Telerik input; it reads the
              // qualifier again through component rather than through the local variable.
              builder.AddAttribute(85, "ValueExpression", (System.Linq.Expressions.Expression<Func<DateTime?>>)(() => ((DateQualifierDto)component.Qualifier).Value));
              builder.CloseComponent();
            }
            else if (component._model is NumberInputFormComponentDto)
            {
              NumberQualifierDto numberQualifier = (NumberQualifierDto)component.Qualifier;
              builder.OpenComponent<TelerikNumericTextBox<decimal?>>(86);
              builder.AddAttribute(87, "Width", "100%");
              builder.AddAttribute(88, "Arrows", false);
              builder.AddAttribute(89, "OnBlur", EventCallback.Factory.Create(this, () => OnInputFormChangedHandler(component)));
              builder.AddAttribute(90, "Enabled", !IsReadOnly);
              builder.AddAttribute(91, "Value", numberQualifier.Value);
              builder.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => { numberQualifier.Value = value; }));
              builder.AddAttribute(93, "ValueExpression", (System.Linq.Expressions.Expression<Func<decimal?>>)(() => ((NumberQualifierDto)component.Qualifier).Value));
              builder.CloseComponent();
            }
            else if (component._model is StringInputFormComponentDto)
            {
              StringQualifierDto stringQualifier = (StringQualifierDto)component.Qualifier;
              builder.OpenComponent<TelerikTextBox>(94);
              builder.AddAttribute(95, "Width", "100%");
              builder.AddAttribute(96, "OnBlur", EventCallback.Factory.Create(this, () => OnInputFormChangedHandler(component)));
              builder.AddAttribute(97, "Enabled", !IsReadOnly);
              builder.AddAttribute(98, "Value", stringQualifier.Value);
              builder.AddAttribute(99, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { stringQualifier.Value = value; }));
              builder.AddAttribute(100, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => ((StringQualifierDto)component.Qualifier).Value));
              builder.CloseComponent();
            }
            else if (component._model is BooleanInputFormComponentDto)
            {
              BooleanQualifierDto booleanQualifier = (BooleanQualifierDto)component.Qualifier;
              // Drop-down and multi-select editors validate on OnChange instead of OnBlur; the
              // boolean list shows Text and binds Value from each BooleanDropDownDataDto option.
              builder.OpenComponent<TelerikDropDownList<BooleanDropDownDataDto, bool?>>(101);
              builder.AddAttribute(102, "Width", "100%");
              builder.AddAttribute(103, "Data", booleanQualifier.Options);
              builder.AddAttribute(104, "TextField", "Text");
              builder.AddAttribute(105, "ValueField", "Value");
              builder.AddAttribute(106, "Enabled", !IsReadOnly);
              builder.AddAttribute(107, "OnChange", EventCallback.Factory.Create<object>(this, _ => OnInputFormChangedHandler(component)));
              builder.AddAttribute(108, "Value", booleanQualifier.Value);
              builder.AddAttribute(109, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => { booleanQualifier.Value = value; }));
              builder.AddAttribute(110, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool?>>)(() => ((BooleanQualifierDto)component.Qualifier).Value));
              builder.AddAttribute(111, "DropDownListSettings", (RenderFragment)(settingsBuilder =>
              {
                settingsBuilder.OpenComponent<DropDownListPopupSettings>(112);
                settingsBuilder.AddAttribute(113, "Height", "auto");
                settingsBuilder.CloseComponent();
              }));
              builder.CloseComponent();
            }
            else if (component._model is EnumInputFormComponentDto)
            {
              EnumerationQualifierDto enumQualifier = (EnumerationQualifierDto)component.Qualifier;
              builder.OpenComponent<TelerikDropDownList<string, string>>(114);
              builder.AddAttribute(115, "Width", "100%");
              builder.AddAttribute(116, "Data", enumQualifier.Options);
              builder.AddAttribute(117, "Enabled", !IsReadOnly);
              builder.AddAttribute(118, "OnChange", EventCallback.Factory.Create<object>(this, _ => OnInputFormChangedHandler(component)));
              builder.AddAttribute(119, "Value", enumQualifier.Value);
              builder.AddAttribute(120, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { enumQualifier.Value = value; }));
              builder.AddAttribute(121, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => ((EnumerationQualifierDto)component.Qualifier).Value));
              builder.AddAttribute(122, "DropDownListSettings", (RenderFragment)(settingsBuilder =>
              {
                settingsBuilder.OpenComponent<DropDownListPopupSettings>(123);
                settingsBuilder.AddAttribute(124, "MaxHeight", "200px");
                settingsBuilder.AddAttribute(125, "Height", "auto");
                settingsBuilder.CloseComponent();
              }));
              builder.CloseComponent();
            }
            else if (component._model is MultiSelectInputFormComponentDto multiSelectComponent)
            {
              // The check-box style renders one box per MultiSelectItems entry and routes each
              // toggle through OnCheckBoxValueChanged, which keeps the item flag and the
              // qualifier's Value list in step; any other style binds a TelerikMultiSelect
              // directly to that list.
              if (multiSelectComponent.MultiSelectControlStyle == MultiSelectControlStyleDto.CheckBoxList)
              {
                builder.OpenComponent<TelerikCard>(126);
                builder.AddAttribute(127, "ChildContent", (RenderFragment)(checkCardBuilder =>
                {
                  checkCardBuilder.OpenComponent<CardBody>(128);
                  checkCardBuilder.AddAttribute(129, "ChildContent", (RenderFragment)(checkBodyBuilder =>
                  {
                    checkBodyBuilder.OpenElement(130, "div");
                    checkBodyBuilder.AddAttribute(131, "class", "row form-group");
                    foreach (MultiSelectQualifierViewModel item in component.MultiSelectItems)
                    {
                      checkBodyBuilder.OpenElement(132, "div");
                      checkBodyBuilder.AddAttribute(133, "class", IsSmall ? "col-12" : "col-6");
                      checkBodyBuilder.OpenComponent<TelerikCheckBox<bool>>(134);
                      checkBodyBuilder.AddAttribute(135, "Value", item.IsSelected);
                      checkBodyBuilder.AddAttribute(136, "ValueChanged", EventCallback.Factory.Create<bool>(this, selected => OnCheckBoxValueChanged(selected, item, component)));
                      checkBodyBuilder.AddAttribute(137, "Enabled", !IsReadOnly);
                      checkBodyBuilder.CloseComponent();
                      checkBodyBuilder.AddMarkupContent(138, "\r\n                                  ");
                      checkBodyBuilder.OpenElement(139, "span");
                      checkBodyBuilder.AddContent(140, item.Description);
                      checkBodyBuilder.CloseElement();
                      checkBodyBuilder.CloseElement();
                    }
                    checkBodyBuilder.CloseElement();
                  }));
                  checkCardBuilder.CloseComponent();
                }));
                builder.CloseComponent();
              }
              else
              {
                MultiSelectQualifierDto multiSelectQualifier = (MultiSelectQualifierDto)component.Qualifier;
                builder.OpenComponent<TelerikMultiSelect<string, string>>(141);
                builder.AddAttribute(142, "Width", "100%");
                builder.AddAttribute(143, "Data", multiSelectQualifier.Options);
                builder.AddAttribute(144, "OnChange", EventCallback.Factory.Create<object>(this, _ => OnInputFormChangedHandler(component)));
                builder.AddAttribute(145, "Enabled", !IsReadOnly);
                builder.AddAttribute(146, "Value", multiSelectQualifier.Value);
                builder.AddAttribute(147, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => { multiSelectQualifier.Value = value; }));
                builder.AddAttribute(148, "ValueExpression", (System.Linq.Expressions.Expression<Func<List<string>>>)(() => ((MultiSelectQualifierDto)component.Qualifier).Value));
                builder.AddAttribute(149, "MultiSelectSettings", (RenderFragment)(settingsBuilder =>
                {
                  settingsBuilder.OpenComponent<MultiSelectPopupSettings>(150);
                  settingsBuilder.AddAttribute(151, "Height", "auto");
                  settingsBuilder.CloseComponent();
                }));
                builder.CloseComponent();
              }
            }
            else if (component._model is DocumentInputFormComponentDto)
            {
              builder.OpenElement(152, "div");
              builder.AddAttribute(153, "class", "text-left");
              builder.AddAttribute(154, "style", "background-color: #fff; border: 1px solid #dee2e6; padding: 10px; width: 100%;");
              builder.OpenComponent<TelerikButton>(155);
              // The button only opens the upload window and records this component as current; the
              // upload itself starts when files are chosen in that window.
              builder.AddAttribute(156, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
              {
                IsDocumentUploadVisible = true;
                CurrentComponent = component;
              }));
              builder.AddAttribute(157, "Enabled", !IsReadOnly);
              builder.AddAttribute(158, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(159, "Select files...")));
              builder.CloseComponent();
              builder.CloseElement();

              // Rows are listed from the qualifier's Documents; a null or empty list shows only
              // the selection button.
              List<MultiDocumentRecordDto> documents = ((MultiDocumentQualifierDto)component.Qualifier).Documents;
              if (documents != null && documents.Count > 0)
              {
                foreach (MultiDocumentRecordDto file in documents)
                {
                  builder.OpenElement(160, "div");
                  builder.AddAttribute(161, "class", "k-hbox justify-content-between");
                  builder.AddAttribute(162, "style", "background-color: #fff; border: 1px solid #dee2e6; border-top: none; padding: 10px; width: 100%");
                  builder.OpenComponent<TelerikFontIcon>(163);
                  builder.AddAttribute(164, "Class", "file-icon-color");
                  builder.AddAttribute(165, "Icon", (FontIcon?)FontIcon.File);
                  builder.AddAttribute(166, "Size", "xxl");
                  builder.CloseComponent();
                  builder.OpenElement(168, "div");
                  builder.OpenElement(169, "span");
                  builder.AddContent(170, file.FileName);
                  builder.CloseElement();
                  builder.OpenComponent<TelerikButton>(172);
                  builder.AddAttribute(173, "Class", "k-flat");
                  builder.AddAttribute(174, "Icon", (object)FontIcon.X);
                  // Each row's remove button captures its own file and component, then opens the
                  // confirmation dialog instead of removing at once.
                  builder.AddAttribute(175, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                  {
                    CurrentComponent = component;
                    FileToRemove = file.FileName;
                    IsDocumentRemoveDialogVisible = true;
                  }));
                  builder.AddAttribute(176, "Enabled", !IsReadOnly);
                  builder.CloseComponent();
                  builder.CloseElement();
                  builder.CloseElement();
                }
              }
            }
            builder.CloseElement();
            builder.CloseElement();

            // Any non-empty ComponentErrorMessage set by the handlers appears beneath the field on
            // the next render.
            if (!string.IsNullOrEmpty(component.ComponentErrorMessage))
            {
              builder.OpenComponent<InputValidationError>(177);
              builder.AddAttribute(178, "Icon", FontIcon.ExclamationCircle);
              builder.AddAttribute(179, "ErrorMessage", component.ComponentErrorMessage);
              builder.CloseComponent();
            }
          }
        }
        builder.CloseElement();
      }
    }

    /// <summary>
    /// Lets the owner reload through Refresh first, then re-renders this card so it shows whatever
    /// Refresh changed.
    /// </summary>
    private async Task Update()
    {
      await Refresh.InvokeAsync();
      StateHasChanged();
    }

    /// <summary>
    /// Decides whether component should be shown. Its ParentInputs are matched case-insensitively
    /// against each candidate's Path, and only visible matches are kept, so a hidden parent's value
    /// never feeds the expression; a null ParentInputs leaves the list empty. IsVisible becomes the
    /// expression result combined with !HideEditFromUser, but the raw result is returned, so a true
    /// return can still leave the component hidden.
    /// </summary>
    public bool ValidateComponentPrerequisites(FormComponentViewModel component, List<FormComponentViewModel> formComponents)
    {
      bool result = false;
      List<FormComponentViewModel> parentComponents = new List<FormComponentViewModel>();
      component.ParentInputs?.ForEach(input =>
      {
        FormComponentViewModel? parent = formComponents.FirstOrDefault(d => d.Path.ToLower() == input.ToLower());
        if (parent != null && parent.IsVisible)
        {
          parentComponents.Add(parent);
        }
      });

      // An empty VisibilityExpression evaluates to true, so a component without one becomes
      // visible unless HideEditFromUser is set.
      result = ValidateExpression(component.VisibilityExpression, parentComponents);
      component.IsVisible = result && !component.HideEditFromUser;
      
      
      return result;
    }

    /// <summary>
    /// Runs after each edit: waits 500 ms, validates string and number values, records the value
    /// summary, re-evaluates dependents, runs the component's own validation and finally calls
    /// Update. Other types go straight to the summary step. Each early return skips everything
    /// after it, including dependent visibility and Refresh.
    /// </summary>
    private async Task OnInputFormChangedHandler(FormComponentViewModel currentComponent)
    {
      // Every call waits half a second before reading the qualifier value, so it sees whatever the
      // bound editor wrote in that time.
      await Task.Delay(500);

      if (currentComponent._model is StringInputFormComponentDto)
      {
        // An empty string stops here whether or not the field is required; a non-required empty
        // field keeps any earlier error message and updates neither HasValue nor dependents.
        if (string.IsNullOrEmpty(((StringQualifierDto)currentComponent.Qualifier).Value))
        {
          if (currentComponent.Required)
          {
            currentComponent.ComponentErrorMessage = "This field is required.";
            StateHasChanged();
          }

          return;
        }
        else
        {
          // Pattern checks run only when the model lists StringInputRegularExpressions; on failure
          // the first failing validator's message is written and handling stops.
          if (((StringInputFormComponentDto)currentComponent._model).StringInputRegularExpressions != null)
          {
            if (!currentComponent.ValidateStringInputRegularExpression())
            {
              GenerateExpressionValidationMessage(currentComponent);
              StateHasChanged();
              return;
            }
          }

          currentComponent.ComponentErrorMessage = string.Empty;
        }
      }
      else if (currentComponent._model is NumberInputFormComponentDto)
      {
        NumberInputFormComponentDto model = (NumberInputFormComponentDto)currentComponent._model;
        decimal? value = ((NumberQualifierDto)currentComponent.Qualifier).Value;
        // A cleared number ends handling here, leaving any earlier message and dependent state as
        // they were.
        if (value == null) return;

        if (model.HasMin)
        {
          // A value equal to a bound passes: with MinValue 5, a value of 5 is accepted and 4.9 is
          // refused, and MaxValue works the same way on the other side.
          if (value < model.MinValue)
          {
            currentComponent.ComponentErrorMessage = $"Input must be greater than {model.MinValue}";
            StateHasChanged();
            return;
          }
        }

        if (model.HasMax)
        {
          if (value > model.MaxValue)
          {
            currentComponent.ComponentErrorMessage = $"Input must be less than {model.MaxValue}";
            StateHasChanged();
            return;
          }
        }

        currentComponent.ComponentErrorMessage = string.Empty;
      }

      StateHasChanged();

      // HasValue and InputValue are refreshed before dependents are evaluated.
      CheckQualifierValue(currentComponent);
      // the parent of the current component as well as the children
      // for all the children, go ahead and run validation of the children
      // this change on the parent component will trigger a revalidation of those children
      // even though we didnt change anything in the children
      List<FormComponentViewModel> childComponents = new List<FormComponentViewModel>();
      // Inside a nested card the siblings are the group's own Components; on the top-level card
      // they are FormComponents.
      List<FormComponentViewModel> mainComponents = ParentComponent?.Components ?? FormComponents;
      // Every other sibling with at least one parent input is collected. CheckChildComponent
      // returns true for any string, because the last path segment always equals itself, so a
      // sibling is added once per parent input and one with two inputs is revalidated twice. The
      // lookup uses First on FormComponents, which throws if the name is not there.
      mainComponents.Where(x => x.Name.ToLower() != currentComponent.Name.ToLower()).ToList().ForEach(childComponent =>
      {
        if (childComponent.ParentInputs.Any())
        {
          childComponent.ParentInputs.ForEach(input =>
          {
            if (CheckChildComponent(input))
            {
              childComponents.Add(FormComponents.First(x => x.Name.ToLower() == childComponent.Name.ToLower()));
            }
          });
        }
      });


      // Non-logic inputs go to ApplicationStepVM when one was supplied. Otherwise each collected
      // sibling has its visibility recomputed against the same sibling list, and a group sibling
      // also has its inner components recomputed against the group's own list.
      if (currentComponent.IsNonLogicInput && ApplicationStepVM != null)
      {
        ValidateNonLogicApplicationInput(currentComponent);
      }
      else
      {
        childComponents.ForEach(childComponent =>
        {
          ValidateComponentPrerequisites(childComponent, mainComponents);
          if (childComponent._model is GroupFormComponentDto)
          {
            childComponent.Components.ForEach(x => ValidateComponentPrerequisites(x, childComponent.Components));
          }
        });
      }

      // Per-component validation runs last, after visibility changes, and Update then asks the
      // owner to refresh.
      currentComponent.ValidateComponent();

      await Update();
    }

    /// <summary>
    /// Keeps HasValue and InputValue in step with the qualifier, as text. Nullable date, number and
    /// boolean values become an empty string when null, so HasValue turns false; a boolean of false
    /// gives HasValue true and InputValue "False". When there is no value, InputValue keeps its
    /// previous text. Document names and multi-select values are joined with ", ".
    /// </summary>
    private void CheckQualifierValue(FormComponentViewModel component)
    {
      if (component._model is DateTimeInputFormComponentDto)
      {
        component.HasValue = !string.IsNullOrEmpty(((DateQualifierDto)component.Qualifier).Value.ToString());
        if (component.HasValue)
        {
          // The date text comes from DateTime.ToString with the current culture, not the
          // MM/dd/yyyy display format of the picker.
          component.InputValue = ((DateQualifierDto)component.Qualifier).Value.ToString()!;
        }
      }
      else if (component._model is NumberInputFormComponentDto)
      {
        component.HasValue = !string.IsNullOrEmpty(((NumberQualifierDto)component.Qualifier).Value.ToString());
        if (component.HasValue)
        {
          component.InputValue = ((NumberQualifierDto)component.Qualifier).Value.ToString()!;
        }
      }
      else if (component._model is StringInputFormComponentDto)
      {
        component.HasValue = !string.IsNullOrEmpty(((StringQualifierDto)component.Qualifier).Value.ToString());
        if(component.HasValue)
        {
          component.InputValue = ((StringQualifierDto)component.Qualifier).Value;
        }
      }
      else if (component._model is EnumInputFormComponentDto)
      {
        component.HasValue = !string.IsNullOrEmpty(((EnumerationQualifierDto)component.Qualifier).Value.ToString());
        if (component.HasValue)
        {
          component.InputValue = ((EnumerationQualifierDto)component.Qualifier).Value;
        }
      }
      else if (component._model is BooleanInputFormComponentDto)
      {
        component.HasValue = !string.IsNullOrEmpty(((BooleanQualifierDto)component.Qualifier).Value.ToString());
        if (component.HasValue)
        {
          component.InputValue = ((BooleanQualifierDto)component.Qualifier).Value.ToString()!;
        }
      }
      else if (component._model is DocumentInputFormComponentDto)
      {
        component.HasValue = ((MultiDocumentQualifierDto)component.Qualifier).Documents.Any();
        if (component.HasValue)
        {
          component.InputValue = string.Join(", ", ((MultiDocumentQualifierDto)component.Qualifier).Documents.Select(x => x.FileName)) ?? "";
        }
      } 
      else if (component._model is MultiSelectInputFormComponentDto)
      {
        component.HasValue = ((MultiSelectQualifierDto)component.Qualifier).Value.Any();
        if (component.HasValue)
        {
          component.InputValue = string.Join(", ", ((MultiSelectQualifierDto)component.Qualifier).Value) ?? "";
        }
      }
    }

    /// <summary>
    /// Flags the enclosing groups of a dotted path. Nothing happens unless the path has at least
    /// three segments: "A.B" leaves the parent list [A] and stops, while "A.B.C" yields [A, B],
    /// walked as B then A. Each name found in FormComponents gets HasValidationError from its
    /// children's CheckForErrors. result is never reset, so once an inner group has an error, every
    /// outer group found after it is flagged too.
    /// </summary>
    public void CheckParentForErrors(FormComponentViewModel component, string path)
    {
      if (!path.Contains("."))
      {
        return;
      }

      bool result = false;
      List<string> pathParts = path.Split(".").ToList();
      List<string> parentPath = pathParts.GetRange(0, pathParts.Count - 1);
      if (parentPath.Count() > 1)
      {
        parentPath.Reverse();
        foreach (string parent in parentPath)
        {
          FormComponentViewModel? parentComponent = FormComponents.FirstOrDefault(a => a.Name.ToLower() == parent.ToLower());
          if (parentComponent != null)
          {
            parentComponent.Components.ForEach(childComponent =>
            {
              if (childComponent.CheckForErrors())
              {
                result = true;
              }
            });
            parentComponent.HasValidationError = result;
          }
        }
      }
    }

    /// <summary>
    /// Splits the path on dots and returns true when some segment equals the last one, ignoring
    /// case. The last segment always matches itself, so the result is true for every input,
    /// including one without a dot; result is set only by the loop at this level.
    /// </summary>
    public bool CheckChildComponent(string path)
    {
      bool result = false;
      List<string> pathList = path.Split(".").ToList();
      pathList.ForEach(name =>
      {
        if (name.ToLower() != pathList.Last().ToLower())
        {
          string newPath = string.Join(".", pathList.GetRange(1, pathList.Count() - 1));
          CheckChildComponent(newPath);
        }
        else
        {
          result = true;
        }
      });
      
      return result;
    }

    /// <summary>
    /// Evaluates a visibility expression whose variables are written as the bracketed Path of the
    /// supplied components; an empty expression is true. The text is split on || and &amp;&amp;
    /// into operands. In each operand every matched variable is replaced with its quoted value, the
    /// operand is evaluated alone, and its span in the original expression is overwritten with true
    /// or false before the rewritten whole is evaluated. Text is lowercased before evaluation, so
    /// comparisons ignore case, and any result the evaluator reports as invalid or non-boolean
    /// counts as false.
    /// </summary>
    public bool ValidateExpression(string expression, List<FormComponentViewModel> formComponents)
    {
      bool result = true;
      if (!string.IsNullOrEmpty(expression))
      {
        // Matches a [ followed by any run of non-] characters and a closing ], so each bracketed
        // variable is one match.
        string pattern = Regex.Escape("[") + "([^]]*)" + Regex.Escape("]");
        Regex regex = new Regex(pattern);
        List<Match> variables = regex.Matches(expression).ToList();
        // Operands come from a trimmed copy with newlines turned into spaces, but the rewrite
        // below edits the original string, so its offsets assume that string starts with its first
        // operand and writes each operator as space, operator, space.
        List<string> pairs = expression.Replace("\n", " ").Replace("\r", " ").Trim().Split(new string[]{"||", "&&"}, StringSplitOptions.RemoveEmptyEntries).ToList();
        bool okToEvaluate = true;
        string newValue = string.Empty;
        bool isMultiSelect = false;

        int idx = 0;
        int len = 0;
        pairs.ForEach(pair =>
        {
          pair = pair.Trim();
          len = pair.Length;
          variables.ForEach(match =>
          {
            try
            {
              string str = string.Empty;
              // A variable whose path matches no supplied component, such as a hidden parent,
              // stays in the operand as its bracket text.
              FormComponentViewModel? parent = formComponents.FirstOrDefault(component => match.Value.ToLower() == $"[{component.Path}]".ToLower());
              if (parent != null)
              {
                if (parent._model is DateTimeInputFormComponentDto)
                {
                  // Scalar values become quoted literals, and a null nullable becomes an empty
                  // quoted literal. For example [Country] == "us" with value "US" becomes "US" ==
                  // "us", which evaluates true after lowercasing.
                  str = $"\"{((DateQualifierDto)parent.Qualifier).Value.ToString()!}\"";
                }
                else if (parent._model is NumberInputFormComponentDto)
                {
                  str = $"\"{((NumberQualifierDto)parent.Qualifier).Value.ToString()!}\"";
                }
                else if (parent._model is StringInputFormComponentDto)
                {
                  str = $"\"{((StringQualifierDto)parent.Qualifier).Value.ToString()!}\"";
                }
                else if (parent._model is EnumInputFormComponentDto)
                {
                  str = $"\"{((EnumerationQualifierDto)parent.Qualifier).Value.ToString()!}\"";
                }
                else if (parent._model is BooleanInputFormComponentDto)
                {
                  str = $"\"{((BooleanQualifierDto)parent.Qualifier).Value.ToString()!}\"";
                }
                else if (parent._model is MultiSelectInputFormComponentDto)
                {
                  // For a multi-select, parentheses are dropped from the operand and each selected
                  // item is tried in place of the variable; the first item that makes the operand
                  // true is kept, and okToEvaluate records whether one was found. Once any
                  // multi-select variable is seen, isMultiSelect stays true and the method returns
                  // okToEvaluate as the last handled operand left it, without evaluating the whole
                  // expression.
                  isMultiSelect = true;
                  List<string> multiSelect = ((MultiSelectQualifierDto)parent.Qualifier).Value;
                  pair = pair.Replace("(", string.Empty).Replace(")", string.Empty);
                  bool inList = false;
                  foreach (string item in multiSelect)
                  {
                    EquationResult result2 = Expression.Evaluate(pair.Replace(match.Value, $"\"{item}\"").ToLower(), new Dictionary<string, object>());
                    if (result2.IsValid && result2.Value is bool && (bool)result2.Value == true)
                    {
                      str = $"\"{item}\"";
                      inList = true;
                      break;
                    }
                  }
                  okToEvaluate = inList;
                }

                pair = pair.Replace(match.Value, str);
              }
            }
            catch
            {
              // Any exception while substituting marks the expression as not evaluable.
              // okToEvaluate is not reset for later operands, so unless a later multi-select
              // operand sets it again, every remaining operand is written as false and the final
              // result is false.
              okToEvaluate = false;
            }
          });

          if (isMultiSelect)
          {
            result = okToEvaluate;
            return;
          }

          if (okToEvaluate)
          {
            EquationResult equationResult = Expression.Evaluate(pair.ToLower(), new Dictionary<string, object>());
            if (equationResult.IsValid && equationResult.Value is bool && (bool)equationResult.Value == true)
            {
              newValue = "true";
              // len is the operand length before substitution, so the replaced span is exactly the
              // original operand text at idx.
              expression = expression.Remove(idx, len).Insert(idx, "true");
            }
            else
            {
              newValue = "false";
              expression = expression.Remove(idx, len).Insert(idx, "false");
            }
          }
          else
          {
            newValue = "false";
            expression = expression.Remove(idx, pair.Length).Insert(idx, "false");
          }

          // Moves idx past the written literal and a four-character operator. In [A] == "x" || [B]
          // == "y", the first operand of length 10 at 0 becomes true, giving true || [B] == "y";
          // idx becomes 0 + 4 + 4 = 8, the start of [B], and if that operand evaluates false the
          // text becomes true || false, which evaluates true.
          idx = idx + newValue.Length + 4;
        });
        
        if (isMultiSelect)
        {
          return okToEvaluate;
        }

        // The rewritten expression is evaluated only if every operand could be substituted;
        // otherwise the result is false.
        if (okToEvaluate)
        {
          EquationResult equationResult = Expression.Evaluate(expression.ToLower(), new Dictionary<string, object>());
          return (equationResult.IsValid && equationResult.Value is bool && (bool)equationResult.Value == true);
        }

        result = false;
      }
      return result;
    }

    /// <summary>
    /// Runs only when ApplicationStepVM is set. It first lets ApplicationStepVM handle the blur,
    /// then copies this input's value into the step qualifier of the same name, updates the value
    /// summary, runs the non-logic handler with Channel and Submittal, and finally copies each step
    /// qualifier's IsVisible onto the non-logic form component with the same name, ignoring case.
    /// Only boolean, number, enumeration, string and date values are copied; multi-select and
    /// document values are not.
    /// </summary>
    private void ValidateNonLogicApplicationInput(FormComponentViewModel formComponent)
    {
      ApplicationStepVM.ApplicationQualifierOnBlurHandler(Submittal, SelectedInputOptionSubsets, true);
      //update the dependent portal stuff
      QualifierDto? q = ApplicationStepVM.ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.FirstOrDefault(x => x.Name == formComponent.Name);
      // q is null when no step qualifier has exactly this Name, with case counting; no value is
      // copied then, but both handlers still run.
      if (q != null)
      {
        // Each branch casts the form component's qualifier to the same type as q, so a qualifier
        // of a different type throws InvalidCastException.
        if (q! is BooleanQualifierDto)
        {
          ((BooleanQualifierDto)q!).Value = ((BooleanQualifierDto)formComponent.Qualifier).Value;
        }
        else if (q! is NumberQualifierDto)
        {
          ((NumberQualifierDto)q!).Value = ((NumberQualifierDto)formComponent.Qualifier).Value;
        }
        else if (q! is EnumerationQualifierDto)
        {
          ((EnumerationQualifierDto)q!).Value = ((EnumerationQualifierDto)formComponent.Qualifier).Value;
        }
        else if (q! is StringQualifierDto)
        {
          ((StringQualifierDto)q!).Value = ((StringQualifierDto)formComponent.Qualifier).Value;
        }
        else if (q! is DateQualifierDto)
        {
          ((DateQualifierDto)q!).Value = ((DateQualifierDto)formComponent.Qualifier).Value;
        }
      }
      CheckQualifierValue(formComponent);
      ApplicationStepVM.NonLogicApplicationQualifierOnBlurHandler(Channel, Submittal, SelectedInputOptionSubsets);

      //update the portal inputs now
      ApplicationStepVM.ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.ForEach(x =>
      {
        // Only form components flagged IsNonLogicInput get visibility from here; step qualifiers
        // with no matching component are ignored.
        FormComponentViewModel? match = FormComponents.FirstOrDefault(y => y.IsNonLogicInput && y.Name.ToLower() == x.Name.ToLower());
        if (match != null)
        {
          match.IsVisible = x.IsVisible;
        }
      });

      StateHasChanged();
    }

    /// <summary>
    /// Called by the drop zone's drag events; the event callback re-renders, so the new DropClass
    /// shows at once.
    /// </summary>
    public void HandleDragEnter()
    {
      DropClass = "dropzone-drag";
    }

    public void HandleDragLeave()
    {
      DropClass = "";
    }

    /// <summary>
    /// Updates one check-box item and the qualifier list behind it. The item is found by
    /// Description, ignoring case; if none matches, nothing changes and no validation runs.
    /// Selecting adds the description only when no entry equal to it ignoring case already exists,
    /// so this path adds no case-insensitive duplicates, and clearing calls Remove with the item's
    /// Description. The full change handler then runs, including its half-second wait.
    /// </summary>
    public async Task OnCheckBoxValueChanged(bool isSelected, MultiSelectQualifierViewModel qualifierVM, FormComponentViewModel component)
    {
      MultiSelectQualifierViewModel? currentItem = component.MultiSelectItems.FirstOrDefault(x => x.Description.ToLower() == qualifierVM.Description.ToLower());
      if (currentItem == null)
      {
        return;
      }

      currentItem.IsSelected = isSelected;

      if (isSelected)
      {
        if (((MultiSelectQualifierDto)component.Qualifier).Value.FirstOrDefault(x => x.ToLower() == currentItem.Description.ToLower()) == null)
        {
          ((MultiSelectQualifierDto)component.Qualifier).Value.Add(currentItem.Description);
        }
      }
      else
      {
        if (((MultiSelectQualifierDto)component.Qualifier).Value.FirstOrDefault(x => x.ToLower() == currentItem.Description.ToLower()) != null)
        {
          ((MultiSelectQualifierDto)component.Qualifier).Value.Remove(currentItem.Description);
        }
      }

      await OnInputFormChangedHandler(component);
    }

    /// <summary>
    /// Builds the message for a failed string pattern check. Validators are tested in order with
    /// Regex.IsMatch against the current value, and the first that fails sets a message chosen by
    /// its Name, with a generic Name-based text for unknown names. Regex.IsMatch succeeds on a
    /// match anywhere in the value unless the pattern is anchored. If every validator matches, the
    /// message is left as it was; with no validators a generic message is used.
    /// OnInputFormChangedHandler calls this only after its non-empty check.
    /// </summary>
    public void GenerateExpressionValidationMessage(FormComponentViewModel currentComponent)
    {
      if (currentComponent._model is StringInputFormComponentDto)
      {
        string validatedMessage = string.Empty;
        StringInputFormComponentDto model = (StringInputFormComponentDto)currentComponent._model;
        if (model.Validators != null && model.Validators.Count > 0)
        {
          // loop to report the first developer provided message based on failure of regular expression
          foreach (EvaluationInputValidatorDto validator in model.Validators!)
          {
            if (!Regex.IsMatch(((StringQualifierDto)currentComponent.Qualifier).Value, validator.RegularExpression))
            {
              string message = string.Empty;
              switch (validator.Name)
              {
                case "Phone Number":
                  message = "Phone number is not properly formatted: (ex. 123-456-7890)";
                  break;
                case "Email Address":
                  message = "Email address is not properly formatted: (ex. yourname@domain.com)";
                  break;
                case "Zip Code":
                  message = "Postal code was not formatted properly: (12345 or 12345-6789)";
                  break;
                case "Canadian Postal Code":
                  message = "Canadian postal code is not properly formatted (ex. A2A 5B5)";
                  break;
                case "Tax ID Number":
                  message = "Valid Tax ID number must contain exactly 9 numbers. (ex. 923-45-6781)";
                  break;
                default:
                  message = validator.Name + " is not properly formatted.";
                  break;
              }

              currentComponent.ComponentErrorMessage = message;
              return;
            }
          }
        }
        else
        {
          currentComponent.ComponentErrorMessage = "Input was not formatted properly.";
        }
      }
    }

    /// <summary>
    /// Makes this component current and sets its flag; because the help window renders only when
    /// CurrentComponent is set, the first call also creates that window.
    /// </summary>
    public void ShowHelpContentHTMLModal(FormComponentViewModel component)
    {
      CurrentComponent = component;
      CurrentComponent.IsHelpContentDialogVisible = true;
      StateHasChanged();
    }

    /// <summary>
    /// Uploads the chosen files for a document input. Files are checked as a batch for count, then
    /// one by one for name clashes and size, and read fully into memory; any failed check writes an
    /// error, closes the window and stops before anything is sent. Without a submittal id, one is
    /// created first. After the upload the qualifier's records are rebuilt, the change handler
    /// runs, and a newly created submittal leads to navigation to its URL.
    /// </summary>
    public async Task OnDocumentUploadHandler(IFileListEntry[] files, FormComponentViewModel component)
    {
      IsUpdatingDocument = true;
      string newSubmittalId = string.Empty;
      DocumentInputFormComponentDto documentComponent = (DocumentInputFormComponentDto)component._model;
      MultiDocumentQualifierDto multiDocumentQualifier = (MultiDocumentQualifierDto)component.Qualifier;
      // Counts stored plus new files against MaxNumberOfDocuments: with a maximum of 3 and 2
      // already stored, choosing 2 more is refused (4 > 3), but choosing 1 is accepted.
      if (multiDocumentQualifier.Documents.Count() + files.Count() > documentComponent.MaxNumberOfDocuments)
      {
        component.ComponentErrorMessage = $"You can only upload a maximum of {documentComponent.MaxNumberOfDocuments} documents.";
        IsDocumentUploadVisible = false;
        IsUpdatingDocument = false;
        StateHasChanged();
        return;
      }

      Dictionary<string, byte[]> dataFiles = new Dictionary<string, byte[]>();
      List<DocumentDto> docs = new List<DocumentDto>();
      foreach (var file in files)
      {
        // Name clashes are checked only against documents already stored, ignoring case, not among
        // files chosen together.
        if (multiDocumentQualifier.Documents.FirstOrDefault(x => x.FileName.ToLower() == file.Name.ToLower()) != null)
        {
          component.ComponentErrorMessage = $"File {file.Name} has already been selected";
          IsDocumentUploadVisible = false;
          IsUpdatingDocument = false;
          StateHasChanged();
          return;
        }

        StateHasChanged();

        // Each file is copied into a MemoryStream and then into an array, so the whole file is
        // held in memory before its size is checked.
        MemoryStream ms = new MemoryStream();
        await file.Data.CopyToAsync(ms);

        byte[] data = ms.ToArray();
        // The limit is MaxFileSizeMB times 1,048,576 bytes, and a file of exactly that size is
        // refused; with MaxFileSizeMB 5 the bound is 5,242,880 bytes. Nothing has been sent yet
        // when this check fails.
        if (ms.Length >= documentComponent.MaxFileSizeMB * 1024 * 1024)
        {
          component.ComponentErrorMessage = $"You can only upload a maximum file size of {documentComponent.MaxFileSizeMB} MB";
          IsDocumentUploadVisible = false;
          IsUpdatingDocument = false;
          return;
        }

        // Keys are HTML-encoded file names, so two chosen files whose encoded names are equal make
        // Dictionary.Add throw ArgumentException.
        dataFiles.Add(System.Net.WebUtility.HtmlEncode(file.Name), data);
      }

      try
      {
        // A submittal without an id is created before the upload so the documents have one to
        // attach to; the request carries the channel ids, test mode, and the user's
        // name-identifier and name claim values, each null when the claim is absent.
        if (string.IsNullOrEmpty(Submittal.Id))
        {
          AuthenticationState authState = await AuthStateProvider.GetAuthenticationStateAsync();
          
          CreateSubmittalRequest request = new CreateSubmittalRequest
          {
            ChannelId = ChannelId,
            ChannelFirmId = ChannelFirmId,
            CoreUserId = authState.User.Claims.SingleOrDefault(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value,
            CoreUserName = authState.User.Claims.SingleOrDefault(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")?.Value
          };

          request.TestMode = UseTestMode;
          
          // Replaces this component's Submittal reference; newSubmittalId records that a creation
          // happened, so navigation can follow a successful upload.
          Submittal = await ApiClient.CreateNew(request);
          newSubmittalId = Submittal.Id;
        }

        // The same six access scopes are granted for read, modify and delete on every uploaded
        // document.
        docs = await ApiClient.UploadDocuments(new UploadDocumentContext
        {
          ChannelId = ChannelId,
          SubmittalId = Submittal.Id,
          ReadUserAccessScopes = new List<DocumentUserAccessScopeDto>
          {
            DocumentUserAccessScopeDto.WorkUser,
            DocumentUserAccessScopeDto.Company,
            DocumentUserAccessScopeDto.StakeHolder,
            DocumentUserAccessScopeDto.BinAdmin,
            DocumentUserAccessScopeDto.AgentAdmin,
            DocumentUserAccessScopeDto.PublicUser
          },
          ModifyUserAccessScopes = new List<DocumentUserAccessScopeDto>
          {
            DocumentUserAccessScopeDto.WorkUser,
            DocumentUserAccessScopeDto.Company,
            DocumentUserAccessScopeDto.StakeHolder,
            DocumentUserAccessScopeDto.BinAdmin,
            DocumentUserAccessScopeDto.AgentAdmin,
            DocumentUserAccessScopeDto.PublicUser
          },
          DeleteUserAccessScopes = new List<DocumentUserAccessScopeDto>
          {
            DocumentUserAccessScopeDto.WorkUser,
            DocumentUserAccessScopeDto.Company,
            DocumentUserAccessScopeDto.StakeHolder,
            DocumentUserAccessScopeDto.BinAdmin,
            DocumentUserAccessScopeDto.AgentAdmin,
            DocumentUserAccessScopeDto.PublicUser
          }
        }, dataFiles);

        // The qualifier's list is replaced, not appended to, with records built from the returned
        // documents; a null or empty result leaves the old list in place.
        if (docs != null && docs.Count > 0)
        {
          List<MultiDocumentRecordDto> documents = new List<MultiDocumentRecordDto>();
          docs.ForEach(x =>
          {
            documents.Add(new MultiDocumentRecordDto
            {
              Id = x.Id,
              FileName = x.Name
            });
          });
          
          multiDocumentQualifier.Documents = new List<MultiDocumentRecordDto>(documents);
        }
      }
      catch(Exception)
      {
        // Any failure in creation or upload ends here with a generic message; a submittal created
        // before the failure stays in Submittal, and no navigation happens.
        component.ComponentErrorMessage = "An issue occurred during upload.";
        IsUpdatingDocument = false;
        IsDocumentUploadVisible = false;
        return;
      }

      // clear out the current error message
      component.ComponentErrorMessage = string.Empty;

      // HasValue is set here and again inside the change handler through CheckQualifierValue.
      component.HasValue = ((MultiDocumentQualifierDto)component.Qualifier).Documents.Any();
      await OnInputFormChangedHandler(component);

      IsUpdatingDocument = false;
      IsDocumentUploadVisible = false;
      // Only a newly created submittal triggers navigation: the id is appended to the current URI,
      // adding a slash when needed, so /apply and /apply/ both become /apply/{id}. The two false
      // arguments keep navigation client-side and add a new history entry instead of replacing the
      // current one.
      if (!string.IsNullOrEmpty(newSubmittalId))
      {
        Submittal.Id = newSubmittalId;
        if (NavigationManager.Uri.EndsWith("/"))
        {
          NavigationManager.NavigateTo(NavigationManager.Uri + Submittal.Id, false, false);
        }
        else
        {
          NavigationManager.NavigateTo(NavigationManager.Uri + "/" + Submittal.Id, false, false);
        }
      }
      
      StateHasChanged();
    }

    /// <summary>
    /// Removes a stored document by name, ignoring case. The API is called only when a record
    /// matches, and the local record is dropped only when the API reports success, so a failed
    /// removal keeps it listed. HasValue is recomputed either way, the dialog closes, and Refresh
    /// runs directly, so dependent visibility is not re-evaluated here as it is after an edit.
    /// </summary>
    public async Task RemoveDocument(string filename, FormComponentViewModel component)
    {
      IsUpdatingDocument = true;
      MultiDocumentQualifierDto multiDocumentQualifier = (MultiDocumentQualifierDto)component.Qualifier;
      MultiDocumentRecordDto? documentToRemove = multiDocumentQualifier.Documents.FirstOrDefault(x => x.FileName.ToLower() == filename.ToLower());
      bool success = false;
      if (documentToRemove != null)
      {
        success = await ApiClient.RemoveDocument(documentToRemove.Id);
      }
      
      if (success)
      {
        multiDocumentQualifier.Documents.Remove(documentToRemove!);
      }

      component.HasValue = ((MultiDocumentQualifierDto)component.Qualifier).Documents.Any();
      IsUpdatingDocument = false;
      IsDocumentRemoveDialogVisible = false;
      await Refresh.InvokeAsync();
    }
  }
}
