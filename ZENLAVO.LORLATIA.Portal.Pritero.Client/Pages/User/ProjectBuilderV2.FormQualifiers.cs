/*
 * Turns the builder's form component view models into qualifier DTOs and back, checks whether the
 * current user may use the workflow process, and collects document inputs for the checklist step.
 * CreateFormQualifiers walks the component tree depth-first. For each recognized qualifier type,
 * it puts a fresh qualifier on the component, carrying the component's Id as InputMappingId, and
 * returns a flat list. BuildFormFromSubmittalFormResult goes the other way: it matches saved
 * qualifiers to components by that InputMappingId and restores their values. It then sets HasValue
 * through FormInputIsValid and reruns prerequisite checks on dependent siblings.
 * AssignComponentInputValues derives display strings from the qualifiers.
 * LoadDocumentCheckListStepData scans steps in execution order to fill and flag the document
 * checklist step.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using static ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.MeasureDto;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2 : ComponentBase
    {
        /// <summary>
        /// Stores the result in the shared HasAccess field as well as returning it. Firm membership
        /// is tested first, but a firm member whose process excludes firm users can still get
        /// access through the guest branch if IsGuest is also true.
        /// </summary>
        public bool UserHasAccessToProcess()
        {
            // With no current process, HasAccess is left as it was and that earlier value is
            // returned unchanged.
            if (CurrentWorkflowProcess != null)
            {
                if (IsFirmMember && CurrentWorkflowProcess.WorkflowEligibilityCriteria.IncludeFirmUsers)
                {
                    HasAccess = true;
                }
                else if (IsGuest && CurrentWorkflowProcess.WorkflowEligibilityCriteria.IncludeGuestUsers)
                {
                    HasAccess = true;
                }
                else
                {
                    HasAccess = false;
                }
            }
            return HasAccess;
        }

        /// <summary>
        /// Mutates the input: each component with a recognized qualifier type gets its Qualifier
        /// replaced by a new instance. Groups contribute their children's qualifiers in their
        /// place. For example, [Group{A,B}, Message, C] yields the qualifiers of A, B and C in that
        /// order.
        /// </summary>
        public List<QualifierDto> CreateFormQualifiers(List<FormComponentViewModel> formComponents)
        {
            var retValue = new List<QualifierDto>();

            formComponents.ForEach(x =>
            {
                // Group components recurse into their children and add nothing of their own.
                if(x._model is GroupFormComponentDto)
                {
                    retValue.AddRange(CreateFormQualifiers(x.Components));
                }
                else
                {
                    // Each branch rebuilds the qualifier with InputMappingId set to the
                    // component's Id, which is the key BuildFormFromSubmittalFormResult later
                    // matches on. Visibility and non-logic flags are taken from the component
                    // rather than from the old qualifier. A qualifier of any other type, or a null
                    // one, is left as it is.
                    if (x.Qualifier is BooleanQualifierDto booleanQualifierDto)
                    {
                        var newQualifier = new BooleanQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Value = booleanQualifierDto.Value,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        x.Qualifier = newQualifier;
                    }
                    else if (x.Qualifier is StringQualifierDto stringQualifierDto)
                    {
                        var newQualifier = new StringQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Value = stringQualifierDto.Value,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        x.Qualifier = newQualifier;
                    }
                    else if (x.Qualifier is NumberQualifierDto numberQualifierDto)
                    {
                        var newQualifier = new NumberQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Value = numberQualifierDto.Value,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        x.Qualifier = newQualifier;
                    }
                    else if (x.Qualifier is EnumerationQualifierDto enumerationQualifierDto)
                    {
                        // Options is carried across along with Value so the rebuilt enumeration
                        // keeps its choice list.
                        var newQualifier = new EnumerationQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Value = enumerationQualifierDto.Value,
                            Options = enumerationQualifierDto.Options,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        x.Qualifier = newQualifier;
                    }
                    else if (x.Qualifier is MultiSelectQualifierDto multiSelectQualifierDto)
                    {
                        var newQualifier = new MultiSelectQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Value = multiSelectQualifierDto.Value,
                            Options = multiSelectQualifierDto.Options,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        newQualifier.Value = multiSelectQualifierDto.Value;
                        x.Qualifier = newQualifier;
                    }
                    else if (x.Qualifier is DateQualifierDto dateQualifierDto)
                    {
                        var newQualifier = new DateQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Value = dateQualifierDto.Value,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        x.Qualifier = newQualifier;
                    }
                    else if (x.Qualifier is MultiDocumentQualifierDto multiDocumentQualifierDto)
                    {
                        // Documents qualifiers carry their Documents collection instead of a
                        // Value.
                        var newQualifier = new MultiDocumentQualifierDto()
                        {
                            Name = x.Qualifier.Name,
                            InputMappingId = x.Id,
                            Documents = multiDocumentQualifierDto.Documents,
                            IsVisible = x.IsVisible,
                            FriendlyName = x.Qualifier.FriendlyName,
                            IsNonLogicInput = x.IsNonLogicInput
                        };

                        x.Qualifier = newQualifier;
                    }

                    // Message and firm-selector components still have their qualifier rebuilt
                    // above, but they are not part of the returned list.
                    if(x._model is not MessageFormComponentDto && x._model is not GroupFormComponentDto && x._model is not FirmSelectorInputFormComponentDto)
                    {
                        // Whatever Qualifier the component holds is added, so an unrecognized type
                        // or a null goes into the list unchanged.
                        retValue.Add(x.Qualifier);
                    }
                }
            });

            return retValue;
        }

        /// <summary>
        /// Restores a form from previously submitted qualifiers. Group components recurse and
        /// message components are skipped. A component with no matching qualifier keeps its current
        /// state.
        /// </summary>
        public void BuildFormFromSubmittalFormResult(List<FormComponentViewModel> formComponents, List<QualifierDto> qualifiers)
        {
            foreach (var comp in formComponents)
            {
                if(comp._model is GroupFormComponentDto)
                {
                    BuildFormFromSubmittalFormResult(comp.Components, qualifiers);
                }
                else
                {
                    if(comp._model is MessageFormComponentDto)
                    {
                        continue;
                    }
                    else
                    {
                        // Matching is by InputMappingId against the component Id; if several
                        // qualifiers share an id, the first one wins.
                        var matchingQualifier = qualifiers.FirstOrDefault(q => q.InputMappingId == comp.Id);

                        if (matchingQualifier != null)
                        {
                            // For multi-select inputs, the saved values are applied by ticking
                            // items rather than by replacing the Qualifier. Only when the matched
                            // qualifier is some other type is it assigned directly.
                            if (comp._model is MultiSelectInputFormComponentDto)
                            {
                                var matchingMultiSelectQualifier = matchingQualifier as MultiSelectQualifierDto;

                                if (matchingMultiSelectQualifier != null)
                                {
                                    matchingMultiSelectQualifier.Value.ForEach(x =>
                                    {
                                        // The comparison ignores case, so a saved "Solar" ticks an
                                        // item described as "SOLAR". Saved values with no matching
                                        // item are ignored.
                                        var viewModel = comp.MultiSelectItems.FirstOrDefault(y => y.Description.ToLower() == x.ToLower());

                                        if (viewModel != null)
                                        {
                                            viewModel.IsSelected = true;
                                        }
                                    });
                                }
                                else
                                {
                                    comp.Qualifier = matchingQualifier;
                                }
                            }
                            else
                            {
                                comp.Qualifier = matchingQualifier;
                            }

                            // HasValue reflects the matched qualifier, not the multi-select items
                            // ticked above.
                            comp.HasValue = FormInputIsValid(matchingQualifier);

                            // A new FormCard is created for each matched component. The block
                            // gathers siblings at this level, other than the component itself,
                            // whose parent inputs pass card.CheckChildComponent.
                            FormCard card = new FormCard();
                            List<FormComponentViewModel> childComponents = new List<FormComponentViewModel>();

                            // Names are compared case-insensitively, so a sibling whose name
                            // differs only in case from the current component is excluded.
                            formComponents.Where(x => x.Name.ToLower() != comp.Name.ToLower()).ToList().ForEach(childComponent =>
                            {
                                if(childComponent.ParentInputs.Any())
                                {
                                    childComponent.ParentInputs.ForEach(input =>
                                    {
                                        if (card.CheckChildComponent(input))
                                        {
                                            // A sibling is added once for each parent input that
                                            // passes, so it can appear and be validated more than
                                            // once. The First lookup takes the first component
                                            // with that name.
                                            childComponents.Add(formComponents.First(x => x.Name.ToLower() == childComponent.Name.ToLower()));
                                        }
                                    });
                                } 
                            });

                            // Each collected child is validated against the whole sibling list. A
                            // group child also has each of its own components validated against
                            // the group's component list.
                            childComponents.ForEach(childComponent => {
                                card.ValidateComponentPrerequisites(childComponent, formComponents);

                                if (childComponent._model is GroupFormComponentDto)
                                {
                                    childComponent.Components.ForEach(x => {
                                        card.ValidateComponentPrerequisites(x, childComponent.Components);
                                    });
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets HasValue and InputValue for every input component, recursing into groups. Each
        /// branch casts Qualifier to the type matching the model, so a qualifier of another type
        /// throws InvalidCastException, and a null qualifier throws when its Value is read.
        /// </summary>
        public void AssignComponentInputValues(List<FormComponentViewModel> formComponents)
        {
            formComponents.ForEach(component =>
            {
                if(component._model is DateTimeInputFormComponentDto)
                {
                    // If Value is a nullable value type without a value, ToString returns an empty
                    // string and HasValue becomes false. A non-nullable value always counts as
                    // present.
                    component.HasValue = !string.IsNullOrEmpty(((DateQualifierDto)component.Qualifier).Value.ToString());

                    if(component.HasValue)
                    {
                        component.InputValue = ((DateQualifierDto)component.Qualifier).Value.ToString();
                    }
                }
                else if(component._model is NumberInputFormComponentDto)
                {
                    component.HasValue = !string.IsNullOrEmpty(((NumberQualifierDto)component.Qualifier).Value.ToString());

                    if(component.HasValue)
                    {
                        component.InputValue = ((NumberQualifierDto)component.Qualifier).Value.ToString();
                    }
                }
                else if (component._model is StringInputFormComponentDto)
                {
                    // String and enumeration values use ?. so a null Value gives HasValue false
                    // rather than throwing.
                    component.HasValue = !string.IsNullOrEmpty(((StringQualifierDto)component.Qualifier).Value?.ToString());

                    if (component.HasValue)
                    {
                        component.InputValue = ((StringQualifierDto)component.Qualifier).Value;
                    }
                }
                else if (component._model is EnumInputFormComponentDto)
                {
                    component.HasValue = !string.IsNullOrEmpty(((EnumerationQualifierDto)component.Qualifier).Value?.ToString());

                    if (component.HasValue)
                    {
                        component.InputValue = ((EnumerationQualifierDto)component.Qualifier).Value;
                    }
                }
                else if (component._model is BooleanInputFormComponentDto)
                {
                    component.HasValue = !string.IsNullOrEmpty(((BooleanQualifierDto)component.Qualifier).Value.ToString());

                    if (component.HasValue)
                    {
                        component.InputValue = ((BooleanQualifierDto)component.Qualifier).Value.ToString();
                    }
                }
                else if (component._model is DocumentInputFormComponentDto)
                {
                    var convertedQualifier = (MultiDocumentQualifierDto)component.Qualifier;

                    // A null Documents list makes the lifted comparison false, so HasValue is
                    // false without an exception.
                    component.HasValue = convertedQualifier.Documents?.Count > 0;

                    if (component.HasValue)
                    {
                        // Shows the file names joined by commas, for example "plan.pdf, site.pdf".
                        component.InputValue = string.Join(", ", ((MultiDocumentQualifierDto)component.Qualifier).Documents.Select(x => x.FileName)) ?? "";
                    }
                }
                else if (component._model is MultiSelectInputFormComponentDto)
                {
                    // Value must be non-null here; an empty list sets HasValue to false and leaves
                    // InputValue unchanged.
                    component.HasValue = ((MultiSelectQualifierDto)component.Qualifier).Value.Any();

                    if (component.HasValue)
                    {
                        // Selected values are shown comma-separated, for example "Solar, Wind".
                        component.InputValue = string.Join(", ", ((MultiSelectQualifierDto)component.Qualifier).Value) ?? "";
                    }
                }
                else if (component._model is GroupFormComponentDto)
                {
                    // Components of any other model type, including messages, are left untouched.
                    AssignComponentInputValues(component.Components);
                }
            });
        }

        /// <summary>
        /// Reports whether a qualifier holds a value. It returns false for null input and for any
        /// type not listed here. For example, a string qualifier with "" gives false and "abc"
        /// gives true. A multi-select with an empty list gives false.
        /// </summary>
        public bool FormInputIsValid(QualifierDto input)
        {
            bool fieldIsValid = false;

            if (input is DateQualifierDto dateQualifierDto)
            {
                // Date, number and boolean values are stringified without ?., so only an empty
                // result from ToString, such as a nullable without a value, counts as missing.
                if (!string.IsNullOrEmpty(dateQualifierDto.Value.ToString()))
                {
                    fieldIsValid = true;
                }
            }
            else if (input is NumberQualifierDto numberQualifierDto)
            {
                if (!string.IsNullOrEmpty(numberQualifierDto.Value.ToString()))
                {
                    fieldIsValid = true;
                }
            }
            else if (input is StringQualifierDto stringQualifierDto)
            {
                if (!string.IsNullOrEmpty(stringQualifierDto.Value?.ToString()))
                {
                    fieldIsValid = true;
                }
            }
            else if (input is EnumerationQualifierDto enumerationQualifierDto)
            {
                if (!string.IsNullOrEmpty(enumerationQualifierDto.Value?.ToString()))
                {
                    fieldIsValid = true;
                }
            }
            else if (input is BooleanQualifierDto booleanQualifierDto)
            {
                if (!string.IsNullOrEmpty(booleanQualifierDto.Value.ToString()))
                {
                    fieldIsValid = true;
                }
            }
            else if (input is MultiDocumentQualifierDto documentQualifierDto)
            {
                // Null or empty document lists both count as invalid.
                if (documentQualifierDto.Documents?.Count > 0)
                {
                    fieldIsValid = true;
                }
            }
            else if (input is DocumentQualifierDto singleDocumentQualifierDto)
            {
                // The single-document variant checks its string Value instead of a collection.
                if (!string.IsNullOrEmpty(singleDocumentQualifierDto.Value))
                {
                    fieldIsValid = true;
                }
            }
            else if (input is MultiSelectQualifierDto multiSelectQualifierDto)
            {
                if (multiSelectQualifierDto.Value?.Count > 0)
                {
                    fieldIsValid = true;
                }
            }

            return fieldIsValid;
        }

        /// <summary>
        /// Only visible, valid steps are visited, in ExecutionOrder. Each recognized step type
        /// refreshes its document components and passes their qualifiers to
        /// documentStepVM.ExtractAllDocumentQualifiers. A failed validation clears allValid but
        /// does not stop the loop, so documents from later steps are still collected. With no
        /// qualifying steps, allValid stays true.
        /// </summary>
        public void LoadDocumentCheckListStepData(DocumentChecklistStepViewModel documentStepVM)
        {
            var allValid = true;

            foreach (var viewModel in ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => x.IsVisible && x.IsValid))
            {
                if (viewModel is SelectApplicationStepViewModel selectApplicationViewModel)
                {
                    // DocumentComponents is reassigned from the step's current form components
                    // before extraction, so the checklist sees the latest uploads.
                    selectApplicationViewModel.DocumentComponents = selectApplicationViewModel.GetUploadDocuments(selectApplicationViewModel.FormComponents);
                    documentStepVM.ExtractAllDocumentQualifiers(selectApplicationViewModel.DocumentComponents.Select(x => x.Qualifier).ToList());

                    // The failure only marks the checklist as incomplete; the step's documents
                    // have already been extracted.
                    if (!selectApplicationViewModel.ValidateAllRequiredDocuments(selectApplicationViewModel.FormComponents, true))
                    {
                        allValid = false;
                    }
                }
                else if(viewModel is FormStepViewModel formViewModel && formViewModel.CanEditForm && formViewModel.IsVisible)
                {
                    formViewModel.DocumentComponents = formViewModel.GetUploadDocuments(formViewModel.FormComponents);
                    documentStepVM.ExtractAllDocumentQualifiers(formViewModel.DocumentComponents.Select(x => x.Qualifier).ToList());

                    if (!formViewModel.ValidateAllRequiredDocuments(formViewModel.FormComponents, true))
                    {
                        allValid = false;
                    }
                }
                else if (viewModel is MeasureBuilderStepViewModel measureViewModel)
                {
                    // For measure steps, the document qualifiers come from the _model of each
                    // selected measure's qualifiers.
                    measureViewModel.GetDocumentUploads();

                    measureViewModel.SelectedMeasures.ForEach(measure => {
                        documentStepVM.ExtractAllDocumentQualifiers(measure.Qualifiers.Select(x => x._model).ToList());
                    });

                    // The application step is searched across all steps, not just the visible and
                    // valid ones, and may be null when none exists.
                    var applicationStep = ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;

                    if (!measureViewModel.ValidateAllRequiredDocuments(measureViewModel.SelectedMeasures, applicationStep))
                    {
                        allValid = false;
                    }
                }
            }
            // UpdateHash runs once, after every step's qualifiers have been extracted and before
            // the flags are set.
            documentStepVM.UpdateHash();
            documentStepVM.AllRequiredDocumentsAreValid = allValid;
            // DocumentInputsFound needs TotalDocumentQualifiers to be non-null and non-empty. The
            // checklist step is shown only in that case.
            documentStepVM.DocumentInputsFound = documentStepVM.TotalDocumentQualifiers != null && documentStepVM.TotalDocumentQualifiers.Count > 0;
            documentStepVM.IsVisible = documentStepVM.DocumentInputsFound;
            // A rerender is requested because the step view models and the checklist flags were
            // changed here.
            StateHasChanged();
        }
    }
}
