/*
 * Reorders rows in the form's component grid after a drag-and-drop, acting only when a row is
 * dragged upward past another row. The two branches differ only in how parent references are
 * written: plain names outside a group, group-qualified names inside one. Dependents of the
 * passed-over row are gathered through FindSiblingsWithChildren, and UpdateDroppedComponentsIndex
 * moves the row to the smallest gathered index.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Features.Admin.Form;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Services;
using static ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.CaseComponentConstants;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

public partial class Form : ComponentBase {
    /// <summary>
    /// Handle dropping component and editing its order
    /// </summary>
    /// <param name="args"></param>
    /// <param name="groupFC"></param>
    private void OnGridRowDrop(GridRowDropEventArgs<FormComponentDto> args, GroupFormComponentDto? groupFC) {
        if (groupFC is null) {
            int sourceItemIndex = args.Item.Index;
            int destinationItemIndex = args.DestinationItem.Index;
            List<FormComponentDto> siblingsWithChildren = new();

            // Picks a row lying between the destination (inclusive) and the source (exclusive),
            // e.g. source 5 and destination 2 match indexes 2 to 4; a downward drag matches
            // nothing, so the drop has no effect.
            var siblingCmpt = grid.Data.FirstOrDefault(x => x.Index < sourceItemIndex && !(x.Index < destinationItemIndex));

            if (siblingCmpt is not null) {
                // Rows naming the passed-over row among their parent inputs are handed, with the
                // dragged item, to FindSiblingsWithChildren, which fills the shared list.
                grid.Data.Where(x => x.ParentInputs.Contains(siblingCmpt.Name ?? ""))
                    .ToList()
                    .ForEach(x => FindSiblingsWithChildren(siblingsWithChildren, x, args.Item));

                // Min throws on an empty list, so the drop is ignored when the sibling row has no
                // dependent gathered.
                if (siblingsWithChildren.Count == 0) return;
                // The smallest gathered index becomes the new position, placing the dragged row
                // ahead of all of them.
                int minSiblingIndex = siblingsWithChildren.Min(x => x.Index);

                // A dragged row that has parents may only land here if this row lists it as a
                // parent.
                FormComponentDto? potentialParent = grid.Data.FirstOrDefault(x => x.Index == minSiblingIndex);

                // allow drop if item to drop does not have a parent
                if (!args.Item.ParentInputs.Any() || (potentialParent is not null && potentialParent.ParentInputs.Contains(args.Item.Name ?? "")))
                    UpdateDroppedComponentsIndex(sourceItemIndex, newIndex: minSiblingIndex, siblingComponents: siblingsWithChildren);
            }
        } else {
            int sourceItemIndex = args.Item.Index;
            int destinationItemIndex = args.DestinationItem.Index;
            List<FormComponentDto> siblingsWithChildren = new();

            var siblingCmpt = grid.Data.FirstOrDefault(x => x.Index < sourceItemIndex && !(x.Index < destinationItemIndex));

            if (siblingCmpt is not null) {
                // Inside a group, parent inputs read as group name, dot, component name, and are
                // matched by substring rather than exact equality.
                grid.Data.Where(x => x.ParentInputs.Any(y => y.Contains(groupFC.Name + "." + siblingCmpt.Name)))
                    .ToList()
                    .ForEach(x => FindSiblingsWithChildren(siblingsWithChildren, x, args.Item));

                if (siblingsWithChildren.Count == 0) return;
                int minSiblingIndex = siblingsWithChildren.Min(x => x.Index);

                FormComponentDto? potentialParent = grid.Data.FirstOrDefault(x => x.Index == minSiblingIndex);

                // allow drop if item to drop does not have a parent
                if (!args.Item.ParentInputs.Any() || (potentialParent is not null && potentialParent.ParentInputs.Contains(args.Item.Name ?? "")))
                    UpdateDroppedComponentsIndex(sourceItemIndex, newIndex: minSiblingIndex, siblingComponents: siblingsWithChildren);
            }
        }
    }
}
