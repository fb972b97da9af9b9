/*
 * Handles the add, edit, save, cancel and remove steps for the components of a workflow form, each
 * shown through a modal dialog. EditComponent puts a working copy of the chosen component into
 * SelectedFormComponent, records where it belongs in SaveTarget and FormComponentMapping, and then
 * opens the editor. SaveComponent checks that copy and writes it into BaseForm or the parent
 * group; on cancel it drops the mapping entry of a component that was never stored.
 * RemoveComponent only holds the component and its group and asks for confirmation;
 * RemoveComponentConfirmed deletes it, closes the index gap, rebuilds the mapping and raises
 * OnSaveForm. SelectedFormComponent and SaveTarget are shared by these steps, so each edit or
 * removal has to be settled before the next one starts.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    /// <summary>
    /// Code-behind for the Form component.
    /// </summary>
    public partial class Form : ComponentBase
    {
        #region Private Methods (Add / Edit)

        /// <summary>
        /// Edits a form component of the workflow.
        /// </summary>
        /// <param name="component">
        /// Form component to edit.
        /// </param>
        /// <param name="parentGroupFC">
        /// Parent group form component (default is null).
        /// </param>
        private void EditComponent(FormComponentDto component, GroupFormComponentDto parentGroupFC = null)
        {
            // With no parent group the component lives at the top level, so later saves go to
            // BaseForm. This differs from removal, where a top-level component is marked by a null
            // SaveTarget.
            if (parentGroupFC == null)
            {
                SaveTarget = BaseForm;
            }
            else
            {
                // Cannot nest more than 3 groups
                if (IsThirdNestedGroup)
                {
                    // When the current group already sits at the third nesting level, Group is
                    // taken out of the offered component types so no deeper group can be added.
                    // Otherwise it is put back, and the ContainsKey check keeps Add from getting a
                    // key that is already present.
                    AvailableComponents.Remove(Helpers.GetEnumDescription(FormComponentTypeDto.Group));
                }
                else if (!AvailableComponents.ContainsKey(Helpers.GetEnumDescription(FormComponentTypeDto.Group)))
                {
                    AvailableComponents.Add(Helpers.GetEnumDescription(FormComponentTypeDto.Group), FormComponentTypeDto.Group);
                }

                // The flag is cleared after use, so the next edit allows groups again unless the
                // flag is set anew before that call.
                IsThirdNestedGroup = false;

                SaveTarget = parentGroupFC;
            }

            // A new object of the same kind is built in every branch, so changes made in the modal
            // stay in SelectedFormComponent until SaveComponent writes them back. Only Title,
            // Subtitle and the child list are carried over for a group.
            if (component is GroupFormComponentDto groupFC)
            {
                SelectedComponentType = FormComponentTypeDto.Group;
                // Groups and messages are not inputs, so the input subtype selection is reset to
                // its default value.
                SelectedInputComponentType = default;
                SelectedFormComponent = new GroupFormComponentDto()
                {
                    Title = groupFC.Title,
                    Subtitle = groupFC.Subtitle,
                    Components = groupFC.Components,   // Direct copy of reference
                };
            }
            else if (component is MessageFormComponentDto messageFC)
            {
                SelectedComponentType = FormComponentTypeDto.Message;
                SelectedInputComponentType = default;
                SelectedFormComponent = new MessageFormComponentDto()
                {
                    Message = messageFC.Message,
                };
            }
            else
            {
                // Any component that is neither a group nor a message is treated as an input. Its
                // concrete class picks both the input subtype and the fields that are copied.
                SelectedComponentType = FormComponentTypeDto.Input;
                if (component is StringInputFormComponentDto stringInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.String;
                    SelectedFormComponent = new StringInputFormComponentDto()
                    {
                        DefaultValue = stringInputFC.DefaultValue,
                        StringInputRegularExpressions = stringInputFC.StringInputRegularExpressions.Select(x => new string(x)).ToList(),
                        Validators = stringInputFC.Validators.Select(x => new EvaluationInputValidatorDto()
                        {
                            Name = x.Name,
                            RegularExpression = x.RegularExpression,
                        }).ToList(),
                    };
                }
                else if (component is NumberInputFormComponentDto numberInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.Number;
                    SelectedFormComponent = new NumberInputFormComponentDto()
                    {
                        DefaultValue = numberInputFC.DefaultValue,
                        HasMin = numberInputFC.HasMin,
                        MinValue = numberInputFC.MinValue,
                        HasMax = numberInputFC.HasMax,
                        MaxValue = numberInputFC.MaxValue,
                        Precision = numberInputFC.Precision,
                        NumberControlStyle = numberInputFC.NumberControlStyle,
                    };
                }
                else if (component is BooleanInputFormComponentDto booleanInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.Boolean;
                    SelectedFormComponent = new BooleanInputFormComponentDto()
                    {
                        DefaultValue = booleanInputFC.DefaultValue,
                    };
                }
                else if (component is DateTimeInputFormComponentDto dateTimeInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.DateTime;
                    SelectedFormComponent = new DateTimeInputFormComponentDto()
                    {
                        DefaultValue = dateTimeInputFC.DefaultValue,
                        DateInputMin = dateTimeInputFC.DateInputMin,
                        DateInputMinIsCurrentDate = dateTimeInputFC.DateInputMinIsCurrentDate,
                        DateInputMax = dateTimeInputFC.DateInputMax,
                        DateInputMaxIsCurrentDate = dateTimeInputFC.DateInputMaxIsCurrentDate,
                        DateTimeControlStyle = dateTimeInputFC.DateTimeControlStyle,
                        HasMin = dateTimeInputFC.HasMin,
                        HasMax = dateTimeInputFC.HasMax,
                    };
                }
                else if (component is EnumInputFormComponentDto enumInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.Enum;
                    SelectedFormComponent = new EnumInputFormComponentDto()
                    {
                        DefaultValue = enumInputFC.DefaultValue,
                        Options = enumInputFC.Options.Select(x => new string(x)).ToList(),
                        ExpressionOptionSubsets = enumInputFC.ExpressionOptionSubsets.Select(x => new ExpressionOptionSubsetDto()
                        {
                            Index = x.Index,
                            Expression = x.Expression,
                            OptionSubset = x.OptionSubset,
                        }).ToList(),
                    };
                }
                else if (component is DocumentInputFormComponentDto docInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.Document;
                    SelectedFormComponent = new DocumentInputFormComponentDto()
                    {
                        AllowMultidocUpload = docInputFC.AllowMultidocUpload,
                        MaxNumberOfDocuments = docInputFC.MaxNumberOfDocuments,
                        RestrictedFileExtensions = docInputFC.RestrictedFileExtensions.Select(x => new string(x)).ToList(),
                        MaxFileSizeMB = docInputFC.MaxFileSizeMB,
                    };
                }
                else if (component is MultiSelectInputFormComponentDto multiSelectInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.MultiSelect;
                    SelectedFormComponent = new MultiSelectInputFormComponentDto()
                    {
                        Options = multiSelectInputFC.Options.Select(x => new string(x)).ToList(),
                        SelectedValues = multiSelectInputFC.SelectedValues.Select(x => new string(x)).ToList(),
                        ExpressionOptionSubsets = multiSelectInputFC.ExpressionOptionSubsets.Select(x => new ExpressionOptionSubsetDto()
                        {
                            Index = x.Index,
                            Expression = x.Expression,
                            OptionSubset = x.OptionSubset,
                        }).ToList(),
                        MultiSelectControlStyle = multiSelectInputFC.MultiSelectControlStyle,
                    };
                }
                else if (component is FirmSelectorInputFormComponentDto firmSelectorInputFC)
                {
                    SelectedInputComponentType = FormComponentTypeDto.FirmSelector;
                    SelectedFormComponent = new FirmSelectorInputFormComponentDto()
                    {
                        MapSelectedFirmToSubmittal = firmSelectorInputFC.MapSelectedFirmToSubmittal,
                    };
                }

                // The fields common to all inputs are copied after the subtype object exists, so
                // this step depends on one of the branches above having assigned
                // SelectedFormComponent.
                InputFormComponentDto inputComponent = component as InputFormComponentDto;
                InputFormComponentDto formComponent = SelectedFormComponent as InputFormComponentDto;
                formComponent.ComponentPurpose = inputComponent.ComponentPurpose;
                formComponent.Description = inputComponent.Description;
                formComponent.UseDefaultValue = inputComponent.UseDefaultValue;
                formComponent.Required = inputComponent.Required;
                formComponent.ShowHelpContent = inputComponent.ShowHelpContent;
                formComponent.HelpContentHTML = inputComponent.HelpContentHTML;
            }

            // Common component properties copied from loaded component
            FormComponentDto baseComponent = component;
            // The base fields are copied last for every kind of component. Id must be set here
            // because the mapping and the save lookup below both key on it.
            FormComponentDto formComponentBase = SelectedFormComponent;
            formComponentBase.Id = baseComponent.Id;
            formComponentBase.Name = baseComponent.Name;
            formComponentBase.Index = baseComponent.Index;
            formComponentBase.HideViewFromUser = baseComponent.HideViewFromUser;
            formComponentBase.HideEditFromUser = baseComponent.HideEditFromUser;
            formComponentBase.VisibilityExpression = baseComponent.VisibilityExpression;
            // ParentInputs gets a new list, so changing dependencies in the editor does not alter
            // the stored component before save.
            formComponentBase.ParentInputs = baseComponent.ParentInputs.Select(x => new string(x)).ToList();

            // Mapping of form component IDs to save targets
            if (FormComponentMapping.ContainsKey(SelectedFormComponent.Id))
            {
                // The mapping is keyed by component Id. An existing entry is overwritten and a new
                // one added, so editing the same component twice never creates a duplicate key.
                FormComponentMapping[SelectedFormComponent.Id] = SaveTarget;
            }
            else
            {
                FormComponentMapping.Add(SelectedFormComponent.Id, SaveTarget);
            }

            // Load parent inputs / dependencies
            LoadAvailableParentInputs();

            // Clear errors, make visible the modal
            ComponentEditorErrorMessage = null;
            // The modal is shown only after the copy, its mapping and the parent inputs are all
            // ready.
            IsAddEditFormComponentModalVisible = true;
        }

        /// <summary>
        /// Saves changes to a form component of the workflow.
        /// </summary>
        /// <param name="shouldSave">
        /// Whether or not to save (false results in a cancel).
        /// </param>
        private void SaveComponent(bool shouldSave)
        {
            // A false argument means the user cancelled; none of the checks below run in that
            // case.
            if (shouldSave)
            {
                // The prefix changes only the wording, for example "Property must have a name."
                // when IsBatchTypeProperties is set.
                string prefix = IsBatchTypeProperties ? "Property" : "Component";
                // The checks run in a fixed order: name, the text field for the kind, defaults for
                // dependent inputs, then date bounds. The first failure sets the message and
                // returns with the modal still open and nothing written.
                if (string.IsNullOrEmpty(SelectedFormComponent.Name))
                {
                    ComponentEditorErrorMessage = $"{prefix} must have a name.";
                    return;
                }

                if (SelectedFormComponent is InputFormComponentDto inputFC)
                {
                    if (string.IsNullOrEmpty(inputFC.Description))
                    {
                        ComponentEditorErrorMessage = $"{prefix} must have a description.";
                        return;
                    }
                }
                else if (SelectedFormComponent is MessageFormComponentDto messageFC)
                {
                    if (string.IsNullOrEmpty(messageFC.Message))
                    {
                        ComponentEditorErrorMessage = $"{prefix} must have a message.";
                        return;
                    }
                }
                else if (SelectedFormComponent is GroupFormComponentDto groupFC)
                {
                    // A group needs both texts; an empty title or an empty subtitle alone is
                    // enough to reject it.
                    if (string.IsNullOrEmpty(groupFC.Title) || string.IsNullOrEmpty(groupFC.Subtitle))
                    {
                        ComponentEditorErrorMessage = $"{prefix} must have both a title and subtitle.";
                        return;
                    }
                }

                // When the component has parent inputs, the message treats it as possibly
                // optional. String and enum inputs must then have a default value to fall back on.
                if (SelectedFormComponent.ParentInputs.Any())
                {
                    if (SelectedFormComponent is StringInputFormComponentDto strInputFC && string.IsNullOrEmpty(strInputFC.DefaultValue))
                    {
                        ComponentEditorErrorMessage = $"{prefix} could be optional and therefore must have a default value.";
                        return;
                    }
                    else if (SelectedFormComponent is EnumInputFormComponentDto enumInputFC && string.IsNullOrEmpty(enumInputFC.DefaultValue))
                    {
                        ComponentEditorErrorMessage = $"{prefix} could be optional and therefore must have a default value.";
                        return;
                    }
                }

                if (SelectedFormComponent is DateTimeInputFormComponentDto datetimeInputFC)
                {
                    if (datetimeInputFC.HasMin && datetimeInputFC.HasMax)
                    {
                        // The dates are compared as text in DateFormat, so values that differ only
                        // in parts the format leaves out count as equal. For example, if the
                        // format shows only the day, 09:00 and 17:00 on the same day are rejected.
                        if (datetimeInputFC.DateInputMin.ToString(DateFormat) == datetimeInputFC.DateInputMax.ToString(DateFormat))
                        {
                            ComponentEditorErrorMessage = $"{prefix} min and max dates must be different";
                            return;
                        }
                        else if (datetimeInputFC.DateInputMin > datetimeInputFC.DateInputMax)
                        {
                            ComponentEditorErrorMessage = $"{prefix} min date must come before max date";
                            return;
                        }
                        else if (datetimeInputFC.DateInputMax < datetimeInputFC.DateInputMin)
                        {
                            ComponentEditorErrorMessage = $"{prefix} max date must come after min date";
                            return;
                        }
                    }

                    // The default is checked only against the bounds that are switched on. The
                    // comparisons are strict, so a default equal to a bound is accepted.
                    if (datetimeInputFC.UseDefaultValue)
                    {
                        if (datetimeInputFC.HasMin && datetimeInputFC.DefaultValue < datetimeInputFC.DateInputMin)
                        {
                            ComponentEditorErrorMessage = $"{prefix} default date must come after selected min date";
                            return;
                        }
                        else if (datetimeInputFC.HasMax && datetimeInputFC.DefaultValue > datetimeInputFC.DateInputMax)
                        {
                            ComponentEditorErrorMessage = $"{prefix} default date must come before selected max date";
                            return;
                        }
                    }
                }

                // This is a reference comparison with BaseForm, matching the assignment in
                // EditComponent. Removing by Id and then adding replaces an edited component or
                // appends a new one; the item moves to the end of the list but keeps its Index
                // value.
                if (SaveTarget == BaseForm)
                {
                    BaseForm.Components.RemoveAll(x => x.Id == SelectedFormComponent.Id);
                    BaseForm.Components.Add(SelectedFormComponent);
                    BaseForm.Components = new List<FormComponentDto>(BaseForm.Components);      // Resets the top-level component collection (sends change event, resets editor)
                }
                else
                {
                    // When SaveTarget is neither BaseForm nor a group, nothing is written, but the
                    // modal still closes and OnSaveForm still runs below.
                    if (SaveTarget is GroupFormComponentDto c)
                    {
                        c.Components.RemoveAll(x => x.Id == SelectedFormComponent.Id);
                        c.Components.Add(SelectedFormComponent);
                        c.Components = new List<FormComponentDto>(c.Components);        // Resets the nested component collection (sends change event, resets editor)
                    }
                }
            }
            else
            {
                // If we are cancelling and this is a new form component, remove the form component mapping
                if (!string.IsNullOrEmpty(SelectedFormComponent?.Id) && !BaseForm.Components.Any(x => x.Id == SelectedFormComponent.Id))
                {
                    // The mapping entry is removed only when the Id is found neither at the top
                    // level nor in the target group, which means the component was new and never
                    // saved. A target that is not a group skips the second lookup.
                    if (SaveTarget is not GroupFormComponentDto gfc || !gfc.Components.Any(x => x.Id == SelectedFormComponent.Id))
                    {
                        FormComponentMapping.Remove(SelectedFormComponent.Id);
                    }
                }
            }

            // The modal closes and OnSaveForm gets shouldSave on both paths, but not after a
            // failed check, because those return early.
            IsAddEditFormComponentModalVisible = false;
            OnSaveForm.InvokeAsync(shouldSave);
        }

        #endregion

        #region Private Methods (Remove)

        /// <summary>
        /// Confirms removal of a form component.
        /// </summary>
        /// <param name="component">
        /// The form component to remove.
        /// </param>
        /// <param name="groupFC">
        /// The group form component that is holding this form component.
        /// </param>
        private void RemoveComponent(FormComponentDto component, GroupFormComponentDto groupFC = null)
        {
            // Nothing changes yet; the component and its holder are only stored until the
            // confirmation dialog answers. A null groupFC marks a top-level component.
            SelectedFormComponent = component;
            SaveTarget = groupFC;
            RemoveComponentMessage = $"Are you sure you want to remove the '{SelectedFormComponent.Name}' component?";
            IsRemoveComponentVisible = true;
        }

        /// <summary>
        /// Handles the removal (or not) of a form component.
        /// </summary>
        /// <param name="shouldRemove">
        /// Whether or not to remove.
        /// </param>
        private void RemoveComponentConfirmed(bool shouldRemove)
        {
            if (shouldRemove)
            {
                if (SaveTarget == null)
                {
                    BaseForm.Components.Remove(SelectedFormComponent);
                    // Later siblings move down by one to close the gap. For example, removing
                    // Index 2 from 0 to 4 turns 3 and 4 into 2 and 3. ToList is needed because
                    // ForEach is a List method.
                    BaseForm.Components.Where(x => x.Index > SelectedFormComponent.Index).ToList().ForEach(x => x.Index--);
                    // A new list is assigned, just as on save, so the change is raised for the
                    // top-level collection.
                    BaseForm.Components = new List<FormComponentDto>(BaseForm.Components);
                }
                else
                {
                    GroupFormComponentDto c = SaveTarget as GroupFormComponentDto;
                    // Removal here goes by object, unlike the Id-based RemoveAll in SaveComponent,
                    // so the stored component itself has to be passed in.
                    c.Components.Remove(SelectedFormComponent);
                    c.Components.Where(x => x.Index > SelectedFormComponent.Index).ToList().ForEach(x => x.Index--);
                    c.Components = new List<FormComponentDto>(c.Components);
                }

                // Re-save
                FormComponentMapping.Clear();
                // The mapping is cleared and then MapFormComponents is called with null, so no
                // entry made before the removal is left over.
                MapFormComponents(null);
                // The removal is saved right away with true, without the editor modal.
                OnSaveForm.InvokeAsync(true);
            }

            // The dialog closes either way. On cancel, SelectedFormComponent and SaveTarget keep
            // their values until the next edit or removal sets them.
            IsRemoveComponentVisible = false;
        }

        #endregion
    }
}
