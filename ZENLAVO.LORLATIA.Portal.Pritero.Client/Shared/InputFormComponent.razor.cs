/*
 * Renders a read-only summary row for one form input definition. The row has four columns: type
 * badges with name and description, common flags, settings specific to the concrete DTO subtype,
 * and edit/remove buttons. BuildRenderTree reads everything from the InputComponent parameter,
 * which must be non-null, and branches on its runtime type to choose the extra lines. Edit and
 * remove clicks are only forwarded to the parent through OnEditClick and OnRemoveClick. The one
 * piece of local state, IsHelpContentDialogVisible, toggles a modal window that edits the help
 * HTML directly on the DTO.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{

  public class InputFormComponent : ComponentBase
  {
    /// <summary>
    /// Must be set before the first render, because GetType and ParentInputs.Any are called on it
    /// without a null check. ParentInputs must itself be non-null.
    /// </summary>
    [Parameter]
    public InputFormComponentDto InputComponent { get; set; }

    /// <summary>
    /// Invoked with no arguments when the pencil button is clicked. If the parent binds nothing,
    /// InvokeAsync completes without effect.
    /// </summary>
    [Parameter]
    public EventCallback OnEditClick { get; set; }

    /// <summary>
    /// Invoked with no arguments when the trash button is clicked. This component never removes
    /// anything itself, so the parent must act on it.
    /// </summary>
    [Parameter]
    public EventCallback OnRemoveClick { get; set; }

    /// <summary>
    /// The only state the component owns. The pencil icon next to Help Content HTML opens the
    /// window, and the title-bar action, the Close button or VisibleChanged closes it. Each handler
    /// is an EventCallback created with this as receiver, so every change triggers a re-render.
    /// </summary>
    private bool IsHelpContentDialogVisible { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literal and fixed per call site, including inside conditional
        // blocks, so Blazor's diff can match the same element across renders. They must stay
        // unique and must not be computed at runtime, or the diff may rebuild or mismatch
        // elements.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-2");
        builder.OpenElement(4, "div");
        builder.AddMarkupContent(5, "<span class=\"badge badge-active badge-display\">Input</span>");

        // GetType gives the exact runtime type, so this chain matches only these exact classes. A
        // subclass, or a type not listed such as FirmSelectorInputFormComponentDto, yields null
        // and gets no second badge. The is checks further down still match subclasses.
        var componentType = InputComponent.GetType();
        string typeName =
            componentType == typeof(StringInputFormComponentDto) ? "String" :
            componentType == typeof(NumberInputFormComponentDto) ? "Number" :
            componentType == typeof(BooleanInputFormComponentDto) ? "Boolean" :
            componentType == typeof(DateTimeInputFormComponentDto) ? "DateTime" :
            componentType == typeof(EnumInputFormComponentDto) ? "Enum" :
            componentType == typeof(DocumentInputFormComponentDto) ? "Document" :
            componentType == typeof(MultiSelectInputFormComponentDto) ? "MultiSelect" :
            null;

        if (!string.IsNullOrEmpty(typeName))
        {
            // The non-breaking space separates the Input badge from the type badge. The trailing
            // newline and spaces are raw markup whitespace.
            builder.AddMarkupContent(6, "<span>&nbsp;</span>\r\n          ");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "badge badge-active badge-display");
            builder.AddContent(9, typeName);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.AddMarkupContent(10, "\r\n    ");
        builder.OpenElement(11, "div");
        builder.OpenElement(12, "strong");
        // Name and Description go through AddContent, so they are rendered as encoded text, unlike
        // the literal strings passed to AddMarkupContent.
        builder.AddContent(13, InputComponent.Name);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(14, "\r\n    ");
        builder.OpenElement(15, "div");
        builder.AddContent(16, InputComponent.Description);
        builder.CloseElement();

        // This line appears only when ParentInputs has entries. string.Join uses each entry's
        // ToString, so entries A and B give "Prerequisites: A, B".
        if (InputComponent.ParentInputs.Any())
        {
            builder.OpenElement(17, "div");
            builder.AddMarkupContent(18, "\r\n        Prerequisites: ");
            builder.AddContent(19, string.Join(", ", InputComponent.ParentInputs));
            builder.CloseElement();
        }
        // Closes the col-2 column opened at the start of the row.
        builder.CloseElement();

        builder.AddMarkupContent(20, "\r\n  ");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "col-4");

        // An enum equal to its default, the zero value, is treated as not set and hides the line.
        // Otherwise GetEnumDescription supplies the text shown.
        if (InputComponent.ComponentPurpose != default(ComponentPurposeDto))
        {
            builder.OpenElement(23, "div");
            builder.AddContent(24, "Component Purpose: ");
            builder.AddContent(25, Helpers.GetEnumDescription(InputComponent.ComponentPurpose));
            builder.CloseElement();
        }

        // These boolean flags are shown only when true, so each line, when present, always reads
        // True. A false flag produces no line at all.
        if (InputComponent.UseDefaultValue)
        {
            builder.OpenElement(26, "div");
            builder.AddContent(27, "Use Default Value: ");
            builder.AddContent(28, InputComponent.UseDefaultValue);
            builder.CloseElement();
        }

        if (InputComponent.Required)
        {
            builder.OpenElement(29, "div");
            builder.AddContent(30, "Required: ");
            builder.AddContent(31, InputComponent.Required);
            builder.CloseElement();
        }

        if (InputComponent.ShowHelpContent)
        {
            builder.OpenElement(32, "div");
            builder.AddContent(33, "Show Help Content: ");
            builder.AddContent(34, InputComponent.ShowHelpContent);
            builder.CloseElement();
        }

        // The icon that opens the help dialog appears only when help HTML exists. The dialog
        // window itself is rendered on every pass below.
        if (!string.IsNullOrEmpty(InputComponent.HelpContentHTML))
        {
            builder.OpenElement(35, "div");
            builder.AddMarkupContent(36, "\r\n        Help Content HTML\r\n        ");
            builder.OpenElement(37, "span");
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => IsHelpContentDialogVisible = true));
            builder.AddAttribute(39, "style", "cursor:pointer;");
            builder.OpenComponent<TelerikFontIcon>(40);
            builder.AddAttribute(41, "Icon", (FontIcon?)FontIcon.Pencil);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.AddMarkupContent(42, "\r\n  ");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "col-4");

        // Only one branch runs, chosen by the first is test that matches in this order. A type
        // matching none of them leaves this column empty.
        if (InputComponent is StringInputFormComponentDto stringInput)
        {
            builder.OpenElement(45, "div");
            builder.AddContent(46, "Default Value: ");
            builder.AddContent(47, stringInput.DefaultValue);
            builder.CloseElement();

            // Each expression of 30 or more characters becomes its first 27 characters plus "...",
            // so at most 30 characters are shown. A 45-character pattern shows 27 + 3 = 30
            // characters, and a 29-character one is shown whole.
            if (stringInput.StringInputRegularExpressions.Any())
            {
                builder.OpenElement(48, "div");
                builder.AddContent(49, "Regular Expressions: ");
                builder.AddContent(50, string.Join(", ", stringInput.StringInputRegularExpressions
                    .Select(x => x.Length >= 30 ? x.Substring(0, 27) + "..." : x)));
                builder.CloseElement();
            }
        }
        else if (InputComponent is NumberInputFormComponentDto numberInput)
        {
            builder.OpenElement(51, "div");
            builder.AddContent(52, "Default Value: ");
            builder.AddContent(53, numberInput.DefaultValue);
            builder.CloseElement();

            // Min Value is listed only when HasMin is true, and likewise Max Value with HasMax. A
            // stored bound stays hidden while its flag is off.
            if (numberInput.HasMin)
            {
                builder.OpenElement(54, "div");
                builder.AddContent(55, "Has Min: ");
                builder.AddContent(56, numberInput.HasMin);
                builder.CloseElement();
                builder.AddMarkupContent(57, "\r\n        ");
                builder.OpenElement(58, "div");
                builder.AddContent(59, "Min Value: ");
                builder.AddContent(60, numberInput.MinValue);
                builder.CloseElement();
            }

            if (numberInput.HasMax)
            {
                builder.OpenElement(61, "div");
                builder.AddContent(62, "Has Max: ");
                builder.AddContent(63, numberInput.HasMax);
                builder.CloseElement();
                builder.AddMarkupContent(64, "\r\n        ");
                builder.OpenElement(65, "div");
                builder.AddContent(66, "Max Value: ");
                builder.AddContent(67, numberInput.MaxValue);
                builder.CloseElement();
            }

            // A precision of 0 is treated as unset and hidden.
            if (numberInput.Precision != 0)
            {
                builder.OpenElement(68, "div");
                builder.AddContent(69, "Precision: ");
                builder.AddContent(70, numberInput.Precision);
                builder.CloseElement();
            }

            if (numberInput.NumberControlStyle != default(NumberControlStyleDto))
            {
                builder.OpenElement(71, "div");
                builder.AddContent(72, "Control Style: ");
                builder.AddContent(73, Helpers.GetEnumDescription(numberInput.NumberControlStyle));
                builder.CloseElement();
            }
        }
        else if (InputComponent is BooleanInputFormComponentDto booleanInput)
        {
            builder.OpenElement(74, "div");
            builder.AddContent(75, "Default Value: ");
            builder.AddContent(76, booleanInput.DefaultValue);
            builder.CloseElement();
        }
        else if (InputComponent is DateTimeInputFormComponentDto dateTimeInput)
        {
            builder.OpenElement(77, "div");
            builder.AddContent(78, "Default Value: ");
            // The "/" in this custom format is replaced by the current culture's date separator.
            // The default value is shown even when it is DateTime.MinValue.
            builder.AddContent(79, dateTimeInput.DefaultValue.ToString("MM/dd/yyyy"));
            builder.CloseElement();

            // DateTime.MinValue means no fixed bound for both min and max. The current-date flags
            // below are listed on their own lines, independent of these dates.
            if (dateTimeInput.DateInputMin != DateTime.MinValue)
            {
                builder.OpenElement(80, "div");
                builder.AddContent(81, "Date Input Min: ");
                builder.AddContent(82, dateTimeInput.DateInputMin.ToString("MM/dd/yyyy"));
                builder.CloseElement();
            }

            if (dateTimeInput.DateInputMinIsCurrentDate)
            {
                builder.OpenElement(83, "div");
                builder.AddContent(84, "Date Input Min Is Current Date: ");
                builder.AddContent(85, dateTimeInput.DateInputMinIsCurrentDate);
                builder.CloseElement();
            }

            if (dateTimeInput.DateInputMax != DateTime.MinValue)
            {
                builder.OpenElement(86, "div");
                builder.AddContent(87, "Date Input Max : ");
                builder.AddContent(88, dateTimeInput.DateInputMax.ToString("MM/dd/yyyy"));
                builder.CloseElement();
            }

            if (dateTimeInput.DateInputMaxIsCurrentDate)
            {
                builder.OpenElement(89, "div");
                builder.AddContent(90, "Date Input Max Is Current Date: ");
                builder.AddContent(91, dateTimeInput.DateInputMaxIsCurrentDate);
                builder.CloseElement();
            }

            if (dateTimeInput.DateTimeControlStyle != default(DateTimeControlStyleDto))
            {
                builder.OpenElement(92, "div");
                builder.AddContent(93, "Control Style: ");
                builder.AddContent(94, Helpers.GetEnumDescription(dateTimeInput.DateTimeControlStyle));
                builder.CloseElement();
            }
        }
        else if (InputComponent is EnumInputFormComponentDto enumInput)
        {
            builder.OpenElement(95, "div");
            builder.AddContent(96, "Default Value: ");
            builder.AddContent(97, enumInput.DefaultValue);
            builder.CloseElement();
            builder.AddMarkupContent(98, "\r\n      ");
            builder.OpenElement(99, "div");
            // Options and, in the multi-select branch, SelectedValues are always listed. An empty
            // collection leaves only the label.
            builder.AddContent(100, "Options: ");
            builder.AddContent(101, string.Join(", ", enumInput.Options));
            builder.CloseElement();

            // Entries with a null or empty Expression are dropped first, so Length is never read
            // on null. The rest are cut at the same 30-character limit as the regular expressions.
            if (enumInput.ExpressionOptionSubsets.Any())
            {
                builder.OpenElement(102, "div");
                builder.AddContent(103, "Option Subset Expressions: ");
                builder.AddContent(104, string.Join(", ", enumInput.ExpressionOptionSubsets
                    .Where((ExpressionOptionSubsetDto x) => !string.IsNullOrEmpty(x.Expression))
                    .Select(x => x.Expression.Length >= 30 ? x.Expression.Substring(0, 27) + "..." : x.Expression)));
                builder.CloseElement();
            }
        }
        else if (InputComponent is DocumentInputFormComponentDto documentInput)
        {
            // Max Number of Documents is shown only when multi-document upload is allowed. Max
            // File Size below is always shown.
            if (documentInput.AllowMultidocUpload)
            {
                builder.OpenElement(105, "div");
                builder.AddContent(106, "Allow Multi Document Upload: ");
                builder.AddContent(107, documentInput.AllowMultidocUpload);
                builder.CloseElement();
                builder.AddMarkupContent(108, "\r\n        ");
                builder.OpenElement(109, "div");
                builder.AddContent(110, "Max Number of Documents: ");
                builder.AddContent(111, documentInput.MaxNumberOfDocuments);
                builder.CloseElement();
            }

            if (documentInput.RestrictedFileExtensions.Any())
            {
                builder.OpenElement(112, "div");
                builder.AddContent(113, "Restricted File Extensions: ");
                builder.AddContent(114, string.Join(", ", documentInput.RestrictedFileExtensions));
                builder.CloseElement();
            }

            builder.OpenElement(115, "div");
            builder.AddContent(116, "Max File Size: ");
            builder.AddContent(117, documentInput.MaxFileSizeMB);
            builder.CloseElement();
        }
        else if (InputComponent is MultiSelectInputFormComponentDto multiSelectInput)
        {
            builder.OpenElement(118, "div");
            builder.AddContent(119, "Options: ");
            builder.AddContent(120, string.Join(", ", multiSelectInput.Options));
            builder.CloseElement();
            builder.AddMarkupContent(121, "\r\n      ");
            builder.OpenElement(122, "div");
            builder.AddContent(123, "Selected Values: ");
            builder.AddContent(124, string.Join(", ", multiSelectInput.SelectedValues));
            builder.CloseElement();

            if (multiSelectInput.MultiSelectControlStyle != default(MultiSelectControlStyleDto))
            {
                builder.OpenElement(125, "div");
                builder.AddContent(126, "Control Style: ");
                builder.AddContent(127, Helpers.GetEnumDescription(multiSelectInput.MultiSelectControlStyle));
                builder.CloseElement();
            }

            if (multiSelectInput.ExpressionOptionSubsets.Any())
            {
                builder.OpenElement(128, "div");
                builder.AddContent(129, "Option Subset Expressions: ");
                builder.AddContent(130, string.Join(", ", multiSelectInput.ExpressionOptionSubsets
                    .Where((ExpressionOptionSubsetDto x) => !string.IsNullOrEmpty(x.Expression))
                    .Select(x => x.Expression.Length >= 30 ? x.Expression.Substring(0, 27) + "..." : x.Expression)));
                builder.CloseElement();
            }
        }
        else if (InputComponent is FirmSelectorInputFormComponentDto firmSelectorInput)
        {
            builder.OpenElement(131, "div");
            builder.AddContent(132, "Map Selected Firm To Submittal: ");
            builder.AddContent(133, firmSelectorInput.MapSelectedFirmToSubmittal);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.AddMarkupContent(134, "\r\n  ");
        builder.OpenElement(135, "div");
        builder.AddAttribute(136, "class", "col-2 text-right");
        // Neither button changes local state. Each goes through a private method that awaits the
        // matching parent callback.
        builder.OpenComponent<TelerikButton>(137);
        builder.AddAttribute(138, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => EditComponent()));
        builder.AddAttribute(139, "Icon", (object)FontIcon.Pencil);
        builder.CloseComponent();
        builder.AddMarkupContent(140, "\r\n    ");
        builder.OpenComponent<TelerikButton>(141);
        builder.AddAttribute(142, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RemoveComponent()));
        builder.AddAttribute(143, "Icon", (object)FontIcon.Trash);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(144, "\r\n\r\n");
        // The window is rendered as a sibling of the row div, outside the columns. Visible reads
        // IsHelpContentDialogVisible, and VisibleChanged writes back to it, so the flag stays in
        // step when the window closes itself.
        builder.OpenComponent<TelerikWindow>(145);
        builder.AddAttribute(146, "Width", "60%");
        builder.AddAttribute(147, "Modal", true);
        builder.AddAttribute(148, "Visible", IsHelpContentDialogVisible);
        builder.AddAttribute(149, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsHelpContentDialogVisible = value));
        builder.AddAttribute(150, "WindowTitle", (RenderFragment)(title =>
        {
            title.AddMarkupContent(151, "\r\n    Help Content HTML\r\n  ");
        }));
        builder.AddAttribute(152, "WindowContent", (RenderFragment)(content =>
        {
            content.OpenElement(153, "div");
            content.AddAttribute(154, "class", "form-group");
            // The text area binds two-way straight to InputComponent.HelpContentHTML, so each edit
            // mutates the DTO instance the parent passed in, with no save step here.
            // ValueExpression identifies the bound property, as Blazor input binding expects.
            content.OpenComponent<TelerikTextArea>(155);
            content.AddAttribute(156, "Width", "100%");
            content.AddAttribute(157, "Value", InputComponent.HelpContentHTML);
            content.AddAttribute(158, "ValueChanged", EventCallback.Factory.Create<string>(this, value => InputComponent.HelpContentHTML = value));
            content.AddAttribute(159, "ValueExpression", (Expression<Func<string>>)(() => InputComponent.HelpContentHTML));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(160, "\r\n    ");
            content.OpenComponent<TelerikButton>(161);
            // The Close button and the title-bar Close action only hide the window. Edits already
            // written to the DTO remain.
            content.AddAttribute(162, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsHelpContentDialogVisible = false));
            content.AddAttribute(163, "ChildContent", (RenderFragment)(buttonContent =>
            {
                buttonContent.AddContent(164, "Close");
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(165, "WindowActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<WindowAction>(166);
            actions.AddAttribute(167, "Name", "Close");
            actions.AddAttribute(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => IsHelpContentDialogVisible = false));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    /// <summary>
    /// The returned task is awaited by the click's EventCallback, so an exception thrown by the
    /// parent's handler reaches it.
    /// </summary>
    private async Task EditComponent()
    {
        await OnEditClick.InvokeAsync();
    }

    /// <summary>
    /// Works like EditComponent for the trash button. An unbound OnRemoveClick completes at once
    /// and does nothing.
    /// </summary>
    private async Task RemoveComponent()
    {
        await OnRemoveClick.InvokeAsync();
    }
  }
}
