/*
 * Uploads and removes documents for a workflow step's form components, opportunity qualifiers,
 * measures and application documents. Selected files are read into a name-to-bytes dictionary and
 * passed to ProjectContext.CreateDocuments. Each returned document becomes a
 * MultiDocumentRecordDto holding its Id and file name, which is attached to the selected form
 * component or to the qualifier with the same name in the selected project's
 * OpportunityQualifiers. The qualifier paths also copy the new state to the same-named entry in
 * the project's Qualifiers list and add the model to ChangedQualifiers. Shared component fields
 * (SelectedQualifierVM, SelectedMeasureGuid, RecordToRemove, FileToRemove, IsUpdatingDocument and
 * the dialog flags) carry state from the open handlers to the confirm, cancel and close handlers,
 * so an open handler must set SelectedQualifierVM before those run. The render-tree builders draw
 * the measure dialogs' close actions and the removal confirmation.
 */
using Microsoft.AspNetCore.Components;
using System.Linq;
using Telerik.Blazor.Components;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using Telerik.Blazor.Components.FileSelect;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.TableDefinition;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using System;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Context;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.DisplayTable;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.DisplayTable.RowsDto;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers.Content;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Services;
using BlazorInputFile;
using System.IO;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Parsers;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.CustomComponents;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class DocumentChecklistStepComponent : ComponentBase
    {
        #region FORM

        /// <summary>
        /// Reads every selected file into memory, creates documents for them through
        /// ProjectContext, and stores the resulting records on SelectedComponent. A MultiDocument
        /// component gets them appended to its list; any other component gets the first record as
        /// its whole value. An exception becomes the component's ComponentErrorMessage, and the
        /// finally block resets IsUpdatingDocument in every outcome, including the early return.
        /// </summary>
        private async void FormDocumentUploadSelected(BlazorInputFile.IFileListEntry[] files)
        {
            try
            {
                // A null or empty selection returns at once; nothing is uploaded and the dialog
                // stays as it is.
                if (files == null || !files.Any()) return;

                // File names are the keys, so two selected files with the same name make Add
                // throw, and the catch shows that exception's message on the component.
                Dictionary<string, byte[]> uploadContents = new();
                foreach (IFileListEntry file in files)
                {
                    // Copying into a MemoryStream turns the browser file stream into the byte
                    // array that CreateDocuments takes.
                    MemoryStream ms = new();
                    await file.Data.CopyToAsync(ms);

                    uploadContents.Add(file.Name, ms.ToArray());
                }

                ProjectContext projectContext = new(ApplicationState.SelectedProject, TableStorageService, ApplicationState);
                // Only the Id and Name of each returned DocumentDto are kept, in the records built
                // on the next lines.
                Task<System.Collections.Generic.List<DocumentDto>> documentsTask = projectContext.CreateDocuments(uploadContents);

                List<MultiDocumentRecordDto> documentRecords = new();
                (await documentsTask).ToList().ForEach(x => { documentRecords.Add(new() { Id = x.Id, FileName = x.Name }); });

                // For example, a MultiDocument component already holding 2 records holds 3 after
                // one more file is uploaded, because the new records are added to the existing
                // list.
                if (SelectedComponent.ComponentType == FormComponentType.MultiDocument)
                {
                    //Similarly, appending new document records to the incoming value of the records list
                    List<MultiDocumentRecordDto> records = (SelectedComponent.ComponentValue as List<MultiDocumentRecordDto>);
                    // A value that is null or not a List of MultiDocumentRecordDto is replaced by
                    // a new list, so a value of any other type is dropped.
                    if (records == null)
                        records = new();

                    records.AddRange(documentRecords);

                    SelectedComponent.ComponentValue = records;
                }
                else
                {
                    // A single-document component keeps only the first record; the other selected
                    // files were still created as documents but are not referenced by the
                    // component.
                    MultiDocumentRecordDto uploadedDoc = documentRecords.FirstOrDefault();

                    // When CreateDocuments returns no documents, the component keeps its previous
                    // value.
                    if (uploadedDoc != null)
                        SelectedComponent.ComponentValue = uploadedDoc;
                }

                StateHasChanged();

                // This line is skipped when an exception was thrown, so the upload dialog stays
                // open with the error message showing.
                IsDocumentUploadVisible = false;
            }
            catch (Exception ex)
            {
                SelectedComponent.ComponentErrorMessage = ex.Message;
            }
            finally
            {
                IsUpdatingDocument = false;
            }
        }



        /// <summary>
        /// Cancelling resets the removal state and the component's error message before hiding the
        /// upload dialog.
        /// </summary>
        private void FormDocumentUploadCanceled()
        {
            ClearDocumentFileDialog();

            IsDocumentUploadVisible = false;
        }



        /// <summary>
        /// Resets the form removal dialog state and clears the selected component's error; it
        /// writes to SelectedComponent, so that must be set before it is called.
        /// </summary>
        private void ClearDocumentFileDialog()
        {
            IsRemoveFormDocumentDialogVisible = false;
            RecordToRemove = null;
            FileToRemove = null;

            SelectedComponent.ComponentErrorMessage = string.Empty;
        }



        /// <summary>
        /// Removes one document record from a form component. For a MultiDocument component the
        /// record is matched by Id in the component's list; for any other component type the value
        /// is cleared whatever record was passed. A null record returns without changing anything.
        /// </summary>
        private void FormRemoveDocument(FormViewModel form, FormComponentViewModel component, MultiDocumentRecordDto record)
        {
            if (record == null) return;

            //If it's a multi-document, it's straight simple.
            if (component.ComponentType == FormComponentType.MultiDocument)
            {
                List<MultiDocumentRecordDto> records = (component.ComponentValue as List<MultiDocumentRecordDto>);

                // When the value is not a list of records, the method returns before clearing
                // RecordToRemove or re-rendering.
                if (records == null) return;

                // Matching by Id lets a record instance from the UI remove the stored record; when
                // none matches, FirstOrDefault gives null and Remove(null) leaves the list
                // unchanged.
                records.Remove(records.Where(x => x.Id == record.Id).FirstOrDefault());

                SelectedComponent.ComponentValue = records;

                // Only the multi-document branch hides the removal dialog.
                IsRemoveFormDocumentDialogVisible = false;
            }
            else
            {
                component.ComponentValue = null;
            }

            // RecordToRemove is cleared in both branches so a later confirmation cannot reuse it.
            RecordToRemove = null;
            StateHasChanged();
        }

        #endregion FORM







        #region QUALIFIER DOCUMENTS


        /// <summary>
        /// Uploads files for the qualifier in SelectedQualifierVM and merges the new records into
        /// the qualifier with the same name in OpportunityQualifiers. IsUpdatingDocument is set for
        /// the duration, and any zero-size file rejects the whole batch before anything is
        /// uploaded. A single-document qualifier accepts one file; a multi-document qualifier
        /// appends every new record and its same-named entry in Qualifiers is given the new list
        /// and count. Exceptions are shown on SelectedQualifierVM and re-enable the dialog.
        /// </summary>
        private async void QualifierDocumentUploadSelected(BlazorInputFile.IFileListEntry[] files)
        {
            try
            {
                //Indicate that the documents are being uploaded
                IsUpdatingDocument = true;

                //If no files were uploaded (or cancelled during selection),
                //do nothing and simply close the dialog.
                if (files == null || !files.Any())
                {
                    // Closing also resets IsUpdatingDocument, SelectedQualifierVM and the measure
                    // selection.
                    CloseDocumentUploadDialog();
                    return;
                }

                //First, ensures that all uploads have size greater than zero.
                IFileListEntry emptySizeFile = files.Where(x =>
                {
                    return x.Size == 0;

                }).FirstOrDefault();

                // Only the first zero-size file is named in the message, and no document is
                // created for the other files; the dialog stays open so the message is visible.
                if (emptySizeFile != null)
                {
                    SelectedQualifierVM.ErrorMessage = $"The file '{emptySizeFile.Name}' is " +
                                                       $"invalid, because its size is zero. " +
                                                       $"Please ensure that this file is not " +
                                                       $"read-only before trying to upload " +
                                                       $"it again.";
                    IsUpdatingDocument = false;
                    return;
                }


                //Prepare the dictionary that will contain each of the uploaded files' data
                //and also a list of all current records of this qualifier's value.
                Dictionary<string, byte[]> uploadContents = new();
                // Because currentDocs starts as an empty list, it is null below only when the
                // model is a MultiDocumentQualifierDto whose Documents is null; a model of any
                // other type leaves it as the empty list and takes the else branch.
                List<MultiDocumentRecordDto> currentDocs = new();

                //Now that empty files are filtered out, read the opened streams and put their
                //binary data inside a memory stream.
                foreach (IFileListEntry file in files)
                {
                    MemoryStream ms = new MemoryStream();
                    await file.Data.CopyToAsync(ms);

                    // As in the form upload, a repeated file name makes Add throw, which the catch
                    // turns into the qualifier's error message.
                    uploadContents.Add(file.Name, ms.ToArray());
                }

                //Use the ProjectContext instance to create the documents in Azure Tables,
                //and then iterate over the result to crete a list of multi document record DTOs
                //from their name and ID.
                ProjectContext projectContext = new(ApplicationState.SelectedProject, TableStorageService,
                                                    ApplicationState);

                // Each saved DocumentDto contributes only its Id and Name to the records built
                // next.
                List<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.DocumentDto> savedDocuments = await projectContext.CreateDocuments(uploadContents);

                List<MultiDocumentRecordDto> documentRecords = new();

                savedDocuments.ForEach(x => documentRecords.Add(new() { Id = x.Id, FileName = x.Name }));


                //Get the current qualifier, that is put temporarily in the 'SelectedQualifierVM'
                //property.
                QualifierViewModel vm = ApplicationState.SelectedProject.OpportunityQualifiers.Where(x =>
                    x.Name == SelectedQualifierVM.Name).FirstOrDefault();

                //If the qualifier is valid...
                if (vm != null)
                {
                    //Get a list of all documents from its current value.
                    MultiDocumentQualifierDto mdq = vm._model as MultiDocumentQualifierDto;
                    // AddRange further down acts on the list that Documents returns here.
                    if (mdq != null)
                        currentDocs = mdq.Documents;

                    //If there were no documents in the record list...
                    if (currentDocs == null)
                    {
                        // A single-document qualifier accepts one file only. When more are
                        // selected, only the error message is set and the records are not
                        // attached; one file becomes its document.
                        if (vm._model is DocumentQualifierDto documentQualifier)
                        {
                            // For example, selecting three files still creates three documents,
                            // but the qualifier value is left unchanged and only the error message
                            // is set.
                            if (documentRecords.Count > 1)
                                SelectedQualifierVM.ErrorMessage = $"Only one document can be uploaded.";
                            else if (documentRecords.Count == 1)
                            {
                                // The document Id goes into Value and the file name into FileName;
                                // removal dialogs later use Value as the Id to remove.
                                documentQualifier.Value = documentRecords[0].Id;
                                documentQualifier.FileName = documentRecords[0].FileName;
                                ApplicationState.SelectedProject.ChangedQualifiers.Add(vm._model);
                            }
                        }
                        else
                        {
                            //Set it to the just saved document records
                            currentDocs = documentRecords;

                            // mdq is non-null here, because currentDocs can only be null after
                            // being read from mdq.Documents.
                            mdq.Documents = currentDocs;
                            vm.Value = mdq;
                            ApplicationState.SelectedProject.ChangedQualifiers.Add(vm._model);
                        }
                    }
                    else
                    {
                        //Otherwise, this is either a document qualifier or a multi document qualifier.
                        if (vm._model is DocumentQualifierDto)
                        {
                            // For a single-document model this branch only checks the count; the
                            // new records are added to currentDocs only for other model types.
                            if (documentRecords.Count > 1)
                                SelectedQualifierVM.ErrorMessage = $"Only one document can be uploaded.";
                        }
                        else
                            //In that case, append new document records to the record list
                            currentDocs.AddRange(documentRecords);

                        //Also do it for the other version of this qualifier (the one that's in the
                        //"Qualifiers" list, so that its documents are kept in sync too).
                        QualifierDto otherQualifierVersion = ApplicationState.SelectedProject.Qualifiers.Where(x => x.Name == vm.Name).FirstOrDefault();
                        if (otherQualifierVersion != null)
                        {
                            // For example, a multi-document qualifier with 2 documents and 1 new
                            // upload ends with DocumentsCount 3 on its Qualifiers entry.
                            otherQualifierVersion.DocumentsCount = currentDocs.Count;
                            // The cast assumes the same-named Qualifiers entry has the same type
                            // as the OpportunityQualifiers model; otherwise an
                            // InvalidCastException reaches the catch.
                            if (vm._model is MultiDocumentQualifierDto)
                                ((MultiDocumentQualifierDto)otherQualifierVersion).Documents = currentDocs;
                        }
                    }

                    //Close the dialog and state yourself as changed so that the documents list can
                    //be refreshed.
                    CloseDocumentUploadDialog();
                    vm.RefreshErrorMessage();
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                // After an exception the dialog stays open with the message, and
                // IsUpdatingDocument is reset so its buttons are enabled again.
                SelectedQualifierVM.ErrorMessage = ex.Message;
                IsUpdatingDocument = false;
            }
        }



        /// <summary>
        /// Cancelling resets the removal state, clears the qualifier's error and closes every
        /// document dialog before requesting a re-render.
        /// </summary>
        private void QualifierDocumentUploadCanceled()
        {
            ClearMeasureDocumentFileDialog();

            SelectedQualifierVM.ErrorMessage = string.Empty;
            CloseDocumentUploadDialog();

            StateHasChanged();
        }



        /// <summary>
        /// Resets every document dialog flag and the shared selection fields. The error message is
        /// cleared before SelectedQualifierVM is nulled; the null check covers calls made when no
        /// qualifier is selected.
        /// </summary>
        private void CloseDocumentUploadDialog()
        {
            if (SelectedQualifierVM != null)
                SelectedQualifierVM.ErrorMessage = string.Empty;

            SelectedQualifierVM = null;

            IsMeasureDocumentUploadVisible = false;
            IsRemoveMeasureDocumentDialogVisible = false;
            IsApplicationDocumentUploadDialogVisible = false;
            IsApplicationDocumentRemovalDialogVisible = false;
            IsUpdatingDocument = false;

            RecordToRemove = null;
            SelectedMeasureGuid = null;
        }



        /// <summary>
        /// Resets only the removal state; the upload dialog flags and SelectedQualifierVM are left
        /// as they are.
        /// </summary>
        private void ClearMeasureDocumentFileDialog()
        {
            IsRemoveMeasureDocumentDialogVisible = false;
            FileToRemove = null;
            RecordToRemove = null;
        }


        #endregion QUALIFIER DOCUMENTS


        #region MEASURE DOCUMENTS

        /// <summary>
        /// The measure's Guid is remembered so the removal handler can find the measure and
        /// propagate the change; qualifierVM must not be null because its error message is written.
        /// </summary>
        private void OpenDocumentUploadModalOnClick(MeasureViewModel measure, QualifierViewModel qualifierVM)
        {
            IsMeasureDocumentUploadVisible = true;
            SelectedQualifierVM = qualifierVM;
            SelectedMeasureGuid = measure.Guid;

            SelectedQualifierVM.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Opens the removal confirmation for a measure qualifier. A single-document qualifier puts
        /// its stored Value into FileToRemove and ignores the record argument; a multi-document
        /// qualifier puts the record into RecordToRemove. When there is nothing to remove, or the
        /// model is neither type, it returns without opening the dialog.
        /// </summary>
        private void RemoveDocumentFromMeasureOnClick(MeasureViewModel measure, QualifierViewModel qualifierVM, MultiDocumentRecordDto record)
        {
            if (qualifierVM._model is DocumentQualifierDto)
            {
                DocumentQualifierDto doc = qualifierVM._model as DocumentQualifierDto;
                // After the is-check the cast cannot be null; the real guard is an empty Value,
                // meaning no document is attached.
                if (doc == null || string.IsNullOrEmpty(doc.Value)) return;

                doc.ErrorMessage = string.Empty;

                IsRemoveMeasureDocumentDialogVisible = true;
                SelectedQualifierVM = qualifierVM;
                SelectedMeasureGuid = measure.Guid;
                FileToRemove = doc.Value;
                doc.IsActuallyVisible = true;
            }
            else
            {
                MultiDocumentQualifierDto multiDoc = qualifierVM._model as MultiDocumentQualifierDto;

                if (multiDoc == null || multiDoc.Documents == null || !multiDoc.Documents.Any()) return;

                IsRemoveMeasureDocumentDialogVisible = true;
                SelectedQualifierVM = qualifierVM;
                SelectedMeasureGuid = measure.Guid;
                RecordToRemove = record;
                multiDoc.IsActuallyVisible = true;
            }

            // Both branches that reach this line have assigned qualifierVM to SelectedQualifierVM.
            SelectedQualifierVM.ErrorMessage = string.Empty;
            qualifierVM.RefreshErrorMessage();
        }



        /// <summary>
        /// Removes the document with the given Id from the qualifier of the same name in
        /// OpportunityQualifiers. A single-document model has its Value cleared; a multi-document
        /// model loses the record whose Id matches. On success the model is added to
        /// ChangedQualifiers and propagated to the measure with the given Guid; the same-named
        /// Qualifiers entry is then synced and a PropagatedValueDTO is saved. A null errorMessage
        /// means success: the dialog closes only then, and otherwise the message is shown on
        /// SelectedQualifierVM.
        /// </summary>
        private async Task MeasureRemoveDocumentHandler(QualifierViewModel qualifier, string filename, string measureGuid)
        {
            //When this gets false/null, it's considered that we successfully removed the document.
            string errorMessage = null;

            //First, some validation.
            if (qualifier == null || string.IsNullOrEmpty(filename))
                errorMessage = "Invalid qualifier/document name (null or empty string).";
            else
            {
                QualifierViewModel qualifierVM = ApplicationState.SelectedProject.OpportunityQualifiers.Where(x =>
                {
                    return x.Name == qualifier.Name;

                }).FirstOrDefault();

                MultiDocumentQualifierDto mdqModel = qualifierVM?._model as MultiDocumentQualifierDto;
                DocumentQualifierDto dqModel = qualifierVM?._model as DocumentQualifierDto;

                // Both as-casts give null when the model is neither qualifier type, which produces
                // the not-found message.
                if (qualifierVM == null || (mdqModel == null && dqModel == null))
                    errorMessage = "Could not find qualifier '" + qualifier.Name + "', " +
                                   "which was supposed to be there for deleting its '" +
                                   filename + "' document.";
                else
                {
                    bool success = false;

                    //If the model was a document qualifier, we assume the change is fine
                    //because there's only one document there anyway.
                    if (dqModel != null)
                    {
                        // Only Value is cleared; FileName keeps its old content.
                        dqModel.Value = null;
                        success = true;
                    }
                    else
                    {
                        // When Documents is null, success stays false and errorMessage stays null,
                        // so no change is recorded but the dialog is still closed below.
                        List<MultiDocumentRecordDto> records = ((MultiDocumentQualifierDto)qualifierVM._model).Documents;

                        if (records != null)
                        {
                            //Otherwise, we remove from the document list the desired document,
                            //and assume that the list is not null (because there's a button for removal).
                            MultiDocumentRecordDto recordToRemove = records.Where(x => x.Id == filename).FirstOrDefault();

                            // The filename argument is compared with record Ids, so callers pass
                            // an Id, as the confirm button does with FileToRemove or
                            // RecordToRemove.Id.
                            if (recordToRemove != null)
                            {
                                records.Remove(recordToRemove);
                                success = true;
                            }
                            else
                                errorMessage = "Could not find document '" + filename + "' in qualifier '" +
                                               qualifier.Name + "'.";
                        }
                    }

                    //If the change was succeeded...
                    if (success)
                    {
                        //Indicate where the qualifier was changed
                        ApplicationState.SelectedProject.ChangedQualifiers.Add(qualifierVM._model);

                        //Then get the target measure and propagate the change.
                        MeasureViewModel measureVM = ApplicationState.SelectedProject.Measures.Where(x =>
                        {
                            return x.Guid == measureGuid;

                        }).FirstOrDefault();

                        // When no measure has this Guid, syncing and saving are skipped, but the
                        // model change and the ChangedQualifiers entry remain.
                        if (measureVM != null)
                        {
                            //Do the distributed update
                            measureVM.PropagateQualifierUpdate(qualifierVM._model);

                            qualifierVM.RefreshErrorMessage();

                            //And update all of the "other version" of this qualifier
                            QualifierDto otherQualifierVersion = ApplicationState.SelectedProject.Qualifiers.Where(x => x.Name == qualifierVM.Name).FirstOrDefault();
                            if (otherQualifierVersion != null)
                            {
                                // A single-document entry gets the cleared Value; a multi-document
                                // entry gets the remaining list and its count.
                                if (otherQualifierVersion is DocumentQualifierDto)
                                    ((DocumentQualifierDto)otherQualifierVersion).Value = dqModel.Value;

                                if (otherQualifierVersion is MultiDocumentQualifierDto)
                                {
                                    otherQualifierVersion.DocumentsCount = ((MultiDocumentQualifierDto)qualifierVM._model).Documents.Count;
                                    ((MultiDocumentQualifierDto)otherQualifierVersion).Documents = ((MultiDocumentQualifierDto)qualifierVM._model).Documents;
                                }

                                // The saved value is the view model's AsString form, keyed by the
                                // entry's name, runtime type and the project type, and is written
                                // under the selected project's Id.
                                PropagatedValueDTO pDTO = new()
                                {
                                    Name = otherQualifierVersion.Name,
                                    Type = otherQualifierVersion.GetType(),
                                    Value = qualifierVM.AsString(),
                                    ProjectType = ApplicationState.SelectedProject.Type
                                };

                                QualifierValuesContext context = new QualifierValuesContext(TableStorageService);

                                var savedProjectPropagatedValues = await context.SavePropagatedValue(pDTO, ApplicationState.SelectedProject.Id);
                            }
                        }
                    }
                }
            }

            // An error is only shown when SelectedQualifierVM is set; the dialog stays open so the
            // message is visible.
            if (!string.IsNullOrEmpty(errorMessage))
                SelectedQualifierVM.ErrorMessage = errorMessage;

            IsUpdatingDocument = false;

            // On success CloseDocumentUploadDialog also resets SelectedQualifierVM, RecordToRemove
            // and SelectedMeasureGuid for the next removal.
            if (string.IsNullOrEmpty(errorMessage))
                CloseDocumentUploadDialog();

            StateHasChanged();
        }

        #endregion MEASURE DOCUMENTS


        #region MEASURE DOCUMENT DIALOGS

        /// <summary>
        /// Builds the Close action of the measure upload window; it only hides the window, leaving
        /// SelectedQualifierVM and SelectedMeasureGuid set.
        /// </summary>
        private void BuildMeasureDocumentUploadWindowActions(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed literals, as Blazor's render-tree diffing expects
            // stable sequence numbers at each call site.
            builder.OpenComponent<WindowAction>(0);
            builder.AddAttribute(1, "Name", "Close");
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
            {
                IsMeasureDocumentUploadVisible = false;
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Called when the removal window reports a visibility change, such as a close, so the flag
        /// matches the window.
        /// </summary>
        private void RemoveMeasureDocumentDialogVisibleChanged(bool visible)
        {
            IsRemoveMeasureDocumentDialogVisible = visible;
        }

        private static void BuildRemoveMeasureDocumentWindowTitle(RenderTreeBuilder builder)
        {
            builder.AddContent(0, "Remove Document");
        }

        /// <summary>
        /// Builds the removal confirmation: a row with the question naming FileNameToRemove, then
        /// Cancel and Confirm buttons. Both buttons are disabled while IsUpdatingDocument is true,
        /// and Confirm shows a spinner with "Confirming..." during that time.
        /// </summary>
        private void BuildRemoveMeasureDocumentDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row form-group");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            builder.AddContent(4, "Are you sure you want to remove document '" + FileNameToRemove + "'?");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row form-group");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-12");

            builder.OpenComponent<TelerikButton>(9);
            // Cancel only hides the dialog; FileToRemove, RecordToRemove and SelectedQualifierVM
            // stay set until the next open or close handler resets them.
            builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                IsRemoveMeasureDocumentDialogVisible = false;
            }));
            builder.AddAttribute(11, "Enabled", !IsUpdatingDocument);
            // The nested fragment gets its own builder, so its sequence number 13 stays apart from
            // the outer sequence.
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(13, "Cancel")));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(14);
            builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
            {
                // FileToRemove is passed when set, otherwise the Id of RecordToRemove, so the
                // handler matches a record whose Id equals this value.
                await MeasureRemoveDocumentHandler(SelectedQualifierVM, FileToRemove ?? RecordToRemove?.Id, SelectedMeasureGuid);
            }));
            builder.AddAttribute(16, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
            {
                if (IsUpdatingDocument)
                {
                    content.AddMarkupContent(18, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>");
                    content.AddMarkupContent(19, "<span>Confirming...</span>");
                }
                else
                    content.AddMarkupContent(20, "<span>Confirm</span>");
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the removal window's Close action, which hides the dialog the same way Cancel
        /// does.
        /// </summary>
        private void BuildRemoveMeasureDocumentWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(0);
            builder.AddAttribute(1, "Name", "Close");
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                IsRemoveMeasureDocumentDialogVisible = false;
            }));
            builder.CloseComponent();
        }

        #endregion MEASURE DOCUMENT DIALOGS




        #region APPLICATION DOCUMENTS


        /// <summary>
        /// SelectedQualifierVM becomes a new view model built from the Qualifiers-list DTO rather
        /// than the OpportunityQualifiers entry; the handlers find that entry by name.
        /// </summary>
        private void OpenApplicationDocumentUploadDialog(QualifierDto qualifier)
        {
            IsApplicationDocumentUploadDialogVisible = true;
            SelectedQualifierVM = new QualifierViewModel(qualifier, null);
        }



        private void OpenApplicationDocumentRemovalDialog(QualifierDto qualifier, MultiDocumentRecordDto record)
        {
            IsApplicationDocumentRemovalDialogVisible = true;
            SelectedQualifierVM = new QualifierViewModel(qualifier, null);
            // FileToRemove holds the record's Id, the same kind of value the measure removal
            // handler matches on.
            FileToRemove = record.Id;
        }

        /// <summary>
        /// Resets only the upload flag and SelectedQualifierVM; the removal dialog flag and
        /// FileToRemove are not touched here.
        /// </summary>
        private void CloseApplicationDocumentUploadDialog()
        {
            IsApplicationDocumentUploadDialogVisible = false;
            SelectedQualifierVM = null;
        }



        /// <summary>
        /// Deletes the record's document through ProjectContext.DeleteDocument and, when the
        /// returned count is positive, updates the qualifier of the same name in
        /// OpportunityQualifiers and its Qualifiers entry. The model is added to ChangedQualifiers
        /// and propagated to the measure in SelectedMeasureGuid when one matches. The dialog is
        /// closed and IsUpdatingDocument reset whatever the result; a count of zero or less leaves
        /// the qualifiers unchanged.
        /// </summary>
        private async void RemoveApplicationDocumentHandler(QualifierViewModel qualifier, MultiDocumentRecordDto rec)
        {
            IsUpdatingDocument = true; 

            List<MultiDocumentRecordDto> currentDocs = new();

            ProjectContext context = new(ApplicationState.SelectedProject,
                                             TableStorageService, ApplicationState);

            int result = await context.DeleteDocument(rec.Id);

            if (result > 0)
            {

                QualifierViewModel vm = ApplicationState.SelectedProject.OpportunityQualifiers.Where(x => x.Name == qualifier.Name).FirstOrDefault();

                if (vm != null)
                {
                    MultiDocumentQualifierDto q = vm._model as MultiDocumentQualifierDto;

                    // For a multi-document model, currentDocs refers to the list that Documents
                    // returns, so the Remove below acts on it.
                    if (q != null)
                        currentDocs = q.Documents;
                    else
                    {
                        DocumentQualifierDto dq = vm._model as DocumentQualifierDto;
                        // For a single-document model the value is cleared only when its Value
                        // equals the record's FileName; currentDocs stays the empty list.
                        if (dq != null && dq.Value != null && dq.Value == rec.FileName)
                        {
                            if (dq.Value != null)
                                vm.Value = null;
                            else
                                vm.Value = currentDocs;
                        }
                    }


                    // Unlike the measure handler, which matches by Id, this removes rec using
                    // List.Remove's equality for MultiDocumentRecordDto.
                    currentDocs.Remove(rec);

                    QualifierDto otherQualifierVersion = ApplicationState.SelectedProject.Qualifiers.Where(x => x.Name == vm.Name).FirstOrDefault();
                    // For example, a multi-document qualifier going from 3 documents to 2 sets
                    // DocumentsCount to 2 on its Qualifiers entry.
                    otherQualifierVersion.DocumentsCount = currentDocs.Count;
                    if (vm._model is MultiDocumentQualifierDto)
                        ((MultiDocumentQualifierDto)otherQualifierVersion).Documents = currentDocs;

                    ApplicationState.SelectedProject.ChangedQualifiers.Add(vm._model);

                    // Propagation happens only when SelectedMeasureGuid names a measure in the
                    // selected project.
                    MeasureViewModel mVm = ApplicationState.SelectedProject.Measures.Where(x => x.Guid == SelectedMeasureGuid).FirstOrDefault();
                    if (mVm != null)
                        mVm.PropagateQualifierUpdate(vm._model);

                    StateHasChanged();
                }
            }

            // Closing also sets SelectedQualifierVM to null, so the qualifier view model built
            // when the dialog opened is not reused.
            CloseApplicationDocumentUploadDialog();

            IsUpdatingDocument = false;
        }


        #endregion APPLICATION DOCUMENTS
    }
}
