/*
 * Builds the body of the add-measure window as a Blazor render tree, branching on the shared
 * SelectedMeasure state and on Process.QualifiedOpportunities. On the measure's default step it
 * shows either a dropdown of available opportunities or a summary of the chosen one. Once a
 * description is known, it adds one editor per visible incentive qualifier, an optional quantity
 * box and Close/Save buttons. Separately, whenever an opportunity GUID is set and a product or
 * additional-information step is not hidden, it renders a Telerik wizard whose steps and footer
 * buttons depend on which steps are hidden and on MeasureWizardIndex. Editors write straight into
 * the qualifier and measure objects through two-way bindings, and blur or change callbacks pass
 * the measure to the qualifier handlers. Rendering also writes state: it flips
 * ChangeSelectedMeasureDisplay, reorders qualifiers, copies their visibility and fills empty
 * dates.
 */
#nullable disable
using System;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class MeasureBuilderStepComponent : Telerik.Blazor.Components.Common.BaseComponent
    {
        /// <summary>
        /// Emits nothing when SelectedMeasure is null. The two top-level blocks are independent.
        /// The first needs IsOnDefaultStep and the second only a non-empty ProductOpportunityGuid,
        /// so both can render in one pass when a default-step measure already has an opportunity
        /// and a visible extra step.
        /// </summary>
        private void AddNewMeasureWindowContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __directive_builder)
        {
            // Everything before the wizard section is the default-step layout. When the measure is
            // not on its default step this whole block is skipped, and only the wizard below can
            // appear.
            if (SelectedMeasure != null && SelectedMeasure.IsOnDefaultStep)
            {
                // ChangeSelectedMeasureDisplay picks between two layouts: false shows the dropdown
                // of available measures, true shows a read-only label of the chosen one. The flag
                // is set further down once an opportunity description exists, so the switch shows
                // on the render after a selection.
                if (SelectedMeasure.ChangeSelectedMeasureDisplay == false)
                {
                    // The available-measures block is a form row holding a full-width heading
                    // column and a full-width dropdown column, with an optional error label as a
                    // third child.
                    __directive_builder.OpenElement(76, "div");
                    __directive_builder.AddAttribute(77, "class", "row row-margin form-group");
                    __directive_builder.AddAttribute(78, "style", @"margin-bottom: 1rem;");
                    __directive_builder.OpenElement(79, "div");
                    __directive_builder.AddAttribute(80, "class", "col-12");
                    __directive_builder.OpenElement(81, "label");
                    __directive_builder.AddMarkupContent(82, "<strong>Available Measures</strong>&nbsp;\r\n");
                    // The spinner sits inside the heading label next to its text for as long as
                    // IsOpportunityCardDataLoading is true.
                    if (SelectedMeasure.IsOpportunityCardDataLoading)
                    {
                        __directive_builder.AddMarkupContent(83, "<span class=\"spinner-border\" role=\"status\" style=\"margin-bottom: 2px; height: 1rem; width: 1rem;\"></span>");
                    }

                    __directive_builder.CloseElement();
                    __directive_builder.CloseElement();
                    __directive_builder.AddMarkupContent(84, "\r\n          ");
                    __directive_builder.OpenElement(85, "div");
                    __directive_builder.AddAttribute(86, "class", "col-12");
                    // The dropdown lists QualifiedOpportunities sorted by Index, shows Name,
                    // stores Guid and is bound to ProductOpportunityGuid; picking an item calls
                    // SelectMeasureOnClick with the new GUID. Filtering follows the channel's
                    // build style. OrderBy is stable, so entries with Indexes 2, 0, 1 appear as 0,
                    // 1, 2, and entries sharing an Index keep their list order.
                    __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikDropDownList_1<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.OpportunityViewModel, string>(__directive_builder, 87, 88, "input-control-color", 89, "100%", 90, Enumerable.ToList<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.OpportunityViewModel>(Enumerable.OrderBy<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.OpportunityViewModel, int>(Process.QualifiedOpportunities, (x) => x.Index)), 91, "Name", 92, "Guid", 93, SelectedMeasure.ProductOpportunityGuid, 94, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, (string? poGuid) => SelectMeasureOnClick(poGuid)), 95, Channel.ProjectBuildStyle.ShowFilterOnOpportunitySelectionDropDown, 96, "Select Available Measures", 97, string.IsNullOrEmpty(SelectedMeasure.ProductOpportunityGuid), 98, (context) => (__builder2) => {
                    // Each list item shows the opportunity name in bold followed by its
                    // description in small text, inside a div with line-height 1.2.
                    __builder2.OpenElement(99, "div");
                    __builder2.AddAttribute(100, "style", @"line-height: 1.2;");
                    __builder2.OpenElement(101, "strong");
                    __builder2.AddContent(102, context.Name);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(103, "&nbsp;&nbsp");
                    __builder2.OpenElement(104, "small");
                    __builder2.AddContent(105, context.Description);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                , 106, (__builder2) => {
                    // The popup height follows its content up to 250px.
                    __builder2.OpenComponent<Telerik.Blazor.Components.DropDownListPopupSettings>(107);
                    __builder2.AddAttribute(108, "Height", "auto");
                    __builder2.AddAttribute(109, "MaxHeight", "250px");
                    __builder2.CloseComponent();
                }
                );
                    __directive_builder.CloseElement();
                    // A non-empty SelectedMeasure.ErrorMessage is shown under the control with an
                    // exclamation icon; null or empty hides it. The summary layout below repeats
                    // the same rule.
                    if (!string.IsNullOrEmpty(SelectedMeasure.ErrorMessage))
                    {
                        __directive_builder.OpenElement(110, "label");
                        __directive_builder.AddAttribute(111, "class", "col-12");
                        __directive_builder.OpenComponent<InputValidationError>(112);
                        __directive_builder.AddAttribute(113, "Icon", Telerik.FontIcons.FontIcon.ExclamationCircle);
                        __directive_builder.AddAttribute(114, "ErrorMessage", SelectedMeasure.ErrorMessage);
                        __directive_builder.CloseComponent();
                        __directive_builder.CloseElement();
                    }

                    __directive_builder.CloseElement();
                }

                else
                {
                    __directive_builder.OpenElement(115, "div");
                    __directive_builder.AddAttribute(116, "class", "row row-margin form-group");
                    __directive_builder.AddAttribute(117, "style", @"margin-bottom: 1rem;");
                    // FirstOrDefault tolerates a GUID that is not in the qualified list.
                    // selectedOpportunity is then null, and the right-hand column renders empty.
                    var selectedOpportunity = Process.QualifiedOpportunities.FirstOrDefault(x => x.Guid == SelectedMeasure.ProductOpportunityGuid);
                    __directive_builder.OpenElement(118, "div");
                    // On mobile both columns take the full width and stack. Otherwise they split 4
                    // and 8 of the 12 grid columns, the same split used by every qualifier row
                    // below.
                    __directive_builder.AddAttribute(119, "class", ScaleToMobile ? "col-12" : "col-4");
                    __directive_builder.OpenElement(120, "label");
                    __directive_builder.AddMarkupContent(121, "<strong>Selected Measure</strong>&nbsp;\r\n");
                    if (SelectedMeasure.IsOpportunityCardDataLoading)
                    {
                        __directive_builder.AddMarkupContent(122, "<span class=\"spinner-border\" role=\"status\" style=\"margin-bottom: 2px; height: 1rem; width: 1rem;\"></span>");
                    }

                    __directive_builder.CloseElement();
                    __directive_builder.CloseElement();
                    __directive_builder.AddMarkupContent(123, "\r\n          ");
                    __directive_builder.OpenElement(124, "div");
                    __directive_builder.AddAttribute(125, "class", ScaleToMobile ? "col-12" : "col-8");
                    if (selectedOpportunity != null)
                    {
                        __directive_builder.OpenElement(126, "label");
                        __directive_builder.OpenElement(127, "strong");
                        // The text joins the measure's CardTitle with the opportunity's own
                        // description. For example, a CardTitle of Lighting gives "Lighting - "
                        // followed by the description.
                        __directive_builder.AddContent(128, $"{SelectedMeasure.CardTitle} - ");
                        __directive_builder.CloseElement();
                        __directive_builder.AddContent(129, selectedOpportunity?.Description);
                        __directive_builder.CloseElement();
                    }

                    __directive_builder.CloseElement();
                    if (!string.IsNullOrEmpty(SelectedMeasure.ErrorMessage))
                    {
                        __directive_builder.OpenElement(130, "label");
                        __directive_builder.AddAttribute(131, "class", "col-12");
                        __directive_builder.OpenComponent<InputValidationError>(132);
                        __directive_builder.AddAttribute(133, "Icon", Telerik.FontIcons.FontIcon.ExclamationCircle);
                        __directive_builder.AddAttribute(134, "ErrorMessage", SelectedMeasure.ErrorMessage);
                        __directive_builder.CloseComponent();
                        __directive_builder.CloseElement();
                    }

                    __directive_builder.CloseElement();
                }

                // The qualifier section appears only once the measure carries an opportunity
                // description. Because ChangeSelectedMeasureDisplay is set during the render, the
                // quantity and footer checks below already see true in this pass. The
                // dropdown/summary choice above, already made, changes only on the next render.
                if (!string.IsNullOrEmpty(SelectedMeasure.ProductOpportunityDescription))
                {
                    SelectedMeasure.ChangeSelectedMeasureDisplay = true;
                    // Qualifier editors are left out while the confirm-measure-change dialog is
                    // open or when IsQualifiersVisible is false.
                    if (SelectedMeasure.IsQualifiersVisible && IsConfirmMeasureChangeDialogVisible == false && SelectedMeasure.IsOnDefaultStep)
                    {
                        // First needs the selected GUID to be in QualifiedOpportunities; unlike
                        // the summary lookup above, a missing entry throws here.
                        // incentiveDisplayInputs is a deferred query, so each First below filters
                        // and sorts the opportunity's display inputs again.
                        var currentOpportunity = Process.QualifiedOpportunities.First(x => x.Guid == SelectedMeasure.ProductOpportunityGuid);
                        // Only display inputs whose source is Incentive are considered, in Index
                        // order, and they supply labels and options for the rows below.
                        var incentiveDisplayInputs = currentOpportunity.DisplayInputs.Where(x => x.DisplayInputSource == DisplayInputSource.Incentive).OrderBy(x => x.Index);

                        // The list is re-sorted only while every entry is visible; once any
                        // qualifier is hidden the existing order is kept. The key is the Index of
                        // each qualifier's mapped display input, so inputs with Index 3, 1, 2 give
                        // the order 1, 2, 3. Every qualifier must map to an incentive display
                        // input, or First throws.
                        if (SelectedMeasure.IncentiveQualifiersOrderedByVisibility.All(x => x.IsVisible))
                        {
                            // Set the orderedqualifier visibility order based on the display input to get the initial order.
                            SelectedMeasure.IncentiveQualifiersOrderedByVisibility = SelectedMeasure.IncentiveQualifiersOrderedByVisibility
                                .OrderBy(x => incentiveDisplayInputs.First(y => y.Guid == x.InputMappingId).Index).ToList();
                        }

                        // Non-logic inputs are skipped, so only logic qualifiers get editors, in
                        // the order held by the ordered list.
                        foreach (var orderedQualifier in SelectedMeasure.IncentiveQualifiersOrderedByVisibility.Where(x => !x.IsNonLogicInput))
                        {
                            // The matching incentive display input supplies the row label, the
                            // enumeration's managed options and the GUID used to find the live
                            // qualifier.
                            var displayInput = incentiveDisplayInputs.First(x => x.Guid == orderedQualifier.InputMappingId);
                            QualifierDto? qualifier = null;
                            ApplicationInputDto? applicationInput = null;

                            // qualifier and applicationInput stay null when the measure has no
                            // IncentiveQualifier or none of its qualifiers maps to this display
                            // input. The row is then skipped.
                            if (SelectedMeasure.IncentiveQualifier?.Qualifiers.Any(x => x.InputMappingId == displayInput.Guid) == true)
                            {
                                qualifier = SelectedMeasure.IncentiveQualifier.Qualifiers.First(x => x.InputMappingId == displayInput.Guid);
                                // The ordered entry's visibility is copied onto the live qualifier
                                // on every render, so the live qualifier follows whatever the
                                // ordered list says.
                                qualifier.IsVisible = orderedQualifier.IsVisible;

                                // Help content comes from the incentive template whose Id equals
                                // the measure's IncentiveQualifier Id, then from its input with
                                // the qualifier's Name. A null at any step leaves applicationInput
                                // null, and no help icon is drawn.
                                applicationInput = SelectApplicationProcess?.ApplicationDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == SelectedMeasure.IncentiveQualifier.Id)?.IncentiveInputs.FirstOrDefault(x => x.Name == qualifier.Name);
                            }

                            // A row is drawn only for a found qualifier whose copied visibility is
                            // true. Hidden qualifiers keep their values but get no editor.
                            if (qualifier?.IsVisible == true)
                            {
                                __directive_builder.OpenElement(135, "div");
                                __directive_builder.AddAttribute(136, "class", "row row-margin form-group");
                                __directive_builder.AddAttribute(137, "style", @"margin-bottom: 1rem;");
                                {
                                    __directive_builder.OpenElement(138, "div");
                                    __directive_builder.AddAttribute(139, "class", ScaleToMobile ? "col-12" : "col-4");
                                    __directive_builder.OpenElement(140, "label");
                                    __directive_builder.OpenElement(141, "strong");
                                    __directive_builder.AddContent(142, displayInput.FriendlyName);
                                    __directive_builder.CloseElement();
                                    __directive_builder.CloseElement();
                                    // The tooltip and info icon are added only when the
                                    // application input's ShowHelpContent is true.
                                    if (applicationInput?.ShowHelpContent == true)
                                    {
                                        // The tooltip attaches through the class selector
                                        // .tooltip-constraints on hover, opens to the right, and
                                        // takes its text from the target's title attribute.
                                        __directive_builder.OpenComponent<Telerik.Blazor.Components.TelerikTooltip>(143);
                                        __directive_builder.AddAttribute(144, "Class", "tooltip-helper");
                                        __directive_builder.AddAttribute(145, "TargetSelector", ".tooltip-constraints");
                                        __directive_builder.AddAttribute(146, "ShowOn", Telerik.Blazor.TooltipShowEvent.Hover);
                                        __directive_builder.AddAttribute(147, "Position", Telerik.Blazor.TooltipPosition.Right);
                                        __directive_builder.AddAttribute(148, "Template", (Microsoft.AspNetCore.Components.RenderFragment<Telerik.Blazor.Components.TooltipTemplateContext>)((context) => (__builder2) => {
                                            if (!string.IsNullOrEmpty(context.Title))
                                            {
                                                // The title is cast to MarkupString, so
                                                // HelpContentHTML renders as HTML markup rather than
                                                // escaped text; an empty title renders nothing.
                                                __builder2.AddContent(149, (Microsoft.AspNetCore.Components.MarkupString)(context.Title));
                                            }
                                        }
                                        ));
                                        __directive_builder.CloseComponent();
                                        __directive_builder.AddMarkupContent(150, "\r\n                    ");
                                        __directive_builder.OpenElement(151, "span");
                                        __directive_builder.AddAttribute(152, "class", "tooltip-constraints");
                                        // The span's title attribute carries HelpContentHTML for
                                        // the tooltip to read, and the info icon inside it is the
                                        // hover target.
                                        __directive_builder.AddAttribute(153, "title", applicationInput.HelpContentHTML);
                                        __directive_builder.AddMarkupContent(154, "<span class=\"k-icon k-i-info-circle\" style=\"cursor: pointer; margin-bottom: 2px; margin-left: 5px;\"></span>");
                                        __directive_builder.CloseElement();
                                    }

                                    __directive_builder.CloseElement();
                                    __directive_builder.AddMarkupContent(155, "\r\n                ");
                                    __directive_builder.OpenElement(156, "div");
                                    // The editor column is right-aligned on desktop but not on
                                    // mobile.
                                    __directive_builder.AddAttribute(157, "class", ScaleToMobile ? "col-12" : "col-8 text-right");

                                    // The concrete qualifier type picks the editor: text, numeric,
                                    // date, boolean dropdown or enumeration dropdown. A qualifier
                                    // of any other type gets an empty editor column. Each editor
                                    // two-way binds the qualifier's Value and awaits
                                    // OpportunityIncentiveQualifierOnBlurHandler with the whole
                                    // measure from its blur or change callback.
                                    if (qualifier is StringQualifierDto stringQualifier)
                                    {
                                        __directive_builder.OpenComponent<Telerik.Blazor.Components.TelerikTextBox>(158);
                                        __directive_builder.AddAttribute(159, "Width", "100%");
                                        __directive_builder.AddAttribute(160, "Title", displayInput.FriendlyName);
                                        __directive_builder.AddAttribute(161, "OnBlur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async (_) => await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure)));
                                        __directive_builder.AddAttribute(162, "Value", stringQualifier.Value);
                                        // ValueChanged writes typed text straight into
                                        // stringQualifier.Value. ValueExpression points at the
                                        // same property, so the field can be identified for
                                        // validation.
                                        __directive_builder.AddAttribute(163, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (__value) => stringQualifier.Value = __value, stringQualifier.Value)));
                                        __directive_builder.AddAttribute(164, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => stringQualifier.Value));
                                        __directive_builder.CloseComponent();
                                    }
                                    else if (qualifier is NumberQualifierDto numberQualifier)
                                    {
                                        // The numeric editor binds a nullable decimal, so clearing
                                        // it stores null in numberQualifier.Value; its blur runs
                                        // the same incentive handler.
                                        __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikNumericTextBox_2<decimal?>(__directive_builder, 165, 166, "100%", 167, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async (_) => await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure)), 168, false, 169, 2, 170, numberQualifier.Value, 171, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<decimal?>(this, (__value) => numberQualifier.Value = __value, numberQualifier.Value)), 172, (System.Linq.Expressions.Expression<System.Func<decimal?>>)(() => numberQualifier.Value));
                                    }
                                    else if (qualifier is DateQualifierDto dateQualifier)
                                    {
                                        // An empty date is filled with the current UTC date and
                                        // time before binding. The qualifier therefore holds a
                                        // value after the first render even if the picker is never
                                        // opened.
                                        if (dateQualifier.Value == null) dateQualifier.Value = DateTime.UtcNow;
                                        __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikDatePicker_3<DateTime?>(__directive_builder, 173, 174, "100%", 175, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, async (_) => await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure)), 176, dateQualifier.Value, 177, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DateTime?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<DateTime?>(this, (__value) => dateQualifier.Value = __value, dateQualifier.Value)), 178, (System.Linq.Expressions.Expression<System.Func<DateTime?>>)(() => dateQualifier.Value));
                                    }
                                    else if (qualifier is BooleanQualifierDto booleanQualifier)
                                    {
                                        // The boolean dropdown takes its items from
                                        // booleanQualifier.Options, showing Text and binding Value
                                        // as bool?. Its object-typed callback awaits the incentive
                                        // handler.
                                        __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikDropDownList_4<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers.BooleanDropDownDataDto, System.Nullable<System.Boolean>>(__directive_builder, 179, 180, "100%", 181, booleanQualifier.Options, 182, "Text", 183, "Value", 184, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, async (_) => await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure)), 185, booleanQualifier.Value, 186, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool?>(this, (__value) => booleanQualifier.Value = __value, booleanQualifier.Value)), 187, (System.Linq.Expressions.Expression<System.Func<bool?>>)(() => booleanQualifier.Value), 188, (__builder2) => {
                                            // This popup sizes to its content with no height cap,
                                            // unlike the other dropdowns here, which stop at
                                            // 250px.
                                            __builder2.OpenComponent<Telerik.Blazor.Components.DropDownListPopupSettings>(189);
                                            __builder2.AddAttribute(190, "Height", "auto");
                                            __builder2.CloseComponent();
                                        }
                                        );
                                    }
                                    else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                                    {
                                        // Choices come from the SelectedInputOptionSubsets entry
                                        // keyed "[Incentive.Inputs." + qualifier name + "]", so a
                                        // qualifier named Size reads "[Incentive.Inputs.Size]".
                                        // They are then narrowed to the values in the display
                                        // input's ManagedOptions. SingleOrDefault throws if more
                                        // than one entry has that key.
                                        __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikDropDownList_5<string, string>(__directive_builder, 191, 192, "100%", 193, SelectedInputOptionSubsets.SingleOrDefault(x => x.Key == $"[Incentive.Inputs.{enumerationQualifier.Name}]").Value?.Where(x => displayInput.ManagedOptions.Contains(x)), 194, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, async (_) => await OpportunityIncentiveQualifierOnBlurHandler(SelectedMeasure)), 195, Telerik.Blazor.DropDownScrollMode.Scrollable, 196, enumerationQualifier.Value, 197, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (__value) => enumerationQualifier.Value = __value, enumerationQualifier.Value)), 198, (System.Linq.Expressions.Expression<System.Func<string>>)(() => enumerationQualifier.Value), 199, (__builder2) => {
                                            __builder2.OpenComponent<Telerik.Blazor.Components.DropDownListPopupSettings>(200);
                                            __builder2.AddAttribute(201, "Height", "auto");
                                            __builder2.AddAttribute(202, "MaxHeight", "250px");
                                            __builder2.CloseComponent();
                                        }
                                        );
                                    }

                                    __directive_builder.CloseElement();
                                    __directive_builder.CloseElement();
                                }
                            }
                        }

                        // The quantity row appears on the default step only when the product and
                        // additional-information steps are both hidden, in which case no wizard
                        // renders below, and when the opportunity lets the user change quantity.
                        if (SelectedMeasure.HideAdditionalInfo && SelectedMeasure.HideSelectEquipment && currentOpportunity.UserCanModifyQuantity && SelectedMeasure.ChangeSelectedMeasureDisplay && SelectedMeasure.IsQualifiersVisible && IsConfirmMeasureChangeDialogVisible == false)
                        {
                            // Quantity
                            int maxQuantity = 100;
                            // A MaxQuantity of zero or below falls back to the cap of 100. For
                            // example, MaxQuantity 0 gives a range of 1 to 100, and MaxQuantity 12
                            // gives 1 to 12.
                            if (currentOpportunity.MaxQuantity > 0)
                            {
                                maxQuantity = currentOpportunity.MaxQuantity;
                            }

                            __directive_builder.OpenElement(203, "div");
                            __directive_builder.AddAttribute(204, "class", "row row-margin form-group");
                            {
                                __directive_builder.OpenElement(205, "div");
                                __directive_builder.AddAttribute(206, "class", ScaleToMobile ? "col-12" : "col-4");
                                __directive_builder.OpenElement(207, "label");
                                __directive_builder.OpenElement(208, "strong");
                                // The label shows the cap, for example "Quantity (max: 100)",
                                // followed by a red asterisk.
                                __directive_builder.AddContent(209, "Quantity (max: ");
                                __directive_builder.AddContent(210, maxQuantity);
                                __directive_builder.AddContent(211, ")");
                                __directive_builder.CloseElement();
                                __directive_builder.AddMarkupContent(212, "&nbsp;\r\n                  ");
                                __directive_builder.AddMarkupContent(213, "<span style=\"color: #B30000;\">*</span>");
                                __directive_builder.CloseElement();
                                __directive_builder.CloseElement();
                                __directive_builder.AddMarkupContent(214, "\r\n              ");
                                __directive_builder.OpenElement(215, "div");
                                __directive_builder.AddAttribute(216, "class", ScaleToMobile ? "col-12" : "col-8");
                                // The editor bound range is 1 to maxQuantity, and quantity
                                // blur re-runs qualifier evaluation synchronously through Process.
                                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikNumericTextBox_6<int>(__directive_builder, 217, 218, false, 219, "100%", 220, 1, 221, maxQuantity, 222, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, (object? _) =>
                                {
                                    // This calls Process's handler directly with the application
                                    // process, submittal, channel and option subsets. The
                                    // qualifier editors instead await the component's handler with
                                    // only the measure.
                                    Process.OpportunityQualifierOnBlurHandler(SelectedMeasure, SelectApplicationProcess, SubmittalDto, Channel, SelectedInputOptionSubsets);
                                }), 223, SelectedMeasure.Quantity, 224, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, (__value) => SelectedMeasure.Quantity = __value, SelectedMeasure.Quantity)), 225, (System.Linq.Expressions.Expression<System.Func<System.Int32>>)(() => SelectedMeasure.Quantity));
                                __directive_builder.CloseElement();
                                __directive_builder.CloseElement();
                            }
                        }

                        // The completion prompt shows while the opportunity has any incentive
                        // display inputs and the measure reports its logic inputs incomplete. An
                        // opportunity with none never shows it.
                        if (incentiveDisplayInputs.Any() && SelectedMeasure.AreAllIncentiveLogicInputsComplete == false)
                        {
                            __directive_builder.AddMarkupContent(226, "<br>\r\n            ");
                            __directive_builder.AddMarkupContent(227, "<label class=\"row row-margin form-group\"><em class=\"col-12\">Please complete all fields to continue with product selection.</em></label>");
                        }
                    }
                }

                // With a chosen measure and visible qualifiers, the footer has Close and Save.
                // Otherwise, for example before a selection or while the confirm dialog is open,
                // it has only Close.
                if (SelectedMeasure.ChangeSelectedMeasureDisplay && SelectedMeasure.IsQualifiersVisible && IsConfirmMeasureChangeDialogVisible == false)
                {
                    // The Close Button that will be shown while there is a product already selected
                    __directive_builder.OpenElement(228, "div");
                    __directive_builder.AddAttribute(229, "class", "col-12 text-right");
                    __directive_builder.OpenComponent<Telerik.Blazor.Components.TelerikButton>(230);
                    // Close only clears IsAddNewMeasureModalDialogVisible. Edits already written
                    // into the measure through the bindings stay as they are.
                    __directive_builder.AddAttribute(231, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                    {
                        IsAddNewMeasureModalDialogVisible = false;
                    }));
                    // Close is disabled while IsValidatingMeasure is true, which is also when Save
                    // shows its spinner.
                    __directive_builder.AddAttribute(232, "Enabled", !SelectedMeasure.IsValidatingMeasure);
                    __directive_builder.AddAttribute(233, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(234, "Close");
                    }));
                    __directive_builder.CloseComponent();
                    __directive_builder.AddMarkupContent(235, "\r\n          ");
                    __directive_builder.OpenComponent<Telerik.Blazor.Components.TelerikButton>(236);
                    __directive_builder.AddAttribute(237, "Class", "primary-button");
                    // Save needs validation idle and all incentive logic inputs complete, and
                    // SaveMeasure is bound directly as its click handler.
                    __directive_builder.AddAttribute(238, "Enabled", !SelectedMeasure.IsValidatingMeasure && SelectedMeasure.AreAllIncentiveLogicInputsComplete);
                    __directive_builder.AddAttribute(239, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveMeasure));
                    __directive_builder.AddAttribute(240, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        // The label becomes a spinner with "Saving..." while IsValidatingMeasure
                        // is set, and "Save" otherwise.
                        if (SelectedMeasure.IsValidatingMeasure)
                        {
                            __builder2.AddMarkupContent(241, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n              ");
                            __builder2.AddMarkupContent(242, "<span>Saving...</span>");
                        }

                        else
                        {
                            __builder2.AddMarkupContent(243, "<span>Save</span>");
                        }
                    }
                    ));
                    __directive_builder.CloseComponent();
                    __directive_builder.CloseElement();
                }

                else
                {
                    // This Close-only footer uses the same hide-window action and the same disable
                    // rule as the one above.
                    __directive_builder.OpenElement(244, "div");
                    __directive_builder.AddAttribute(245, "class", "col-12 text-right");
                    __directive_builder.OpenComponent<Telerik.Blazor.Components.TelerikButton>(246);
                    __directive_builder.AddAttribute(247, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                    {
                        IsAddNewMeasureModalDialogVisible = false;
                    }));
                    __directive_builder.AddAttribute(248, "Enabled", !SelectedMeasure.IsValidatingMeasure);
                    __directive_builder.AddAttribute(249, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(250, "Close");
                    }));
                    __directive_builder.CloseComponent();
                    __directive_builder.CloseElement();
                }
            }

            // This section does not depend on IsOnDefaultStep. It needs only a chosen opportunity
            // GUID, at least one of the product or additional-information steps, and
            // CanShowWizard. When both extra steps are hidden, the default-step layout above
            // handles quantity and saving instead.
            if (SelectedMeasure != null && !string.IsNullOrEmpty(SelectedMeasure.ProductOpportunityGuid))
            {
                if (!SelectedMeasure.HideSelectEquipment || !SelectedMeasure.HideAdditionalInfo)
                {
                    if (SelectedMeasure.CanShowWizard)
                    {
                        // Navigation Wizard to Setup Step Components
                        __directive_builder.OpenComponent<Telerik.Blazor.Components.TelerikWizard>(251);
                        // The current step is two-way bound to MeasureWizardIndex, which Previous
                        // also decrements. The index counts only rendered steps, so with the
                        // product step hidden, index 1 is Additional Information.
                        __directive_builder.AddAttribute(252, "Value", MeasureWizardIndex);
                        __directive_builder.AddAttribute(253, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, (__value) => MeasureWizardIndex = __value, MeasureWizardIndex)));
                        __directive_builder.AddAttribute(254, "WizardSettings", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                        {
                            __builder2.OpenComponent<Telerik.Blazor.Components.WizardStepperSettings>(255);
                            // The non-linear stepper lets the user pick steps out of order,
                            // subject to each step's Disabled flag.
                            __builder2.AddAttribute(256, "Linear", false);
                            __builder2.CloseComponent();
                        }
                        ));
                        __directive_builder.AddAttribute(257, "WizardSteps", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                        {
                            // Select Measure is always the first step, at index 0, and its content
                            // comes from RenderSelectMeasureStep.
                            __builder2.OpenComponent<Telerik.Blazor.Components.WizardStep>(258);
                            __builder2.AddAttribute(259, "Label", "Select Measure");
                            __builder2.AddAttribute(260, "Content", new Microsoft.AspNetCore.Components.RenderFragment(RenderSelectMeasureStep));
                            __builder2.CloseComponent();
                            // The product step is added only when equipment selection is not
                            // hidden, and it can still be shown disabled through
                            // DisableSelectEquipment.
                            if (SelectedMeasure != null && SelectedMeasure.HideSelectEquipment == false)
                            {
                                __builder2.OpenComponent<Telerik.Blazor.Components.WizardStep>(355);
                                __builder2.AddAttribute(356, "Label", "Select Product");
                                __builder2.AddAttribute(357, "Disabled", SelectedMeasure.DisableSelectEquipment);
                                __builder2.AddAttribute(358, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                {
                                    // First needs the chosen GUID to be among
                                    // QualifiedOpportunities when this step's content renders. The
                                    // opportunity then decides whether a quantity box follows.
                                    var selectedOpportunity = Process.QualifiedOpportunities.First(x => x.Guid == SelectedMeasure.ProductOpportunityGuid);
                                    __builder3.OpenElement(359, "div");
                                    __builder3.AddAttribute(360, "class", "row row-margin form-group");
                                    __builder3.OpenElement(361, "div");
                                    __builder3.AddAttribute(362, "class", "col-4");
                                    __builder3.OpenElement(363, "label");
                                    __builder3.OpenElement(364, "strong");
                                    // The label text is looked up for the channel's build style
                                    // under the key postEquipmentLabel.
                                    __builder3.AddContent(365, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentLabel"));
                                    __builder3.CloseElement();
                                    __builder3.AddMarkupContent(366, "&nbsp;\r\n                      ");
                                    __builder3.AddMarkupContent(367, "<span style=\"color: #B30000;\">*</span>");
                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    __builder3.AddMarkupContent(368, "\r\n                  ");
                                    __builder3.OpenElement(369, "div");
                                    __builder3.AddAttribute(370, "class", "col-8");
                                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(371);
                                    // The button opens the equipment search through
                                    // PostEquipmentSelectionButtonOnClickHandler and is disabled
                                    // while IsPostEquipmentSearchWindowLoading is true. Its text
                                    // is "Change Model" once a PostEquipment value exists and
                                    // "Select Model" before that.
                                    __builder3.AddAttribute(372, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async (_) => await PostEquipmentSelectionButtonOnClickHandler(SelectedMeasure)));
                                    __builder3.AddAttribute(373, "Enabled", !SelectedMeasure.IsPostEquipmentSearchWindowLoading);
                                    __builder3.AddAttribute(374, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                                    {
                                        if (!string.IsNullOrEmpty(SelectedMeasure.IncentiveQualifier?.PostEquipment))
                                        {
                                            __builder4.AddMarkupContent(375, "<span>Change Model</span>");
                                        }

                                        else
                                        {
                                            __builder4.AddMarkupContent(376, "<span>Select Model</span>");
                                        }
                                    }
                                    ));
                                    __builder3.CloseComponent();
                                    __builder3.AddMarkupContent(377, "\r\n\r\n                    ");
                                    __builder3.OpenElement(378, "label");
                                    // After the button, the chosen model's
                                    // PostEquipmentDescription is shown in italics. When no
                                    // PostEquipment is set, the build style's
                                    // postEquipmentNotSelectedText is shown instead. A
                                    // non-breaking space comes first.
                                    if (!string.IsNullOrEmpty(SelectedMeasure.IncentiveQualifier?.PostEquipment))
                                    {
                                        __builder3.OpenElement(379, "span");
                                        __builder3.AddContent(380, "\u00A0");
                                        __builder3.OpenElement(381, "em");
                                        __builder3.AddContent(382, SelectedMeasure.IncentiveQualifier.PostEquipmentDescription);
                                        __builder3.CloseElement();
                                        __builder3.CloseElement();
                                    }

                                    else
                                    {
                                        __builder3.OpenElement(383, "span");
                                        __builder3.AddContent(384, "\u00A0");
                                        __builder3.OpenElement(385, "em");
                                        __builder3.AddContent(386, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentNotSelectedText"));
                                        __builder3.CloseElement();
                                        __builder3.CloseElement();
                                    }

                                    __builder3.CloseElement();
                                    // A spinner follows the description label in the same column
                                    // while the search window loads.
                                    if (SelectedMeasure.IsPostEquipmentSearchWindowLoading)
                                    {
                                        __builder3.AddMarkupContent(387, "<span>&nbsp;</span>\r\n                      <span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>");
                                    }

                                    __builder3.CloseElement();
                                    __builder3.CloseElement();
                                    // This quantity row follows the same cap rule as the
                                    // default-step one, 100 unless MaxQuantity is positive, but
                                    // always uses a 4/8 column split regardless of ScaleToMobile.
                                    if (selectedOpportunity.UserCanModifyQuantity)
                                    {
                                        // Quantity
                                        int maxQuantity = 100;
                                        if (selectedOpportunity.MaxQuantity > 0)
                                        {
                                            maxQuantity = selectedOpportunity.MaxQuantity;
                                        }

                                        __builder3.OpenElement(388, "div");
                                        __builder3.AddAttribute(389, "class", "row row-margin form-group");
                                        {
                                            __builder3.OpenElement(390, "div");
                                            __builder3.AddAttribute(391, "class", "col-4");
                                            __builder3.OpenElement(392, "label");
                                            __builder3.OpenElement(393, "strong");
                                            __builder3.AddContent(394, "Quantity (max: ");
                                            __builder3.AddContent(395, maxQuantity);
                                            __builder3.AddContent(396, ")");
                                            __builder3.CloseElement();
                                            __builder3.AddMarkupContent(397, "&nbsp;\r\n                        ");
                                            __builder3.AddMarkupContent(398, "<span style=\"color: #B30000;\">*</span>");
                                            __builder3.CloseElement();
                                            __builder3.CloseElement();
                                            __builder3.AddMarkupContent(399, "\r\n                    ");
                                            __builder3.OpenElement(400, "div");
                                            __builder3.AddAttribute(401, "class", "col-8");
                                            __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent.TypeInference.CreateTelerikNumericTextBox_11<int>(__builder3, 402, 403, false, 404, "100%", 405, 1, 406, maxQuantity, 407, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, (object? _) =>
                                            {
                                                // Blur calls Process's handler with the same
                                                // arguments as the default-step quantity box.
                                                // SelectedMeasure.Quantity is therefore handled the
                                                // same way from either place.
                                                Process.OpportunityQualifierOnBlurHandler(SelectedMeasure, SelectApplicationProcess, SubmittalDto, Channel, SelectedInputOptionSubsets);
                                            }), 408, SelectedMeasure.Quantity, 409, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, (__value) => SelectedMeasure.Quantity = __value, SelectedMeasure.Quantity)), 410, (System.Linq.Expressions.Expression<System.Func<System.Int32>>)(() => SelectedMeasure.Quantity));
                                            __builder3.CloseElement();
                                            __builder3.CloseElement();
                                        }
                                    }
                                }
                                ));
                                __builder2.CloseComponent();
                            }

                            // Additional Information is the last step. It is added when not
                            // hidden, can be disabled through DisableAdditionalInfo, and takes its
                            // content from RenderAdditionalInformationStep.
                            if (SelectedMeasure != null && SelectedMeasure.HideAdditionalInfo == false)
                            {
                                __builder2.OpenComponent<Telerik.Blazor.Components.WizardStep>(411);
                                __builder2.AddAttribute(412, "Label", "Additional Information");
                                __builder2.AddAttribute(413, "Disabled", SelectedMeasure.DisableAdditionalInfo);
                                __builder2.AddAttribute(414, "Content", new Microsoft.AspNetCore.Components.RenderFragment(RenderAdditionalInformationStep));
                                __builder2.CloseComponent();
                            }
                        }
                        ));
                        // The footer reads MeasureWizardIndex rather than the template's context
                        // value. Previous appears on every step after the first and steps back by
                        // one.
                        __directive_builder.AddAttribute(649, "WizardButtons", (Microsoft.AspNetCore.Components.RenderFragment<int>)((context) => (__builder2) =>
                        {
                            if (MeasureWizardIndex > 0)
                            {
                                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(650);
                                __builder2.AddAttribute(651, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                                {
                                    MeasureWizardIndex--;
                                }));
                                // Previous is disabled while IsValidatingMeasure is true.
                                __builder2.AddAttribute(652, "Enabled", !SelectedMeasure.IsValidatingMeasure);
                                __builder2.AddAttribute(653, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                {
                                    __builder3.AddContent(654, "Previous");
                                }));
                                __builder2.CloseComponent();
                            }

                            // The button set depends on whether Process.AvailableSteps reports
                            // three for the measure. In that case indexes 0, 1 and 2 each get
                            // their own forward button, and any other index gets none.
                            if (SelectedMeasure != null && Process.AvailableSteps(SelectedMeasure) == 3)
                            {
                                if (MeasureWizardIndex == 0)
                                {
                                    // Next Selection Step Button
                                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(655);
                                    __builder2.AddAttribute(656, "Class", "primary-button");
                                    // Leaving the measure step needs complete logic inputs and no
                                    // equipment search loading; the click goes to
                                    // SelectMeasureOnNextClick.
                                    __builder2.AddAttribute(657, "Enabled", SelectedMeasure.AreAllIncentiveLogicInputsComplete && !SelectedMeasure.IsPostEquipmentSearchWindowLoading);
                                    __builder2.AddAttribute(658, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SelectMeasureOnNextClick));
                                    __builder2.AddAttribute(659, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                    {
                                        __builder3.AddContent(660, "Next");
                                    }));
                                    __builder2.CloseComponent();
                                }
                                else if (MeasureWizardIndex == 1)
                                {
                                    // Casting the int Quantity to int? always gives a value, so
                                    // the rule reduces to a chosen PostEquipment and a Quantity
                                    // above zero. For example, Quantity 0 keeps the button
                                    // disabled, while Quantity 1 with a model enables it.
                                    var measureQuantity = (int?)SelectedMeasure.Quantity;

                                    // Next Product Step Button
                                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(661);
                                    __builder2.AddAttribute(662, "Class", "primary-button");
                                    __builder2.AddAttribute(663, "Enabled", !string.IsNullOrEmpty(SelectedMeasure.IncentiveQualifier?.PostEquipment) && measureQuantity.HasValue && measureQuantity.Value > 0);
                                    // This Next goes to SelectProductOnNextClick and shows a
                                    // spinner with "Validating..." while IsValidatingMeasure is
                                    // true.
                                    __builder2.AddAttribute(664, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SelectProductOnNextClick));
                                    __builder2.AddAttribute(665, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                    {
                                        if (SelectedMeasure.IsValidatingMeasure)
                                        {
                                            __builder3.AddMarkupContent(666, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                  ");
                                            __builder3.AddMarkupContent(667, "<span>Validating...</span>");
                                        }

                                        else
                                        {
                                            __builder3.AddMarkupContent(668, "<span>Next</span>");
                                        }
                                    }
                                    ));
                                    __builder2.CloseComponent();
                                }
                                else if (MeasureWizardIndex == 2)
                                {
                                    // Complete Measure Button
                                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(669);
                                    __builder2.AddAttribute(670, "Class", "primary-button");
                                    // Saving from the last of three steps needs all of these
                                    // together: no validation running, logic inputs complete, all
                                    // necessary inputs supplied, no equipment search loading and a
                                    // chosen PostEquipment.
                                    __builder2.AddAttribute(671, "Enabled", !SelectedMeasure.IsValidatingMeasure && SelectedMeasure.AreAllIncentiveLogicInputsComplete && SelectedMeasure.IsAllNecessaryInputsSupplied && !SelectedMeasure.IsPostEquipmentSearchWindowLoading && !string.IsNullOrEmpty(SelectedMeasure.IncentiveQualifier?.PostEquipment));
                                    __builder2.AddAttribute(672, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveMeasure));
                                    __builder2.AddAttribute(673, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                    {
                                        if (SelectedMeasure.IsValidatingMeasure)
                                        {
                                            __builder3.AddMarkupContent(674, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                  ");
                                            __builder3.AddMarkupContent(675, "<span>Saving...</span>");
                                        }

                                        else
                                        {
                                            __builder3.AddMarkupContent(676, "<span>Save</span>");
                                        }
                                    }
                                    ));
                                    __builder2.CloseComponent();
                                }
                            }

                            else
                            {
                                // For any other step count, index 0 again advances through
                                // SelectMeasureOnNextClick. Here it is gated only by complete
                                // logic inputs, not by the equipment search.
                                if (MeasureWizardIndex == 0)
                                {
                                    // Next Selection Step Button
                                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(677);
                                    __builder2.AddAttribute(678, "Class", "primary-button");
                                    __builder2.AddAttribute(679, "Enabled", SelectedMeasure.AreAllIncentiveLogicInputsComplete);
                                    __builder2.AddAttribute(680, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SelectMeasureOnNextClick));
                                    __builder2.AddAttribute(681, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                    {
                                        __builder3.AddContent(682, "Next");
                                    }));
                                    __builder2.CloseComponent();
                                }

                                else if (SelectedMeasure.HideAdditionalInfo)
                                {
                                    // Next Product Step Button
                                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(683);
                                    __builder2.AddAttribute(684, "Class", "primary-button");
                                    // With Additional Information hidden, any later index is the
                                    // product step, and its button saves directly through
                                    // SaveMeasure. It needs no validation running, no search
                                    // loading and a chosen PostEquipment, but not complete logic
                                    // inputs.
                                    __builder2.AddAttribute(685, "Enabled", !SelectedMeasure.IsValidatingMeasure && !SelectedMeasure.IsPostEquipmentSearchWindowLoading && !string.IsNullOrEmpty(SelectedMeasure.IncentiveQualifier?.PostEquipment));
                                    __builder2.AddAttribute(686, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveMeasure));
                                    __builder2.AddAttribute(687, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                    {
                                        if (SelectedMeasure.IsValidatingMeasure)
                                        {
                                            __builder3.AddMarkupContent(688, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                    ");
                                            __builder3.AddMarkupContent(689, "<span>Saving...</span>");
                                        }

                                        else
                                        {
                                            __builder3.AddMarkupContent(690, "<span>Save</span>");
                                        }
                                    }
                                    ));
                                    __builder2.CloseComponent();
                                }

                                else
                                {
                                    // Complete Measure Button
                                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(691);
                                    __builder2.AddAttribute(692, "Class", "primary-button");
                                    // Otherwise the later step is Additional Information. Saving
                                    // needs validation idle, complete logic inputs and
                                    // IsAllNecessaryInputsSupplied, with no PostEquipment check.
                                    __builder2.AddAttribute(693, "Enabled", !SelectedMeasure.IsValidatingMeasure && SelectedMeasure.AreAllIncentiveLogicInputsComplete && SelectedMeasure.IsAllNecessaryInputsSupplied);
                                    __builder2.AddAttribute(694, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveMeasure));
                                    __builder2.AddAttribute(695, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                    {
                                        if (SelectedMeasure.IsValidatingMeasure)
                                        {
                                            __builder3.AddMarkupContent(696, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                    ");
                                            __builder3.AddMarkupContent(697, "<span>Saving...</span>");
                                        }

                                        else
                                        {
                                            __builder3.AddMarkupContent(698, "<span>Save</span>");
                                        }
                                    }
                                    ));
                                    __builder2.CloseComponent();
                                }
                            }
                        }
                        ));
                        __directive_builder.CloseComponent();
                    }
                }
            }
        }
    }
}
