/*
 * Handles document upload, removal and validation for a workflow checklist step, for three kinds
 * of targets: document inputs on form steps, document qualifiers on selected measures, and the
 * application-wide document list held by the select-application step. Each upload handler checks a
 * count cap, rejects names already attached (ignoring case) and oversized files, and buffers every
 * file in memory keyed by its HTML-encoded name. It then sends the files through
 * WorkflowUploadDocuments, appends the returned ids and names to the local qualifier, and saves
 * that qualifier with a second API call. Removal handlers call the server first and change local
 * state only when it reports success. Successful uploads, and removals that finish without an
 * exception, end in ValidateDocuments, which rechecks required documents across ProcessSteps and
 * raises Refresh through Update.
 */
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Collections.ObjectModel;
using System.Net;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

public partial class DocumentChecklistStepComponent : ComponentBase
{
    /// <summary>
    /// Channel.Id and SubmittalDto.Id are copied into every upload, save and removal request built
    /// below. Refresh is the callback that Update raises with Process after each change.
    /// </summary>
    [Parameter] public UserChannelDto Channel { get; set; }
    /// <summary>
    /// Holds the whole workflow's steps. ValidateDocuments checks the select-application,
    /// measure-builder and form steps in it, and disables each step whose ExecutionOrder is greater
    /// than Process's when a required document is missing.
    /// </summary>
    [Parameter] public ObservableCollection<ProcessStepViewModel> ProcessSteps { get; set; }
    [Parameter] public DocumentChecklistStepViewModel Process { get; set; }
    [Parameter] public ApiClientService ApiClient { get; set; }
    [Parameter] public SubmittalDto SubmittalDto { get; set; }
    [Parameter] public bool ScaleToMobile { get; set; }
    [Parameter] public string Hash { get; set; }
    [Parameter] public EventCallback<DocumentChecklistStepViewModel> Refresh { get; set; }

    private string FocusedFormId { get; set; } = string.Empty;
    /// <summary>
    /// CSS class for the drop zone. It is set to dropzone-drag while a file is dragged over the
    /// zone and emptied when the drag leaves.
    /// </summary>
    private string DropClass { get; set; } = string.Empty;
    /// <summary>
    /// Id and display name of the measure document picked for removal.
    /// RemoveDocumentFromMeasureOnClick sets them together with SelectedMeasureGuid and
    /// SelectedQualifierVM.
    /// </summary>
    private string FileToRemove { get; set; } = string.Empty;
    private string FileNameToRemove { get; set; } = string.Empty;
    private string SelectedMeasureGuid { get; set; } = string.Empty;
    /// <summary>
    /// Error text for the application document list, set by the application upload and removal
    /// handlers. Form and measure errors go on the component or qualifier view model instead.
    /// </summary>
    private string DocumentErrorMessage { get; set; } = string.Empty;
    private MultiDocumentRecordDto RecordToRemove { get; set; }
    private FormComponentViewModel SelectedComponent { get; set; }
    private QualifierViewModel SelectedQualifierVM { get; set; }

    /// <summary>
    /// Busy flag raised at the start of each upload and removal handler. It is lowered on the
    /// early-return, error and success paths those handlers define.
    /// </summary>
    private bool IsUpdatingDocument { get; set; } = false;
    /// <summary>
    /// Dialog visibility flags. Each handler closes its own dialog when it finishes, and the
    /// application upload handler also closes its dialog on every rejection.
    /// </summary>
    private bool IsApplicationDocumentUploadDialogVisible { get; set; } = false;
    private bool IsApplicationDocumentRemovalDialogVisible { get; set; } = false;
    private bool IsRemoveFormDocumentDialogVisible { get; set; } = false;
    private bool IsDocumentUploadVisible { get; set; } = false;
    private bool IsMeasureDocumentUploadVisible { get; set; } = false;
    private bool IsRemoveMeasureDocumentDialogVisible { get; set; } = false;

    /// <summary>
    /// The parent callback is awaited with the current Process before this component re-renders, so
    /// the redraw follows whatever the parent did with the validation flags.
    /// </summary>
    private async Task Update()
    {
        await Refresh.InvokeAsync(Process);
        StateHasChanged();
    }

    /// <summary>
    /// Recomputes Process.AllRequiredDocumentsAreValid from the steps in ProcessSteps. The result
    /// starts as true on each call, and one failing step makes it false.
    /// </summary>
    private async Task ValidateDocuments()
    {
        Process.ValidationErrorMessage = string.Empty;
        var result = true;

        // Returning inside the ForEach lambda only ends the current step's check. Later steps are
        // still visited, but result cannot go back to true.
        ProcessSteps.ToList().ForEach(process =>
        {
            if (process is SelectApplicationStepViewModel applicationStepViewModel)
            {
                if (!applicationStepViewModel.ValidateAllRequiredDocuments(applicationStepViewModel.FormComponents, true))
                {
                    result = false;
                    return;
                }
            }
            else if (process is MeasureBuilderStepViewModel measureBuilderStepViewModel)
            {
                // The measure check uses the first select-application step as context.
                // FirstOrDefault with the as cast gives null when the workflow has none.
                var selectApplicationStepViewModel = ProcessSteps.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;

                if (!measureBuilderStepViewModel.ValidateAllRequiredDocuments(measureBuilderStepViewModel.SelectedMeasures, selectApplicationStepViewModel))
                {
                    result = false;
                    return;
                }
            }
            else if (process is FormStepViewModel formStepViewModel)
            {
                // Form steps that are hidden or not editable are skipped, so their missing
                // documents never fail the checklist.
                if (formStepViewModel.IsVisible &&
                    formStepViewModel.CanEditForm &&
                    !formStepViewModel.ValidateAllRequiredDocuments(formStepViewModel.FormComponents, true))
                {
                    result = false;
                }
            }
        });

        // On failure, every later step is disabled and Process is marked invalid. On success
        // neither IsStepDisabled nor IsValid is touched here, so neither is restored by this
        // method.
        Process.AllRequiredDocumentsAreValid = result;
        if (!Process.AllRequiredDocumentsAreValid)
        {
            ProcessSteps.Where(x => x.ExecutionOrder > Process.ExecutionOrder).
                        ToList().ForEach(x => x.IsStepDisabled = true);
            Process.IsValid = false;
        }

        await Update();
    }

    private void HandleDragEnter()
    {
        DropClass = "dropzone-drag";
    }

    private void HandleDragLeave()
    {
        DropClass = "";
    }

    /// <summary>
    /// Only records the selection and opens the confirmation dialog. The stored guid, qualifier and
    /// file id match the arguments that MeasureRemoveDocumentHandler takes.
    /// </summary>
    private void RemoveDocumentFromMeasureOnClick(MeasureViewModel measure, QualifierViewModel qualifierVM, MultiDocumentRecordDto record)
    {
        IsRemoveMeasureDocumentDialogVisible = true;
        SelectedMeasureGuid = measure.Guid;
        SelectedQualifierVM = qualifierVM;
        FileToRemove = record.Id;
        FileNameToRemove = record.FileName;
    }

    /// <summary>
    /// Uploads files into a form's document input component. The component's model must be a
    /// DocumentInputFormComponentDto and its qualifier a MultiDocumentQualifierDto, or the casts
    /// throw.
    /// </summary>
    private async Task OnDocumentUploadHandler(IFileListEntry[] files, FormComponentViewModel component, string formId)
    {
        IsUpdatingDocument = true;

        var documentComponent = (DocumentInputFormComponentDto)component._model;
        var multiDocumentQualifier = (MultiDocumentQualifierDto)component.Qualifier;

        // The limit counts documents already attached plus the new batch. With
        // MaxNumberOfDocuments 5 and 3 attached, picking 2 files gives 5 and passes, while picking
        // 3 gives 6 and is rejected before any file is read.
        if (multiDocumentQualifier.Documents.Count() + files.Count() > documentComponent.MaxNumberOfDocuments)
        {
            component.ComponentErrorMessage = $"You can only upload a maximum of {documentComponent.MaxNumberOfDocuments} documents.";
            IsUpdatingDocument = false;
            StateHasChanged();
            return;
        }

        Dictionary<string, byte[]> dataFiles = new Dictionary<string, byte[]>();
        foreach (var file in files)
        {
            // Names are compared ignoring case, and only against documents already attached. For
            // example, Report.pdf is refused when report.PDF is present.
            if (multiDocumentQualifier.Documents.FirstOrDefault(x => x.FileName.ToLower() == file.Name.ToLower()) is not null)
            {
                component.ComponentErrorMessage = $"File {file.Name} has already been selected";
                IsUpdatingDocument = false;
                StateHasChanged();
                return;
            }

            StateHasChanged();
            // Each file is copied fully into memory before its size is checked. The limit uses >=,
            // so with MaxFileSizeMB 10 a file of exactly 10,485,760 bytes is rejected, and the
            // whole batch is dropped without uploading.
            using (var ms = new MemoryStream())
            {
                await file.Data.CopyToAsync(ms);
                var fileContent = ms.ToArray();
                if (ms.Length >= documentComponent.MaxFileSizeMB * 1024 * 1024)
                {
                    component.ComponentErrorMessage = $"You can only upload a maximum file size of {documentComponent.MaxFileSizeMB} MB";
                    IsUpdatingDocument = false;
                    return;
                }

                // The dictionary keys are HTML-encoded names, and the encoded name is what the
                // upload call receives along with the bytes.
                dataFiles.Add(WebUtility.HtmlEncode(file.Name), fileContent);
            }
        }

        List<DocumentDto> documentsUploaded;
        try
        {
            // The same six access scopes are granted for read, modify and delete on every uploaded
            // document.
            documentsUploaded = await ApiClient.WorkflowUploadDocuments(new UploadDocumentContext()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                ReadUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial },
                ModifyUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial },
                DeleteUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial }
            }, dataFiles);

            // Server results are mapped to MultiDocumentRecordDto, with Name stored as FileName,
            // and appended locally before the whole qualifier is saved against formId. A null or
            // empty result skips both steps but still falls through to the success path.
            if (documentsUploaded is not null && documentsUploaded.Count > 0)
            {
                var documents = new List<MultiDocumentRecordDto>();
                documentsUploaded.ForEach(x =>
                {
                    documents.Add(new MultiDocumentRecordDto()
                    {
                        Id = x.Id,
                        FileName = x.Name,
                    });
                });

                multiDocumentQualifier.Documents.AddRange(documents);

                //update workflow step
                await ApiClient.UpdateFormDocuments(new DocumentUpdateRequest()
                {
                    ChannelId = Channel.Id,
                    SubmittalId = SubmittalDto.Id,
                    FormId = formId,
                    Qualifier = component.Qualifier
                });
            }
        }
        catch
        {
            // Any exception from the upload or the follow-up save lands here. The message is
            // plural only when more than one file was picked, and validation is not rerun.
            component.ComponentErrorMessage = files is not null && files.Count() > 1 ? "An error has occurred while uploading documents" : "An error has occurred while uploading document.";
            IsUpdatingDocument = false;
            return;
        }

        component.ComponentErrorMessage = string.Empty;
        // HasValue follows whether the qualifier holds any document after the append.
        component.HasValue = ((MultiDocumentQualifierDto)component.Qualifier).Documents.Any();
        IsUpdatingDocument = false;
        IsDocumentUploadVisible = false;

        // ValidateDocuments already ends with Update, so Refresh is raised twice on this path.
        await ValidateDocuments();
        await Update();
    }

    /// <summary>
    /// Removes one document from a form component that holds either a multi-document or a
    /// single-document qualifier.
    /// </summary>
    private async Task FormRemoveDocument(MultiDocumentRecordDto record, FormComponentViewModel component, string formId)
    {
        IsUpdatingDocument = true;

        var multiDocumentQualifier = component.Qualifier as MultiDocumentQualifierDto;
        var singleDocumentQualifier = component.Qualifier as DocumentQualifierDto;
        // The server call is made only when the record is still attached locally (a single
        // document's is its value); otherwise result stays false and nothing is removed.
        var documentToRemove = multiDocumentQualifier?.Documents.FirstOrDefault(x => x.Id == record.Id)
            ?? (singleDocumentQualifier is not null && singleDocumentQualifier.Value == record.Id ? record : null);
        var result = false;
        if (documentToRemove is not null)
        {
            result = await ApiClient.RemoveFormDocument(new DocumentUpdateRequest()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                FormId = formId,
                Qualifier = component.Qualifier,
                DocumentId = record.Id,
            });

            StateHasChanged();
        }

        // Local state changes only when the server returns true. A single qualifier is cleared
        // field by field, while a multi qualifier drops the passed record from its list.
        if (result && singleDocumentQualifier is not null)
        {
            singleDocumentQualifier.Value = string.Empty;
            singleDocumentQualifier.FileName = string.Empty;
        }
        else if (result)
        {
            multiDocumentQualifier.Documents.Remove(record);
        }

        // For a single qualifier, HasValue comes from HasValidValue(null) after the clear.
        // Otherwise it comes from whether any record remains.
        component.HasValue = multiDocumentQualifier?.Documents.Any() ?? singleDocumentQualifier.HasValidValue(null);
        IsUpdatingDocument = false;
        // The dialog closes and validation runs even when nothing was removed.
        IsRemoveFormDocumentDialogVisible = false;
        StateHasChanged();

        await ValidateDocuments();
        await Update();
    }

    /// <summary>
    /// Measure counterpart of OnDocumentUploadHandler. Limits come from the qualifier's
    /// DocumentQualifierRequirementDto, errors go on qualifierVM.ErrorMessage (cleared up front),
    /// and the saved qualifier is tied to measureGuid rather than a form.
    /// </summary>
    private async Task MeasureDocumentUploadHandler(IFileListEntry[] files, QualifierViewModel qualifierVM, string measureGuid)
    {
        IsUpdatingDocument = true;
        qualifierVM.ErrorMessage = string.Empty;

        var qualifierToUpdate = (MultiDocumentQualifierDto)qualifierVM._model;

        var documentRequirement = (DocumentQualifierRequirementDto)qualifierVM.QualifierRequirement;
        if (qualifierToUpdate.Documents.Count() + files.Count() > documentRequirement.MaxNumberOfDocuments)
        {
            qualifierVM.ErrorMessage = $"You can only upload a maximum of {documentRequirement.MaxNumberOfDocuments} documents.";
            IsUpdatingDocument = false;
            StateHasChanged();
            return;
        }

        Dictionary<string, byte[]> dataFiles = new Dictionary<string, byte[]>();
        foreach (var file in files)
        {
            if (qualifierToUpdate.Documents.FirstOrDefault(x => x.FileName.ToLower() == file.Name.ToLower()) is not null)
            {
                qualifierVM.ErrorMessage = $"File {file.Name} has already been selected";
                IsUpdatingDocument = false;
                StateHasChanged();
                return;
            }

            StateHasChanged();
            using (var ms = new MemoryStream())
            {
                await file.Data.CopyToAsync(ms);
                var fileContent = ms.ToArray();
                // Uses the same inclusive byte limit as the form upload. With MaxFileSizeMB 5, a
                // file of 5,242,880 bytes or more is rejected.
                if (ms.Length >= documentRequirement.MaxFileSizeMB * 1024 * 1024)
                {
                    qualifierVM.ErrorMessage = $"You can only upload a maximum file size of {documentRequirement.MaxFileSizeMB} MB";
                    IsUpdatingDocument = false;
                    return;
                }

                dataFiles.Add(WebUtility.HtmlEncode(file.Name), fileContent);
            }
        }

        List<DocumentDto> documentsUploaded;
        try
        {
            documentsUploaded = await ApiClient.WorkflowUploadDocuments(new UploadDocumentContext()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                ReadUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial },
                ModifyUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial },
                DeleteUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial }
            }, dataFiles);

            // Records are appended locally first, then UpdateMeasureDocuments saves the qualifier
            // model for this measure.
            if (documentsUploaded is not null && documentsUploaded.Count > 0)
            {
                var documents = new List<MultiDocumentRecordDto>();
                documentsUploaded.ForEach(x =>
                {
                    documents.Add(new MultiDocumentRecordDto()
                    {
                        Id = x.Id,
                        FileName = x.Name,
                    });
                });

                qualifierToUpdate.Documents.AddRange(documents);

                //update workflow step
                await ApiClient.UpdateMeasureDocuments(new DocumentUpdateRequest()
                {
                    ChannelId = Channel.Id,
                    SubmittalId = SubmittalDto.Id,
                    MeasureGuid = measureGuid,
                    Qualifier = qualifierVM._model
                });
            }
        }
        catch
        {
            qualifierVM.ErrorMessage = files is not null && files.Count() > 1 ? "An error has occurred while uploading documents" : "An error has occurred while uploading document.";
            IsUpdatingDocument = false;
            return;
        }

        IsUpdatingDocument = false;
        // The flag lowered here is IsDocumentUploadVisible, the same one the form upload closes.
        IsDocumentUploadVisible = false;

        await ValidateDocuments();
        await Update();
    }

    /// <summary>
    /// Asks the server to remove fileId from the measure's qualifier, and mirrors the removal
    /// locally only on a true result.
    /// </summary>
    private async Task MeasureRemoveDocumentHandler(QualifierViewModel qualifierVM, string fileId, string measureGuid)
    {
        IsUpdatingDocument = true;

        try
        {
            var result = await ApiClient.RemoveMeasureDocument(new DocumentUpdateRequest()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                Qualifier = qualifierVM._model,
                MeasureGuid = measureGuid,
                DocumentId = fileId
            });

            if (result)
            {
                if (qualifierVM._model is DocumentQualifierDto documentQualifier)
                {
                    documentQualifier.Value = string.Empty;
                    documentQualifier.FileName = string.Empty;
                }
                else if (qualifierVM._model is MultiDocumentQualifierDto multiDocumentQualifier)
                {
                    // Ids are matched ignoring case here. First throws when no record matches, and
                    // that exception is caught below in the same way as a server failure.
                    var fileToBeRemoved = multiDocumentQualifier.Documents.First(x => x.Id.ToLower() == fileId.ToLower());
                    multiDocumentQualifier.Documents.Remove(fileToBeRemoved);
                }
            }
        }
        catch
        {
            // On failure, the confirmation dialog stays open and validation is skipped.
            qualifierVM.ErrorMessage = "An error has occurred while removing documents";
            IsUpdatingDocument = false;
            return;
        }

        IsUpdatingDocument = false;
        qualifierVM.ErrorMessage = string.Empty;
        IsRemoveMeasureDocumentDialogVisible = false;

        await ValidateDocuments();
        await Update();
    }

    /// <summary>
    /// Uploads into the application-wide list, which is the qualifier of the select-application
    /// step's first form component and must be a MultiDocumentQualifierDto. The method is async
    /// void, so callers cannot await it, and it re-renders itself on each exit.
    /// </summary>
    private async void HandleApplicationDocumentFileSelected(IFileListEntry[] files)
    {
        IsUpdatingDocument = true;
        var selectApplicationStepViewModel = ProcessSteps.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
        var qualifier = selectApplicationStepViewModel.FormComponents[0].Qualifier;
        var multiDocumentQualifier = (MultiDocumentQualifierDto)qualifier;
        var measureBuilder = ProcessSteps.FirstOrDefault(x => x is MeasureBuilderStepViewModel) as MeasureBuilderStepViewModel;
        var formProcess = ProcessSteps.FirstOrDefault(x => x is FormStepViewModel) as FormStepViewModel;
        var totalDocuments = 0;

        // The cap is derived from the workflow. Each selected measure with MtoReviewApplicant2MCFs
        // and RequiredDocuments set adds both its RequiredDocuments and MTORequiredDocuments
        // counts, and each multi-document input on the application step adds one.
        foreach (var measure in measureBuilder.SelectedMeasures.Where(x => x.MtoReviewApplicant2MCFs is not null &&
                                                                            x._model.RequiredDocuments is not null))
        {
            totalDocuments += measure._model.RequiredDocuments.Count;
            totalDocuments += measure._model.MTORequiredDocuments.Count;
        }

        totalDocuments += selectApplicationStepViewModel.FormComponents.Where(x => x._model is DocumentInputFormComponentDto && x.Qualifier is MultiDocumentQualifierDto).Count();
        // Double and triple document inputs on the first form step each add one more to the cap.
        totalDocuments += formProcess.FormComponents.Where(x => x is FormComponentDoubleViewModel && x._model is DocumentInputFormComponentDto).Count();
        totalDocuments += formProcess.FormComponents.Where(x => x is FormComponentTripleViewModel && x._model is DocumentInputFormComponentDto).Count();

        // For example, measures adding 2+1 and 3+0, one application input and three double or
        // triple inputs give a cap of 10. With 8 attached, picking 3 files is refused.
        if (multiDocumentQualifier.Documents.Count() + files.Count() > totalDocuments)
        {
            DocumentErrorMessage = $"You can only upload a maximum of {totalDocuments} documents.";
            IsApplicationDocumentUploadDialogVisible = false;
            IsUpdatingDocument = false;
            await Update();
            StateHasChanged();
            return;
        }

        Dictionary<string, byte[]> dataFiles = new Dictionary<string, byte[]>();
        foreach (var file in files)
        {
            if (multiDocumentQualifier.Documents.FirstOrDefault(x => x.FileName.ToLower() == file.Name.ToLower()) is not null)
            {
                DocumentErrorMessage = $"File {file.Name} has already been selected";
                IsApplicationDocumentUploadDialogVisible = false;
                IsUpdatingDocument = false;
                StateHasChanged();
                return;
            }

            StateHasChanged();
            using (var ms = new MemoryStream())
            {
                await file.Data.CopyToAsync(ms);
                var fileContent = ms.ToArray();

                // Size limits come from the application step's miscellaneous-documents component.
                // First throws if the step has none.
                var miscellaneousDocumentComponent = (DocumentInputFormComponentDto)selectApplicationStepViewModel.FormComponents.First(x => x is FormComponentMiscellaneousDocumentsViewModel)._model;
                // For .dwg and .dxf names in any case, the limit is 100 times MaxFileSizeMB
                // megabytes. With MaxFileSizeMB 20, that allows up to 2,097,151,999 bytes.
                if ((file.Name.EndsWith(".dwg", StringComparison.InvariantCultureIgnoreCase) || file.Name.EndsWith(".dxf", StringComparison.InvariantCultureIgnoreCase)) &&
                    ms.Length >= miscellaneousDocumentComponent.MaxFileSizeMB * 1024 * 1024 * 100) // limit 2G for AutoCAD dwg/dxf files
                {
                    DocumentErrorMessage = $"You can only upload a maximum file size of 2GB for AutoCAD {file.Name.Split('.').LastOrDefault()} file";
                    IsApplicationDocumentUploadDialogVisible = false;
                    IsUpdatingDocument = false;
                    StateHasChanged();
                    return;
                }
                else if (!file.Name.EndsWith(".dwg", StringComparison.InvariantCultureIgnoreCase) && !file.Name.EndsWith(".dxf", StringComparison.InvariantCultureIgnoreCase) && ms.Length >= miscellaneousDocumentComponent.MaxFileSizeMB * 1024 * 1024)
                {
                    DocumentErrorMessage = $"You can only upload a maximum file size of {miscellaneousDocumentComponent.MaxFileSizeMB} MB";
                    IsApplicationDocumentUploadDialogVisible = false;
                    IsUpdatingDocument = false;
                    StateHasChanged();
                    return;
                }

                dataFiles.Add(WebUtility.HtmlEncode(file.Name), fileContent);
            }
        }

        List<DocumentDto> documentsUploaded;
        try
        {
            documentsUploaded = await ApiClient.WorkflowUploadDocuments(new UploadDocumentContext()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                ReadUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial },
                ModifyUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial },
                DeleteUserAccessScopes = new List<DocumentUserAccessScopeDto>() { DocumentUserAccessScopeDto.ProcessTeam, DocumentUserAccessScopeDto.ProcessTeamReview, DocumentUserAccessScopeDto.ReviewPartners, DocumentUserAccessScopeDto.Applicants, DocumentUserAccessScopeDto.Consultants, DocumentUserAccessScopeDto.Provincial }
            }, dataFiles);

            // The application qualifier is saved without a FormId or MeasureGuid.
            if (documentsUploaded is not null && documentsUploaded.Count > 0)
            {
                var documents = new List<MultiDocumentRecordDto>();
                documentsUploaded.ForEach(x =>
                {
                    documents.Add(new MultiDocumentRecordDto()
                    {
                        Id = x.Id,
                        FileName = x.Name,
                    });
                });

                multiDocumentQualifier.Documents.AddRange(documents);

                //update workflow step
                await ApiClient.UpdateApplicationDocument(new DocumentUpdateRequest()
                {
                    ChannelId = Channel.Id,
                    SubmittalId = SubmittalDto.Id,
                    Qualifier = qualifier
                });
            }
        }
        catch
        {
            // Every rejection and failure in this handler closes the upload dialog and shows its
            // message through DocumentErrorMessage.
            DocumentErrorMessage = files is not null && files.Count() > 1 ? "An error has occurred while uploading documents" : "An error has occurred while uploading document.";
            IsApplicationDocumentUploadDialogVisible = false;
            IsUpdatingDocument = false;
            StateHasChanged();
            return;
        }

        DocumentErrorMessage = string.Empty;
        IsApplicationDocumentUploadDialogVisible = false;
        IsUpdatingDocument = false;

        // ValidateDocuments ends with Update, so the parent is refreshed here without a separate
        // call.
        await ValidateDocuments();
        StateHasChanged();
    }

    /// <summary>
    /// Removes one application document by id. The qualifier may be single or multi-document, and
    /// local state is cleared only on a true result.
    /// </summary>
    private async Task RemoveApplicationDocumentHandler(QualifierDto qualifier, string fileId)
    {
        IsUpdatingDocument = true;

        try
        {
            var result = await ApiClient.RemoveApplicationDocument(new DocumentUpdateRequest()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                Qualifier = qualifier,
                DocumentId = fileId
            });

            if (result)
            {
                if (qualifier is DocumentQualifierDto documentQualifier)
                {
                    documentQualifier.Value = string.Empty;
                    documentQualifier.FileName = string.Empty;
                }
                else if (qualifier is MultiDocumentQualifierDto multiDocumentQualifier)
                {
                    // Ids are compared exactly here, unlike the case-insensitive measure removal.
                    var fileToBeRemoved = multiDocumentQualifier.Documents.First(x => x.Id == fileId);
                    multiDocumentQualifier.Documents.Remove(fileToBeRemoved);
                }
            }
        }
        catch
        {
            // On an exception, the removal dialog stays open and validation is not rerun.
            DocumentErrorMessage = "An error has occurred during document removal.";
            IsUpdatingDocument = false;
            return;
        }

        // A false result still closes the dialog and revalidates, leaving the qualifier untouched.
        IsApplicationDocumentRemovalDialogVisible = false;
        IsUpdatingDocument = false;

        await ValidateDocuments();
        StateHasChanged();
    }
}
