/*
 * Maps the components of BaseForm to the containers that hold them and walks that tree. The walks
 * find the inputs a component may depend on, the components it depends on, the components that
 * depend on it, and the subtrees that hold them. They also drive the dialogs that edit the
 * selected component's expression option subsets and string regular expressions.
 * FormComponentMapping, filled by MapFormComponents, is the shared state that most lookups read,
 * so it has to match the current tree before they run. Components refer to each other by dotted
 * names such as Group.Name, stored in each component's ParentInputs. Dialog handlers edit a
 * separate ExpressionOptionSubsetToEdit and write it into the selected component's list only when
 * it is saved.
 */
using System.Collections;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

public partial class Form : ComponentBase
{
    #region Expression Option Subsets

    /// <summary>
    /// Removes ExpressionOptionSubsetToRemove from the selected enum or multi-select component when
    /// confirmed, then closes the dialog either way. Later entries are shifted down so indexes stay
    /// contiguous: removing index 1 from 0,1,2,3 leaves 0,1,2. First throws if no entry has the
    /// index.
    /// </summary>
    private void OnRemoveExpressionOptionSubsetConfirm(bool shouldRemove)
    {
        if (shouldRemove)
        {
            // The subsets are copied into a new list, and that list replaces the component's
            // collection.
            List<ExpressionOptionSubsetDto> allOptionSubsets = new();
            if (SelectedFormComponent is EnumInputFormComponentDto enumFormComponent)
            {
                enumFormComponent.ExpressionOptionSubsets.ToList().ForEach(x => allOptionSubsets.Add(x));
                // Entries are matched by index, so only the chosen entry is removed even when
                // another entry has an equal expression.
                allOptionSubsets.Remove(allOptionSubsets.First(x => x.Index == ExpressionOptionSubsetToRemove.Index));
                allOptionSubsets.Where(x => x.Index > ExpressionOptionSubsetToRemove.Index).ToList().ForEach(x => { x.Index--; });
                enumFormComponent.ExpressionOptionSubsets = allOptionSubsets;
            }
            else if (SelectedFormComponent is MultiSelectInputFormComponentDto multiSelectFormComponent)
            {
                multiSelectFormComponent.ExpressionOptionSubsets.ToList().ForEach(x => allOptionSubsets.Add(x));
                allOptionSubsets.Remove(allOptionSubsets.First(x => x.Index == ExpressionOptionSubsetToRemove.Index));
                allOptionSubsets.Where(x => x.Index > ExpressionOptionSubsetToRemove.Index).ToList().ForEach(x => { x.Index--; });
                multiSelectFormComponent.ExpressionOptionSubsets = allOptionSubsets;
            }
        }

        // The dialog state is cleared on both confirm and cancel.
        IsRemoveExpressionOptionSubsetDialogVisible = false;
        ExpressionOptionSubsetToRemove = null;
    }
    
    private void OnAddExpressionOptionSubsetClick()
    {
        EditExpressionOptionSubsetErrorMessage = null;
        // The new entry's Index is the current count, so it goes after the last entry: with three
        // subsets (0,1,2) it gets 3. A component of any other type gets 0.
        ExpressionOptionSubsetToEdit = new ExpressionOptionSubsetDto
        {
            Index = (SelectedFormComponent as EnumInputFormComponentDto)?.ExpressionOptionSubsets.Count ?? (SelectedFormComponent as MultiSelectInputFormComponentDto)?.ExpressionOptionSubsets.Count ?? 0
        };
        LoadIntellisenseItems();
        IsEditExpressionOptionSubsetDialogVisible = true;
    }

    private void OnEditExpressionOptionSubsetClick(GridCommandEventArgs args)
    {
        EditExpressionOptionSubsetErrorMessage = null;
        // The row's values go into a new object so that dialog edits reach the list only through
        // SaveExpressionOptionSubset.
        var itemToEdit = args.Item as ExpressionOptionSubsetDto;
        ExpressionOptionSubsetToEdit = new ExpressionOptionSubsetDto
        {
            Index = itemToEdit.Index,
            Expression = itemToEdit.Expression,
            OptionSubset = itemToEdit.OptionSubset
        };
        LoadIntellisenseItems();
        
        #region Find parent components 
        
        ParentComponents = new();
        // The search starts at the group holding the selected component. When that container is
        // not a GroupFormComponentDto, the cast gives null and FindParents checks only the top
        // level of BaseForm.
        FindParents(ParentComponents, SelectedFormComponent, FormComponentMapping[SelectedFormComponent.Id] as GroupFormComponentDto);
        
        #endregion
        
        IsEditExpressionOptionSubsetDialogVisible = true;
    }

    /// <summary>
    /// Takes the expression from the expression dialog into the entry being edited and closes only
    /// that inner dialog.
    /// </summary>
    private void SaveOptionSubsetExpression(string expression)
    {
        ExpressionOptionSubsetToEdit.Expression = expression;
        IsOptionSubsetExpressionDialogVisible = false;
    }

    private void SaveExpressionOptionSubset()
    {
        // On a validation failure the message is set and the edit dialog stays open.
        if (string.IsNullOrEmpty(ExpressionOptionSubsetToEdit.Expression))
        {
            EditExpressionOptionSubsetErrorMessage = "Expression cannot be empty.";
            return;
        }

        if (!ExpressionOptionSubsetToEdit.OptionSubset.Any())
        {
            EditExpressionOptionSubsetErrorMessage = "Option subset list cannot be empty.";
            return;
        }

        // An entry whose Index already exists is replaced in place. Otherwise the entry is
        // appended, which is the add path, since new entries take the next free Index.
        if (SelectedFormComponent is EnumInputFormComponentDto enumFormComponent)
        {   
            var optSubset = enumFormComponent.ExpressionOptionSubsets.FirstOrDefault(x => x.Index == ExpressionOptionSubsetToEdit.Index);
            if (optSubset != null)
            {
                enumFormComponent.ExpressionOptionSubsets[enumFormComponent.ExpressionOptionSubsets.IndexOf(optSubset)] = ExpressionOptionSubsetToEdit;
            }
            else
            {
                enumFormComponent.ExpressionOptionSubsets.Add(ExpressionOptionSubsetToEdit);
            }
        }
        else if (SelectedFormComponent is MultiSelectInputFormComponentDto multiSelectFormComponent)
        {
            var optSubset = multiSelectFormComponent.ExpressionOptionSubsets.FirstOrDefault(x => x.Index == ExpressionOptionSubsetToEdit.Index);
            if (optSubset != null)
            {
                multiSelectFormComponent.ExpressionOptionSubsets[multiSelectFormComponent.ExpressionOptionSubsets.IndexOf(optSubset)] = ExpressionOptionSubsetToEdit;
            }
            else
            {
                multiSelectFormComponent.ExpressionOptionSubsets.Add(ExpressionOptionSubsetToEdit);
            }
        }
        
        RefreshExpressionOptionSubsets();
        IsEditExpressionOptionSubsetDialogVisible = false;
    }

    #endregion
    
    private void LoadIntellisenseItems()
    {
        // The component items are extended with the static date-time items, so date expressions
        // can reference both.
        FormComponentIntellisenseItems = BaseForm.GetIntellisenseItems();
        var staticItems = StaticIntellisenseItems.StaticDateTimeIntellisenseItems;
        FormComponentIntellisenseItems.AddRange(staticItems);
        
        // The equation dialog offers numeric and boolean operators, formula functions and the "in"
        // comparison as fixed items.
        var staticItemsFunctions = new List<string>();
        staticItemsFunctions.AddRange(EvaluationInputDto.NumericFormulaOperators);
        staticItemsFunctions.AddRange(EvaluationInputDto.BooleanFormulaOperators);
        staticItemsFunctions.AddRange(EvaluationInputDto.FormulaFunctions);
        staticItemsFunctions.Add(EvaluationInputDto.InComparison);

        EquationDialogStaticItems = staticItemsFunctions;
    }

    /// <summary>
    /// Builds the names the selected component may use as parent inputs: components that come
    /// earlier (lower Index) at its own level and in each enclosing group, and earlier components
    /// at the top level. Example: Age inside Inner inside Outer gives "Outer.Inner.Age", so earlier
    /// siblings appear as Outer.Inner.X, then Outer.Y, and top-level components by bare name.
    /// </summary>
    private void LoadAvailableParentInputs()
    {
        List<string> availableParentInputs = new();
        var cmpt = SelectedFormComponent;
        var scopedComponentName = SelectedFormComponent.Name;
        
        #region Scope parent up

        // Walks up the mapping, adding each group name in front, until a component's container is
        // BaseForm or the component is not mapped.
        while (FormComponentMapping.ContainsKey(cmpt.Id) && FormComponentMapping[cmpt.Id] != BaseForm)
        {
            var parentCmpt = (GroupFormComponentDto)FormComponentMapping[cmpt.Id];
            scopedComponentName = parentCmpt.Name + "." + scopedComponentName;
            cmpt = parentCmpt;
        }
        
        #endregion
        cmpt = SelectedFormComponent;
        // The prefix end starts at the full scoped name length. For "Outer.Inner.Age" it is 15,
        // then drops to 11 ("Outer.Inner") and then to 5 ("Outer").
        var indexToReplace = scopedComponentName?.Length ?? 0;

        #region Find siblings and scope to parents

        while (FormComponentMapping.ContainsKey(cmpt.Id) && FormComponentMapping[cmpt.Id] != BaseForm)
        {
            var parentCmpt = (GroupFormComponentDto)FormComponentMapping[cmpt.Id];
            // The prefix up to and including this parent's name is reused, so siblings are
            // reported with the same scope the selected component has at this level. The prefix
            // end moves back past "." and the current component's name at each level.
            indexToReplace -= (cmpt.Name?.Length ?? 0) + 1;
            
            parentCmpt.Components.Where(x => x.Index < cmpt.Index).ToList().ForEach(x =>
            {
                availableParentInputs.Add(scopedComponentName.Substring(0, indexToReplace) + "." + x.Name);
            });
            cmpt = parentCmpt;
        }
        
        #endregion

        #region Add FormDto Input variables
        
        // After the walk, cmpt is the outermost group, or the component itself at top level. Only
        // top-level components ordered before it are added, without a prefix.
        BaseForm.Components.Where(x => x.Index < cmpt.Index).ToList().ForEach(x =>
        {
            availableParentInputs.Add(x.Name ?? "");
        });
        
        #endregion

        AvailableParentInputs = availableParentInputs;
    }

    /// <summary>
    /// Called without an argument, records every component's container, depth first: top-level
    /// components map to BaseForm and nested ones to their group. Existing keys are overwritten, so
    /// calling it again after a move updates the container.
    /// </summary>
    private void MapFormComponents(GroupFormComponentDto? cmptToSearch = null)
    {
        if (cmptToSearch == null)
        {
            BaseForm.Components.ForEach(baseCmpt =>
            {
                if(FormComponentMapping.ContainsKey(baseCmpt.Id))
                    FormComponentMapping[baseCmpt.Id] = BaseForm;
                else
                    FormComponentMapping.Add(baseCmpt.Id, BaseForm);
                if (baseCmpt is GroupFormComponentDto groupFormComponentDto)
                {
                    MapFormComponents(groupFormComponentDto);
                }
            });
            return;
        }
        cmptToSearch.Components.ForEach(groupCmpt =>
        {
            if(FormComponentMapping.ContainsKey(groupCmpt.Id))
                FormComponentMapping[groupCmpt.Id] = cmptToSearch;
            else
                FormComponentMapping.Add(groupCmpt.Id, cmptToSearch);
            if (groupCmpt is GroupFormComponentDto nextGroup)
            {
                MapFormComponents(nextGroup);
            }
        });
    }

    /// <summary>
    /// Collects the components named in searchingChild's ParentInputs, starting at a group and
    /// climbing through enclosing groups up to the top level. Inside a group a parent input matches
    /// when it ends with "Group.Name". At the top level it must equal the name.
    /// </summary>
    private void FindParents(List<FormComponentDto> parents, FormComponentDto searchingChild, GroupFormComponentDto? groupCmptToSearch = null)
    {
        if (groupCmptToSearch == null)
        {
            BaseForm.Components.ForEach(baseCmpt =>
            {
                if (searchingChild.ParentInputs.Contains(baseCmpt.Name ?? ""))
                {
                    parents.Add(baseCmpt);
                }
            });
            return;
        }
        groupCmptToSearch.Components.ForEach(groupCmpt =>
        {
            var stringLength = (groupCmptToSearch?.Name + "." + groupCmpt.Name).Length;
            // The substring is the last stringLength characters, so this is a suffix test.
            // "Outer.Inner.Age" matches Inner and Age because it ends with "Inner.Age". Shorter
            // strings never match.
            if (searchingChild.ParentInputs.Any(x => x.Length >= stringLength ? x.Substring(x.Length - stringLength, x.Length - (x.Length - stringLength)).Contains(groupCmptToSearch?.Name + "." + groupCmpt.Name) : false))
            {
                parents.Add(groupCmpt);
            }
        });
        // Recursion continues with the container of this group. Once that lookup gives null, the
        // top-level branch ends the climb.
        FindParents(parents, searchingChild, FormComponentMapping[groupCmptToSearch.Id] as GroupFormComponentDto);
    }

    /// <summary>
    /// Collects every component in the tree whose ParentInputs refer to searchingParent, searching
    /// all of BaseForm depth first. At the top level the match is by exact name. Inside groups,
    /// either the exact name or a suffix of "ContainerOfParent.ParentName" matches.
    /// </summary>
    private void FindChildren(List<FormComponentDto> children, FormComponentDto searchingParent, GroupFormComponentDto? groupCmptToSearch = null)
    {
        if (groupCmptToSearch == null)
        {
            BaseForm.Components.ForEach(baseCmpt =>
            {
                if (baseCmpt.ParentInputs.Contains(searchingParent.Name ?? ""))
                {
                    children.Add(baseCmpt);
                }
                if (baseCmpt is GroupFormComponentDto groupFormComponentDto)
                {
                    FindChildren(children, searchingParent, groupFormComponentDto);
                }
            });
            return;
        }
        GroupFormComponentDto parentGroup = FormComponentMapping[searchingParent.Id] as GroupFormComponentDto;
        groupCmptToSearch.Components.ForEach(groupCmpt =>
        {
            var stringLength = (parentGroup?.Name + "." + searchingParent.Name).Length;
            if (groupCmpt.ParentInputs.Any(x => x.Length >= stringLength ? x.Substring(x.Length - stringLength, x.Length - (x.Length - stringLength)).Contains(parentGroup?.Name + "." + searchingParent.Name) : false)
                || groupCmpt.ParentInputs.Contains(searchingParent.Name ?? ""))
            {
                children.Add(groupCmpt);
            }
            if (groupCmpt is GroupFormComponentDto group)
            {
                FindChildren(children, searchingParent, group);
            }
        });
    }

    private void FindSiblingsWithChildren(List<FormComponentDto> siblingsWithChildren, FormComponentDto childComponent, FormComponentDto searchingParent)
    {
        // Climbs from childComponent until its container is also searchingParent's container. The
        // ancestor added is the one at searchingParent's level, so this expects the child to lie
        // within that container.
        while (FormComponentMapping[searchingParent.Id] != FormComponentMapping[childComponent.Id])
        {
            childComponent = FormComponentMapping[childComponent.Id] as FormComponentDto;
        }
        siblingsWithChildren.Add(childComponent);
    }

    /// <summary>
    /// Returns the sibling if it is itself in childComponents. Otherwise it searches the sibling's
    /// subtree for the first listed component and returns null if none is found. Each group's
    /// direct children are checked in Index order before any subgroup. Subgroups wait on a stack,
    /// so the last one pushed is searched next.
    /// </summary>
    private FormComponentDto FindSiblingChild(FormComponentDto sibling, List<FormComponentDto> childComponents)
    {
        FormComponentDto foundChild = null;
        if (childComponents.Contains(sibling))
        {
            return sibling;
        }

        Stack<GroupFormComponentDto> groupStack = new();
        while (sibling is GroupFormComponentDto && foundChild == null)
        {
            var cmpt = sibling as GroupFormComponentDto;
            foreach (var child in cmpt.Components.OrderBy(x => x.Index).ToList())
            {
                if (childComponents.Contains(child))
                {
                    foundChild = child;
                    break;
                }
                if (child is GroupFormComponentDto grp) groupStack.Push(grp);
            }

            if (groupStack.Any()) sibling = groupStack.Pop();
            else break;
        }
        return foundChild;
    }
    
    /// <summary>
    /// Adds the component and then all of its descendants in pre-order, so a group comes before its
    /// children.
    /// </summary>
    private void FindAllSubComponents(FormComponentDto component, List<FormComponentDto> subComponents)
    {
        subComponents.Add(component);
        if (component is GroupFormComponentDto group)
        {
            group.Components.ForEach(groupCmpt =>
            {
                FindAllSubComponents(groupCmpt, subComponents);
            });
        }
    }
    
    #region RegEx Editor

    /// <summary>
    /// Resets the editor to a new validator with an empty expression and no validation selected.
    /// </summary>
    private void OnAddStringInputRegularExpressionClick()
    {
        SelectedValidator = new EvaluationInputValidatorDto();
        SelectedStringInputRegEx = string.Empty;
        SelectedValidation = string.Empty;
        HasCustomValidation = false;
        IsStringInputRegExEditorVisible = true;
    }

    private void OnEditRegularExpressionClick(GridCommandEventArgs args)
    {
        SelectedStringInputRegEx = args.Item as string;
        // The validator is found by its regular expression text, so when two validators share an
        // expression the first one is used.
        SelectedValidator = (SelectedFormComponent as StringInputFormComponentDto).Validators.FirstOrDefault(x => x.RegularExpression == SelectedStringInputRegEx);
        SelectedValidation = AvailableValidations.FirstOrDefault(x => x == SelectedValidator.Name);
        // A validator whose name is not one of AvailableValidations is treated as a custom
        // validation.
        HasCustomValidation = string.IsNullOrEmpty(SelectedValidation);
        IsStringInputRegExEditorVisible = true;
    }

    #endregion
}
