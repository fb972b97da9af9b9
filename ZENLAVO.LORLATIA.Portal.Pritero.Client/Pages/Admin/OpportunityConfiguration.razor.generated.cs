/*
 * Renders two Telerik grids on an admin page for configuring opportunities. The first lists
 * additional opportunity outputs and has add, edit and remove buttons. The second lists display
 * inputs, which can be paged, sorted, filtered and reordered by dragging. Each render method
 * writes into the caller's RenderTreeBuilder through a static helper that opens a
 * TelerikGrid<TItem> and sets its parameters by name. The call site names TItem explicitly. The
 * grids read AdditionalOpportunityOutputs and DisplayInputs from the component and send every
 * button click or row drop to a handler on this partial class, so any change to the data happens
 * in those handlers and shows up on the next render.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
#line hidden
    using System;
    using System.Linq;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
#nullable restore
#line 1 "..\..\..\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "..\..\..\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "..\..\..\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "..\..\..\_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "..\..\..\_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "..\..\..\_Imports.razor"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "..\..\..\_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "..\..\..\_Imports.razor"
using Telerik.Blazor.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "..\..\..\_Imports.razor"
using Telerik.Blazor.Components.Editor;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "..\..\..\_Imports.razor"
using Microsoft.AspNetCore.Components.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "..\..\..\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 17 "..\..\..\_Imports.razor"
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "..\..\..\_Imports.razor"
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 20 "..\..\..\_Imports.razor"
using Telerik.Blazor.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 21 "..\..\..\_Imports.razor"
using System.Net.Http.Headers;

#line default
#line hidden
#nullable disable
#line hidden
    using Microsoft.AspNetCore.Components.Rendering;
    using Blazored.LocalStorage;
    using System.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using Telerik.Blazor.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using Telerik.DataSource;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using Telerik.DataSource.Extensions;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using Telerik.SvgIcons;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using System.Text.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 17 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"
using System.ComponentModel;

#line default
#line hidden
#nullable disable
#nullable restore
#line 19 "..\..\..\Pages\Admin\OpportunityConfiguration.razor"

#line default
#line hidden
#nullable disable
    public partial class OpportunityConfiguration : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes a heading and then the outputs grid into the caller's builder, at the point where
        /// the caller is currently rendering. AdditionalOpportunityOutputs must not be null, or
        /// OrderBy throws ArgumentNullException before any grid frame is opened.
        /// </summary>
        private void RenderAdditionalOpportunityOutputsGrid(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The heading string goes out as raw markup, including its trailing newline and
            // spaces. Sequence numbers from 493 to 538 belong to this section, and each one names
            // one frame for Blazor's diff between renders.
            __builder.AddMarkupContent(493, "<h5>Add additional Opportunity specific outputs</h5>\r\n            ");
            // The outputs grid is bound to a new list sorted by Description, built on every
            // render, so it always shows alphabetical order and edits made to the grid's data do
            // not reorder or change AdditionalOpportunityOutputs itself; handlers must update that
            // collection and trigger a re-render.
            global::__Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin.OpportunityConfiguration.TypeInferenceLegacy.CreateTelerikGrid_15<OpportunityOutputDto>(__builder, 494,
                495, AdditionalOpportunityOutputs.OrderBy(x => x.Description).ToList(),
                496, (__builder2) =>
                {
                    // The toolbar holds one button that is not tied to any row. It sets no
                    // Command, so a click only runs AddAdditionalOpportunityOutput with the
                    // GridCommandEventArgs the grid supplies.
                    __builder2.OpenComponent<GridCommandButton>(497);
                    __builder2.AddAttribute(498, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, AddAdditionalOpportunityOutput));
                    __builder2.AddAttribute(499, "Icon", Telerik.FontIcons.FontIcon.Plus);
                    // ChildContent is a RenderFragment, so the button label "Add Output" is
                    // rendered inside the button rather than passed as a string parameter.
                    __builder2.AddAttribute(500, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(501, "Add Output");
                    }));
                    __builder2.CloseComponent();
                },
                502, (__builder2) =>
                {
                    // None of the three data columns sets Field. Each cell's value comes only from
                    // its Template, which reads the property straight off the row object.
                    __builder2.OpenComponent<GridColumn>(503);
                    __builder2.AddAttribute(504, "Title", "Name");
                    __builder2.AddAttribute(505, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        // Each template casts context with as; a row that is not an
                        // OpportunityOutputDto would give null and throw here, so the grid's Data
                        // must hold only OpportunityOutputDto items.
                        __builder3.AddContent(506, (context as OpportunityOutputDto).Name);
                    }));
                    __builder2.CloseComponent();
                    // The whitespace markup between columns is kept as separate frames with their
                    // own sequence numbers. Removing it would shift nothing else, because each
                    // frame keeps its literal number.
                    __builder2.AddMarkupContent(507, "\r\n                ");
                    __builder2.OpenComponent<GridColumn>(508);
                    __builder2.AddAttribute(509, "Title", "Description");
                    __builder2.AddAttribute(510, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.AddContent(511, (context as OpportunityOutputDto).Description);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(512, "\r\n                ");
                    __builder2.OpenComponent<GridColumn>(513);
                    __builder2.AddAttribute(514, "Title", "Visible");
                    __builder2.AddAttribute(515, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        // AddContent with a non-string value writes that value's text form, so the
                        // Visible column shows the property's text rather than a checkbox or icon.
                        __builder3.AddContent(516, (context as OpportunityOutputDto).VisibleToUsers);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(517, "\r\n                ");
                    // Two command columns, each fixed at 65px with an empty Title, give every row
                    // one icon button apiece, first edit and then remove.
                    __builder2.OpenComponent<GridCommandColumn>(518);
                    __builder2.AddAttribute(519, "Title", "");
                    __builder2.AddAttribute(520, "Width", "65px");
                    __builder2.AddAttribute(521, "ChildContent", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.OpenComponent<GridCommandButton>(522);
                        // The command name is what the grid reports in GridCommandEventArgs; the
                        // OnClick handler attached here receives it, so a rename must keep
                        // EditAdditionalOpportunityOutput in step if it checks the name.
                        __builder3.AddAttribute(523, "Command", "EditOpportunityInput");
                        __builder3.AddAttribute(524, "Icon", Telerik.FontIcons.FontIcon.Pencil);
                        // ShowInEdit set to false hides the button while its row is in edit mode,
                        // which keeps two actions on the same row from overlapping.
                        __builder3.AddAttribute(525, "ShowInEdit", false);
                        // EditAdditionalOpportunityOutput receives the grid's
                        // GridCommandEventArgs, whose Item is the row's data object, so the
                        // handler can tell which output was clicked without using the row's
                        // position.
                        __builder3.AddAttribute(526, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, EditAdditionalOpportunityOutput));
                        __builder3.AddAttribute(527, "Title", "Edit Additional Opportunity Output");
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(528, "\r\n                ");
                    __builder2.OpenComponent<GridCommandColumn>(529);
                    __builder2.AddAttribute(530, "Title", "");
                    __builder2.AddAttribute(531, "Width", "65px");
                    __builder2.AddAttribute(532, "ChildContent", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.OpenComponent<GridCommandButton>(533);
                        // Because Data is a new list built by ToList on each render, removing the
                        // row from the grid alone changes nothing. The item in args must be taken
                        // out of AdditionalOpportunityOutputs for the row to be gone after
                        // re-rendering.
                        __builder3.AddAttribute(534, "Command", "RemoveOpportunityOutput");
                        __builder3.AddAttribute(535, "Icon", Telerik.FontIcons.FontIcon.Trash);
                        __builder3.AddAttribute(536, "ShowInEdit", false);
                        // The handler is declared async but never awaits, so
                        // RemoveAdditionalOpportunityOutput runs synchronously before the event
                        // callback completes and the component re-renders.
                        __builder3.AddAttribute(537, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, async (GridCommandEventArgs args) =>
                        {
                            RemoveAdditionalOpportunityOutput(args);
                        }));
                        __builder3.AddAttribute(538, "Title", "Remove Additional Opportunity Output");
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                });
        }

        /// <summary>
        /// Writes the display-input grid into the caller's builder, and DisplayInputs must not be
        /// null. OrderBy is passed without ToList, so the sequence is lazy: each time the grid
        /// enumerates Data, it re-sorts DisplayInputs as it stands at that moment. For example,
        /// after a handler changes Index values from 0,1,2 to 0,2,1, the next enumeration already
        /// returns the new order.
        /// </summary>
        private void RenderDisplayInputsGrid(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // DisplayInputs is passed in Index order, and that order is what row dragging works
            // against. The grid's own sorting and filtering change only the view, so
            // OnRowDropHandler must rely on the dragged item and its drop target from the event
            // args, never on the row's position in the sorted view.
            global::__Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin.OpportunityConfiguration.TypeInferenceLegacy.CreateTelerikGrid_16<DisplayInputDto>(__builder, 543,
                544, DisplayInputs.OrderBy(x => x.Index),
                545, "100%",
                546, true,
                547, true,
                548, true,
                549, Telerik.Blazor.GridFilterMode.FilterMenu,
                550, EventCallback.Factory.Create<GridRowDropEventArgs<DisplayInputDto>>(this, (GridRowDropEventArgs<DisplayInputDto> args) => OnRowDropHandler(args)),
                551, (__builder2) =>
                {
                    // GridRowDraggableSettings sits in the GridSettings fragment rather than among
                    // the columns. DragClueField names a DisplayInputDto property as a string, so
                    // renaming Name on that type would not be caught at build time.
                    __builder2.OpenComponent<GridRowDraggableSettings>(552);
                    // The drag clue shows the Name of the row being dragged.
                    __builder2.AddAttribute(553, "DragClueField", "Name");
                    // Closing the settings component here keeps it out of the GridColumns fragment
                    // that follows. The grid reads the two fragments separately.
                    __builder2.CloseComponent();
                },
                554, (__builder2) =>
                {
                    // The ID column shows the Guid property. Its template has no Field, so sorting
                    // and filtering do not bind to it.
                    __builder2.OpenComponent<GridColumn>(555);
                    __builder2.AddAttribute(556, "Title", "ID");
                    __builder2.AddAttribute(557, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        // Same cast rule as the outputs grid: every row must be a DisplayInputDto.
                        __builder3.AddContent(558, (context as DisplayInputDto).Guid);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(559, "\r\n                ");
                    __builder2.OpenComponent<GridColumn>(560);
                    __builder2.AddAttribute(561, "Title", "Name");
                    __builder2.AddAttribute(562, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.AddContent(563, (context as DisplayInputDto).Name);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(564, "\r\n                ");
                    __builder2.OpenComponent<GridColumn>(565);
                    __builder2.AddAttribute(566, "Title", "Friendly Name");
                    __builder2.AddAttribute(567, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.AddContent(568, (context as DisplayInputDto).FriendlyName);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(569, "\r\n                ");
                    __builder2.OpenComponent<GridColumn>(570);
                    __builder2.AddAttribute(571, "Title", "Source");
                    __builder2.AddAttribute(572, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        // The row is cast once into a local so that both the None test and the
                        // description lookup read the same object.
                        var displayInput = context as DisplayInputDto;
                        // None is written out literally and not looked up through its enum
                        // description, so it displays as "None" whatever description, if any, that
                        // member carries.
                        __builder3.AddContent(573, displayInput.DisplayInputSource == DisplayInputSource.None ? "None" : Helpers.GetEnumDescription(displayInput.DisplayInputSource));
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(574, "\r\n                ");
                    __builder2.OpenComponent<GridColumn>(575);
                    // Only this column and the command column get a fixed Width. The Name,
                    // Friendly Name, Source and ID columns set none here.
                    __builder2.AddAttribute(576, "Title", "Is Managed?");
                    __builder2.AddAttribute(577, "Width", "110px");
                    __builder2.AddAttribute(578, "Template", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.AddContent(579, (context as DisplayInputDto).IsManaged);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(580, "\r\n                ");
                    // Unlike the outputs grid, this edit button sets no Command name. A click goes
                    // straight to OnEditDisplayInputConfigurationClick, with the clicked row in
                    // the event args.
                    __builder2.OpenComponent<GridCommandColumn>(581);
                    __builder2.AddAttribute(582, "Title", "");
                    __builder2.AddAttribute(583, "Width", "65px");
                    __builder2.AddAttribute(584, "ChildContent", (RenderFragment<object>)((context) => (__builder3) =>
                    {
                        __builder3.OpenComponent<GridCommandButton>(585);
                        __builder3.AddAttribute(586, "Icon", Telerik.FontIcons.FontIcon.Pencil);
                        __builder3.AddAttribute(587, "ShowInEdit", false);
                        // The handler gets the row through args.Item, which stays correct when
                        // sorting, filtering or paging has moved the row away from its Index
                        // position.
                        __builder3.AddAttribute(588, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnEditDisplayInputConfigurationClick));
                        __builder3.AddAttribute(589, "Title", "Edit Display Input");
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                });
        }
        #pragma warning restore 1998
    }
}
namespace __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin.OpportunityConfiguration
{
    #line hidden
    /// <summary>
    /// Helper class that sets grid parameters by name at run time, which lets TItem be inferred
    /// from the data passed in.
    /// </summary>
    internal static class TypeInferenceLegacy
    {
        /// <summary>
        /// Parameter names as strings must match TelerikGrid's parameters exactly; a misspelt name
        /// fails only when the grid renders.
        /// </summary>
        public static void CreateTelerikGrid_15<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
            // Each sequence number identifies its frame for render diffing and must stay fixed
            // between renders, so a value taken from a counter or a loop would break reuse of the
            // existing grid.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            // Data is typed object here, so passing a collection whose elements are not TItem
            // still compiles. The failure appears only when the grid assigns its parameters during
            // rendering.
            __builder.AddAttribute(__seq0, "Data", __arg0);
            // GridToolBar and GridColumns are separate RenderFragment parameters. Their content
            // reaches the grid as fragments, not as child frames added by this method.
            __builder.AddAttribute(__seq1, "GridToolBar", __arg1);
            __builder.AddAttribute(__seq2, "GridColumns", __arg2);
            // Every AddAttribute must come right after OpenComponent and before CloseComponent.
            // Adding an attribute after child content, or after the close, makes the builder
            // throw.
            __builder.CloseComponent();
        }
        /// <summary>
        /// Unlike the outputs grid, this one adds paging, sorting, filtering and row dragging.
        /// </summary>
        public static void CreateTelerikGrid_16<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3, int __seq4, global::System.Object __arg4, int __seq5, global::System.Object __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<global::Telerik.Blazor.Components.GridRowDropEventArgs<TItem>> __arg6, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment __arg7, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment __arg8)
        {
            // Parameters are set in the same order as the arguments, and all but two are typed
            // object. Swapping two argument pairs at the call therefore compiles but sets the
            // wrong grid parameter. With the call as it stands, 545 "100%" sets Height, 546 to 548
            // set Pageable, Sortable and RowDraggable to true, and 549 sets FilterMode to
            // FilterMenu.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            // A percentage Height sizes the grid against its container, so the container needs a
            // definite height for "100%" to take effect.
            __builder.AddAttribute(__seq1, "Height", __arg1);
            __builder.AddAttribute(__seq2, "Pageable", __arg2);
            __builder.AddAttribute(__seq3, "Sortable", __arg3);
            // RowDraggable only turns dragging on; it does not reorder the data. Reordering is
            // left to the OnRowDrop callback set two lines below.
            __builder.AddAttribute(__seq4, "RowDraggable", __arg4);
            __builder.AddAttribute(__seq5, "FilterMode", __arg5);
            // OnRowDrop is typed as EventCallback<GridRowDropEventArgs<TItem>>, so a handler
            // written for another item type fails at compile time, unlike the object-typed
            // arguments above.
            __builder.AddAttribute(__seq6, "OnRowDrop", __arg6);
            // GridSettings carries the drag settings fragment, and GridColumns carries the column
            // definitions. The grid reads each fragment under its own parameter name.
            __builder.AddAttribute(__seq7, "GridSettings", __arg7);
            __builder.AddAttribute(__seq8, "GridColumns", __arg8);
            // Closing the grid ends its frame range. Any frames the caller adds after this become
            // siblings of the grid, not its children.
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
