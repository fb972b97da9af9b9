/*
 * Builds by hand, with RenderTreeBuilder, the title, body and close-action fragments for the modal
 * windows of the opportunity configuration admin page. These windows are the mapped-option editor,
 * the short-circuit condition editor and its expression editor, plus the title of the opportunity
 * output window. Each fragment reads shared page state from the private properties below, such as
 * SelectedVirtualOption, SelectedShortCircuit and the error-message strings. Its buttons send
 * control back to page methods such as SaveMappedOption, SaveShortCircuit,
 * ShortCircuitExpressionSaved and AddOrEditMappingConfirmed. The selected DTO must be assigned
 * before a window that dereferences it is rendered. Sequence numbers are fixed literals so
 * Blazor's diffing can match the same frames across renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Views;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class OpportunityConfiguration : ComponentBase
    {

        #region Private Properties
        // To map fake table options to real intentive options (e.g Opportunity Option->Incentive Template Option)
        private VirtualInputOptionDto SelectedVirtualOption { get; set; }
        /// <summary>
        /// Shown as a label below the mapping grid only when non-empty; null or empty hides it.
        /// </summary>
        private string AddOrEditMappedOptionErrorMessage { get; set; }
        /// <summary>
        /// Chooses the mapped-option window title: true gives "Add New", false gives "Edit".
        /// </summary>
        private bool IsAddMappedOption { get; set; }
        /// <summary>
        /// Two-way visibility flag for the mapped-option window, updated by
        /// OnMappedOptionModalVisibleChanged when the window closes itself.
        /// </summary>
        private bool IsAddOrEditMappedOptionModalVisible { get; set; }

        // To Add or edit the opportunity outputs
        private string OpportunityOutputNameToEdit { get; set; }
        /// <summary>
        /// Two-way visibility flag for the opportunity output window, kept in step by
        /// OnOpportunityOutputModalVisibleChanged.
        /// </summary>
        private bool IsAddOrEditOpportunityOutputModalVisible { get; set; }

        // The'measure expression' uses this variable to refresh the intellisense when more inputs are added without rerendering the whole equation builder
        private bool RefreshEquationDialogIntellisense { get; set; }


        // To Add a new short circuit condition
        private bool IsAddEditShortCircuitConditionDialogVisible { get; set; }
        /// <summary>
        /// Short circuit being added or edited. The condition window reads its Name, Description
        /// and Expression without null checks, so it must be set while that window renders. The
        /// expression window uses ?. and tolerates null.
        /// </summary>
        private MeasureQualificationShortCircuitDto SelectedShortCircuit { get; set; }

        /// <summary>
        /// Shows the EquationBuilder window; both calculator buttons in the condition window set it
        /// to true.
        /// </summary>
        private bool IsShortCircuitExpressionDialogVisible { get; set; }
        /// <summary>
        /// Error text shown under the EquationBuilder; null or empty renders nothing.
        /// </summary>
        private string ShortCircuitExpressionErrorMessage { get; set; }
        /// <summary>
        /// Error text shown in red above the condition window's Cancel/Save row when non-empty.
        /// </summary>
        private string ShortCircuitErrorMessage { get; set; }

        // Represents the name of the short circuit to edit  (null or string.Empty if it is an add)
        private string ShortCircuitToEditName { get; set; }

        #endregion Private Properties

        #region Render Fragments

        /// <summary>
        /// Close action for the mapping confirmation window; closing it calls
        /// AddOrEditMappingConfirmed(false, false), so dismissing counts as declining.
        /// </summary>
        private void BuildMappingConfirmationWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(1151);
            builder.AddAttribute(1152, "Name", "Close");
            builder.AddAttribute(1153, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddOrEditMappingConfirmed(false, false)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Receives the window's VisibleChanged value so the page flag follows when the user closes
        /// the window.
        /// </summary>
        private void OnMappedOptionModalVisibleChanged(bool value)
        {
            IsAddOrEditMappedOptionModalVisible = value;
        }

        private void BuildMappedOptionWindowTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(1161, "strong");
            // Only the first word changes; " Mapped Option" is appended as a separate text frame.
            builder.AddContent(1162, IsAddMappedOption ? "Add New" : "Edit");
            builder.AddContent(1163, " Mapped Option");
            builder.CloseElement();
        }

        /// <summary>
        /// Body of the mapped-option window: a text box for the virtual option's name, then a grid
        /// of the selected virtual input's records, each row offering a dropdown of real options
        /// from the matching incentive template input, then the error label and Save/Cancel
        /// buttons.
        /// </summary>
        private void BuildMappedOptionWindowContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(1165, "div");
            builder.AddAttribute(1166, "class", "row form-group");
            builder.AddMarkupContent(1167, "<div class=\"col-2\"><label>Option</label></div>");
            builder.OpenElement(1168, "div");
            builder.AddAttribute(1169, "class", "col-10");
            builder.OpenComponent<TelerikTextBox>(1170);
            // Value, ValueChanged and ValueExpression together are what @bind-Value produces;
            // ValueExpression identifies the bound field for Telerik's validation.
            builder.AddAttribute(1171, "Value", SelectedVirtualOption.Option);
            builder.AddAttribute(1172, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedVirtualOption.Option = value));
            builder.AddAttribute(1173, "ValueExpression", (Expression<Func<string>>)(() => SelectedVirtualOption.Option));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<TelerikGrid<VirtualIncentiveInputRecordDto>>(1175);
            // One grid row per record in SelectedVirtualInput.InputMap; that property must be
            // non-null when this window renders.
            builder.AddAttribute(1176, "Data", SelectedVirtualInput.InputMap);
            builder.AddAttribute(1177, "Class", "form-group");
            builder.AddAttribute(1178, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(1179);
                columns.AddAttribute(1180, "Title", "Incentive");
                // The template gets the row as object and casts it with as; a row of another type
                // would yield null and a NullReferenceException on the property read.
                columns.AddAttribute(1181, "Template", (RenderFragment<object>)(context => cell =>
                {
                    cell.AddContent(1182, (context as VirtualIncentiveInputRecordDto).IncentiveTemplateName);
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(1184);
                columns.AddAttribute(1185, "Title", "Input");
                columns.AddAttribute(1186, "Template", (RenderFragment<object>)(context => cell =>
                {
                    cell.AddContent(1187, (context as VirtualIncentiveInputRecordDto).Name);
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(1189);
                columns.AddAttribute(1190, "Title", "Option");
                columns.AddAttribute(1191, "Template", (RenderFragment<object>)(context => cell =>
                {
                    // Captured per row, so each dropdown's callback uses its own row's
                    // IncentiveTemplateId.
                    var record = context as VirtualIncentiveInputRecordDto;
                    cell.OpenComponent<TelerikDropDownList<string, string>>(1192);
                    // Both First calls throw InvalidOperationException when nothing matches.
                    // Example: a record with IncentiveTemplateId 7 and Name "Roof Type" finds
                    // template 7, then its input whose FriendlyName is "Roof Type", and that
                    // input's Options become the dropdown items.
                    cell.AddAttribute(1193, "Data", AvailableIncentiveTemplates
                        .First(x => x.Id == record.IncentiveTemplateId).IncentiveInputs
                        .First(x => x.FriendlyName == record.Name).Options);
                    // Shows the option already mapped for this row's template; FirstOrDefault
                    // returns null when none exists, so the dropdown starts empty. If several
                    // entries share a template Id, only the first is shown.
                    cell.AddAttribute(1194, "Value", SelectedVirtualOption.OptionMap.FirstOrDefault(x => x.IncentiveTemplateId == record.IncentiveTemplateId)?.Option);
                    // The chosen value goes to OnSelectOptionToMap together with the row's
                    // template Id, not the whole record.
                    cell.AddAttribute(1195, "ValueChanged", EventCallback.Factory.Create<string>(this, val => OnSelectOptionToMap(record.IncentiveTemplateId, val)));
                    cell.AddAttribute(1196, "Width", "100%");
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();

            // The label is emitted only when the message has text, so a cleared message removes it
            // on the next render.
            if (!string.IsNullOrEmpty(AddOrEditMappedOptionErrorMessage))
            {
                builder.OpenElement(1197, "label");
                builder.AddAttribute(1198, "class", "form-group d-block");
                builder.AddContent(1199, AddOrEditMappedOptionErrorMessage);
                builder.CloseElement();
            }

            builder.OpenComponent<TelerikButton>(1200);
            // Save passes true; Cancel and the window's Close action both pass false, so closing
            // without saving takes the same path as Cancel.
            builder.AddAttribute(1201, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SaveMappedOption(true)));
            builder.AddAttribute(1202, "ChildContent", (RenderFragment)(content => content.AddContent(1203, "Save")));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(1205);
            builder.AddAttribute(1206, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SaveMappedOption(false)));
            builder.AddAttribute(1207, "ChildContent", (RenderFragment)(content => content.AddContent(1208, "Cancel")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Close action for the mapped-option window; it runs the same cancel path as the Cancel
        /// button.
        /// </summary>
        private void BuildMappedOptionWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(1210);
            builder.AddAttribute(1211, "Name", "Close");
            builder.AddAttribute(1212, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SaveMappedOption(false)));
            builder.CloseComponent();
        }

        private void OnShortCircuitConditionDialogVisibleChanged(bool value)
        {
            IsAddEditShortCircuitConditionDialogVisible = value;
        }

        /// <summary>
        /// Emits plain text with no wrapping element; a null or empty ShortCircuitToEditName means
        /// add mode.
        /// </summary>
        private void BuildShortCircuitConditionWindowTitle(RenderTreeBuilder builder)
        {
            builder.AddContent(1220, string.IsNullOrEmpty(ShortCircuitToEditName) ? "Add" : "Edit");
            builder.AddMarkupContent(1221, " Short Circuit Condition");
        }

        private void BuildShortCircuitConditionWindowContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(1223, "div");
            builder.AddAttribute(1224, "class", "row form-group");
            builder.OpenElement(1225, "div");
            // When IsWidthSmall is true, each label and field takes a full col-12 row and they
            // stack; otherwise the label takes col-2 and the field the rest.
            builder.AddAttribute(1226, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(1227, "Name:");
            builder.CloseElement();
            builder.OpenElement(1229, "div");
            builder.AddAttribute(1230, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikTextBox>(1231);
            // Edits go straight into SelectedShortCircuit through ValueChanged; what Cancel does
            // with them is left to SaveShortCircuit(false).
            builder.AddAttribute(1232, "Value", SelectedShortCircuit.Name);
            builder.AddAttribute(1233, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedShortCircuit.Name = value));
            builder.AddAttribute(1234, "ValueExpression", (Expression<Func<string>>)(() => SelectedShortCircuit.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(1236, "div");
            builder.AddAttribute(1237, "class", "row form-group");
            builder.OpenElement(1238, "div");
            builder.AddAttribute(1239, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(1240, "Description:");
            builder.CloseElement();
            builder.OpenElement(1242, "div");
            builder.AddAttribute(1243, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikTextArea>(1244);
            builder.AddAttribute(1245, "AutoSize", true);
            builder.AddAttribute(1246, "Value", SelectedShortCircuit.Description);
            builder.AddAttribute(1247, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedShortCircuit.Description = value));
            builder.AddAttribute(1248, "ValueExpression", (Expression<Func<string>>)(() => SelectedShortCircuit.Description));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(1250, "div");
            builder.AddAttribute(1251, "class", "form-group row");
            builder.OpenElement(1252, "div");
            builder.AddAttribute(1253, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(1254, "Expression:");
            builder.CloseElement();
            // With an expression, its text fills col-8 and the calculator button sits
            // right-aligned in col-2. Without one, only a left-aligned button shows. The branches
            // use different sequence numbers so the diff treats them as distinct frames.
            if (!string.IsNullOrEmpty(SelectedShortCircuit.Expression))
            {
                builder.OpenElement(1255, "div");
                builder.AddAttribute(1256, "class", IsWidthSmall ? "col-12" : "col-8");
                builder.AddContent(1257, SelectedShortCircuit.Expression);
                builder.CloseElement();
                builder.OpenElement(1259, "div");
                builder.AddAttribute(1260, "class", IsWidthSmall ? "col-12" : "col-2 text-right");
                builder.OpenComponent<TelerikButton>(1261);
                builder.AddAttribute(1262, "Icon", (object)FontIcon.Calculator);
                // The button only raises the visibility flag; the expression window itself is
                // shown wherever that flag is bound.
                builder.AddAttribute(1263, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsShortCircuitExpressionDialogVisible = true));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(1264, "div");
                builder.AddAttribute(1265, "class", IsWidthSmall ? "col-12" : "col-2 text-left");
                builder.OpenComponent<TelerikButton>(1266);
                builder.AddAttribute(1267, "Icon", (object)FontIcon.Calculator);
                builder.AddAttribute(1268, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsShortCircuitExpressionDialogVisible = true));
                builder.CloseComponent();
                builder.CloseElement();
            }
            // Closes the Expression row opened above, after whichever branch ran.
            builder.CloseElement();

            // The red error row appears only while ShortCircuitErrorMessage has text.
            if (!string.IsNullOrEmpty(ShortCircuitErrorMessage))
            {
                builder.OpenElement(1269, "div");
                builder.AddAttribute(1270, "class", "row form-group");
                builder.OpenElement(1271, "div");
                builder.AddAttribute(1272, "class", "col-12");
                builder.OpenElement(1273, "label");
                builder.AddAttribute(1274, "style", "color:red");
                builder.AddContent(1275, ShortCircuitErrorMessage);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(1276, "div");
            builder.AddAttribute(1277, "class", "row form-group");
            builder.OpenElement(1278, "div");
            builder.AddAttribute(1279, "class", "col-12");
            builder.OpenComponent<TelerikButton>(1280);
            // Cancel comes before Save here, the reverse of the mapped-option window; Cancel
            // passes false and Save passes true.
            builder.AddAttribute(1281, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SaveShortCircuit(false)));
            builder.AddAttribute(1282, "ChildContent", (RenderFragment)(content => content.AddContent(1283, "Cancel")));
            builder.CloseComponent();
            builder.OpenComponent<TelerikButton>(1285);
            builder.AddAttribute(1286, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SaveShortCircuit(true)));
            builder.AddAttribute(1287, "ChildContent", (RenderFragment)(content => content.AddContent(1288, "Save")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildShortCircuitConditionWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(1290);
            builder.AddAttribute(1291, "Name", "Close");
            // Closing the condition window is handled as Cancel via SaveShortCircuit(false).
            builder.AddAttribute(1292, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SaveShortCircuit(false)));
            builder.CloseComponent();
        }

        private void OnShortCircuitExpressionDialogVisibleChanged(bool value)
        {
            IsShortCircuitExpressionDialogVisible = value;
        }

        private void BuildShortCircuitExpressionWindowContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EquationBuilder>(1303);
            // The ?. passes a null Equation when no short circuit is selected, instead of
            // throwing.
            builder.AddAttribute(1304, "Equation", SelectedShortCircuit?.Expression);
            builder.AddAttribute(1305, "IntellisenseItems", ShortCircuitExpressionIntellisenseItems);
            builder.AddAttribute(1306, "StaticItems", EquationDialogStaticItems);
            // Only passes the current flag value; the change in value, set elsewhere, reaches
            // EquationBuilder on the next render.
            builder.AddAttribute(1307, "IntellisenseNeedsRefresh", RefreshEquationDialogIntellisense);
            // The Action<string> wrapper selects the Create overload for a synchronous handler;
            // the builder's finished equation string reaches ShortCircuitExpressionSaved.
            builder.AddAttribute(1308, "Finished", EventCallback.Factory.Create<string>(this, new Action<string>(ShortCircuitExpressionSaved)));
            builder.CloseComponent();
            // Errors from saving the expression stay inside this window, next to the builder,
            // rather than in the condition window.
            if (!string.IsNullOrEmpty(ShortCircuitExpressionErrorMessage))
            {
                builder.OpenElement(1309, "div");
                builder.AddAttribute(1310, "class", "row form-group");
                builder.OpenElement(1311, "div");
                builder.AddAttribute(1312, "class", "col-12");
                builder.OpenElement(1313, "label");
                builder.AddAttribute(1314, "style", "color:red");
                builder.AddContent(1315, ShortCircuitExpressionErrorMessage);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        private void BuildShortCircuitExpressionWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(1317);
            builder.AddAttribute(1318, "Name", "Close");
            // Closing only clears the visibility flag; SelectedShortCircuit.Expression and
            // ShortCircuitExpressionErrorMessage are left as they are.
            builder.AddAttribute(1319, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsShortCircuitExpressionDialogVisible = false));
            builder.CloseComponent();
        }

        private void OnOpportunityOutputModalVisibleChanged(bool value)
        {
            IsAddOrEditOpportunityOutputModalVisible = value;
        }

        private void BuildOpportunityOutputWindowTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(1327, "strong");
            // A null or empty OpportunityOutputNameToEdit means a new output is being added; any
            // other value means an edit.
            builder.AddContent(1328, string.IsNullOrEmpty(OpportunityOutputNameToEdit) ? "Add New" : "Edit");
            builder.AddContent(1329, " Opportunity Output");
            builder.CloseElement();
        }

        #endregion Render Fragments

    }
}
