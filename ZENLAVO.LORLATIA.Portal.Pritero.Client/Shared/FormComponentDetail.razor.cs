/*
 * Backs the detail editor of the Form component for the currently selected form component. Change
 * handlers write each edited value straight onto SelectedFormComponent, first casting it to the
 * subtype that owns the property. Builder methods emit Telerik text boxes, buttons and grid
 * columns for the list-valued settings: regular expressions, enum options, document file
 * extensions and multi-select options. Pending text for a new list entry sits in fields such as
 * SelectedEnumInputOption until the matching Add click handler reads it. Each cast handler throws
 * InvalidCastException if the selected component is of another type, and NullReferenceException if
 * nothing is selected, so it must only be bound while the editor for that subtype is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form
    {
        /// <summary>
        /// Matches by Id rather than by reference, so a different DTO instance carrying the same Id
        /// still counts as selected. Throws if SelectedFormComponent is null.
        /// </summary>
        private bool IsSelectedFormComponent(FormComponentDto x)
        {
            return x.Id == SelectedFormComponent.Id;
        }

        /// <summary>
        /// Uses the same Id comparison as IsSelectedFormComponent. For example, with a selected Id
        /// of 7, any x whose Id is 7 returns true.
        /// </summary>
        private bool HasSelectedFormComponentId(FormComponentDto x)
        {
            return x.Id == SelectedFormComponent.Id;
        }

        /// <summary>
        /// Only records the chosen type in component state; the selected form component itself is
        /// left unchanged.
        /// </summary>
        private void OnSelectedComponentTypeChanged(FormComponentTypeDto value)
        {
            SelectedComponentType = value;
        }

        /// <summary>
        /// Records the chosen input subtype in component state; no component is created or
        /// converted here.
        /// </summary>
        private void OnSelectedInputComponentTypeChanged(FormComponentTypeDto value)
        {
            SelectedInputComponentType = value;
        }

        /// <summary>
        /// Name lives on the base FormComponentDto, so no cast is needed and this works for every
        /// kind of component.
        /// </summary>
        private void OnNameChanged(string value)
        {
            SelectedFormComponent.Name = value;
        }

        /// <summary>
        /// Description exists only on InputFormComponentDto, hence the cast.
        /// </summary>
        private void OnDescriptionChanged(string value)
        {
            ((InputFormComponentDto)SelectedFormComponent).Description = value;
        }

        /// <summary>
        /// A base-class flag, so it applies to any component without a cast.
        /// </summary>
        private void OnHideViewFromUserChanged(bool value)
        {
            SelectedFormComponent.HideViewFromUser = value;
        }

        /// <summary>
        /// A base-class flag like HideViewFromUser; the two flags are stored independently of each
        /// other.
        /// </summary>
        private void OnHideEditFromUserChanged(bool value)
        {
            SelectedFormComponent.HideEditFromUser = value;
        }

        /// <summary>
        /// Casts to InputFormComponentDto, which owns ComponentPurpose.
        /// </summary>
        private void OnComponentPurposeChanged(ComponentPurposeDto value)
        {
            ((InputFormComponentDto)SelectedFormComponent).ComponentPurpose = value;
        }

        /// <summary>
        /// Stores the flag on the input component exactly as it is given.
        /// </summary>
        private void OnRequiredChanged(bool value)
        {
            ((InputFormComponentDto)SelectedFormComponent).Required = value;
        }

        /// <summary>
        /// Only toggles the flag; HelpContentHTML is kept even when this is switched off.
        /// </summary>
        private void OnShowHelpContentChanged(bool value)
        {
            ((InputFormComponentDto)SelectedFormComponent).ShowHelpContent = value;
        }

        /// <summary>
        /// The value is stored exactly as given, as raw HTML text, with no change made here.
        /// </summary>
        private void OnHelpContentHtmlChanged(string value)
        {
            ((InputFormComponentDto)SelectedFormComponent).HelpContentHTML = value;
        }

        /// <summary>
        /// Only toggles the flag; any DefaultValue on the subtype is left as it is.
        /// </summary>
        private void OnUseDefaultValueChanged(bool value)
        {
            ((InputFormComponentDto)SelectedFormComponent).UseDefaultValue = value;
        }

        /// <summary>
        /// Needs the string subtype, because each input subtype declares its own typed
        /// DefaultValue.
        /// </summary>
        private void OnStringDefaultValueChanged(string value)
        {
            ((StringInputFormComponentDto)SelectedFormComponent).DefaultValue = value;
        }

        /// <summary>
        /// Emits an icon button whose label comes from ChildContent. The sequence numbers identify
        /// frames for Blazor's diffing and must stay fixed and unique within one method.
        /// </summary>
        private void BuildAddRegularExpressionButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(479);
            builder.AddAttribute(480, "Icon", (object)FontIcon.Plus);
            // Creating the callback with this as receiver makes Blazor re-render this component
            // after OnAddStringInputRegularExpressionClick runs.
            builder.AddAttribute(481, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OnAddStringInputRegularExpressionClick));
            builder.AddAttribute(482, "ChildContent", (RenderFragment)(content => content.AddContent(483, "Add Regular Expression")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits three grid columns: the expression text, an edit command and a remove command.
        /// </summary>
        private void BuildRegularExpressionColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(485);
            builder.AddAttribute(486, "Title", (object)"Regular Expression");
            // The grid passes each row item as object; the as string cast yields null for a
            // non-string item, and null content renders as nothing.
            builder.AddAttribute(487, "Template", (RenderFragment<object>)(context => cell => cell.AddContent(488, context as string)));
            builder.CloseComponent();
            // Only whitespace between the column components; it does not change the grid layout.
            builder.AddMarkupContent(489, "\r\n                  ");
            builder.OpenComponent<GridCommandColumn>(490);
            builder.AddAttribute(491, "Title", (object)"");
            // A fixed narrow width sized for an icon-only command button.
            builder.AddAttribute(492, "Width", (object)"65px");
            builder.AddAttribute(493, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(494);
                cell.AddAttribute(495, "Command", (object)"EditRegularExpression");
                cell.AddAttribute(496, "Icon", (object)FontIcon.Pencil);
                // ShowInEdit false hides the pencil button while its row is in edit mode.
                cell.AddAttribute(497, "ShowInEdit", false);
                // The handler receives a GridCommandEventArgs carrying the clicked row, so it
                // knows which expression to edit.
                cell.AddAttribute(498, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (Action<GridCommandEventArgs>)OnEditRegularExpressionClick));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(499, "\r\n                  ");
            builder.OpenComponent<GridCommandColumn>(500);
            builder.AddAttribute(501, "Title", (object)"");
            builder.AddAttribute(502, "Width", (object)"65px");
            builder.AddAttribute(503, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(504);
                cell.AddAttribute(505, "Command", (object)"RemoveRegularExpression");
                cell.AddAttribute(506, "Icon", (object)FontIcon.Trash);
                cell.AddAttribute(507, "ShowInEdit", false);
                // Paired with the Remove command; the handler finds the row to delete from its
                // GridCommandEventArgs.
                cell.AddAttribute(508, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (Action<GridCommandEventArgs>)OnRemoveRegularExpressionClick));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stored as a decimal; this handler does not check it against MinValue or MaxValue.
        /// </summary>
        private void OnNumberDefaultValueChanged(decimal value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).DefaultValue = value;
        }

        /// <summary>
        /// HasMin and MinValue are separate fields, each written by its own handler.
        /// </summary>
        private void OnNumberHasMinChanged(bool value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).HasMin = value;
        }

        /// <summary>
        /// Written whatever the current HasMin setting is.
        /// </summary>
        private void OnNumberMinValueChanged(decimal value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).MinValue = value;
        }

        /// <summary>
        /// The upper-bound counterpart of OnNumberHasMinChanged.
        /// </summary>
        private void OnNumberHasMaxChanged(bool value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).HasMax = value;
        }

        /// <summary>
        /// Written whatever the current HasMax setting is.
        /// </summary>
        private void OnNumberMaxValueChanged(decimal value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).MaxValue = value;
        }

        /// <summary>
        /// The integer is stored as given, with no range check here.
        /// </summary>
        private void OnNumberPrecisionChanged(int value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).Precision = value;
        }

        /// <summary>
        /// Selects how the number input is displayed, stored on the number subtype.
        /// </summary>
        private void OnNumberControlStyleChanged(NumberControlStyleDto value)
        {
            ((NumberInputFormComponentDto)SelectedFormComponent).NumberControlStyle = value;
        }

        /// <summary>
        /// Needs the boolean subtype for its typed DefaultValue.
        /// </summary>
        private void OnBooleanDefaultValueChanged(bool value)
        {
            ((BooleanInputFormComponentDto)SelectedFormComponent).DefaultValue = value;
        }

        /// <summary>
        /// Needs the date-time subtype for its typed DefaultValue.
        /// </summary>
        private void OnDateTimeDefaultValueChanged(DateTime value)
        {
            ((DateTimeInputFormComponentDto)SelectedFormComponent).DefaultValue = value;
        }

        /// <summary>
        /// Forwards the value unchanged to OnCheckBoxHasMinValueChanged, so the minimum-toggle
        /// logic is kept there.
        /// </summary>
        private void OnHasMinCheckBoxChanged(bool value)
        {
            OnCheckBoxHasMinValueChanged(value);
        }

        /// <summary>
        /// Written directly, whatever state the minimum toggle is in.
        /// </summary>
        private void OnDateInputMinChanged(DateTime value)
        {
            ((DateTimeInputFormComponentDto)SelectedFormComponent).DateInputMin = value;
        }

        /// <summary>
        /// Forwards the value to OnCheckBoxMinValueChanged.
        /// </summary>
        private void OnMinValueCheckBoxChanged(bool value)
        {
            OnCheckBoxMinValueChanged(value);
        }

        /// <summary>
        /// Forwards the value to OnCheckBoxHasMaxValueChanged.
        /// </summary>
        private void OnHasMaxCheckBoxChanged(bool value)
        {
            OnCheckBoxHasMaxValueChanged(value);
        }

        /// <summary>
        /// Written directly, like DateInputMin, with no check against it.
        /// </summary>
        private void OnDateInputMaxChanged(DateTime value)
        {
            ((DateTimeInputFormComponentDto)SelectedFormComponent).DateInputMax = value;
        }

        /// <summary>
        /// Forwards the value to OnCheckBoxMaxValueChanged.
        /// </summary>
        private void OnMaxValueCheckBoxChanged(bool value)
        {
            OnCheckBoxMaxValueChanged(value);
        }

        /// <summary>
        /// Selects how the date-time input is displayed.
        /// </summary>
        private void OnDateTimeControlStyleChanged(DateTimeControlStyleDto value)
        {
            ((DateTimeInputFormComponentDto)SelectedFormComponent).DateTimeControlStyle = value;
        }

        /// <summary>
        /// Enum default values are kept as strings.
        /// </summary>
        private void OnEnumDefaultValueChanged(string value)
        {
            ((EnumInputFormComponentDto)SelectedFormComponent).DefaultValue = value;
        }

        /// <summary>
        /// Emits a text box that holds the pending option text, plus an Add button that commits it.
        /// </summary>
        private void BuildEnumInputOptionEditor(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikTextBox>(703);
            // Value, ValueChanged and ValueExpression together are the expanded form of a two-way
            // binding on SelectedEnumInputOption.
            builder.AddAttribute(704, "Value", (object)SelectedEnumInputOption);
            // The lambda only updates the pending text. Nothing is added to the component until
            // OnAddEnumInputOptionClick runs.
            builder.AddAttribute(705, "ValueChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => SelectedEnumInputOption = value)));
            // ValueExpression tells the Telerik input which field it is bound to.
            builder.AddAttribute(706, "ValueExpression", (Expression<Func<string>>)(() => SelectedEnumInputOption));
            builder.CloseComponent();
            builder.AddMarkupContent(707, "\r\n                  ");
            builder.OpenComponent<TelerikButton>(708);
            builder.AddAttribute(709, "Icon", (object)FontIcon.Plus);
            builder.AddAttribute(710, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OnAddEnumInputOptionClick));
            builder.AddAttribute(711, "ChildContent", (RenderFragment)(content => content.AddContent(712, "Add Option")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits two columns, the option text and a remove command; options have no edit button.
        /// </summary>
        private void BuildEnumInputOptionColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(714);
            builder.AddAttribute(715, "Title", (object)"Option");
            builder.AddAttribute(716, "Template", (RenderFragment<object>)(context => cell => cell.AddContent(717, context as string)));
            builder.CloseComponent();
            builder.AddMarkupContent(718, "\r\n                  ");
            builder.OpenComponent<GridCommandColumn>(719);
            builder.AddAttribute(720, "Title", (object)"");
            builder.AddAttribute(721, "Width", (object)"65px");
            builder.AddAttribute(722, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(723);
                cell.AddAttribute(724, "Command", (object)"RemoveEnumInputOption");
                cell.AddAttribute(725, "Icon", (object)FontIcon.Trash);
                cell.AddAttribute(726, "ShowInEdit", false);
                // The handler receives the clicked row through GridCommandEventArgs.
                cell.AddAttribute(727, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (Action<GridCommandEventArgs>)OnRemoveEnumInputOptionClick));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Only toggles the flag; MaxNumberOfDocuments is stored separately and left unchanged.
        /// </summary>
        private void OnAllowMultidocUploadChanged(bool value)
        {
            ((DocumentInputFormComponentDto)SelectedFormComponent).AllowMultidocUpload = value;
        }

        /// <summary>
        /// The integer is stored as given, with no range check here.
        /// </summary>
        private void OnMaxNumberOfDocumentsChanged(int value)
        {
            ((DocumentInputFormComponentDto)SelectedFormComponent).MaxNumberOfDocuments = value;
        }

        /// <summary>
        /// Emits the same text-box-and-button pattern as the enum editor, bound to
        /// SelectedDocInputFileExtension.
        /// </summary>
        private void BuildDocInputFileExtensionEditor(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikTextBox>(755);
            builder.AddAttribute(756, "Value", (object)SelectedDocInputFileExtension);
            // Holds pending text only; OnAddDocInputFileExtensionClick is what adds it to the
            // component.
            builder.AddAttribute(757, "ValueChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => SelectedDocInputFileExtension = value)));
            builder.AddAttribute(758, "ValueExpression", (Expression<Func<string>>)(() => SelectedDocInputFileExtension));
            builder.CloseComponent();
            builder.AddMarkupContent(759, "\r\n                  ");
            builder.OpenComponent<TelerikButton>(760);
            builder.AddAttribute(761, "Icon", (object)FontIcon.Plus);
            builder.AddAttribute(762, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OnAddDocInputFileExtensionClick));
            builder.AddAttribute(763, "ChildContent", (RenderFragment)(content => content.AddContent(764, "Add File Extension")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a file-extension text column and a remove command column.
        /// </summary>
        private void BuildDocInputFileExtensionColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(766);
            builder.AddAttribute(767, "Title", (object)"File Extension");
            builder.AddAttribute(768, "Template", (RenderFragment<object>)(context => cell => cell.AddContent(769, context as string)));
            builder.CloseComponent();
            builder.AddMarkupContent(770, "\r\n                  ");
            builder.OpenComponent<GridCommandColumn>(771);
            builder.AddAttribute(772, "Title", (object)"");
            builder.AddAttribute(773, "Width", (object)"65px");
            builder.AddAttribute(774, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(775);
                cell.AddAttribute(776, "Command", (object)"RemoveDocInputFileExtension");
                cell.AddAttribute(777, "Icon", (object)FontIcon.Trash);
                cell.AddAttribute(778, "ShowInEdit", false);
                // The remove handler takes the clicked row from GridCommandEventArgs.
                cell.AddAttribute(779, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (Action<GridCommandEventArgs>)OnRemoveDocInputFileExtensionClick));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The integer is stored unchanged on the document subtype.
        /// </summary>
        private void OnMaxFileSizeMBChanged(int value)
        {
            ((DocumentInputFormComponentDto)SelectedFormComponent).MaxFileSizeMB = value;
        }

        /// <summary>
        /// Emits the same text-box-and-button pattern, bound to SelectedMultiSelectInputOption.
        /// </summary>
        private void BuildMultiSelectInputOptionEditor(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikTextBox>(798);
            builder.AddAttribute(799, "Value", (object)SelectedMultiSelectInputOption);
            // Holds pending text only; OnAddMultiSelectInputOptionClick commits it.
            builder.AddAttribute(800, "ValueChanged", EventCallback.Factory.Create<string>(this, (Action<string>)(value => SelectedMultiSelectInputOption = value)));
            builder.AddAttribute(801, "ValueExpression", (Expression<Func<string>>)(() => SelectedMultiSelectInputOption));
            builder.CloseComponent();
            builder.AddMarkupContent(802, "\r\n                  ");
            builder.OpenComponent<TelerikButton>(803);
            builder.AddAttribute(804, "Icon", (object)FontIcon.Plus);
            builder.AddAttribute(805, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OnAddMultiSelectInputOptionClick));
            builder.AddAttribute(806, "ChildContent", (RenderFragment)(content => content.AddContent(807, "Add Option")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits an option text column and a remove command column, like the enum option grid.
        /// </summary>
        private void BuildMultiSelectInputOptionColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(809);
            builder.AddAttribute(810, "Title", (object)"Option");
            builder.AddAttribute(811, "Template", (RenderFragment<object>)(context => cell => cell.AddContent(812, context as string)));
            builder.CloseComponent();
            builder.AddMarkupContent(813, "\r\n                  ");
            builder.OpenComponent<GridCommandColumn>(814);
            builder.AddAttribute(815, "Title", (object)"");
            builder.AddAttribute(816, "Width", (object)"65px");
            builder.AddAttribute(817, "ChildContent", (RenderFragment<object>)(context => cell =>
            {
                cell.OpenComponent<GridCommandButton>(818);
                cell.AddAttribute(819, "Command", (object)"RemoveMultiSelectInputOption");
                cell.AddAttribute(820, "Icon", (object)FontIcon.Trash);
                cell.AddAttribute(821, "ShowInEdit", false);
                // The remove handler takes the clicked row from GridCommandEventArgs.
                cell.AddAttribute(822, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (Action<GridCommandEventArgs>)OnRemoveMultiSelectInputOptionClick));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Assigns the list reference itself, so later changes to that same list object also show
        /// on the component.
        /// </summary>
        private void OnMultiSelectSelectedValuesChanged(List<string> value)
        {
            ((MultiSelectInputFormComponentDto)SelectedFormComponent).SelectedValues = value;
        }

        /// <summary>
        /// Selects how the multi-select input is displayed.
        /// </summary>
        private void OnMultiSelectControlStyleChanged(MultiSelectControlStyleDto value)
        {
            ((MultiSelectInputFormComponentDto)SelectedFormComponent).MultiSelectControlStyle = value;
        }

        /// <summary>
        /// A flag that exists only on the firm-selector subtype.
        /// </summary>
        private void OnMapSelectedFirmToSubmittalChanged(bool value)
        {
            ((FirmSelectorInputFormComponentDto)SelectedFormComponent).MapSelectedFirmToSubmittal = value;
        }

        /// <summary>
        /// Title and Subtitle exist only on GroupFormComponentDto.
        /// </summary>
        private void OnGroupTitleChanged(string value)
        {
            ((GroupFormComponentDto)SelectedFormComponent).Title = value;
        }

        /// <summary>
        /// Stored unchanged on the group subtype, like Title.
        /// </summary>
        private void OnGroupSubtitleChanged(string value)
        {
            ((GroupFormComponentDto)SelectedFormComponent).Subtitle = value;
        }

        /// <summary>
        /// Message exists only on MessageFormComponentDto.
        /// </summary>
        private void OnMessageChanged(string value)
        {
            ((MessageFormComponentDto)SelectedFormComponent).Message = value;
        }

        private void OnParentInputsChanged(List<string> value)
        {
            // ParentInputs is on the base type, so this works for any component. The list
            // reference is stored as given.
            SelectedFormComponent.ParentInputs = value;
        }
    }
}
