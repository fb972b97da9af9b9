/*
 * Renders the nested rows of a form-structure editor. Each row of a group's Telerik grid is drawn
 * as a group header with its own draggable child grid, an input component, or a message block. The
 * levels chain together: BuildGroupChildComponent's child grid uses BuildThirdLevelCard as its
 * column template, which wraps BuildThirdLevelComponent in a card, whose child grid in turn uses
 * BuildFourthLevelCard to reach BuildFourthLevelComponent. Every level gets the row item as a
 * plain object plus the group that contains it, so edit and remove can receive both item and
 * container, while add targets the nested group itself. The buttons call AddComponent,
 * EditComponent, RemoveComponent and OnRowDropHandler on this partial class, and the third-level
 * add and edit set IsThirdNestedGroup to true first.
 */
using System.Linq;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Net.Http.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using Microsoft.Extensions.Primitives;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form : ComponentBase
    {
        /// <summary>
        /// Draws one row of a group's grid. context2 is the row item, and groupFC1 is the group
        /// whose Components list holds that row, so groupFC1 is passed on as the container to edit
        /// and remove.
        /// </summary>
        private void BuildGroupChildComponent(RenderTreeBuilder __builder11, object context2, GroupFormComponentDto groupFC1)
        {
            // The item arrives as object because the grid template is untyped. It is tested as a
            // group, then an input, then a message, and the first match wins. A null context or
            // any other type matches no branch and renders nothing for the row.
            var groupFC2 = context2 as GroupFormComponentDto;
            if (groupFC2 != null)
            {
                // The integer passed to each builder call is a fixed sequence number that Blazor
                // uses to match elements between renders. Each one must stay constant and unique
                // within this builder, so new calls need fresh numbers rather than reused ones.
                __builder11.AddMarkupContent(106, "<div><span class=\"badge badge-active badge-display\">Group</span></div>\r\n                                ");
                __builder11.OpenElement(107, "div");
                __builder11.OpenElement(108, "strong");
                __builder11.AddContent(109, groupFC2.Title);
                __builder11.CloseElement();
                __builder11.CloseElement();
                __builder11.AddMarkupContent(110, "\r\n                                ");
                __builder11.OpenElement(111, "div");
                __builder11.AddContent(112, groupFC2.Subtitle);
                __builder11.CloseElement();
                // The prerequisites line appears only when ParentInputs has entries. They are
                // joined with a comma and a space, so ["A", "B"] is shown as "Prerequisites: A,
                // B".
                if (groupFC2.ParentInputs.Any())
                {
                    __builder11.OpenElement(113, "div");
                    __builder11.AddMarkupContent(114, "\r\n                                    Prerequisites: ");
                    __builder11.AddContent(115, string.Join(", ", groupFC2.ParentInputs));
                    __builder11.CloseElement();
                }
                __builder11.OpenElement(116, "div");
                __builder11.AddAttribute(117, "class", "d-flex justify-content-between");
                __builder11.OpenComponent<TelerikButton>(118);
                // Add targets groupFC2, the nested group shown on this row, not its container
                // groupFC1. The lambda captures the local variable, so each row's button stays
                // bound to its own group.
                __builder11.AddAttribute(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => AddComponent(groupFC2)));
                __builder11.AddAttribute(120, "Icon", (object)FontIcon.Plus);
                __builder11.CloseComponent();
                __builder11.AddMarkupContent(121, "\r\n                                  ");
                __builder11.OpenElement(122, "div");
                __builder11.OpenComponent<TelerikButton>(123);
                // Edit and remove receive both the item and the group that contains it, so the
                // called method knows which Components list the item belongs to.
                __builder11.AddAttribute(124, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => EditComponent(groupFC2, groupFC1)));
                __builder11.AddAttribute(125, "Icon", (object)FontIcon.Pencil);
                __builder11.CloseComponent();
                __builder11.AddMarkupContent(126, "\r\n                                    ");
                __builder11.OpenComponent<TelerikButton>(127);
                __builder11.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => RemoveComponent(groupFC2, groupFC1)));
                __builder11.AddAttribute(129, "Icon", (object)FontIcon.Trash);
                __builder11.CloseComponent();
                __builder11.CloseElement();
                __builder11.CloseElement();
                __builder11.AddMarkupContent(130, "\r\n                                ");
                __builder11.OpenComponent<TelerikGrid<FormComponentDto>>(131);
                // The grid shows the children sorted by Index on every render. For example,
                // children with Index 2, 0 and 1 appear in the order 0, 1, 2. The sort only orders
                // the grid's data and does not reorder groupFC2.Components.
                __builder11.AddAttribute(132, "Data", (object)groupFC2.Components.OrderBy(x => x.Index));
                __builder11.AddAttribute(133, "Width", "100%");
                __builder11.AddAttribute(134, "RowDraggable", true);
                // The drop handler is given groupFC2, the group whose children are dragged in this
                // grid. Rows dropped here are therefore handled against this nested group's list,
                // not the outer one.
                __builder11.AddAttribute(135, "OnRowDrop", EventCallback.Factory.Create<GridRowDropEventArgs<FormComponentDto>>(this, (GridRowDropEventArgs<FormComponentDto> args) => OnRowDropHandler(args, groupFC2)));
                __builder11.AddAttribute(136, "Class", "clean-grid");
                __builder11.AddAttribute(137, "NoDataTemplate", (RenderFragment)(__builder12 =>
                {
                    __builder12.AddMarkupContent(138, "\r\n                                    No components to display\r\n                                  ");
                }));
                __builder11.AddAttribute(139, "GridSettings", (RenderFragment)(__builder12 =>
                {
                    __builder12.OpenComponent<GridRowDraggableSettings>(140);
                    // While a row is dragged, its Name field is shown as the drag clue.
                    __builder12.AddAttribute(141, "DragClueField", "Name");
                    __builder12.CloseComponent();
                }));
                __builder11.AddAttribute(142, "GridColumns", (RenderFragment)(__builder12 =>
                {
                    __builder12.OpenComponent<GridColumn>(143);
                    __builder12.AddAttribute(144, "Title", "");
                    // Each child row of this nested grid is rendered through BuildThirdLevelCard,
                    // with groupFC2 passed as that row's container. This is the step that carries
                    // the nesting one level deeper.
                    __builder12.AddAttribute(145, "Template", (RenderFragment<object>)(context3 => __builder13 => BuildThirdLevelCard(__builder13, context3, groupFC2)));
                    __builder12.CloseComponent();
                }));
                __builder11.CloseComponent();
                // The return ends the method after the group branch, so a group row never falls
                // into the input or message branches.
                return;
            }

            // Input rows are drawn by the InputFormComponent child. Its edit and remove events are
            // routed back here, so the parent group groupFC1 still reaches EditComponent and
            // RemoveComponent.
            var inputFC2 = context2 as InputFormComponentDto;
            if (inputFC2 != null)
            {
                __builder11.OpenComponent<InputFormComponent>(250);
                __builder11.AddAttribute(251, "InputComponent", inputFC2);
                // The child raises an untyped EventCallback. The argument is ignored, because the
                // lambda already captures both the input and its container.
                __builder11.AddAttribute(252, "OnEditClick", EventCallback.Factory.Create(this, (object e) => EditComponent(inputFC2, groupFC1)));
                __builder11.AddAttribute(253, "OnRemoveClick", EventCallback.Factory.Create(this, (object e) => RemoveComponent(inputFC2, groupFC1)));
                __builder11.CloseComponent();
                return;
            }

            // The message branch is the last test, so it needs no return. A message row is laid
            // out as a wide text column (col-10) beside a narrow column of buttons (col-2).
            var messageFC2 = context2 as MessageFormComponentDto;
            if (messageFC2 != null)
            {
                __builder11.OpenElement(254, "div");
                __builder11.AddAttribute(255, "class", "row");
                __builder11.OpenElement(256, "div");
                __builder11.AddAttribute(257, "class", "col-10");
                __builder11.AddMarkupContent(258, "<div><span class=\"badge badge-active badge-display\">Message</span></div>\r\n                                    ");
                __builder11.OpenElement(259, "div");
                __builder11.OpenElement(260, "strong");
                __builder11.AddContent(261, messageFC2.Name);
                __builder11.CloseElement();
                __builder11.CloseElement();
                __builder11.AddMarkupContent(262, "\r\n                                    ");
                __builder11.OpenElement(263, "div");
                __builder11.AddContent(264, messageFC2.Message);
                __builder11.CloseElement();
                // The prerequisites follow the same rule as for groups: the line is shown only
                // when ParentInputs is not empty, with the entries joined by ", ".
                if (messageFC2.ParentInputs.Any())
                {
                    __builder11.OpenElement(265, "div");
                    __builder11.AddMarkupContent(266, "\r\n                                        Prerequisites: ");
                    __builder11.AddContent(267, string.Join(", ", messageFC2.ParentInputs));
                    __builder11.CloseElement();
                }
                __builder11.CloseElement();
                __builder11.AddMarkupContent(268, "\r\n                                  ");
                __builder11.OpenElement(269, "div");
                __builder11.AddAttribute(270, "class", "col-2 text-right");
                __builder11.OpenComponent<TelerikButton>(271);
                // Message rows have only edit and remove buttons, and both pass the message
                // together with its containing group groupFC1.
                __builder11.AddAttribute(272, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => EditComponent(messageFC2, groupFC1)));
                __builder11.AddAttribute(273, "Icon", (object)FontIcon.Pencil);
                __builder11.CloseComponent();
                __builder11.AddMarkupContent(274, "\r\n                                    ");
                __builder11.OpenComponent<TelerikButton>(275);
                __builder11.AddAttribute(276, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => RemoveComponent(messageFC2, groupFC1)));
                __builder11.AddAttribute(277, "Icon", (object)FontIcon.Trash);
                __builder11.CloseComponent();
                __builder11.CloseElement();
                __builder11.CloseElement();
            }
        }

        /// <summary>
        /// Wraps one row of a second-level group's grid in a TelerikCard with a CardBody. It passes
        /// the row item and its container groupFC2 unchanged to BuildThirdLevelComponent, which
        /// runs when the card body renders.
        /// </summary>
        private void BuildThirdLevelCard(RenderTreeBuilder __builder13, object context3, GroupFormComponentDto groupFC2)
        {
            __builder13.OpenComponent<TelerikCard>(146);
            __builder13.AddAttribute(147, "ChildContent", (RenderFragment)(__builder14 =>
            {
                __builder14.OpenComponent<CardBody>(148);
                __builder14.AddAttribute(149, "ChildContent", (RenderFragment)(__builder15 => BuildThirdLevelComponent(__builder15, context3, groupFC2)));
                __builder14.CloseComponent();
            }));
            __builder13.CloseComponent();
        }

        /// <summary>
        /// Draws a row one level deeper than BuildGroupChildComponent, with the same type tests and
        /// the same layouts. groupFC2 is the container of this row, and a group found here passes
        /// itself on as the container for the next level.
        /// </summary>
        private void BuildThirdLevelComponent(RenderTreeBuilder __builder15, object context3, GroupFormComponentDto groupFC2)
        {
            var groupFC3 = context3 as GroupFormComponentDto;
            if (groupFC3 != null)
            {
                __builder15.AddMarkupContent(150, "<div><span class=\"badge badge-active badge-display\">Group</span></div>\r\n                                              ");
                __builder15.OpenElement(151, "div");
                __builder15.OpenElement(152, "strong");
                __builder15.AddContent(153, groupFC3.Title);
                __builder15.CloseElement();
                __builder15.CloseElement();
                __builder15.AddMarkupContent(154, "\r\n                                              ");
                __builder15.OpenElement(155, "div");
                __builder15.AddContent(156, groupFC3.Subtitle);
                __builder15.CloseElement();
                // As at the level above, the prerequisites line is added only when ParentInputs is
                // not empty.
                if (groupFC3.ParentInputs.Any())
                {
                    __builder15.OpenElement(157, "div");
                    __builder15.AddMarkupContent(158, "\r\n                                                  Prerequisites: ");
                    __builder15.AddContent(159, string.Join(", ", groupFC3.ParentInputs));
                    __builder15.CloseElement();
                }
                __builder15.OpenElement(160, "div");
                __builder15.AddAttribute(161, "class", "d-flex justify-content-between");
                __builder15.OpenComponent<TelerikButton>(162);
                __builder15.AddAttribute(163, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                {
                    // The flag is set before AddComponent runs, so AddComponent can read it during
                    // the call. Nothing in these methods sets it back to false.
                    IsThirdNestedGroup = true;
                    AddComponent(groupFC3);
                }));
                __builder15.AddAttribute(164, "Icon", (object)FontIcon.Plus);
                __builder15.CloseComponent();
                __builder15.AddMarkupContent(165, "\r\n                                                ");
                __builder15.OpenElement(166, "div");
                __builder15.OpenComponent<TelerikButton>(167);
                __builder15.AddAttribute(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) =>
                {
                    IsThirdNestedGroup = true;
                    // Edit at this level also sets IsThirdNestedGroup before calling
                    // EditComponent, with groupFC2 as the container.
                    EditComponent(groupFC3, groupFC2);
                }));
                __builder15.AddAttribute(169, "Icon", (object)FontIcon.Pencil);
                __builder15.CloseComponent();
                __builder15.AddMarkupContent(170, "\r\n                                                  ");
                __builder15.OpenComponent<TelerikButton>(171);
                // Unlike add and edit, remove at this level does not set IsThirdNestedGroup. It
                // passes only the group and its container groupFC2.
                __builder15.AddAttribute(172, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => RemoveComponent(groupFC3, groupFC2)));
                __builder15.AddAttribute(173, "Icon", (object)FontIcon.Trash);
                __builder15.CloseComponent();
                __builder15.CloseElement();
                __builder15.CloseElement();
                __builder15.AddMarkupContent(174, "\r\n                                              ");
                __builder15.OpenComponent<TelerikGrid<FormComponentDto>>(175);
                // The rows are again ordered by Index for display only. The drop handler below
                // receives groupFC3, so a reorder in this grid applies to that group's children.
                __builder15.AddAttribute(176, "Data", (object)groupFC3.Components.OrderBy(x => x.Index));
                __builder15.AddAttribute(177, "Width", "100%");
                __builder15.AddAttribute(178, "RowDraggable", true);
                __builder15.AddAttribute(179, "OnRowDrop", EventCallback.Factory.Create<GridRowDropEventArgs<FormComponentDto>>(this, (GridRowDropEventArgs<FormComponentDto> args) => OnRowDropHandler(args, groupFC3)));
                __builder15.AddAttribute(180, "Class", "clean-grid");
                __builder15.AddAttribute(181, "NoDataTemplate", (RenderFragment)(__builder16 =>
                {
                    __builder16.AddMarkupContent(182, "\r\n                                                  No components to display\r\n                                                ");
                }));
                __builder15.AddAttribute(183, "GridSettings", (RenderFragment)(__builder16 =>
                {
                    __builder16.OpenComponent<GridRowDraggableSettings>(184);
                    __builder16.AddAttribute(185, "DragClueField", "Name");
                    __builder16.CloseComponent();
                }));
                __builder15.AddAttribute(186, "GridColumns", (RenderFragment)(__builder16 =>
                {
                    __builder16.OpenComponent<GridColumn>(187);
                    __builder16.AddAttribute(188, "Title", "");
                    // Each child row of this grid is rendered through BuildFourthLevelCard, with
                    // groupFC3 as its container.
                    __builder16.AddAttribute(189, "Template", (RenderFragment<object>)(context4 => __builder17 => BuildFourthLevelCard(__builder17, context4, groupFC3)));
                    __builder16.CloseComponent();
                }));
                __builder15.CloseComponent();
                // The return stops a group row from reaching the input or message branches.
                return;
            }

            // Input rows at this level use the same InputFormComponent child, with its edit and
            // remove events bound to groupFC2 as the container.
            var inputFC3 = context3 as InputFormComponentDto;
            if (inputFC3 != null)
            {
                __builder15.OpenComponent<InputFormComponent>(222);
                __builder15.AddAttribute(223, "InputComponent", inputFC3);
                __builder15.AddAttribute(224, "OnEditClick", EventCallback.Factory.Create(this, (object e) => EditComponent(inputFC3, groupFC2)));
                __builder15.AddAttribute(225, "OnRemoveClick", EventCallback.Factory.Create(this, (object e) => RemoveComponent(inputFC3, groupFC2)));
                __builder15.CloseComponent();
                return;
            }

            var messageFC3 = context3 as MessageFormComponentDto;
            // This is the same message layout as the level above, but the edit and remove handlers
            // pass groupFC2 as the container.
            if (messageFC3 != null)
            {
                __builder15.OpenElement(226, "div");
                __builder15.AddAttribute(227, "class", "row");
                __builder15.OpenElement(228, "div");
                __builder15.AddAttribute(229, "class", "col-10");
                __builder15.AddMarkupContent(230, "<div><span class=\"badge badge-active badge-display\">Message</span></div>\r\n                                                  ");
                __builder15.OpenElement(231, "div");
                __builder15.OpenElement(232, "strong");
                __builder15.AddContent(233, messageFC3.Name);
                __builder15.CloseElement();
                __builder15.CloseElement();
                __builder15.AddMarkupContent(234, "\r\n                                                  ");
                __builder15.OpenElement(235, "div");
                __builder15.AddContent(236, messageFC3.Message);
                __builder15.CloseElement();
                if (messageFC3.ParentInputs.Any())
                {
                    __builder15.OpenElement(237, "div");
                    __builder15.AddMarkupContent(238, "\r\n                                                      Prerequisites: ");
                    __builder15.AddContent(239, string.Join(", ", messageFC3.ParentInputs));
                    __builder15.CloseElement();
                }
                __builder15.CloseElement();
                __builder15.AddMarkupContent(240, "\r\n                                                ");
                __builder15.OpenElement(241, "div");
                __builder15.AddAttribute(242, "class", "col-2 text-right");
                __builder15.OpenComponent<TelerikButton>(243);
                __builder15.AddAttribute(244, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => EditComponent(messageFC3, groupFC2)));
                __builder15.AddAttribute(245, "Icon", (object)FontIcon.Pencil);
                __builder15.CloseComponent();
                __builder15.AddMarkupContent(246, "\r\n                                                  ");
                __builder15.OpenComponent<TelerikButton>(247);
                __builder15.AddAttribute(248, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => RemoveComponent(messageFC3, groupFC2)));
                __builder15.AddAttribute(249, "Icon", (object)FontIcon.Trash);
                __builder15.CloseComponent();
                __builder15.CloseElement();
                __builder15.CloseElement();
            }
        }

        /// <summary>
        /// Wraps one row of a third-level group's grid in a TelerikCard with a CardBody. It hands
        /// the row item and its container groupFC3 to BuildFourthLevelComponent.
        /// </summary>
        private void BuildFourthLevelCard(RenderTreeBuilder __builder17, object context4, GroupFormComponentDto groupFC3)
        {
            __builder17.OpenComponent<TelerikCard>(190);
            __builder17.AddAttribute(191, "ChildContent", (RenderFragment)(__builder18 =>
            {
                __builder18.OpenComponent<CardBody>(192);
                // The fragment defers the call, so BuildFourthLevelComponent runs only when the
                // card body itself renders, using the item and group captured here.
                __builder18.AddAttribute(193, "ChildContent", (RenderFragment)(__builder19 => BuildFourthLevelComponent(__builder19, context4, groupFC3)));
                __builder18.CloseComponent();
            }));
            __builder17.CloseComponent();
        }
    }
}
