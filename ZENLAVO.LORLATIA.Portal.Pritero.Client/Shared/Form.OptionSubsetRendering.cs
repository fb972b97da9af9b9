/*
 * Builds, through RenderTreeBuilder calls, the parts of the Form component used to manage
 * expression option subsets: a toolbar with an add button and a help icon, the subset grid's
 * columns, and the contents of the subset edit window. The column builder calls one shared helper
 * four times to make the move up, move down, edit and remove command columns, and each is wired to
 * its own handler on this class. The edit window reads and writes ExpressionOptionSubsetToEdit, so
 * that object must be set before the window renders. Its buttons either toggle dialog visibility
 * flags or call SaveExpressionOptionSubset.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form 
    {
        #region Expression Option Subsets

        /// <summary>
        /// Builds the grid toolbar. The help icon's tooltip tells users that the grid's row order
        /// is the order in which subsets are evaluated, which is why the columns offer up and down
        /// commands.
        /// </summary>
        private void RenderExpressionOptionSubsetsToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "Icon", FontIcon.Plus);
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddExpressionOptionSubsetClick));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, "Add Expression Options Subset")));
            builder.CloseComponent();
            // The Telerik toolbar spacer takes up the free width, so the help icon after it sits
            // at the far end of the toolbar.
            builder.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "justify");
            builder.AddAttribute(8, "title", "Subsets of the input's enumeration options list. The first option subset whose expression evaluates to true will have its options list displayed. Subsets are evaluated in the order in which they appear here. Use the up & down arrows to move a subset up & down the list. If there are no subsets or none whose expression evaluates to true, this input's full options list will be displayed.");
            builder.OpenComponent<TelerikFontIcon>(9);
            builder.AddAttribute(10, "Icon", (FontIcon?)FontIcon.InfoCircle);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Both templates cast each grid row with as, so every row must be an
        /// ExpressionOptionSubsetDto; a row of any other type becomes null and the template throws.
        /// </summary>
        private void RenderExpressionOptionSubsetsColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "Expression");
            builder.AddAttribute(2, "Title", "Expression");
            builder.AddAttribute(3, "Width", "40%");
            builder.AddAttribute(4, "Template", (RenderFragment<object>)(optionSubset => templateBuilder =>
            {
                templateBuilder.OpenElement(5, "span");
                templateBuilder.AddContent(6, (optionSubset as ExpressionOptionSubsetDto).Expression);
                templateBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(7);
            builder.AddAttribute(8, "Field", "OptionSubset");
            builder.AddAttribute(9, "Title", "Options");
            builder.AddAttribute(10, "Width", "40%");
            builder.AddAttribute(11, "Template", (RenderFragment<object>)(optionSubset => templateBuilder =>
            {
                templateBuilder.OpenElement(12, "span");
                // Joins the chosen options into one string, so a subset holding Red and Blue shows
                // as "Red, Blue". OptionSubset must not be null here, or string.Join throws.
                templateBuilder.AddContent(13, string.Join(", ", (optionSubset as ExpressionOptionSubsetDto).OptionSubset));
                templateBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Each helper call numbers its frames from 0, so a separate region around each call
            // keeps the four repeated sequence ranges from clashing when Blazor diffs the tree.
            builder.OpenRegion(14);
            RenderExpressionOptionSubsetCommandColumn(builder, "MoveExpressionOptionSubsetUp", FontIcon.ArrowUp,
                EventCallback.Factory.Create<GridCommandEventArgs>(this, OnExpressionOptionSubsetUpClick));
            builder.CloseRegion();

            builder.OpenRegion(15);
            RenderExpressionOptionSubsetCommandColumn(builder, "MoveExpressionOptionSubsetDown", FontIcon.ArrowDown,
                EventCallback.Factory.Create<GridCommandEventArgs>(this, OnExpressionOptionSubsetDownClick));
            builder.CloseRegion();

            builder.OpenRegion(16);
            RenderExpressionOptionSubsetCommandColumn(builder, "EditExpressionOptionSubset", FontIcon.Pencil,
                EventCallback.Factory.Create<GridCommandEventArgs>(this, OnEditExpressionOptionSubsetClick));
            builder.CloseRegion();

            builder.OpenRegion(17);
            RenderExpressionOptionSubsetCommandColumn(builder, "RemoveExpressionOptionSubset", FontIcon.Trash,
                EventCallback.Factory.Create<GridCommandEventArgs>(this, OnRemoveExpressionOptionSubsetClick));
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one untitled 65px command column with a single icon button. The fragment captures
        /// command, icon and onClick, so every column built by this helper keeps its own values.
        /// ShowInEdit false hides the button while a row is in edit mode.
        /// </summary>
        private void RenderExpressionOptionSubsetCommandColumn(RenderTreeBuilder builder, string command, FontIcon icon, EventCallback<GridCommandEventArgs> onClick)
        {
            builder.OpenComponent<GridCommandColumn>(0);
            builder.AddAttribute(1, "Title", "");
            builder.AddAttribute(2, "Width", "65px");
            builder.AddAttribute(3, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
            {
                commandBuilder.OpenComponent<GridCommandButton>(4);
                commandBuilder.AddAttribute(5, "Command", command);
                commandBuilder.AddAttribute(6, "Icon", icon);
                commandBuilder.AddAttribute(7, "ShowInEdit", false);
                commandBuilder.AddAttribute(8, "OnClick", onClick);
                commandBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the edit window as an expression row, an options row, an error label that
        /// appears only when needed, and a row with Cancel and Save buttons.
        /// </summary>
        private void BuildOptionSubsetWindowContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group row");
            builder.AddMarkupContent(2, "<div class=\"col-2\">Expression:</div>");

            // When an expression exists, its text fills col-8 and the pencil button sits
            // right-aligned. Otherwise only a left-aligned pencil is shown. The two branches use
            // different sequence numbers, so the diff treats them as distinct frames. Both buttons
            // only set IsOptionSubsetExpressionDialogVisible, and the expression itself is edited
            // in that other dialog.
            if (!string.IsNullOrEmpty(ExpressionOptionSubsetToEdit.Expression))
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "col-8");
                builder.AddContent(5, ExpressionOptionSubsetToEdit.Expression);
                builder.CloseElement();
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "col-2 text-right");
                builder.OpenComponent<TelerikButton>(8);
                builder.AddAttribute(9, "Icon", FontIcon.Pencil);
                builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOptionSubsetExpressionDialogVisible = true; }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "col-2 text-left");
                builder.OpenComponent<TelerikButton>(13);
                builder.AddAttribute(14, "Icon", FontIcon.Pencil);
                builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsOptionSubsetExpressionDialogVisible = true; }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row form-group");
            builder.AddMarkupContent(18, "<div class=\"col-2\">Options:</div>");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-10");
            builder.OpenComponent<TelerikMultiSelect<string, string>>(21);
            // The selectable options come from the selected enum input, or from the selected
            // multi-select input if it is not an enum input. For any other component type, Data is
            // null.
            builder.AddAttribute(22, "Data", (SelectedFormComponent as EnumInputFormComponentDto)?.Options ?? (SelectedFormComponent as MultiSelectInputFormComponentDto)?.Options);
            // Value, ValueChanged and ValueExpression together do what @bind-Value would do.
            // ValueChanged swaps in the list the multiselect supplies instead of changing the old
            // list in place, and ValueExpression names the bound field for validation.
            builder.AddAttribute(23, "Value", ExpressionOptionSubsetToEdit.OptionSubset);
            builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, (List<string> value) => { ExpressionOptionSubsetToEdit.OptionSubset = value; }));
            builder.AddAttribute(25, "ValueExpression", (Expression<Func<List<string>>>)(() => ExpressionOptionSubsetToEdit.OptionSubset));
            builder.AddAttribute(26, "MultiSelectSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<MultiSelectPopupSettings>(27);
                // An auto height lets the popup grow with the number of options.
                settingsBuilder.AddAttribute(28, "Height", "auto");
                settingsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The error label is added only when EditExpressionOptionSubsetErrorMessage is
            // non-empty, so no blank red line takes up space.
            if (!string.IsNullOrEmpty(EditExpressionOptionSubsetErrorMessage))
            {
                builder.OpenElement(29, "label");
                builder.AddAttribute(30, "style", "color:red");
                builder.AddContent(31, EditExpressionOptionSubsetErrorMessage);
                builder.CloseElement();
            }

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "form-group");
            builder.OpenComponent<TelerikButton>(34);
            // Cancel only hides the dialog. Option changes that ValueChanged has already written
            // into ExpressionOptionSubsetToEdit are not undone here.
            builder.AddAttribute(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsEditExpressionOptionSubsetDialogVisible = false; }));
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(content => content.AddContent(37, "Cancel")));
            builder.CloseComponent();
            builder.OpenComponent<TelerikButton>(38);
            // Save hands control to SaveExpressionOptionSubset. This builder neither validates the
            // subset nor closes the window itself.
            builder.AddAttribute(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveExpressionOptionSubset));
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(content => content.AddContent(41, "Save")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        #endregion
    }
}
