/*
 * Handles form designer edits: dragging component rows within the top-level list or inside a
 * group, opening and saving the visibility expression dialog, and reordering or removing the
 * expression option subsets of the selected select input. A row drop is checked against visibility
 * expressions first; a rejected drop only sets RowDropErrorMessage and IsRowDropErrorVisible and
 * leaves the lists untouched. An accepted drop moves the item, renumbers Index values to follow
 * list positions, then calls MapFormComponents and raises OnSaveForm. Option subset moves swap
 * Index values, then re-sort the list by Index.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form
    {
        #region Form
        /// <summary>
        /// groupFC picks the list to edit: null means BaseForm.Components, otherwise that group's
        /// own Components, and both branches apply the same checks and renumbering. The code treats
        /// each component's Index as equal to its list position, since positions from IndexOf are
        /// compared directly against Index values.
        /// </summary>
        private void OnRowDropHandler(GridRowDropEventArgs<FormComponentDto> args, GroupFormComponentDto groupFC = null)
        {
            // first level
            if (groupFC == null)
            {

                var sourceItemIndex = BaseForm.Components.IndexOf(args.Item);
                var destinationItemIndex = BaseForm.Components.IndexOf(args.DestinationItem);

                if (destinationItemIndex < sourceItemIndex)
                { // row got moved up
                  // find item's children
                    List<FormComponentDto> _fcChildren = new();
                    // Collects the dragged item's nested components; a move up is refused when any
                    // of them has a visibility expression naming a row it would now be placed
                    // above.
                    FindAllSubComponents(args.Item, _fcChildren);

                    // Selects the rows the item jumps over, nearest to the source first, so the
                    // error names the closest conflicting row. Example: moving from 5 to 2 checks
                    // rows with Index 4, 3, then 2.
                    var siblings = BaseForm.Components
                                    .Where(x => x.Index >= destinationItemIndex && x.Index < sourceItemIndex)
                                    .OrderByDescending(x => x.Index)
                                    .ToList();

                    foreach (var sibling in siblings)
                    {
                        // Matching is a plain substring test for the sibling's Name within the
                        // expression text.
                        var prerequisiteComponent = _fcChildren.FirstOrDefault(x => x.VisibilityExpression != null && x.VisibilityExpression.Contains(sibling.Name));
                        if (prerequisiteComponent != null)
                        {
                            RowDropErrorMessage = @$"Cannot place the component '{prerequisiteComponent.Name}' before its prerequisite component '{sibling.Name}'.";
                            IsRowDropErrorVisible = true;
                            StateHasChanged();
                            return;
                        }
                    }
                }
                else if (destinationItemIndex > sourceItemIndex)
                { // row got moved down

                    var children = new List<FormComponentDto>();
                    // For a move down only the found children that live in this same list matter;
                    // if the earliest of them sits at or above the drop position, the item would
                    // land after something that depends on it.
                    FindChildren(children, args.Item);

                    // if it has children, check that all its children are placed after it
                    if (children.Any())
                    {
                        var siblingsWithChildren = new List<FormComponentDto>();
                        children.ForEach(x =>
                        {
                            if (BaseForm.Components.Contains(x))
                                siblingsWithChildren.Add(x);
                        });

                        // Example: item at 1 with children at 4 and 6; dropping on 4 gives a
                        // minimum of 4, which is not greater than 4, so it is refused, while
                        // dropping on 3 is allowed.
                        var minSiblingIndex = siblingsWithChildren.Min(x => x.Index);
                        if (minSiblingIndex <= destinationItemIndex)
                        {
                            var dependentComponent = siblingsWithChildren.Single(x => x.Index == minSiblingIndex);
                            var childWithPrerequisite = FindSiblingChild(dependentComponent, children);

                            // The reported name comes from FindSiblingChild's result, not from
                            // dependentComponent itself.
                            RowDropErrorMessage = @$"Cannot place the component '{args.Item.Name}' after its dependent component '{childWithPrerequisite.Name}'.";
                            IsRowDropErrorVisible = true;
                            StateHasChanged();
                            return;
                        }
                    }
                }

                // Insert uses the position after removal, so the item ends up exactly where the
                // destination row was.
                BaseForm.Components.Remove(args.Item);
                BaseForm.Components.Insert(destinationItemIndex, args.Item);

                // This must run before the renumbering loops, which change the destination item's
                // Index. Example: with A0 B1 C2 D3, dragging A onto C gives B C A D, A takes 2,
                // and the loop below lowers B and C to 0 and 1.
                args.Item.Index = args.DestinationItem.Index;

                if (sourceItemIndex < destinationItemIndex)
                {
                    for (var i = sourceItemIndex; i < destinationItemIndex; i++)
                    {
                        BaseForm.Components[i].Index--;
                    }
                }
                else
                {

                    // Moving up: the rows now after the item, up to its old position, shift one
                    // place later. Example: dragging D3 onto B1 gives A D B C, D takes 1, B and C
                    // become 2 and 3. Dropping a row on itself runs this loop zero times.
                    for (var i = destinationItemIndex + 1; i <= sourceItemIndex; i++)
                    {
                        BaseForm.Components[i].Index++;
                    }
                }

            }
            // second level
            else
            {
                var sourceItemIndex = groupFC.Components.IndexOf(args.Item);
                var destinationItemIndex = groupFC.Components.IndexOf(args.DestinationItem);

                if (destinationItemIndex < sourceItemIndex)
                { // row got moved up
                  // find item's children
                    List<FormComponentDto> _fcChildren = new();
                    FindAllSubComponents(args.Item, _fcChildren);

                    var siblings = groupFC.Components
                                    .Where(x => x.Index >= destinationItemIndex && x.Index < sourceItemIndex)
                                    .OrderByDescending(x => x.Index)
                                    .ToList();

                    foreach (var sibling in siblings)
                    {
                        var prerequisiteComponent = _fcChildren.FirstOrDefault(x => x.VisibilityExpression != null && x.VisibilityExpression.Contains(sibling.Name));
                        if (prerequisiteComponent != null)
                        {
                            RowDropErrorMessage = @$"Cannot place the component '{prerequisiteComponent.Name}' before its prerequisite component '{sibling.Name}'.";
                            IsRowDropErrorVisible = true;
                            StateHasChanged();
                            return;
                        }
                    }
                }
                else if (destinationItemIndex > sourceItemIndex)
                { // row got moved down

                    var children = new List<FormComponentDto>();
                    FindChildren(children, args.Item);

                    // if it has children, check that all its children are placed after it
                    if (children.Any())
                    {
                        var siblingsWithChildren = new List<FormComponentDto>();
                        children.ForEach(x =>
                        {
                            if (groupFC.Components.Contains(x))
                                siblingsWithChildren.Add(x);
                        });

                        var minSiblingIndex = siblingsWithChildren.Min(x => x.Index);
                        if (minSiblingIndex <= destinationItemIndex)
                        {
                            var dependentComponent = siblingsWithChildren.Single(x => x.Index == minSiblingIndex);
                            var childWithPrerequisite = FindSiblingChild(dependentComponent, children);

                            RowDropErrorMessage = @$"Cannot place the component '{args.Item.Name}' after its dependent component '{childWithPrerequisite.Name}'.";
                            IsRowDropErrorVisible = true;
                            StateHasChanged();
                            return;
                        }
                    }
                }

                groupFC.Components.Remove(args.Item);
                groupFC.Components.Insert(destinationItemIndex, args.Item);

                args.Item.Index = args.DestinationItem.Index;

                if (sourceItemIndex < destinationItemIndex)
                {
                    for (var i = sourceItemIndex; i < destinationItemIndex; i++)
                    {
                        groupFC.Components[i].Index--;
                    }
                }
                else
                {

                    for (var i = destinationItemIndex + 1; i <= sourceItemIndex; i++)
                    {
                        groupFC.Components[i].Index++;
                    }
                }
            }

            // Reached only for accepted drops; the InvokeAsync result is not awaited, so the
            // handler returns without waiting for the save callback.
            MapFormComponents();

            OnSaveForm.InvokeAsync(true);
        }
        #endregion

        #region Visibility Expresssion Dialog
        /// <summary>
        /// Prepares the dialog: FindParents fills ParentComponents for the selected component,
        /// given the mapping entry for its Id cast with as, which yields null when that entry is
        /// not a GroupFormComponentDto.
        /// </summary>
        private void EditVisibilityExpression()
        {
            LoadIntellisenseItems();

            ParentComponents = new();
            FindParents(ParentComponents, SelectedFormComponent, FormComponentMapping[SelectedFormComponent.Id] as GroupFormComponentDto);

            IsVisibilityExpressionDialogVisible = true;
        }

        private void SaveVisibilityExpression(string expression)
        {
            // The saved text is what OnRowDropHandler later searches for component names when
            // validating drops.
            SelectedFormComponent.VisibilityExpression = expression;
            IsVisibilityExpressionDialogVisible = false;
        }
        #endregion

        #region SingleSelectInput & MultiSelectInput Event Handlers
        private void OnExpressionOptionSubsetUpClick(GridCommandEventArgs args)
        {
            var expressionOptionSubset = args.Item as ExpressionOptionSubsetDto;
            // The first subset cannot move up.
            if (expressionOptionSubset.Index == 0) return;
            var newIndex = expressionOptionSubset.Index - 1;

            if (SelectedFormComponent is EnumInputFormComponentDto enumInputFC)
            {
                // Swaps Index with the neighbour above: the neighbour is raised first, which
                // leaves two entries sharing the old index, so the clicked entry is then found by
                // Expression rather than by Index. Example: clicked at 2, the neighbour at 1
                // becomes 2 and the clicked one becomes 1.
                enumInputFC.ExpressionOptionSubsets.First(x => x.Index == newIndex).Index++;
                enumInputFC.ExpressionOptionSubsets.First(x => x.Expression == expressionOptionSubset.Expression).Index--;
            }
            else if (SelectedFormComponent is MultiSelectInputFormComponentDto multiSelectInputFC)
            {
                multiSelectInputFC.ExpressionOptionSubsets.First(x => x.Index == newIndex).Index++;
                multiSelectInputFC.ExpressionOptionSubsets.First(x => x.Expression == expressionOptionSubset.Expression).Index--;
            }

            RefreshExpressionOptionSubsets();
        }

        private void OnExpressionOptionSubsetDownClick(GridCommandEventArgs args)
        {
            var expressionOptionSubset = args.Item as ExpressionOptionSubsetDto;
            var newIndex = expressionOptionSubset.Index + 1;

            if (SelectedFormComponent is EnumInputFormComponentDto enumInputFC)
            {
                // The bound check sits inside each branch because the count comes from the
                // concrete type; the last subset cannot move down.
                if (expressionOptionSubset.Index == enumInputFC.ExpressionOptionSubsets.Count - 1) return;

                // Mirror of the up swap: the lower neighbour moves up first, then the clicked
                // entry, found by Expression, moves down one position.
                enumInputFC.ExpressionOptionSubsets.First(x => x.Index == newIndex).Index--;
                enumInputFC.ExpressionOptionSubsets.First(x => x.Expression == expressionOptionSubset.Expression).Index++;
            }
            else if (SelectedFormComponent is MultiSelectInputFormComponentDto multiSelectInputFC)
            {
                if (expressionOptionSubset.Index == multiSelectInputFC.ExpressionOptionSubsets.Count - 1) return;

                multiSelectInputFC.ExpressionOptionSubsets.First(x => x.Index == newIndex).Index--;
                multiSelectInputFC.ExpressionOptionSubsets.First(x => x.Expression == expressionOptionSubset.Expression).Index++;
            }

            RefreshExpressionOptionSubsets();
        }

        private void RefreshExpressionOptionSubsets()
        {
            if (SelectedFormComponent is EnumInputFormComponentDto enumInputFC)
            {
                // The swaps only change Index values, not list positions, so a freshly sorted list
                // is assigned for the grid to show the new order.
                enumInputFC.ExpressionOptionSubsets = enumInputFC.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList();
            }
            else if (SelectedFormComponent is MultiSelectInputFormComponentDto multiSelectInputFC)
            {
                multiSelectInputFC.ExpressionOptionSubsets = multiSelectInputFC.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList();
            }
        }

        private void OnRemoveExpressionOptionSubsetClick(GridCommandEventArgs args)
        {
            ExpressionOptionSubsetToRemove = args.Item as ExpressionOptionSubsetDto;

            // Only a non-empty expression asks for confirmation; a null or empty one goes straight
            // to the confirm handler with true.
            if (ExpressionOptionSubsetToRemove.Expression != null && ExpressionOptionSubsetToRemove.Expression.Any())
            {
                // Expressions longer than 30 characters are cut to their first 30 and followed by
                // an ellipsis; for example a 45-character expression shows 30 characters and then
                // '...'.
                RemoveExpressionOptionSubsetWindowTextContext = $"Are you sure you want to remove the expression '{(ExpressionOptionSubsetToRemove.Expression.Length > 30 ? $"{ExpressionOptionSubsetToRemove.Expression.Substring(0, 30)}..." : ExpressionOptionSubsetToRemove.Expression)}' and its options list?";
                IsRemoveExpressionOptionSubsetDialogVisible = true;
            }
            else
            {
                OnRemoveExpressionOptionSubsetConfirm(true);
            }
        }
        #endregion
    }
}
