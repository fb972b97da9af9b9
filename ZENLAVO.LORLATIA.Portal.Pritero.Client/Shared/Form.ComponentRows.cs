/*
 * Renders one form component as a card row, choosing a group, input or message layout from the
 * runtime type of the row object. Groups show their title, subtitle and prerequisites, plus add,
 * edit and remove buttons and a draggable grid of their child components in Index order. Each
 * child goes through BuildGroupChildComponent, and drops go to OnRowDropHandler along with the
 * owning group. Input rows are handed to InputFormComponent. Messages get their own
 * text-and-buttons layout, and every edit and remove button passes null as the second argument.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form : ComponentBase
    {
        /// <summary>
        /// The card's inner content is a deferred RenderFragment, so BuildFormComponent runs only
        /// when CardBody renders its child content, not during this call.
        /// </summary>
        private void BuildFormComponentRow(RenderTreeBuilder __builder, object context1)
        {
            // Blazor diffs render trees by these sequence numbers, so each call site keeps its own
            // fixed number; reusing one for a different node would mismatch the diff.
            __builder.OpenComponent<TelerikCard>(58);
            __builder.AddAttribute(59, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardBody>(60);
                cardBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(bodyBuilder => BuildFormComponent(bodyBuilder, context1)));
                cardBuilder.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Types are tested in the order group, input, message, and the first match renders and
        /// returns. An object of none of these types, or null, renders nothing, which leaves the
        /// card body empty.
        /// </summary>
        private void BuildFormComponent(RenderTreeBuilder builder, object context1)
        {
            if (context1 is GroupFormComponentDto groupFC1)
            {
                BuildGroupComponent(builder, groupFC1);
                return;
            }

            if (context1 is InputFormComponentDto inputFC1)
            {
                builder.OpenComponent<InputFormComponent>(278);
                builder.AddAttribute(279, "InputComponent", inputFC1);
                // The event argument is ignored, and inputFC1 is captured per call, so each row's
                // buttons act on their own component.
                builder.AddAttribute(280, "OnEditClick", EventCallback.Factory.Create(this, (object _) => EditComponent(inputFC1, null)));
                builder.AddAttribute(281, "OnRemoveClick", EventCallback.Factory.Create(this, (object _) => RemoveComponent(inputFC1, null)));
                builder.CloseComponent();
                return;
            }

            if (context1 is MessageFormComponentDto messageFC1)
            {
                BuildMessageComponent(builder, messageFC1);
            }
        }

        /// <summary>
        /// The output is a badge, a bold title, a subtitle and optional prerequisites. Below them
        /// sits a button bar with add on the left and edit/remove grouped on the right, then a grid
        /// of the group's child components.
        /// </summary>
        private void BuildGroupComponent(RenderTreeBuilder builder, GroupFormComponentDto groupFC1)
        {
            builder.AddMarkupContent(62, "<div><span class=\"badge badge-active badge-display\">Group</span></div>\r\n                  ");
            builder.OpenElement(63, "div");
            builder.OpenElement(64, "strong");
            builder.AddContent(65, groupFC1.Title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(66, "\r\n                  ");
            builder.OpenElement(67, "div");
            builder.AddContent(68, groupFC1.Subtitle);
            builder.CloseElement();
            // Any() needs ParentInputs to be non-null; an empty collection hides the line. For
            // example, ["A","B"] renders "Prerequisites: A, B".
            if (groupFC1.ParentInputs.Any())
            {
                builder.OpenElement(69, "div");
                builder.AddMarkupContent(70, "\r\n                      Prerequisites: ");
                builder.AddContent(71, string.Join(", ", groupFC1.ParentInputs));
                builder.CloseElement();
            }

            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "d-flex justify-content-between");
            builder.OpenComponent<TelerikButton>(74);
            // Only groups get an add button, and it passes this group so the new component lands
            // inside it.
            builder.AddAttribute(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddComponent(groupFC1)));
            builder.AddAttribute(76, "Icon", (object)FontIcon.Plus);
            builder.CloseComponent();
            builder.AddMarkupContent(77, "\r\n                    ");
            builder.OpenElement(78, "div");
            builder.OpenComponent<TelerikButton>(79);
            builder.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => EditComponent(groupFC1, null)));
            builder.AddAttribute(81, "Icon", (object)FontIcon.Pencil);
            builder.CloseComponent();
            builder.AddMarkupContent(82, "\r\n                      ");
            builder.OpenComponent<TelerikButton>(83);
            builder.AddAttribute(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RemoveComponent(groupFC1, null)));
            builder.AddAttribute(85, "Icon", (object)FontIcon.Trash);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(86, "\r\n                  ");

            builder.OpenComponent<TelerikGrid<FormComponentDto>>(87);
            // Children are re-sorted by Index on every render, so Index values 2, 0, 1 display as
            // 0, 1, 2 whatever order Components holds; Components must not be null.
            builder.AddAttribute(88, "Data", groupFC1.Components.OrderBy(x => x.Index));
            builder.AddAttribute(89, "Width", "100%");
            builder.AddAttribute(90, "RowDraggable", true);
            // The group is passed with the drop arguments so the handler knows which group's
            // children are being reordered.
            builder.AddAttribute(91, "OnRowDrop", EventCallback.Factory.Create<GridRowDropEventArgs<FormComponentDto>>(this, args => OnRowDropHandler(args, groupFC1)));
            builder.AddAttribute(92, "Class", "clean-grid");
            builder.AddAttribute(93, "NoDataTemplate", (RenderFragment)(noDataBuilder =>
            {
                noDataBuilder.AddMarkupContent(94, "\r\n                      No components to display\r\n                    ");
            }));
            builder.AddAttribute(95, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridRowDraggableSettings>(96);
                // While a row is dragged, the grid shows that row's Name property as the drag
                // clue.
                settingsBuilder.AddAttribute(97, "DragClueField", "Name");
                settingsBuilder.CloseComponent();
            }));
            builder.AddAttribute(98, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(99);
                columnsBuilder.AddAttribute(100, "Title", "");
                // A single untitled column renders every child row as a card. The row arrives
                // untyped as context2 and is passed with its parent group to
                // BuildGroupChildComponent.
                columnsBuilder.AddAttribute(101, "Template", (RenderFragment<object>)(context2 => templateBuilder =>
                {
                    templateBuilder.OpenComponent<TelerikCard>(102);
                    templateBuilder.AddAttribute(103, "ChildContent", (RenderFragment)(cardBuilder =>
                    {
                        cardBuilder.OpenComponent<CardBody>(104);
                        cardBuilder.AddAttribute(105, "ChildContent", (RenderFragment)(bodyBuilder => BuildGroupChildComponent(bodyBuilder, context2, groupFC1)));
                        cardBuilder.CloseComponent();
                    }));
                    templateBuilder.CloseComponent();
                }));
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A Bootstrap-style row puts the text in a col-10 column and right-aligned edit and remove
        /// buttons in a col-2 column. Unlike groups, messages have no add button and no child grid.
        /// </summary>
        private void BuildMessageComponent(RenderTreeBuilder builder, MessageFormComponentDto messageFC1)
        {
            builder.OpenElement(282, "div");
            builder.AddAttribute(283, "class", "row");
            builder.OpenElement(284, "div");
            builder.AddAttribute(285, "class", "col-10");
            builder.AddMarkupContent(286, "<div><span class=\"badge badge-active badge-display\">Message</span></div>\r\n                      ");
            builder.OpenElement(287, "div");
            builder.OpenElement(288, "strong");
            builder.AddContent(289, messageFC1.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(290, "\r\n                      ");
            builder.OpenElement(291, "div");
            builder.AddContent(292, messageFC1.Message);
            builder.CloseElement();
            // Same rule as for groups: ParentInputs must be non-null, and an empty collection
            // omits the prerequisites line.
            if (messageFC1.ParentInputs.Any())
            {
                builder.OpenElement(293, "div");
                builder.AddMarkupContent(294, "\r\n                          Prerequisites: ");
                builder.AddContent(295, string.Join(", ", messageFC1.ParentInputs));
                builder.CloseElement();
            }
            // This closes the col-10 text column before the button column opens, so the two
            // columns stay siblings inside the row.
            builder.CloseElement();
            builder.AddMarkupContent(296, "\r\n                    ");
            builder.OpenElement(297, "div");
            builder.AddAttribute(298, "class", "col-2 text-right");
            builder.OpenComponent<TelerikButton>(299);
            builder.AddAttribute(300, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => EditComponent(messageFC1, null)));
            builder.AddAttribute(301, "Icon", (object)FontIcon.Pencil);
            builder.CloseComponent();
            builder.AddMarkupContent(302, "\r\n                      ");
            builder.OpenComponent<TelerikButton>(303);
            builder.AddAttribute(304, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RemoveComponent(messageFC1, null)));
            builder.AddAttribute(305, "Icon", (object)FontIcon.Trash);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
