/*
 * Sets up the admin opportunity configuration page's incentive editor and its grids. Small change
 * handlers copy picker and checkbox values into SelectedIncentiveTemplateId or onto
 * SelectedOppIncentive. The Build methods write Telerik grid columns, and one whole grid, straight
 * into a RenderTreeBuilder rather than through markup. Each data column's Template gets its row as
 * an object and casts it back to the row type. Each command column's button sends its
 * GridCommandEventArgs to a component method that does the edit, move or remove, so these builders
 * hold no state of their own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Text.Json.Nodes;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using System.Net.Http.Headers;
using Blazored.LocalStorage;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class OpportunityConfiguration
    {
        /// <summary>
        /// Only records the chosen template id; nothing on SelectedOppIncentive changes until other
        /// code reads SelectedIncentiveTemplateId.
        /// </summary>
        void FromIncentiveTemplateHandler(string value)
        {
            SelectedIncentiveTemplateId = value;
        }

        /// <summary>
        /// This handler and the two below write straight onto SelectedOppIncentive, so it must
        /// already be set when the editor raises a change.
        /// </summary>
        void UseIncentiveQuantityOutputMultiplierHandler(bool value)
        {
            SelectedOppIncentive.UseIncentiveQuantityOutputMultiplier = value;
        }

        void FromResourceTypeHandler(string value)
        {
            SelectedOppIncentive.IncentiveValueResourceTypeId = value;
        }

        void FromOutputHandler(string value)
        {
            SelectedOppIncentive.IncentiveValueOutputName = value;
        }

        /// <summary>
        /// The mouse arguments are ignored; the click only opens the formula editor through
        /// EditIncentiveValueFormula.
        /// </summary>
        void IncentiveValueFormulaBtnClickHandler(MouseEventArgs args)
        {
            EditIncentiveValueFormula();
        }

        /// <summary>
        /// Resolves the display name by matching mapping.OpportunityOutputId against the Id of each
        /// entry in AdditionalOpportunityOutputs and taking the first match. With no match it
        /// returns null, and the Name cell renders empty.
        /// </summary>
        private string GetOppOutputNameFromMapping(IncentiveToOpportunityOutputMappingDto mapping)
        {
            return AdditionalOpportunityOutputs.Where(y => y.Id == mapping.OpportunityOutputId).FirstOrDefault()?.Name;
        }

        /// <summary>
        /// Adds four read-only columns and one edit command column for
        /// IncentiveToOpportunityOutputMappingDto rows. It builds no grid, so it is meant to be
        /// supplied as the columns content of a grid built elsewhere.
        /// </summary>
        private void BuildGridColumnForEditOutputMapping(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that stay distinct within this builder so
            // Blazor's diff can match frames between renders; give any new column fresh, unused
            // numbers rather than computed ones.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Title", "Name");
            builder.AddAttribute(2, "Template", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.AddContent(3, GetOppOutputNameFromMapping(context as IncentiveToOpportunityOutputMappingDto));
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(4);
            builder.AddAttribute(5, "Title", "Output Name");
            builder.AddAttribute(6, "Template", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.AddContent(7, (context as IncentiveToOpportunityOutputMappingDto).IncentiveOutputName);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(8);
            builder.AddAttribute(9, "Title", "Value");
            builder.AddAttribute(10, "Template", (RenderFragment<object>)(context => contentBuilder =>
            {
                var mapping = context as IncentiveToOpportunityOutputMappingDto;
                // Long values are cut for display. A 60-character ActualValue shows its first 50
                // characters plus "...", 53 in all, while one of exactly 50 shows unchanged. The
                // Length check expects ActualValue to be a non-null string.
                contentBuilder.AddContent(11, mapping.ActualValue.Length > 50 ? mapping.ActualValue.Substring(0, 50) + "..." : mapping.ActualValue);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(12);
            builder.AddAttribute(13, "Title", "Max Value");
            builder.AddAttribute(14, "Template", (RenderFragment<object>)(context => contentBuilder =>
            {
                var mapping = context as IncentiveToOpportunityOutputMappingDto;
                // MaxValue uses the same 50-character cut and ellipsis, and also needs a non-null
                // string.
                contentBuilder.AddContent(15, mapping.MaxValue.Length > 50 ? mapping.MaxValue.Substring(0, 50) + "..." : mapping.MaxValue);
            }));
            builder.CloseComponent();

            // A narrow 65px column with one icon-only button. ShowInEdit false hides the button
            // while the row is in grid edit mode.
            builder.OpenComponent<GridCommandColumn>(16);
            builder.AddAttribute(17, "Title", "");
            builder.AddAttribute(18, "Width", "65px");
            builder.AddAttribute(19, "ChildContent", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.OpenComponent<GridCommandButton>(20);
                contentBuilder.AddAttribute(21, "Command", "EditOutputMapping");
                contentBuilder.AddAttribute(22, "Icon", (object)FontIcon.Edit);
                contentBuilder.AddAttribute(23, "ShowInEdit", false);
                // The handler receives the clicked row in GridCommandEventArgs, so
                // EditIncentiveToOpportunityOutputMapping can find which mapping to open.
                contentBuilder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, EditIncentiveToOpportunityOutputMapping));
                contentBuilder.AddAttribute(25, "Title", "Edit Incentive To Opportunity Output Mapping");
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Rows in this grid are rendered as they are, not cast to a DTO, so the Name cell shows
        /// whatever the row object's text form is.
        /// </summary>
        private void BuildAvailableRulesGridColumn(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Title", "Name");
            builder.AddAttribute(2, "Template", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.AddContent(3, context);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandColumn>(4);
            builder.AddAttribute(5, "Title", "Actions");
            builder.AddAttribute(6, "Width", "15%");
            builder.AddAttribute(7, "ChildContent", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.OpenComponent<GridCommandButton>(8);
                contentBuilder.AddAttribute(9, "Command", "AddRule");
                contentBuilder.AddAttribute(10, "Icon", (object)FontIcon.ArrowRight);
                contentBuilder.AddAttribute(11, "ShowInEdit", false);
                // Passes only e.Item, the clicked row, to AddRuleToSelectedRules. Together with
                // the selected-rules grid's left-arrow button this forms a move-right and
                // move-left pair between the two lists.
                contentBuilder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (GridCommandEventArgs e) => AddRuleToSelectedRules(e.Item)));
                contentBuilder.AddAttribute(13, "Title", "Add Rule to Selected Rules");
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }


        /// <summary>
        /// Mirrors the available-rules columns; only the command name, the arrow direction and the
        /// callback differ.
        /// </summary>
        private void BuildSelectedRulesGridColumn(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Title", "Name");
            builder.AddAttribute(2, "Template", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.AddContent(3, context);
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandColumn>(4);
            builder.AddAttribute(5, "Title", "Actions");
            builder.AddAttribute(6, "Width", "15%");
            builder.AddAttribute(7, "ChildContent", (RenderFragment<object>)(context => contentBuilder =>
            {
                contentBuilder.OpenComponent<GridCommandButton>(8);
                contentBuilder.AddAttribute(9, "Command", "RemoveRule");
                contentBuilder.AddAttribute(10, "Icon", (object)FontIcon.ArrowLeft);
                contentBuilder.AddAttribute(11, "ShowInEdit", false);
                // Hands the clicked row to RemoveRuleFromSelectedRules, the reverse of the move
                // done from the available-rules grid.
                contentBuilder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, (GridCommandEventArgs e) => RemoveRuleFromSelectedRules(e.Item)));
                contentBuilder.AddAttribute(13, "Title", "Remove Rule From Selected Rules");
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        void OnRowDrop(GridRowDropEventArgs<EquipmentSearchResultStyleDto> args)
        {
            // Forwards the drop event unchanged to OnRowDropHandler.
            OnRowDropHandler(args);
        }

        /// <summary>
        /// Unlike the column builders, this emits a heading and a complete TelerikGrid of
        /// EvaluationInputViewModel rows, with a toolbar, eight display columns and two command
        /// columns.
        /// </summary>
        private void BuildAdditionalInputsGrid(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h5>Add additional Opportunity specific inputs</h5>");
            builder.OpenComponent<TelerikGrid<EvaluationInputViewModel>>(1);
            // OrderBy gives a sorted sequence at each render without reordering
            // AdditionalOpportunityInputs. Inputs with DisplayOrder 3, 1, 2 show as 1, 2, 3
            // whatever their order in the list.
            builder.AddAttribute(2, "Data", AdditionalOpportunityInputs.OrderBy(x => x.DisplayOrder));
            builder.AddAttribute(3, "Height", "100%");
            builder.AddAttribute(4, "Resizable", true);
            builder.AddAttribute(5, "FilterMode", GridFilterMode.FilterMenu);
            // The toolbar button sets no Command; it acts only through OnClick, which calls
            // AddAdditionalOpportunityInput.
            builder.AddAttribute(6, "GridToolBarTemplate", (RenderFragment)(toolBarBuilder =>
            {
                toolBarBuilder.OpenComponent<GridCommandButton>(7);
                toolBarBuilder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddAdditionalOpportunityInput));
                toolBarBuilder.AddAttribute(9, "Icon", (object)FontIcon.Plus);
                // The button's visible label is supplied as ChildContent, next to the plus icon.
                toolBarBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(11, "Add Input")));
                toolBarBuilder.CloseComponent();
            }));
            builder.AddAttribute(12, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(13);
                columnsBuilder.AddAttribute(14, "Title", "Name");
                columnsBuilder.AddAttribute(15, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.AddContent(16, (context as EvaluationInputViewModel).Name);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(17);
                columnsBuilder.AddAttribute(18, "Title", "Type");
                columnsBuilder.AddAttribute(19, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.AddContent(20, (context as EvaluationInputViewModel).Type);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(21);
                columnsBuilder.AddAttribute(22, "Title", "Prerequisite Inputs");
                columnsBuilder.AddAttribute(23, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    // Prerequisites are joined with a comma and a space, so ["Width", "Depth"]
                    // shows as "Width, Depth" and an empty list shows an empty cell.
                    contentBuilder.AddContent(24, string.Join(", ", (context as EvaluationInputViewModel).ParentInputs));
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(25);
                columnsBuilder.AddAttribute(26, "Title", "Constraints");
                columnsBuilder.AddAttribute(27, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.AddContent(28, (context as EvaluationInputViewModel).Constraints);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(29);
                columnsBuilder.AddAttribute(30, "Title", "Required");
                columnsBuilder.AddAttribute(31, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    // The boolean flags in this column and the next three are written through
                    // AddContent, so they show as their text form, such as True or False, not as
                    // checkboxes.
                    contentBuilder.AddContent(32, (context as EvaluationInputViewModel).Required);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(33);
                columnsBuilder.AddAttribute(34, "Title", "Admin-Only View");
                columnsBuilder.AddAttribute(35, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.AddContent(36, (context as EvaluationInputViewModel).HideViewFromUser);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(37);
                columnsBuilder.AddAttribute(38, "Title", "Admin-Only Edit");
                columnsBuilder.AddAttribute(39, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.AddContent(40, (context as EvaluationInputViewModel).HideEditFromUser);
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(41);
                columnsBuilder.AddAttribute(42, "Title", "Show Help Content");
                columnsBuilder.AddAttribute(43, "Template", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.AddContent(44, (context as EvaluationInputViewModel).ShowHelpContent);
                }));
                columnsBuilder.CloseComponent();

                // Edit and remove sit in two separate 65px command columns, each holding one icon
                // button that is hidden while a row is in edit mode.
                columnsBuilder.OpenComponent<GridCommandColumn>(45);
                columnsBuilder.AddAttribute(46, "Title", "");
                columnsBuilder.AddAttribute(47, "Width", "65px");
                columnsBuilder.AddAttribute(48, "ChildContent", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.OpenComponent<GridCommandButton>(49);
                    contentBuilder.AddAttribute(50, "Command", "EditOpportunityInput");
                    contentBuilder.AddAttribute(51, "Icon", (object)FontIcon.Edit);
                    contentBuilder.AddAttribute(52, "ShowInEdit", false);
                    // EditAdditionalOpportunityInput gets the clicked row through the command
                    // arguments, in the same way as the mapping edit button.
                    contentBuilder.AddAttribute(53, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, EditAdditionalOpportunityInput));
                    contentBuilder.AddAttribute(54, "Title", "Edit Additional Opportunity Input");
                    contentBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridCommandColumn>(55);
                columnsBuilder.AddAttribute(56, "Title", "");
                columnsBuilder.AddAttribute(57, "Width", "65px");
                columnsBuilder.AddAttribute(58, "ChildContent", (RenderFragment<object>)(context => contentBuilder =>
                {
                    contentBuilder.OpenComponent<GridCommandButton>(59);
                    contentBuilder.AddAttribute(60, "Command", "RemoveOpportunityInput");
                    contentBuilder.AddAttribute(61, "Icon", (object)FontIcon.X);
                    contentBuilder.AddAttribute(62, "ShowInEdit", false);
                    // Removal goes through RemoveAdditionalOpportunityInput. Once that handler
                    // changes AdditionalOpportunityInputs and the component re-renders, the grid
                    // is rebuilt from the new list.
                    contentBuilder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RemoveAdditionalOpportunityInput));
                    contentBuilder.AddAttribute(64, "Title", "Remove Additional Opportunity Input");
                    contentBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
