/*
 * Builds the incentive-details section of the opportunity configuration page by writing elements
 * and Telerik components straight into a Blazor render tree. With no incentive templates it shows
 * one prompt and stops. Otherwise it renders a template picker and, once an opportunity incentive
 * is selected, editors for that incentive's quantity multiplier, resource type, output name,
 * formula, output mappings, rules and equipment result styles. Most inputs are two-way bound to
 * properties of SelectedOppIncentive or to SelectedIncentiveTemplateId, so user edits change that
 * shared component state directly, and a change handler such as OpportunityUpdated is attached
 * alongside. Grid command buttons pass the clicked row to edit, add and remove handlers on the
 * same component, and every list shown is read from component state at render time.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor.Components;
using Telerik.Blazor;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class OpportunityConfiguration : ComponentBase
    {
        /// <summary>
        /// Writes into the builder it is given, so it must be called during a render pass. The
        /// integer on each call is a sequence number that Blazor's diffing uses to match frames
        /// between renders. Each number must be unique within this method and fixed for its
        /// position. The if/else branches use separate ranges (175–176 against 177–189) so
        /// switching branches is seen as a structural change.
        /// </summary>
        private void RenderIncentiveDetails(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
        {
            // Null and empty are treated the same way. Either one shows only this hint and skips
            // every editor below, including the whole SelectedOppIncentive block, even if an
            // incentive is selected.
            if (CurrentIncentiveTemplates == null || CurrentIncentiveTemplates.Count == 0)
            {
                __builder4.AddMarkupContent(169, "<h5>Please select a Core Incentive Template from the General tab.</h5>");
                return;
            }
            // Outer row div. The col-10 div opened below is also left open across the if/else, and
            // both are closed together after it, so each branch must leave the builder balanced or
            // the later rows would be nested wrongly.
            __builder4.OpenElement(170, "div");
            // Blazor requires attributes to be added right after OpenElement and before any child
            // content, so the class goes on before the label markup is written.
            __builder4.AddAttribute(171, "class", "row form-group");
            __builder4.AddMarkupContent(172, "<div class=\"col-2\"><label>Incentive Template</label></div>\r\n                ");
            __builder4.OpenElement(173, "div");
            __builder4.AddAttribute(174, "class", "col-10");
            // With exactly one template there is nothing to choose, so its description is shown as
            // plain text. The null-conditional yields null when no template is selected, and
            // AddContent renders that as empty text.
            if (CurrentIncentiveTemplates.Count == 1)
            {
                __builder4.OpenElement(175, "label");
                __builder4.AddContent(176, SelectedIncentiveTemplate?.Description);
                __builder4.CloseElement();
            }
            else
            {
                // For two or more templates, a dropdown lists them by Description and stores the
                // chosen template's Id string in SelectedIncentiveTemplateId.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<IncentiveTemplateDto, string>>(177);
                __builder4.AddAttribute(178, "Width", "300px");
                __builder4.AddAttribute(179, "Data", CurrentIncentiveTemplates);
                __builder4.AddAttribute(180, "TextField", "Description");
                __builder4.AddAttribute(181, "ValueField", "Id");
                // OnChange is a Telerik callback separate from ValueChanged. The new value is
                // written back through ValueChanged, and DetailedIncentiveChanged is attached here
                // to react to the choice.
                __builder4.AddAttribute(182, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, DetailedIncentiveChanged));
                __builder4.AddAttribute(183, "Value", SelectedIncentiveTemplateId);
                // With Value and ValueExpression this forms Blazor's two-way binding triple.
                // ValueChanged assigns the picked value back to the field, and ValueExpression
                // identifies that field for form and validation use. Leaving out ValueChanged
                // would make the dropdown show a selection that never reaches the field.
                __builder4.AddAttribute(184, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedIncentiveTemplateId = __value, SelectedIncentiveTemplateId)));
                __builder4.AddAttribute(185, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => SelectedIncentiveTemplateId));
                // The popup list is capped at 200px and scrolls beyond that, while height auto
                // lets short lists shrink to fit. The other two dropdowns repeat the same
                // settings.
                __builder4.AddAttribute(186, "DropDownListSettings", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.DropDownListPopupSettings>(187);
                    __builder5.AddAttribute(188, "MaxHeight", "200px");
                    __builder5.AddAttribute(189, "Height", "auto");
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
            }
            // Closes the col-10 div and then the row div opened before the branch, in that order.
            __builder4.CloseElement();
            __builder4.CloseElement();
            // Everything below edits a single opportunity incentive, so none of it renders until
            // one is selected. A loaded template list alone is not enough.
            if(SelectedOppIncentive is not null)
            {
                __builder4.OpenElement(190, "div");
                __builder4.AddAttribute(191, "class", "row form-group");
                // The label's for attribute matches the checkbox Id set below, so clicking the
                // label toggles the checkbox.
                __builder4.AddMarkupContent(192, "<div class=\"col-2\"><label for=\"useIncentiveQuantityOutputMultiplier\">Use Incentive Quantity Output Multiplier</label></div>\r\n                  ");
                __builder4.OpenElement(193, "div");
                __builder4.AddAttribute(194, "class", "col-10");
                // Toggling writes the flag into
                // SelectedOppIncentive.UseIncentiveQuantityOutputMultiplier through ValueChanged.
                // OpportunityUpdated is attached as OnChange to react to the edit.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikCheckBox<bool>>(195);
                __builder4.AddAttribute(196, "Id", "useIncentiveQuantityOutputMultiplier");
                __builder4.AddAttribute(197, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, OpportunityUpdated));
                __builder4.AddAttribute(198, "Value", SelectedOppIncentive.UseIncentiveQuantityOutputMultiplier);
                __builder4.AddAttribute(199, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedOppIncentive.UseIncentiveQuantityOutputMultiplier = __value, SelectedOppIncentive.UseIncentiveQuantityOutputMultiplier)));
                __builder4.AddAttribute(200, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => SelectedOppIncentive.UseIncentiveQuantityOutputMultiplier));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(201, "\r\n                ");
                __builder4.OpenElement(202, "div");
                __builder4.AddAttribute(203, "class", "row form-group");
                __builder4.AddMarkupContent(204, "<div class=\"col-2\"><label for=\"resourcetype\">Incentive Value Resource Type</label></div>\r\n                  ");
                __builder4.OpenElement(205, "div");
                __builder4.AddAttribute(206, "class", "col-10");
                // Options come from the selected template's ResourceGroups. Each option is shown
                // by ResourceType and identified by ResourceTypeId, and that id string is what
                // gets stored in IncentiveValueResourceTypeId.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<IncentiveResourceGroupDTO, string>>(207);
                __builder4.AddAttribute(208, "Width", "300px");
                __builder4.AddAttribute(209, "Id", "resourcetype");
                __builder4.AddAttribute(210, "Data", SelectedIncentiveTemplate.ResourceGroups);
                __builder4.AddAttribute(211, "TextField", "ResourceType");
                __builder4.AddAttribute(212, "ValueField", "ResourceTypeId");
                // Unlike the neighbouring inputs, this one calls ResourceOutputTypeChanged rather
                // than OpportunityUpdated, so a change of resource type gets its own handler.
                __builder4.AddAttribute(213, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, ResourceOutputTypeChanged));
                __builder4.AddAttribute(214, "Value", SelectedOppIncentive.IncentiveValueResourceTypeId);
                __builder4.AddAttribute(215, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedOppIncentive.IncentiveValueResourceTypeId = __value, SelectedOppIncentive.IncentiveValueResourceTypeId)));
                __builder4.AddAttribute(216, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => SelectedOppIncentive.IncentiveValueResourceTypeId));
                __builder4.AddAttribute(217, "DropDownListSettings", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.DropDownListPopupSettings>(218);
                    __builder5.AddAttribute(219, "MaxHeight", "200px");
                    __builder5.AddAttribute(220, "Height", "auto");
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(221, "\r\n                ");
                __builder4.OpenElement(222, "div");
                __builder4.AddAttribute(223, "class", "row form-group");
                __builder4.AddMarkupContent(224, "<div class=\"col-2\"><label for=\"outputname\">Incentive Value Output Name</label></div>\r\n                  ");
                __builder4.OpenElement(225, "div");
                __builder4.AddAttribute(226, "class", "col-10");
                // The items are plain strings, so no TextField or ValueField is set. Each name is
                // both the text shown and the value stored in IncentiveValueOutputName.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<string, string>>(227);
                __builder4.AddAttribute(228, "Width", "300px");
                __builder4.AddAttribute(229, "Id", "outputname");
                // The list is read from AvailableIncentiveValueOutputNames on every render, so any
                // change to that collection appears the next time the section renders.
                __builder4.AddAttribute(230, "Data", AvailableIncentiveValueOutputNames);
                __builder4.AddAttribute(231, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, OpportunityUpdated));
                __builder4.AddAttribute(232, "Value", SelectedOppIncentive.IncentiveValueOutputName);
                __builder4.AddAttribute(233, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedOppIncentive.IncentiveValueOutputName = __value, SelectedOppIncentive.IncentiveValueOutputName)));
                __builder4.AddAttribute(234, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => SelectedOppIncentive.IncentiveValueOutputName));
                __builder4.AddAttribute(235, "DropDownListSettings", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.DropDownListPopupSettings>(236);
                    __builder5.AddAttribute(237, "MaxHeight", "200px");
                    __builder5.AddAttribute(238, "Height", "auto");
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(239, "\r\n                ");
                // The formula row shows the formula read-only in col-8, with an edit button in
                // col-2. The three columns fill the 12-column row.
                __builder4.OpenElement(240, "div");
                __builder4.AddAttribute(241, "class", "row form-group");
                __builder4.AddMarkupContent(242, "<div class=\"col-2\"><label for=\"outputname\">Incentive Value Additional Modifier Formula</label></div>\r\n                  ");
                __builder4.OpenElement(243, "div");
                __builder4.AddAttribute(244, "class", "col-8");
                // AddContent inserts text, not markup, so characters such as < in the formula are
                // shown literally.
                __builder4.AddContent(245, SelectedOppIncentive.IncentiveValueOutputAdditionalCalculation);
                __builder4.CloseElement();
                __builder4.AddMarkupContent(246, "\r\n                  ");
                __builder4.OpenElement(247, "div");
                __builder4.AddAttribute(248, "class", "col-2");
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(249);
                __builder4.AddAttribute(250, "Icon", (object)(FontIcon.Edit));
                // The click discards the mouse event and simply calls EditIncentiveValueFormula.
                // This button is the only way this view offers to change the formula.
                __builder4.AddAttribute(251, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => EditIncentiveValueFormula())));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(252, "\r\n                ");
                __builder4.OpenElement(253, "div");
                __builder4.AddAttribute(254, "class", "form-group");
                __builder4.AddMarkupContent(255, "<label>Incentive Outputs</label>\r\n                  ");
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<IncentiveToOpportunityOutputMappingDto>>(256);
                // Rows are sorted by the name of the opportunity output each mapping points to,
                // found by matching OpportunityOutputId against AdditionalOpportunityOutputs. A
                // mapping with no match gets a null key, and the default string comparer sorts
                // null first. OrderBy is stable, so mappings with equal names keep their stored
                // order, and ToList builds a new list on every render. For example, mappings to
                // outputs named "Rebate" and "Cap" plus one unmatched mapping render as the
                // unmatched one, then Cap, then Rebate.
                __builder4.AddAttribute(257, "Data", SelectedOppIncentive.AdditionalOutputs.OrderBy(x => AdditionalOpportunityOutputs.FirstOrDefault(y => y.Id == x.OpportunityOutputId)?.Name).ToList());
                __builder4.AddAttribute(258, "GridColumns", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(259);
                    __builder5.AddAttribute(260, "Title", "Name");
                    // The template runs once per row when the grid renders. It repeats the lookup
                    // used for sorting, so an unmatched mapping shows an empty Name cell. The row
                    // arrives as object and is cast back to the mapping type.
                    __builder5.AddAttribute(261, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.AddContent(262, AdditionalOpportunityOutputs.FirstOrDefault(y => y.Id == (context as IncentiveToOpportunityOutputMappingDto).OpportunityOutputId)?.Name);
                    }
                    ));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(263, "\r\n                      ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(264);
                    __builder5.AddAttribute(265, "Title", "Output Name");
                    __builder5.AddAttribute(266, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        // Shows the mapping's own IncentiveOutputName, with no lookup and no
                        // truncation.
                        __builder6.AddContent(267, (context as IncentiveToOpportunityOutputMappingDto).IncentiveOutputName);
                    }
                    ));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(268, "\r\n                      ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(269);
                    __builder5.AddAttribute(270, "Title", "Value");
                    __builder5.AddAttribute(271, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        // Values over 50 characters show their first 50 characters followed by
                        // "...", which keeps the cells short. A 72-character value appears as 53
                        // characters, while a value of exactly 50 characters is shown whole.
                        __builder6.AddContent(272, (context as IncentiveToOpportunityOutputMappingDto).ActualValue.Length > 50 ? (context as IncentiveToOpportunityOutputMappingDto).ActualValue.Substring(0, 50) + "..." : (context as IncentiveToOpportunityOutputMappingDto).ActualValue);
                    }
                    ));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(273, "\r\n                      ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(274);
                    __builder5.AddAttribute(275, "Title", "Max Value");
                    __builder5.AddAttribute(276, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        // Max Value uses the same 50-character cut as Value. For example, a
                        // 51-character maximum shows 50 characters plus the ellipsis.
                        __builder6.AddContent(277, (context as IncentiveToOpportunityOutputMappingDto).MaxValue.Length > 50 ? (context as IncentiveToOpportunityOutputMappingDto).MaxValue.Substring(0, 50) + "..." : (context as IncentiveToOpportunityOutputMappingDto).MaxValue);
                    }
                    ));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(278, "\r\n                      ");
                    // A narrow untitled column that holds only the mapping edit button.
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(279);
                    __builder5.AddAttribute(280, "Title", "");
                    __builder5.AddAttribute(281, "Width", "65px");
                    __builder5.AddAttribute(282, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(283);
                        __builder6.AddAttribute(284, "Command", "EditOutputMapping");
                        __builder6.AddAttribute(285, "Icon", (object)(FontIcon.Edit));
                        // ShowInEdit false hides the button while the row is in grid edit mode. On
                        // click, the GridCommandEventArgs, whose Item is the clicked mapping, go
                        // to EditIncentiveToOpportunityOutputMapping.
                        __builder6.AddAttribute(286, "ShowInEdit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder6.AddAttribute(287, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, new System.Action<Telerik.Blazor.Components.GridCommandEventArgs>(EditIncentiveToOpportunityOutputMapping))));
                        __builder6.AddAttribute(288, "Title", "Edit Incentive To Opportunity Output Mapping");
                        __builder6.CloseComponent();
                    }
                    ));
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(289, "\r\n                ");
                // Two side-by-side grids of rule names, with AvailableRules on the left and
                // SelectedRules on the right. In this view, rules move between them only through
                // the arrow buttons in each row.
                __builder4.OpenElement(290, "div");
                __builder4.AddAttribute(291, "class", "row form-group");
                __builder4.OpenElement(292, "div");
                __builder4.AddAttribute(293, "class", "col-6");
                __builder4.AddMarkupContent(294, "<label>Available Rules</label>\r\n                    ");
                // Each row item is a string, so the Name column template renders the row object
                // itself. Paging is off, so the whole list scrolls inside the fixed 400px height.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<string>>(295);
                __builder4.AddAttribute(296, "Data", AvailableRules);
                __builder4.AddAttribute(297, "Height", "400px");
                __builder4.AddAttribute(298, "Resizable", true);
                __builder4.AddAttribute(299, "Sortable", true);
                __builder4.AddAttribute(300, "Groupable", false);
                __builder4.AddAttribute(301, "FilterMode", Telerik.Blazor.GridFilterMode.FilterRow);
                __builder4.AddAttribute(302, "Reorderable", true);
                __builder4.AddAttribute(303, "Pageable", false);
                __builder4.AddAttribute(304, "GridColumns", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(305);
                    __builder5.AddAttribute(306, "Title", "Name");
                    __builder5.AddAttribute(307, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.AddContent(308, context);
                    }
                    ));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(309, "\r\n                        ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(310);
                    __builder5.AddAttribute(311, "Title", "Actions");
                    __builder5.AddAttribute(312, "Width", "15%");
                    __builder5.AddAttribute(313, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(314);
                        __builder6.AddAttribute(315, "Command", "AddRule");
                        __builder6.AddAttribute(316, "Icon", (object)(FontIcon.ArrowRight));
                        __builder6.AddAttribute(317, "ShowInEdit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        // The clicked row's string comes through e.Item and is passed to
                        // AddRuleToSelectedRules. The right arrow points toward the Selected Rules
                        // grid.
                        __builder6.AddAttribute(318, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, (Telerik.Blazor.Components.GridCommandEventArgs e) => AddRuleToSelectedRules(e.Item))));
                        __builder6.AddAttribute(319, "Title", "Add Rule to Selected Rules");
                        __builder6.CloseComponent();
                    }
                    ));
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(320, "\r\n                  ");
                __builder4.OpenElement(321, "div");
                __builder4.AddAttribute(322, "class", "col-6");
                __builder4.AddMarkupContent(323, "<label>Selected Rules</label>\r\n                    ");
                // Same layout and settings as the Available Rules grid, but bound to
                // SelectedRules.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<string>>(324);
                __builder4.AddAttribute(325, "Data", SelectedRules);
                __builder4.AddAttribute(326, "Height", "400px");
                __builder4.AddAttribute(327, "Resizable", true);
                __builder4.AddAttribute(328, "Sortable", true);
                __builder4.AddAttribute(329, "Groupable", false);
                __builder4.AddAttribute(330, "FilterMode", Telerik.Blazor.GridFilterMode.FilterRow);
                __builder4.AddAttribute(331, "Reorderable", true);
                __builder4.AddAttribute(332, "Pageable", false);
                __builder4.AddAttribute(333, "GridColumns", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(334);
                    __builder5.AddAttribute(335, "Title", "Name");
                    __builder5.AddAttribute(336, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.AddContent(337, context);
                    }
                    ));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(338, "\r\n                        ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(339);
                    __builder5.AddAttribute(340, "Title", "Actions");
                    __builder5.AddAttribute(341, "Width", "15%");
                    __builder5.AddAttribute(342, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(343);
                        __builder6.AddAttribute(344, "Command", "RemoveRule");
                        __builder6.AddAttribute(345, "Icon", (object)(FontIcon.ArrowLeft));
                        __builder6.AddAttribute(346, "ShowInEdit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        // The left arrow passes the clicked rule string to
                        // RemoveRuleFromSelectedRules, the reverse of the add button.
                        __builder6.AddAttribute(347, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, (Telerik.Blazor.Components.GridCommandEventArgs e) => RemoveRuleFromSelectedRules(e.Item))));
                        __builder6.AddAttribute(348, "Title", "Remove Rule From Selected Rules");
                        __builder6.CloseComponent();
                    }
                    ));
                    __builder5.CloseComponent();
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(349, "\r\n                ");
                __builder4.OpenElement(350, "div");
                __builder4.AddAttribute(351, "class", "row form-group");
                __builder4.OpenElement(352, "div");
                __builder4.AddAttribute(353, "class", "col-12");
                __builder4.AddMarkupContent(354, "<label>Post Equipment Properties</label>\r\n                    ");
                // Grid of the incentive's equipment search result styles. Rows can be reordered by
                // dragging and edited in a popup.
                __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<EquipmentSearchResultStyleDto>>(355);
                // Rows are shown in ascending Index order. With Sortable off, the user cannot
                // re-sort the columns, so the on-screen order follows Index. The data is a lazy
                // ordered sequence rather than a list, so it is evaluated each time the grid
                // enumerates it.
                __builder4.AddAttribute(356, "Data", SelectedOppIncentive.EquipmentSearchResultStyles.OrderBy(x => x.Index));
                __builder4.AddAttribute(357, "Pageable", false);
                __builder4.AddAttribute(358, "Sortable", false);
                __builder4.AddAttribute(359, "Groupable", false);
                __builder4.AddAttribute(360, "Resizable", true);
                __builder4.AddAttribute(361, "Reorderable", true);
                // A dropped row raises OnRowDropHandler with the drop arguments. Any new ordering
                // has to show up in the Index values, because the grid takes its order from Index
                // when it renders.
                __builder4.AddAttribute(362, "RowDraggable", true);
                __builder4.AddAttribute(363, "FilterMode", Telerik.Blazor.GridFilterMode.None);
                // Edit raises EditEquipmentSearchResultStyleHandler, Save raises
                // UpdateEquipmentSearchResultStyleHandler through OnUpdate, and Cancel raises
                // CancelEquipmentSearchResultStyleHandler. The edit form opens as a popup.
                __builder4.AddAttribute(364, "OnUpdate", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, UpdateEquipmentSearchResultStyleHandler));
                __builder4.AddAttribute(365, "OnEdit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, EditEquipmentSearchResultStyleHandler));
                __builder4.AddAttribute(366, "OnCancel", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, CancelEquipmentSearchResultStyleHandler));
                __builder4.AddAttribute(367, "EditMode", Telerik.Blazor.GridEditMode.Popup);
                __builder4.AddAttribute(368, "OnRowDrop", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridRowDropEventArgs<EquipmentSearchResultStyleDto>>(this, (Telerik.Blazor.Components.GridRowDropEventArgs<EquipmentSearchResultStyleDto> args) => OnRowDropHandler(args)));
                __builder4.AddAttribute(369, "GridSettings", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridRowDraggableSettings>(370);
                    // While a row is being dragged, its Name value is shown as the drag clue.
                    __builder5.AddAttribute(371, "DragClueField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Name"));
                    __builder5.CloseComponent();
                }
                ));
                __builder4.AddAttribute(372, "GridColumns", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(373);
                    __builder5.AddAttribute(374, "Title", "Name");
                    // Name is read-only, even in the popup. Only FriendlyName, IncludeInHeader and
                    // IncludeInLabel can be edited there.
                    __builder5.AddAttribute(375, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Name"));
                    __builder5.AddAttribute(376, "Editable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(377, "\r\n                        ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(378);
                    __builder5.AddAttribute(379, "Title", "Friendly Name");
                    __builder5.AddAttribute(380, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("FriendlyName"));
                    __builder5.AddAttribute(381, "Editable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(382, "\r\n                        ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(383);
                    __builder5.AddAttribute(384, "Title", "Include In Header");
                    // Fields are given as strings and matched to EquipmentSearchResultStyleDto
                    // properties by name. Renaming a property without updating its string leaves
                    // the column unbound.
                    __builder5.AddAttribute(385, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("IncludeInHeader"));
                    __builder5.AddAttribute(386, "Editable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(387, "\r\n                        ");
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(388);
                    __builder5.AddAttribute(389, "Title", "Include In Label");
                    __builder5.AddAttribute(390, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("IncludeInLabel"));
                    __builder5.AddAttribute(391, "Editable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder5.CloseComponent();
                    __builder5.AddMarkupContent(392, "\r\n                        ");
                    // Save and Cancel set ShowInEdit to true, so they appear only while a row is
                    // being edited. Edit leaves ShowInEdit at its default and shows only outside
                    // edit mode.
                    __builder5.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(393);
                    __builder5.AddAttribute(394, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder6) => {
                        __builder6.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(395);
                        __builder6.AddAttribute(396, "Command", "Save");
                        __builder6.AddAttribute(397, "Icon", (object)(FontIcon.Save));
                        __builder6.AddAttribute(398, "ShowInEdit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder6.AddAttribute(399, "Title", "Save");
                        __builder6.CloseComponent();
                        __builder6.AddMarkupContent(400, "\r\n                          ");
                        __builder6.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(401);
                        __builder6.AddAttribute(402, "Command", "Edit");
                        __builder6.AddAttribute(403, "Icon", (object)(FontIcon.Edit));
                        __builder6.AddAttribute(404, "Title", "Edit");
                        __builder6.CloseComponent();
                        __builder6.AddMarkupContent(405, "\r\n                          ");
                        __builder6.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(406);
                        __builder6.AddAttribute(407, "Command", "Cancel");
                        __builder6.AddAttribute(408, "Icon", (object)(FontIcon.X));
                        __builder6.AddAttribute(409, "ShowInEdit", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder6.AddAttribute(410, "Title", "Cancel");
                        __builder6.CloseComponent();
                    }
                    ));
                    __builder5.CloseComponent();
                }
                ));
                // Closes the grid, then the col-12 div and the row div, which balances the last
                // open elements of the incentive block.
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
            }
        }
    }
}
