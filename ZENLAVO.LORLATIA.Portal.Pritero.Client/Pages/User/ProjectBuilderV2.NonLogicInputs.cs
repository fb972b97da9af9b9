/*
 * Moves the project builder to the next workflow process, decides whether each viewer may see or
 * edit a form step, and builds the form components for application inputs that carry no logic. It
 * also asks the API to remove stored documents from measure and incentive qualifiers that are now
 * hidden. BuildNonLogicApplicationInputsForm reads the application step view model's qualifier
 * list and rebuilds the form step's components from it. It then restores the values already
 * entered, taken either from the components that were there before or from a given submittal.
 * IsLoading and StateHasChanged signal progress and refresh to the rendered component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using System.Collections.ObjectModel;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2 : ComponentBase
    {
        public bool WorkFlowHasAdditionalProcesses()
        {
            // True when any process has an ExecutionOrder strictly greater than the current one.
            // For example, with orders 1, 2 and 3 and the current process at 2, one process
            // qualifies and the result is true; with the current process at 3, none qualify and
            // the result is false.
            return (Channel.ProjectWorkflow.Processes.OrderBy(x => x.ExecutionOrder).Where(x => x.ExecutionOrder > CurrentWorkflowProcess.ExecutionOrder).Count() > 0);
        }
        /// <summary>
        /// Walks later processes in ascending ExecutionOrder and handles only the first one. If
        /// there is no later process, CurrentWorkflowProcess stays the same and the step list is
        /// left empty.
        /// </summary>
        public async Task LoadNextWorkflowProcess()
        {
            IsLoading = true;
            // The step list is replaced before the search, so steps from the previous process are
            // gone even when nothing new is loaded.
            ProcessStepVMs = new ObservableCollection<ProcessStepViewModel>();
            //Get the next process and show the first step
            foreach (var next in Channel.ProjectWorkflow.Processes.OrderBy(x => x.ExecutionOrder).Where(x => x.ExecutionOrder > CurrentWorkflowProcess.ExecutionOrder))
            {
                // The process becomes current before the access check, which takes no argument, so
                // on denial the inaccessible process is still left as current.
                CurrentWorkflowProcess = next;

                // On denial the method returns with an empty step list and IsLoading reset,
                // without reaching the StateHasChanged call below.
                if (!UserHasAccessToProcess())
                {
                    IsLoading = false;
                    return;
                }
                else
                {
                    await BuildNewProcessStepVMs(CurrentWorkflowProcess);
                    // Stops after the first accessible later process, so only one process advances
                    // per call.
                    break;
                }
            }
            IsLoading = false;

            StateHasChanged();
        }

        /// <summary>
        /// Returns null when the form step is hidden for the viewer's role. Otherwise it returns a
        /// view model whose CanEditForm is set from the matching scope. If no branch matches,
        /// CanEditForm keeps whatever default the view model constructor gives it.
        /// </summary>
        public FormStepViewModel? CheckFormPermissions(FormStepDto formStep)
        {
            var formStepVm = new FormStepViewModel(formStep)
            {
                ChannelId = Channel.Id,
                FormId = formStep.Form.Id
            };

            // Hidden is tested first, so a viewer who is both guest and firm member gets null if
            // either scope is Hidden, even when the other is Editable. Because && binds tighter
            // than ||, each branch reads as (guest and guest scope) or (firm member and firm
            // scope).
            if ((IsGuest && formStep.GuestAccessScope == InputAccessDto.Hidden) || (IsFirmMember && formStep.FirmAccessScope == InputAccessDto.Hidden))
            {
                return null;
            }
            else if (IsGuest && formStep.GuestAccessScope == InputAccessDto.Editable || IsFirmMember && formStep.FirmAccessScope == InputAccessDto.Editable)
            {
                // Example: IsGuest true, GuestAccessScope Editable and IsFirmMember false skip the
                // Hidden branch and land here, giving CanEditForm true.
                formStepVm.CanEditForm = true;
            }
            else if (IsGuest && formStep.GuestAccessScope == InputAccessDto.ReadOnly || IsFirmMember && formStep.FirmAccessScope == InputAccessDto.ReadOnly)
            {
                formStepVm.CanEditForm = false;
            }

            return formStepVm;
        }

        /// <summary>
        /// The optional submittal parameter is separate from the SubmittalDto property passed to
        /// the blur handler; it is used only as the fallback source of earlier values.
        /// </summary>
        private void BuildNonLogicApplicationInputsForm(FormStepViewModel formStepVM,
            SelectApplicationStepViewModel appStepVM, SubmittalDto? submittal = null)
        {
            // Runs before the qualifier collection is read below, so the loop works on whatever
            // state this handler leaves on appStepVM.
            appStepVM.NonLogicApplicationQualifierOnBlurHandler(Channel, SubmittalDto, SelectedInputOptionSubsets);

            var formComponents = new List<FormComponentViewModel>();

            //Get the new Vms
            foreach (var qualifier in appStepVM.ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility)
            {
                // First throws if no entry has the qualifier's name, so every listed qualifier
                // needs matching entries in both ApplicationInputs and EvaluationInputs.
                var index = appStepVM.ApplicationDetails.ApplicationInputs.First(x => x.Name == qualifier.Name).Index;
                var evaluationInput = appStepVM.ApplicationDetails.EvaluationInputs.First(x => x.Name == qualifier.Name);

                // Only five qualifier types produce a component; a qualifier of any other type
                // adds nothing and is skipped without error.
                if (qualifier is StringQualifierDto)
                {
                    // Each build generates new Ids in "N" format (32 hex digits, no hyphens), so
                    // Ids differ between rebuilds; components are later matched by Name instead.
                    // Every component is marked Required.
                    var component = new StringInputFormComponentDto
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Name = qualifier.Name,
                        Description = qualifier.FriendlyName,
                        Index = index,
                        Required = true,
                        ParentInputs = evaluationInput.ParentInputs,
                        VisibilityExpression = evaluationInput.VisibilityExpression
                    };

                    // Path falls back to an empty string when the qualifier has no name.
                    formComponents.Add(new FormComponentViewModel(component)
                    {
                        IsVisible = qualifier.IsVisible,
                        ParentInputs = component.ParentInputs,
                        Path = qualifier.Name ?? "",
                        IsNonLogicInput = true
                    });
                }
                else if (qualifier is BooleanQualifierDto)
                {
                    var component = new BooleanInputFormComponentDto
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Name = qualifier.Name,
                        Description = qualifier.FriendlyName,
                        Index = index,
                        Required = true,
                        ParentInputs = evaluationInput.ParentInputs,
                        VisibilityExpression = evaluationInput.VisibilityExpression
                    };

                    formComponents.Add(new FormComponentViewModel(component)
                    {
                        IsVisible = qualifier.IsVisible,
                        ParentInputs = component.ParentInputs,
                        Path = qualifier.Name ?? "",
                        IsNonLogicInput = true
                    });
                }
                else if (qualifier is NumberQualifierDto)
                {
                    var component = new NumberInputFormComponentDto
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Name = qualifier.Name,
                        Description = qualifier.FriendlyName,
                        Index = index,
                        Required = true,
                        ParentInputs = evaluationInput.ParentInputs,
                        VisibilityExpression = evaluationInput.VisibilityExpression
                    };

                    formComponents.Add(new FormComponentViewModel(component)
                    {
                        IsVisible = qualifier.IsVisible,
                        ParentInputs = component.ParentInputs,
                        Path = qualifier.Name ?? "",
                        IsNonLogicInput = true
                    });
                }
                else if (qualifier is EnumerationQualifierDto)
                {
                    // Only the enumeration component copies the evaluation input's Options, which
                    // supply its choices.
                    var component = new EnumInputFormComponentDto
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Name = qualifier.Name,
                        Description = qualifier.FriendlyName,
                        Index = index,
                        Required = true,
                        ParentInputs = evaluationInput.ParentInputs,
                        Options = evaluationInput.Options,
                        VisibilityExpression = evaluationInput.VisibilityExpression
                    };

                    formComponents.Add(new FormComponentViewModel(component)
                    {
                        IsVisible = qualifier.IsVisible,
                        ParentInputs = component.ParentInputs,
                        Path = qualifier.Name ?? "",
                        IsNonLogicInput = true
                    });
                }
                else if (qualifier is DateQualifierDto)
                {
                    // The name comes from evaluationInput, which equals the qualifier's name
                    // because of the First match above. Min and max bounds are copied, and the
                    // default value is the current UTC time at build.
                    var component = new DateTimeInputFormComponentDto
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Name = evaluationInput.Name,
                        Description = qualifier.FriendlyName,
                        Index = index,
                        Required = true,
                        ParentInputs = evaluationInput.ParentInputs,
                        VisibilityExpression = evaluationInput.VisibilityExpression,
                        DateInputMax = evaluationInput.DateInputMax,
                        DateInputMaxIsCurrentDate = evaluationInput.DateInputMaxIsCurrentDate,
                        DateInputMin = evaluationInput.DateInputMin,
                        DateInputMinIsCurrentDate = evaluationInput.DateInputMinIsCurrentDate,
                        DefaultValue = DateTime.UtcNow
                    };

                    formComponents.Add(new FormComponentViewModel(component)
                    {
                        IsVisible = qualifier.IsVisible,
                        ParentInputs = component.ParentInputs,
                        Path = qualifier.Name ?? "",
                        IsNonLogicInput = true
                    });
                }
            }

            //If we have the original set of Vms, we should re-map vms with data from the new Vms
            if (formStepVM.FormComponents != null && formStepVM.FormComponents.Count > 0 && formStepVM.FormComponents.Any(x => FormInputIsValid(x.Qualifier)))
            {
                // Reached only when earlier components exist and at least one passes
                // FormInputIsValid. Each old component gives its qualifier to the new component
                // with the same name, cast to the type that fits the new model. Old components
                // with no name match are dropped, and an old qualifier of a different type makes
                // the cast throw.
                foreach (var oldComponent in formStepVM.FormComponents)
                {
                    var newComponent = formComponents.FirstOrDefault(x => x.Name == oldComponent.Name);

                    if (newComponent != null)
                    {
                        if (newComponent._model is BooleanInputFormComponentDto)
                        {
                            newComponent.Qualifier = (BooleanQualifierDto)oldComponent.Qualifier;
                        }
                        else if (newComponent._model is DateTimeInputFormComponentDto)
                        {
                            newComponent.Qualifier = (DateQualifierDto)oldComponent.Qualifier;
                        }
                        else if (newComponent._model is EnumInputFormComponentDto)
                        {
                            newComponent.Qualifier = (EnumerationQualifierDto)oldComponent.Qualifier;
                        }
                        else if (newComponent._model is StringInputFormComponentDto)
                        {
                            newComponent.Qualifier = (StringQualifierDto)oldComponent.Qualifier;
                        }
                        else if (newComponent._model is NumberInputFormComponentDto)
                        {
                            newComponent.Qualifier = (NumberQualifierDto)oldComponent.Qualifier;
                        }
                    }
                }
                // The new list carries freshly built visibility and metadata plus the carried-over
                // qualifiers, and AssignComponentInputValues applies those values.
                formStepVM.FormComponents = new List<FormComponentViewModel>(formComponents);
                AssignComponentInputValues(formStepVM.FormComponents);
            }
            else if (submittal is not null)
            {
               
                // Used only when there are no valid earlier components. The new components are
                // installed even when the submittal has no qualifiers, in which case no values are
                // restored.
                formStepVM.FormComponents = new List<FormComponentViewModel>(formComponents);
                if (submittal.ApplicationQualifiers is not null)
                {
                    //If inputs were previously filled out, refill them
                    foreach (var qualifier in submittal.ApplicationQualifiers)
                    {
                        // The first component with the same name receives the submittal's
                        // qualifier; submittal qualifiers with no matching component are ignored.
                        var formComponent = formStepVM.FormComponents.FirstOrDefault(x => x.Name == qualifier.Name);
                        if (formComponent is not null)
                        {
                            if (formComponent._model is BooleanInputFormComponentDto)
                            {
                                formComponent.Qualifier = (BooleanQualifierDto)qualifier;
                            }
                            else if (formComponent._model is DateTimeInputFormComponentDto)
                            {
                                formComponent.Qualifier = (DateQualifierDto)qualifier;
                            }
                            else if (formComponent._model is EnumInputFormComponentDto)
                            {
                                formComponent.Qualifier = (EnumerationQualifierDto)qualifier;
                            }
                            else if (formComponent._model is StringInputFormComponentDto)
                            {
                                formComponent.Qualifier = (StringQualifierDto)qualifier;
                            }
                            else if (formComponent._model is NumberInputFormComponentDto)
                            {
                                formComponent.Qualifier = (NumberQualifierDto)qualifier;
                            }
                        }
                        
                    }
                    // Runs once after all matches are set, so the values are applied to the whole
                    // list together.
                    AssignComponentInputValues(formStepVM.FormComponents);
                }
            }

            //Check if we still have visible componenets
            if(!formStepVM.FormComponents.Any(x => x.IsVisible))
            {
                // The step is hidden when no component is visible, including when the list is
                // empty.
                formStepVM.IsVisible = false;
            }
            else
            {
                formStepVM.IsVisible = true;
            }

            StateHasChanged();
        }
        /// <summary>
        /// Removes documents from measures that are not visible.
        /// Doing here instead of VM logic since we will need API access to the DataLake. 
        /// </summary>
        private async Task RemoveUnsavedMeasureDocuments(MeasureViewModel measure)
        {
            // Shared by both loops below: the first loop covers measure qualifier view models
            // whose model is hidden, and the second covers hidden incentive qualifiers.
            DocumentQualifierDto? documentQualifier;
            MultiDocumentQualifierDto? multiDocQualifier;
            //Clearing unused/hidden inputs before saving
            foreach (var qualifierVm in measure.Qualifiers.Where(x => !x._model.IsVisible))
            {
                //Measure qualifiers
                var qualifier = qualifierVm._model;

                // A single-document qualifier is handled only when its Value is non-empty, and
                // that Value is sent as the DocumentId to remove.
                documentQualifier = qualifier as DocumentQualifierDto;
                if (documentQualifier is not null && !String.IsNullOrEmpty(documentQualifier.Value))
                {
                    // Value and FileName are cleared only when the API reports success; on failure
                    // they keep pointing at the stored document.
                    if (await APIClient.RemoveMeasureDocument(new DocumentUpdateRequest() { ChannelId = this.Channel.Id, SubmittalId = this.SubmittalDto.Id, Qualifier = qualifierVm._model, MeasureGuid = measure.Guid, DocumentId = documentQualifier.Value }))
                    {
                        //Value will be set for any selected documents that are hidden when the vm is mapped back to the dto.
                        documentQualifier.Value = string.Empty;
                        documentQualifier.FileName = string.Empty;
                    }
                    // Skips the multi-document check for this qualifier whether or not the removal
                    // succeeded.
                    continue;
                }

                // Reached when the qualifier is not a single-document qualifier or its Value is
                // empty.
                multiDocQualifier = qualifier as MultiDocumentQualifierDto;

                if (multiDocQualifier is not null && multiDocQualifier.Documents is not null)
                {
                    //If any hidden vm has documents, we should make an api call to remove the documents from any using the hidden measureguid
                    if (multiDocQualifier.Documents.Any(x => !String.IsNullOrEmpty(x.Id)))
                    {
                        // Unlike the single-document call, no DocumentId is sent. One request per
                        // qualifier identifies the documents by qualifier and measure Guid,
                        // however many documents are listed, and it is made only if at least one
                        // document has a non-empty Id.
                        if (await APIClient.RemoveMeasureDocument(new DocumentUpdateRequest() { ChannelId = this.Channel.Id, SubmittalId = this.SubmittalDto.Id, Qualifier = qualifierVm._model, MeasureGuid = measure.Guid }))
                        {
                            //Reset back to default.
                            multiDocQualifier.Documents.Clear();
                        }
                    }
                    continue;
                }

            }

            //Incentive qualifiers
            foreach (var qualifier in (measure.IncentiveQualifier?.Qualifiers ?? Enumerable.Empty<QualifierDto>()).Where(x => !x.IsVisible))
            {
                // A missing IncentiveQualifier becomes an empty sequence above. Here the hidden
                // QualifierDto itself goes into the request, where the first loop sends the view
                // model's _model.
                documentQualifier = qualifier as DocumentQualifierDto;
                if (documentQualifier is not null && !String.IsNullOrEmpty(documentQualifier.Value))
                {
                    if (await APIClient.RemoveMeasureDocument(new DocumentUpdateRequest() { ChannelId = this.Channel.Id, SubmittalId = this.SubmittalDto.Id, Qualifier = qualifier, MeasureGuid = measure.Guid, DocumentId = documentQualifier.Value }))
                    {
                        //Value will be set for any selected documents that are hidden when the vm is mapped back to the dto.
                        documentQualifier.Value = string.Empty;
                        // As in the first loop, the fields are cleared only after the API reports
                        // success.
                        documentQualifier.FileName = string.Empty;
                    }
                    continue;
                }

                multiDocQualifier = qualifier as MultiDocumentQualifierDto;

                if (multiDocQualifier is not null && multiDocQualifier.Documents is not null)
                {
                    //If any hidden vm has documents, we should make an api call to remove the documents from any using the hidden measureguid
                    if (multiDocQualifier.Documents.Any(x => !String.IsNullOrEmpty(x.Id)))
                    {
                        // Same rule as the measure pass: one request per hidden multi-document
                        // qualifier, and the list is cleared only on success.
                        if (await APIClient.RemoveMeasureDocument(new DocumentUpdateRequest() { ChannelId = this.Channel.Id, SubmittalId = this.SubmittalDto.Id, Qualifier = qualifier, MeasureGuid = measure.Guid }))
                        {
                            //Reset back to default.
                            multiDocQualifier.Documents.Clear();
                        }
                    }
                    continue;
                }

            }
        }
    }
}
