/*
 * Builds the editor window for one form component (or one batch-type property) as hand-written
 * Blazor render fragments rather than Razor markup. BuildComponentsWindowContent reads the shared
 * selection state (SelectedFormComponent, SelectedComponentType, SelectedInputComponentType,
 * IsBatchTypeProperties) to decide which rows appear. It hands off to one settings renderer per
 * input type, then to the prerequisite-input section, the error message and the Save/Cancel
 * buttons. Small helpers such as AddRow, Column, Bound, DropDownList and Grid compose Telerik
 * components. Their setter lambdas write edits straight into the selected DTO, and each change
 * re-renders the window.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

public partial class Form
{
    /// <summary>
    /// Used both as the display format of every date picker here and as the day-level string
    /// compared against today's UTC date in RenderDateInputSettings.
    /// </summary>
    private const string DateFormat = "MM/dd/yyyy";

    /// <summary>
    /// Cascading parameters are filled from an enclosing CascadingValue of the matching type, so
    /// the component hosting this form has to provide delegates of these exact types.
    /// </summary>
    [CascadingParameter]
    public Action<FormComponentDto, FormComponentDto, object> OnAddNewComponentToContainer { get; set; }

    [CascadingParameter]
    public EventCallback<FormDto> BaseFormChanged { get; set; }
    
    [CascadingParameter]
    public EventCallback<object> OnEditComponent { get; set; }
    
    [CascadingParameter]
    public EventCallback<object> OnReorderComponent { get; set; }
    
    [CascadingParameter]
    public EventCallback<object> OnRemoveComponent { get; set; }
    
    [CascadingParameter]
    public Action<bool> SaveComponentEditor { get; set; }
    
    /// <summary>
    /// Yields "Property Type" in batch-type-properties mode and "Input Type" otherwise.
    /// </summary>
    private string InputTypeLabel => (IsBatchTypeProperties ? "Property" : "Input") + " Type";

    /// <summary>
    /// A standalone fragment, so sequence 0 cannot clash with frames in the content fragment.
    /// </summary>
    private void BuildComponentsWindowTitle(RenderTreeBuilder builder) => builder.AddContent(0, IsBatchTypeProperties ? "Property" : "Form Component");

    /// <summary>
    /// Each row gets a fixed sequence number (0–19) that stays the same whichever rows are shown.
    /// This lets Blazor's diff match each row with itself across renders while rows appear and
    /// disappear. The existing-component branch (0, 1) and the new-component branch (2, 3) use
    /// different numbers, so switching branches replaces those rows instead of reusing the frames
    /// of a read-only text as a drop-down list.
    /// </summary>
    private void BuildComponentsWindowContent(RenderTreeBuilder builder)
    {
        // An existing component is already part of the form or of the group it is saved to,
        // so its types can no longer be changed.
        var isExistingComponent = !string.IsNullOrEmpty(SelectedFormComponent?.Id)
            && (BaseForm?.Components.Any(x => x.Id == SelectedFormComponent.Id) == true
                || (SaveTarget as GroupFormComponentDto)?.Components.Any(x => x.Id == SelectedFormComponent.Id) == true);

        if (isExistingComponent)
        {
            // Batch-type properties have no component-type choice, so that row is left out
            // entirely.
            if (!IsBatchTypeProperties)
            {
                AddLabelledRow(builder, 0, "Component Type", Text(Helpers.GetEnumDescription(SelectedComponentType)));
            }

            // The enum's default value is treated as "no input type chosen", so a component
            // without one shows no input-type row.
            if (SelectedInputComponentType != default)
            {
                AddLabelledRow(builder, 1, InputTypeLabel, Text(Helpers.GetEnumDescription(SelectedInputComponentType)));
            }
        }
        else
        {
            if (!IsBatchTypeProperties)
            {
                // The setter lambda stores the choice, and KeyValueFields adds an OnChange
                // callback so OnSelectedComponentTypeChanged also runs when the user changes the
                // selection.
                AddLabelledRow(builder, 2, "Component Type",
                    DropDownList(AvailableComponents, SelectedComponentType, value => SelectedComponentType = value, () => SelectedComponentType,
                        KeyValueFields(OnSelectedComponentTypeChanged)));
            }

            // The second drop-down appears only after the component type is Input. Both lists
            // share the same change handler.
            if (SelectedComponentType == FormComponentTypeDto.Input)
            {
                AddLabelledRow(builder, 3, InputTypeLabel,
                    DropDownList(AvailableInputComponents, SelectedInputComponentType, value => SelectedInputComponentType = value, () => SelectedInputComponentType,
                        KeyValueFields(OnSelectedComponentTypeChanged)));
            }
        }

        // SelectedFormComponent can be null here, so the Name, Description and visibility rows all
        // depend on it.
        if (SelectedFormComponent != null)
        {
            AddLabelledRow(builder, 4, "Name",
                Bound<TelerikTextBox, string>(SelectedFormComponent.Name, value => SelectedFormComponent.Name = value, () => SelectedFormComponent.Name));

            if (SelectedComponentType == FormComponentTypeDto.Input && SelectedInputComponentType != default)
            {
                // This hard cast requires the selected component to be an InputFormComponentDto
                // whenever the type is Input and an input type is set. Any other object throws
                // during render.
                var inputComponent = (InputFormComponentDto)SelectedFormComponent;
                AddLabelledRow(builder, 5, "Description",
                    Bound<TelerikTextBox, string>(inputComponent.Description, value => inputComponent.Description = value, () => inputComponent.Description));
            }

            if (!IsBatchTypeProperties)
            {
                AddLabelledRow(builder, 6, "Hide View From User",
                    CheckBox(SelectedFormComponent.HideViewFromUser, value => SelectedFormComponent.HideViewFromUser = value, () => SelectedFormComponent.HideViewFromUser));
                AddLabelledRow(builder, 7, "Hide Edit From User",
                    CheckBox(SelectedFormComponent.HideEditFromUser, value => SelectedFormComponent.HideEditFromUser = value, () => SelectedFormComponent.HideEditFromUser));
            }
        }

        // Input components get their settings only once an input type exists, because
        // RenderInputSettings casts to the concrete DTO for that type.
        if (SelectedComponentType == FormComponentTypeDto.Input)
        {
            if (SelectedInputComponentType != default)
            {
                RenderInputSettings(builder, 8);
            }
        }
        else if (SelectedComponentType == FormComponentTypeDto.Group)
        {
            // This cast and the one for Message assume the selected DTO matches the chosen
            // component type. The property reads that follow run eagerly while the fragment is
            // built.
            var groupComponent = (GroupFormComponentDto)SelectedFormComponent;
            AddLabelledRow(builder, 9, "Title",
                Bound<TelerikTextBox, string>(groupComponent.Title, value => groupComponent.Title = value, () => groupComponent.Title));
            AddLabelledRow(builder, 10, "Subtitle",
                Bound<TelerikTextBox, string>(groupComponent.Subtitle, value => groupComponent.Subtitle = value, () => groupComponent.Subtitle));
        }
        else if (SelectedComponentType == FormComponentTypeDto.Message)
        {
            var messageComponent = (MessageFormComponentDto)SelectedFormComponent;
            AddLabelledRow(builder, 11, "Message",
                Bound<TelerikTextArea, string>(messageComponent.Message, value => messageComponent.Message = value, () => messageComponent.Message));
        }

        // Prerequisite inputs and visibility expressions apply only to real form components, not
        // to batch-type properties.
        if (SelectedFormComponent != null && !IsBatchTypeProperties)
        {
            RenderPrerequisiteInputs(builder, 12);
        }

        // The error block is left out of the tree when the message is null or empty, so the window
        // carries no empty red div.
        if (!string.IsNullOrEmpty(ComponentEditorErrorMessage))
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "form-group");
            builder.AddAttribute(15, "style", "color: red;");
            builder.AddContent(16, ComponentEditorErrorMessage);
            builder.CloseElement();
        }

        // Both buttons go through SaveComponent. true means save and false means cancel, so all
        // closing logic stays in that one method.
        builder.OpenElement(17, "div");
        builder.AddContent(18, Button("Save", () => SaveComponent(true)));
        builder.AddContent(19, Button("Cancel", () => SaveComponent(false)));
        builder.CloseElement();
    }

    /// <summary>
    /// Opens a region at the caller's sequence, so the numbers inside restart at 0 without clashing
    /// with the outer rows. Each type-specific renderer gets its own number (5–12). Switching the
    /// input type therefore swaps whole regions instead of diffing one type's controls against
    /// another's.
    /// </summary>
    private void RenderInputSettings(RenderTreeBuilder builder, int sequence)
    {
        var inputComponent = (InputFormComponentDto)SelectedFormComponent;
        builder.OpenRegion(sequence);

        // Purpose and Required are per-form-component settings and are hidden in
        // batch-type-properties mode. Help content and defaults are shown in both modes.
        if (!IsBatchTypeProperties)
        {
            AddLabelledRow(builder, 0, "Component Purpose",
                DropDownList(AvailableComponentPurposes, inputComponent.ComponentPurpose, value => inputComponent.ComponentPurpose = value, () => inputComponent.ComponentPurpose,
                    KeyValueFields()));
            AddLabelledRow(builder, 1, "Required",
                CheckBox(inputComponent.Required, value => inputComponent.Required = value, () => inputComponent.Required));
        }

        AddLabelledRow(builder, 2, "Show Help Content",
            CheckBox(inputComponent.ShowHelpContent, value => inputComponent.ShowHelpContent = value, () => inputComponent.ShowHelpContent));
        AddLabelledRow(builder, 3, "Help Content",
            Bound<TelerikTextArea, string>(inputComponent.HelpContentHTML, value => inputComponent.HelpContentHTML = value, () => inputComponent.HelpContentHTML));

        // Multi-select and document inputs have no Default Value row in their renderers, so the
        // toggle that enables it is hidden for them as well.
        if (SelectedInputComponentType != FormComponentTypeDto.MultiSelectInput && SelectedInputComponentType != FormComponentTypeDto.DocumentInput)
        {
            AddLabelledRow(builder, 4, "Use Default Value",
                CheckBox(inputComponent.UseDefaultValue, value => inputComponent.UseDefaultValue = value, () => inputComponent.UseDefaultValue));
        }

        // Input types not listed here get only the common rows above.
        switch (SelectedInputComponentType)
        {
            case FormComponentTypeDto.StringInput:
                RenderStringInputSettings(builder, 5, (StringInputFormComponentDto)SelectedFormComponent);
                break;
            case FormComponentTypeDto.NumberInput:
                RenderNumberInputSettings(builder, 6, (NumberInputFormComponentDto)SelectedFormComponent);
                break;
            case FormComponentTypeDto.BooleanInput:
                RenderBooleanInputSettings(builder, 7, (BooleanInputFormComponentDto)SelectedFormComponent);
                break;
            case FormComponentTypeDto.DateInput:
                RenderDateInputSettings(builder, 8, (DateTimeInputFormComponentDto)SelectedFormComponent);
                break;
            case FormComponentTypeDto.EnumInput:
                RenderEnumInputSettings(builder, 9, (EnumInputFormComponentDto)SelectedFormComponent);
                break;
            case FormComponentTypeDto.DocumentInput:
                RenderDocumentInputSettings(builder, 10, (DocumentInputFormComponentDto)SelectedFormComponent);
                break;
            case FormComponentTypeDto.MultiSelectInput:
                RenderMultiSelectInputSettings(builder, 11, (MultiSelectInputFormComponentDto)SelectedFormComponent);
                break;
            // The firm selector has a single extra setting, so it is rendered inline instead of
            // through its own method.
            case FormComponentTypeDto.FirmSelectorInput:
                var firmSelectorInput = (FirmSelectorInputFormComponentDto)SelectedFormComponent;
                AddLabelledRow(builder, 12, "Map Selected Firm To Submittal",
                    CheckBox(firmSelectorInput.MapSelectedFirmToSubmittal, value => firmSelectorInput.MapSelectedFirmToSubmittal = value, () => firmSelectorInput.MapSelectedFirmToSubmittal));
                break;
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// The default-value box stays in the tree but is disabled while UseDefaultValue is false, so a
    /// stored default keeps its text. The regular-expression grid's toolbar has no text input
    /// (null), unlike the option grids, and each row has edit and remove commands.
    /// </summary>
    private void RenderStringInputSettings(RenderTreeBuilder builder, int sequence, StringInputFormComponentDto stringInput)
    {
        builder.OpenRegion(sequence);
        AddLabelledRow(builder, 0, "Default Value",
            Bound<TelerikTextBox, string>(stringInput.DefaultValue, value => stringInput.DefaultValue = value, () => stringInput.DefaultValue,
                Attribute("Enabled", stringInput.UseDefaultValue)));
        AddLabelledRow(builder, 1, "String Input Regular Expressions",
            StringListGrid(stringInput.StringInputRegularExpressions,
                ToolBar(null, "Add Regular Expression", OnAddStringInputRegularExpressionClick),
                "Regular Expression",
                CommandColumn("EditRegularExpression", FontIcon.Pencil, OnEditRegularExpressionClick),
                CommandColumn("RemoveRegularExpression", FontIcon.Trash, OnRemoveRegularExpressionClick)));
        builder.CloseRegion();
    }

    /// <summary>
    /// The Has Min and Has Max rows begin with an empty col-2 spacer so their checkboxes line up
    /// under the labelled column: 2 + 3 + 7 fill the 12-column grid. When a flag is off, its third
    /// column is null and AddContent skips it. Ticking the box re-renders the window and the
    /// numeric box appears.
    /// </summary>
    private void RenderNumberInputSettings(RenderTreeBuilder builder, int sequence, NumberInputFormComponentDto numberInput)
    {
        builder.OpenRegion(sequence);
        AddLabelledRow(builder, 0, "Default Value",
            Bound<TelerikNumericTextBox<decimal>, decimal>(numberInput.DefaultValue, value => numberInput.DefaultValue = value, () => numberInput.DefaultValue,
                Attribute("Enabled", numberInput.UseDefaultValue)));
        AddRow(builder, 1,
            Column("col-2", null),
            Column("col-3", WithLabel(CheckBox(numberInput.HasMin, value => numberInput.HasMin = value, () => numberInput.HasMin), "Has Min Value")),
            numberInput.HasMin
                ? Column("col-7", Bound<TelerikNumericTextBox<decimal>, decimal>(numberInput.MinValue, value => numberInput.MinValue = value, () => numberInput.MinValue,
                    Attribute("Width", "100%")))
                : null);
        AddRow(builder, 2,
            Column("col-2", null),
            Column("col-3", WithLabel(CheckBox(numberInput.HasMax, value => numberInput.HasMax = value, () => numberInput.HasMax), "Has Max Value")),
            numberInput.HasMax
                ? Column("col-7", Bound<TelerikNumericTextBox<decimal>, decimal>(numberInput.MaxValue, value => numberInput.MaxValue = value, () => numberInput.MaxValue,
                    Attribute("Width", "100%")))
                : null);
        // Precision is bound as an int, separately from the decimal default, min and max.
        AddLabelledRow(builder, 3, "Precision",
            Bound<TelerikNumericTextBox<int>, int>(numberInput.Precision, value => numberInput.Precision = value, () => numberInput.Precision));
        AddLabelledRow(builder, 4, "Control Style",
            DropDownList(AvailableNumberControlStyles, numberInput.NumberControlStyle, value => numberInput.NumberControlStyle = value, () => numberInput.NumberControlStyle,
                KeyValueFields()));
        builder.CloseRegion();
    }

    /// <summary>
    /// The dictionary supplies the options as key/value pairs. With KeyValueFields mapping
    /// TextField to "Key" and ValueField to "Value", the list shows "True"/"False" and binds the
    /// bool. For example, choosing "False" writes false to DefaultValue.
    /// </summary>
    private void RenderBooleanInputSettings(RenderTreeBuilder builder, int sequence, BooleanInputFormComponentDto booleanInput)
    {
        var booleanOptions = new Dictionary<string, bool> { { "True", true }, { "False", false } };
        var attributes = KeyValueFields();
        // Enabled is added to the same dictionary that DropDownList later fills with Data and
        // popup settings.
        attributes["Enabled"] = booleanInput.UseDefaultValue;

        builder.OpenRegion(sequence);
        AddLabelledRow(builder, 0, "Default Value",
            DropDownList(booleanOptions, booleanInput.DefaultValue, value => booleanInput.DefaultValue = value, () => booleanInput.DefaultValue, attributes));
        builder.CloseRegion();
    }

    private void RenderDateInputSettings(RenderTreeBuilder builder, int sequence, DateTimeInputFormComponentDto dateInput)
    {
        // The comparison uses the date string plus a non-zero time of day, so a date picked in the
        // picker (midnight) is not taken for the placeholder.
        var now = DateTime.UtcNow;
        // While the default is disabled, it is kept at the current UTC time. Once enabled, a value
        // still holding that placeholder is reset to the minimum, or to DateTime's default when
        // there is no minimum. For example: unchecked → DefaultValue = now; checked on the next
        // render → DateInputMin if HasMin, else 01/01/0001.
        if (dateInput.UseDefaultValue && dateInput.DefaultValue.ToString(DateFormat) == now.ToString(DateFormat)
            && dateInput.DefaultValue.TimeOfDay != TimeSpan.Zero)
        {
            dateInput.DefaultValue = dateInput.HasMin ? dateInput.DateInputMin : default;
        }
        else if (!dateInput.UseDefaultValue)
        {
            // This write happens during render, so the placeholder is refreshed to the current
            // time on every render while the default is off.
            dateInput.DefaultValue = now;
        }

        builder.OpenRegion(sequence);
        // Without a limit, the picker falls back to DateTime.MinValue and MaxValue, so the default
        // can only be restricted once Has Min or Has Max is set.
        AddLabelledRow(builder, 0, "Default Value",
            Bound<TelerikDatePicker<DateTime>, DateTime>(dateInput.DefaultValue, value => dateInput.DefaultValue = value, () => dateInput.DefaultValue,
                new Dictionary<string, object>
                {
                    ["Min"] = dateInput.HasMin ? dateInput.DateInputMin : DateTime.MinValue,
                    ["Max"] = dateInput.HasMax ? dateInput.DateInputMax : DateTime.MaxValue,
                    ["Format"] = DateFormat,
                    ["Enabled"] = dateInput.UseDefaultValue
                }));
        // The Has Min and Min Is Current Date checkboxes use the unbound CheckBox overload. Their
        // handlers must update the DTO themselves, or the box shows its old state after the
        // re-render. The fixed-date picker is dropped while the minimum is the current date.
        AddRow(builder, 1,
            Column("col-2", Text("Min Value")),
            Column("col-2", WithLabel(CheckBox(dateInput.HasMin, value => OnCheckBoxHasMinValueChanged(value)), "Has Min Value")),
            dateInput.DateInputMinIsCurrentDate
                ? null
                : Column("col-4", DatePicker(dateInput.DateInputMin, value => dateInput.DateInputMin = value, () => dateInput.DateInputMin)),
            Column("col-4", WithLabel(CheckBox(dateInput.DateInputMinIsCurrentDate, value => OnCheckBoxMinValueChanged(value)), "Min Value Is Current Date")));
        // Mirrors the minimum row with the max flags, the max date picker and the max handlers.
        AddRow(builder, 2,
            Column("col-2", Text("Max Value")),
            Column("col-2", WithLabel(CheckBox(dateInput.HasMax, value => OnCheckBoxHasMaxValueChanged(value)), "Has Max Value")),
            dateInput.DateInputMaxIsCurrentDate
                ? null
                : Column("col-4", DatePicker(dateInput.DateInputMax, value => dateInput.DateInputMax = value, () => dateInput.DateInputMax)),
            Column("col-4", WithLabel(CheckBox(dateInput.DateInputMaxIsCurrentDate, value => OnCheckBoxMaxValueChanged(value)), "Max Value Is Current Date")));
        AddLabelledRow(builder, 3, "Control Style",
            DropDownList(AvailableDateTimeControlStyles, dateInput.DateTimeControlStyle, value => dateInput.DateTimeControlStyle = value, () => dateInput.DateTimeControlStyle,
                KeyValueFields()));
        builder.CloseRegion();
    }

    /// <summary>
    /// The default-value drop-down uses the option strings themselves as items; no TextField or
    /// ValueField is passed. A default can therefore only be one of the current options. The grid
    /// toolbar's text box writes into SelectedEnumInputOption, and the Add Option button calls
    /// OnAddEnumInputOptionClick.
    /// </summary>
    private void RenderEnumInputSettings(RenderTreeBuilder builder, int sequence, EnumInputFormComponentDto enumInput)
    {
        builder.OpenRegion(sequence);
        AddLabelledRow(builder, 0, "Default Value",
            DropDownList(enumInput.Options, enumInput.DefaultValue, value => enumInput.DefaultValue = value, () => enumInput.DefaultValue,
                Attribute("Enabled", enumInput.UseDefaultValue)));
        AddLabelledRow(builder, 1, "Options",
            StringListGrid(enumInput.Options,
                ToolBar(Bound<TelerikTextBox, string>(SelectedEnumInputOption, value => SelectedEnumInputOption = value, () => SelectedEnumInputOption),
                    "Add Option", OnAddEnumInputOptionClick),
                "Option",
                CommandColumn("RemoveEnumInputOption", FontIcon.Trash, OnRemoveEnumInputOptionClick)));
        builder.CloseRegion();
    }

    /// <summary>
    /// The maximum count row exists only while multi-document upload is on. Turning the checkbox
    /// off hides the row but leaves MaxNumberOfDocuments on the DTO unchanged.
    /// </summary>
    private void RenderDocumentInputSettings(RenderTreeBuilder builder, int sequence, DocumentInputFormComponentDto documentInput)
    {
        builder.OpenRegion(sequence);
        AddLabelledRow(builder, 0, "Allow Multiple Document Upload",
            CheckBox(documentInput.AllowMultidocUpload, value => documentInput.AllowMultidocUpload = value, () => documentInput.AllowMultidocUpload));

        if (documentInput.AllowMultidocUpload)
        {
            AddLabelledRow(builder, 1, "Max Number of Documents",
                Bound<TelerikNumericTextBox<int>, int>(documentInput.MaxNumberOfDocuments, value => documentInput.MaxNumberOfDocuments = value, () => documentInput.MaxNumberOfDocuments,
                    Attribute("Width", "100%")));
        }

        AddLabelledRow(builder, 2, "Restricted File Extensions",
            StringListGrid(documentInput.RestrictedFileExtensions,
                ToolBar(Bound<TelerikTextBox, string>(SelectedDocInputFileExtension, value => SelectedDocInputFileExtension = value, () => SelectedDocInputFileExtension),
                    "Add File Extension", OnAddDocInputFileExtensionClick),
                "File Extension",
                CommandColumn("RemoveDocInputFileExtension", FontIcon.Trash, OnRemoveDocInputFileExtensionClick)));
        // Bound as an int with no Min or Max attribute, so the box itself does not restrict the
        // range.
        AddLabelledRow(builder, 3, "Maximum File Size",
            Bound<TelerikNumericTextBox<int>, int>(documentInput.MaxFileSizeMB, value => documentInput.MaxFileSizeMB = value, () => documentInput.MaxFileSizeMB));
        builder.CloseRegion();
    }

    /// <summary>
    /// The Selected Values picker draws its data from Options, so values can only be chosen from
    /// options already added through the grid above it.
    /// </summary>
    private void RenderMultiSelectInputSettings(RenderTreeBuilder builder, int sequence, MultiSelectInputFormComponentDto multiSelectInput)
    {
        builder.OpenRegion(sequence);
        AddLabelledRow(builder, 0, "Options",
            StringListGrid(multiSelectInput.Options,
                ToolBar(Bound<TelerikTextBox, string>(SelectedMultiSelectInputOption, value => SelectedMultiSelectInputOption = value, () => SelectedMultiSelectInputOption),
                    "Add Option", OnAddMultiSelectInputOptionClick),
                "Option",
                CommandColumn("RemoveMultiSelectInputOption", FontIcon.Trash, OnRemoveMultiSelectInputOptionClick)));
        AddLabelledRow(builder, 1, "Selected Values",
            Bound<TelerikMultiSelect<string, string>, List<string>>(multiSelectInput.SelectedValues, value => multiSelectInput.SelectedValues = value, () => multiSelectInput.SelectedValues,
                new Dictionary<string, object>
                {
                    ["Data"] = multiSelectInput.Options,
                    ["MultiSelectSettings"] = PopupSettings<MultiSelectPopupSettings>()
                }));
        AddLabelledRow(builder, 2, "Control Style",
            DropDownList(AvailableMultiSelectControlStyles, multiSelectInput.MultiSelectControlStyle, value => multiSelectInput.MultiSelectControlStyle = value, () => multiSelectInput.MultiSelectControlStyle,
                KeyValueFields()));
        builder.CloseRegion();
    }

    /// <summary>
    /// The label's for="ParentInputs" matches the Id passed to the multi-select, which ties the
    /// label to that control. AvailableParentInputs items expose Name as both text and value, so
    /// ParentInputs holds component names. The popup is capped at 150px tall.
    /// </summary>
    private void RenderPrerequisiteInputs(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        AddRow(builder, 0,
            Column("col-2", label =>
            {
                label.OpenElement(0, "label");
                label.AddAttribute(1, "for", "ParentInputs");
                label.AddContent(2, "Prerequisite Inputs ");
                label.AddContent(3, InfoIcon("Other inputs whose values this input can use to determine its visibility and/or list of available enumeration options."));
                label.CloseElement();
            }),
            Column("col-10",
                Bound<TelerikMultiSelect<string, string>, List<string>>(SelectedFormComponent.ParentInputs, value => SelectedFormComponent.ParentInputs = value, () => SelectedFormComponent.ParentInputs,
                    new Dictionary<string, object>
                    {
                        ["Id"] = "ParentInputs",
                        ["Data"] = AvailableParentInputs,
                        ["TextField"] = "Name",
                        ["ValueField"] = "Name",
                        ["MultiSelectSettings"] = PopupSettings<MultiSelectPopupSettings>("150px")
                    })));

        // Any() requires ParentInputs to be non-null. The visibility and option-subset sections
        // appear only after at least one prerequisite is chosen.
        if (SelectedFormComponent.ParentInputs.Any())
        {
            // Raw elements use sequences 1–10 in the same region as the AddRow at 0, so the
            // numbers stay unique and increasing.
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group row");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-2");
            builder.AddContent(5, "Visibility Expression ");
            builder.AddContent(6, InfoIcon("Utilizes the prerequisite inputs. If expression is empty or evaluates to true, this input will be visible. If expression evaluates to false, this input will not be visible."));
            builder.CloseElement();

            // With an expression, its text fills col-8 and the edit button is right-aligned. With
            // none, only a left-aligned icon-only edit button is shown.
            if (!string.IsNullOrEmpty(SelectedFormComponent.VisibilityExpression))
            {
                builder.AddContent(7, Column("col-8", Text(SelectedFormComponent.VisibilityExpression)));
                builder.AddContent(8, Column("col-2 text-right", Button(null, EditVisibilityExpression, FontIcon.Pencil)));
            }
            else
            {
                builder.AddContent(9, Column("col-2 text-left", Button(null, EditVisibilityExpression, FontIcon.Pencil)));
            }

            builder.CloseElement();

            // An exact GetType comparison, so only these two concrete DTO types get the
            // option-subset grid, not types derived from them.
            if (SelectedFormComponent.GetType() == typeof(EnumInputFormComponentDto) || SelectedFormComponent.GetType() == typeof(MultiSelectInputFormComponentDto))
            {
                // At most one of the as-casts succeeds, and the ?? picks its subset list.
                var optionSubsets = (SelectedFormComponent as EnumInputFormComponentDto)?.ExpressionOptionSubsets
                    ?? (SelectedFormComponent as MultiSelectInputFormComponentDto)?.ExpressionOptionSubsets;
                // Grid's TItem is inferred from the subsets list's static type. The column
                // templates below cast each row back to ExpressionOptionSubsetDto.
                builder.AddContent(10, Grid(optionSubsets, ExpressionOptionSubsetToolBar(), ExpressionOptionSubsetColumns(), "form-group"));
            }
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// The toolbar spacer span pushes the info icon to the far end of the grid toolbar, away from
    /// the add button.
    /// </summary>
    private RenderFragment ExpressionOptionSubsetToolBar() => builder =>
    {
        builder.AddContent(0, Button("Add Expression Options Subset", OnAddExpressionOptionSubsetClick, FontIcon.Plus));
        builder.AddMarkupContent(1, "<span class=\"k-toolbar-spacer\"></span>");
        builder.AddContent(2, InfoIcon("Subsets of the input's enumeration options list. The first option subset whose expression evaluates to true will have its options list displayed. Subsets are evaluated in the order in which they appear here. Use the up & down arrows to move a subset up & down the list. If there are no subsets or none whose expression evaluates to true, this input's full options list will be displayed.", "justify"));
    };

    /// <summary>
    /// Two 40% data columns plus four fixed 65px command columns. The templates render the values
    /// themselves instead of relying on Field.
    /// </summary>
    private RenderFragment ExpressionOptionSubsetColumns() => builder =>
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "Expression");
        builder.AddAttribute(2, "Title", "Expression");
        builder.AddAttribute(3, "Width", "40%");
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(optionSubset => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddContent(1, (optionSubset as ExpressionOptionSubsetDto).Expression);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "OptionSubset");
        builder.AddAttribute(7, "Title", "Options");
        builder.AddAttribute(8, "Width", "40%");
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(optionSubset => cell =>
        {
            cell.OpenElement(0, "span");
            // A subset whose OptionSubset is ["A", "B"] shows as "A, B".
            cell.AddContent(1, string.Join(", ", (optionSubset as ExpressionOptionSubsetDto).OptionSubset));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        // Up, down, edit and remove appear in this order. Each handler gets the clicked row
        // through its GridCommandEventArgs.
        builder.AddContent(10, CommandColumn("MoveExpressionOptionSubsetUp", FontIcon.ArrowUp, OnExpressionOptionSubsetUpClick));
        builder.AddContent(11, CommandColumn("MoveExpressionOptionSubsetDown", FontIcon.ArrowDown, OnExpressionOptionSubsetDownClick));
        builder.AddContent(12, CommandColumn("EditExpressionOptionSubset", FontIcon.Pencil, OnEditExpressionOptionSubsetClick));
        builder.AddContent(13, CommandColumn("RemoveExpressionOptionSubset", FontIcon.Trash, OnRemoveExpressionOptionSubsetClick));
    };

    /// <summary>
    /// Wraps the row in its own region so every caller can number its rows from 0. Columns take
    /// sequences 2, 3, … by index; four columns use 2–5. A null column adds nothing, because
    /// AddContent ignores a null fragment, and this is how the optional columns are dropped.
    /// </summary>
    private static void AddRow(RenderTreeBuilder builder, int sequence, params RenderFragment[] columns)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row form-group");
        for (var i = 0; i < columns.Length; i++)
        {
            builder.AddContent(2 + i, columns[i]);
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Splits the 12-column row into a 2-wide label and 10-wide content.
    /// </summary>
    private static void AddLabelledRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment content)
        => AddRow(builder, sequence, Column("col-2", Text(label)), Column("col-10", content));

    /// <summary>
    /// AddContent renders a fragment inside its own region, so the 0–2 numbering here cannot clash
    /// with the caller's numbers.
    /// </summary>
    private static RenderFragment Column(string cssClass, RenderFragment content) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddContent(2, content);
        builder.CloseElement();
    };

    /// <summary>
    /// Takes object so enum descriptions, strings and other values all render through AddContent's
    /// text conversion.
    /// </summary>
    private static RenderFragment Text(object text) => builder => builder.AddContent(0, text);

    /// <summary>
    /// Puts the input first and its caption after it, as used for the checkboxes in the min/max
    /// rows.
    /// </summary>
    private static RenderFragment WithLabel(RenderFragment input, string label) => builder =>
    {
        builder.AddContent(0, input);
        builder.OpenElement(1, "label");
        builder.AddContent(2, label);
        builder.CloseElement();
    };

    /// <summary>
    /// The title attribute shows the help text as a hover tooltip on the icon. The class attribute
    /// is added only when given, and skipping sequence 1 is allowed because sequences only need to
    /// increase.
    /// </summary>
    private static RenderFragment InfoIcon(string title, string cssClass = null) => builder =>
    {
        builder.OpenElement(0, "span");
        if (cssClass != null)
        {
            builder.AddAttribute(1, "class", cssClass);
        }

        builder.AddAttribute(2, "title", title);
        builder.OpenComponent<TelerikFontIcon>(3);
        builder.AddAttribute(4, "Icon", (FontIcon?)FontIcon.InfoCircle);
        builder.CloseComponent();
        builder.CloseElement();
    };

    /// <summary>
    /// Builds a one-entry attribute dictionary for Bound or DropDownList. For example,
    /// Attribute("Enabled", false) yields { Enabled: false }.
    /// </summary>
    private static Dictionary<string, object> Attribute(string name, object value) => new() { [name] = value };

    /// <summary>
    /// Returns a new dictionary on every call, so DropDownList can add entries without affecting
    /// other controls. TextField "Key" and ValueField "Value" fit key/value items such as
    /// dictionary entries. OnChange is created with this as receiver, so the form re-renders after
    /// the handler runs.
    /// </summary>
    private Dictionary<string, object> KeyValueFields(Action onChange = null)
    {
        var attributes = new Dictionary<string, object> { ["TextField"] = "Key", ["ValueField"] = "Value" };
        if (onChange != null)
        {
            attributes["OnChange"] = EventCallback.Factory.Create<object>(this, onChange);
        }

        return attributes;
    }

    /// <summary>
    /// Height is always "auto". MaxHeight is set only when a limit is passed, as the prerequisite
    /// multi-select does with 150px.
    /// </summary>
    private static RenderFragment PopupSettings<TSettings>(string maxHeight = null) where TSettings : IComponent => builder =>
    {
        builder.OpenComponent<TSettings>(0);
        builder.AddAttribute(1, "Height", "auto");
        if (maxHeight != null)
        {
            builder.AddAttribute(2, "MaxHeight", maxHeight);
        }

        builder.CloseComponent();
    };

    private RenderFragment Bound<TComponent, TValue>(TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, IReadOnlyDictionary<string, object> attributes = null)
        where TComponent : IComponent => builder =>
    {
        builder.OpenComponent<TComponent>(0);
        builder.AddMultipleAttributes(1, attributes);
        builder.AddAttribute(2, "Value", value);
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
        builder.AddAttribute(4, "ValueExpression", valueExpression);
        builder.CloseComponent();
    };

    private RenderFragment CheckBox(bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        => Bound<TelerikCheckBox<bool>, bool>(value, setValue, valueExpression);

    /// <summary>
    /// Unlike the bound overload, this one passes no ValueExpression and does not set anything
    /// itself. The checkbox reflects whatever the handler leaves in the model on the next render.
    /// </summary>
    private RenderFragment CheckBox(bool value, Action<bool> onChanged) => builder =>
    {
        builder.OpenComponent<TelerikCheckBox<bool>>(0);
        builder.AddAttribute(1, "Value", value);
        builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, onChanged));
        builder.CloseComponent();
    };

    /// <summary>
    /// Full-width picker in DateFormat. Used for the min and max dates, while the default-date
    /// picker sets its own Min, Max and Enabled.
    /// </summary>
    private RenderFragment DatePicker(DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
        => Bound<TelerikDatePicker<DateTime>, DateTime>(value, setValue, valueExpression,
            new Dictionary<string, object> { ["Width"] = "100%", ["Format"] = DateFormat });

    /// <summary>
    /// Adds Data and popup settings to the dictionary it is given, or to a new one. Callers pass a
    /// fresh dictionary each time. For a dictionary source such as the boolean options, TItem is
    /// KeyValuePair&lt;string, bool&gt; and TValue is bool.
    /// </summary>
    private RenderFragment DropDownList<TItem, TValue>(IEnumerable<TItem> data, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, Dictionary<string, object> attributes = null)
    {
        attributes ??= new Dictionary<string, object>();
        attributes["Data"] = data;
        attributes["DropDownListSettings"] = PopupSettings<DropDownListPopupSettings>();
        return Bound<TelerikDropDownList<TItem, TValue>, TValue>(value, setValue, valueExpression, attributes);
    }

    /// <summary>
    /// A null text gives an icon-only button, as used for editing the visibility expression.
    /// onClick is wrapped as a MouseEventArgs callback whose arguments it ignores.
    /// </summary>
    private RenderFragment Button(string text, Action onClick, FontIcon? icon = null) => builder =>
    {
        builder.OpenComponent<TelerikButton>(0);
        if (icon.HasValue)
        {
            builder.AddAttribute(1, "Icon", icon.Value);
        }

        builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        if (text != null)
        {
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        }

        builder.CloseComponent();
    };

    /// <summary>
    /// input may be null, as in the regular-expression grid, and then AddContent skips it and only
    /// the add button remains.
    /// </summary>
    private RenderFragment ToolBar(RenderFragment input, string addText, Action onAdd) => builder =>
    {
        builder.AddContent(0, input);
        builder.AddContent(1, Button(addText, onAdd, FontIcon.Plus));
    };

    /// <summary>
    /// The ChildContent template ignores the row context. The Telerik grid passes the clicked row
    /// to onClick through GridCommandEventArgs. ShowInEdit false keeps the button hidden on a row
    /// that is in edit mode.
    /// </summary>
    private RenderFragment CommandColumn(string command, FontIcon icon, Action<GridCommandEventArgs> onClick) => builder =>
    {
        builder.OpenComponent<GridCommandColumn>(0);
        builder.AddAttribute(1, "Title", "");
        builder.AddAttribute(2, "Width", "65px");
        builder.AddAttribute(3, "ChildContent", (RenderFragment<object>)(_ => content =>
        {
            content.OpenComponent<GridCommandButton>(0);
            content.AddAttribute(1, "Command", command);
            content.AddAttribute(2, "Icon", icon);
            content.AddAttribute(3, "ShowInEdit", false);
            content.AddAttribute(4, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, onClick));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// The CSS class is applied only when given. The toolbar and column fragments are passed as the
    /// grid's GridToolBar and GridColumns.
    /// </summary>
    private static RenderFragment Grid<TItem>(IEnumerable<TItem> data, RenderFragment toolBar, RenderFragment columns, string cssClass = null) => builder =>
    {
        builder.OpenComponent<TelerikGrid<TItem>>(0);
        builder.AddAttribute(1, "Data", data);
        if (cssClass != null)
        {
            builder.AddAttribute(2, "Class", cssClass);
        }

        builder.AddAttribute(3, "GridToolBar", toolBar);
        builder.AddAttribute(4, "GridColumns", columns);
        builder.CloseComponent();
    };

    /// <summary>
    /// The strings have no property to use as a Field, so a single template column renders each
    /// item itself. The command columns follow at sequences 3, 4, … in the order passed.
    /// </summary>
    private static RenderFragment StringListGrid(IEnumerable<string> data, RenderFragment toolBar, string columnTitle, params RenderFragment[] commandColumns)
        => Grid(data, toolBar, builder =>
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Title", columnTitle);
            builder.AddAttribute(2, "Template", (RenderFragment<object>)(context => cell => cell.AddContent(0, context as string)));
            builder.CloseComponent();
            for (var i = 0; i < commandColumns.Length; i++)
            {
                builder.AddContent(3 + i, commandColumns[i]);
            }
        });
}
