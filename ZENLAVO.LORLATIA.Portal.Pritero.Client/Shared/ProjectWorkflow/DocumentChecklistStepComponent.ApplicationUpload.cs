/*
 * Uploads the files a user picks for the selected document qualifier. It first checks them against
 * the matching application input's rules for count, extension, size and duplicate names. It then
 * reads each file into memory, sends them all in one upload call, and records the returned
 * document ids on the qualifier model. Finally it saves that model, revalidates the checklist and
 * closes the upload dialog. Progress and errors reach the UI only through IsUpdatingDocument and
 * DocumentErrorMessage.
 */
using System.Net;
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.ListView;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

public partial class DocumentChecklistStepComponent : ComponentBase
{
    /// <summary>
    /// Takes the files chosen in the upload dialog. Validation failures end the method early with
    /// an error message, and only upload or save failures go through the catch block.
    /// </summary>
    private async void Submit(IFileListEntry[] files)
    {
        IsUpdatingDocument = true;
        DocumentErrorMessage = string.Empty;
        
        var step = ProcessSteps.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
        var applicationInput = step?.ApplicationDetails.ApplicationInputs.FirstOrDefault(x => x.Name == SelectedQualifierVM!.Name);
        // When the input is missing or does not allow several documents, the limit is one file.
        var uploadMax = applicationInput is { AllowMultidocUpload: true } ? applicationInput.MaxNumberOfDocuments : 1;
        // The limit is in decimal megabytes and falls back to 100 when unset: 5 gives 5,000,000
        // bytes, and the default gives 100,000,000.
        var uploadSize = (applicationInput?.MaxFileSizeMB ?? 100) * 1000000;
        // An empty list means any extension is accepted, because the check at the extension test
        // only runs when the list has entries.
        var restrictedExtensions = applicationInput?.RestrictedFileExtensions ?? new List<string>();
        var fileNames = new List<string>();

        if (files.Count() > uploadMax)
        {
            IsUpdatingDocument = false;
            DocumentErrorMessage = $"You can only upload a maximum of {uploadMax} document(s).";
            return;
        }

        if (SelectedQualifierVM!._model is DocumentQualifierDto documentModel)
        {
            // Adds the name already stored on a single-document qualifier, so picking a file with
            // that same name is reported as a duplicate.
            fileNames.Add(documentModel.FileName);
        }
        else if (SelectedQualifierVM._model is MultiDocumentQualifierDto multiDocumentModel)
        {
            // Only stored records with an Id count toward the limit. For example, a limit of 5
            // with 3 stored and 3 new files gives 6, so the upload is refused.
            var count = files.Count() + multiDocumentModel.Documents.Where(x => !string.IsNullOrEmpty(x.Id)).Count();
            if (count > uploadMax)
            {
                IsUpdatingDocument = false;
                DocumentErrorMessage = $"You can only upload a maximum of {uploadMax} document(s).";
                return;
            }
            // Every stored record's name goes into the duplicate list, including records that have
            // no Id.
            multiDocumentModel.Documents?.ForEach(x =>
            {
                fileNames.Add(x.FileName);
            });
        }
        
        foreach (var file in files)
        {
            // The extension is the text after the last dot, so "report.v2.pdf" gives "pdf" and a
            // name with no dot gives null.
            var ext = file?.Name?.Contains('.') == true ? file.Name.Split('.').Last() : null;
            if (string.IsNullOrEmpty(ext))
            {
                DocumentErrorMessage = "File must have an extension";
            }
            else
            {
                // Allowed entries have their dots removed and are lowercased before the match, so
                // ".PDF" accepts "file.pdf". The message still lists the entries as configured.
                if (restrictedExtensions.Any() && !restrictedExtensions.Select(x => x.Replace(".", "").ToLower()).ToList().Contains(ext.ToLower()))
                {
                    DocumentErrorMessage = $"File must have one of the following extensions: {string.Join(", ", restrictedExtensions.Select(x => $"'{x}'"))}";
                }
                else if (file.Size > uploadSize)
                {
                    DocumentErrorMessage = $"File cannot be larger than the {uploadSize} maximum file size.";
                }
                else if (fileNames.Contains(file.Name))
                {
                    DocumentErrorMessage = $"File {file.Name} has already been selected";
                }
            }

            // The message was cleared at the start, so a non-empty value means this file failed.
            // The first failing file stops the whole batch before anything is uploaded.
            if (!string.IsNullOrEmpty(DocumentErrorMessage))
            {
                IsUpdatingDocument = false;
                return;
            }
        }
        
        try
        {
        // Each file is buffered fully in memory and keyed by its HTML-encoded name for the upload
        // call.
        Dictionary<string, byte[]> filesToUpload = new();
        List<DocumentDto> uploadedFileInfo = new List<DocumentDto>();
        foreach (var file in files)
        {
            var memoryStream = new MemoryStream();
            await file.Data.CopyToAsync(memoryStream);
            var bytes = memoryStream.ToArray();
            filesToUpload.Add(WebUtility.HtmlEncode(file.Name), bytes);
        }

            // Every access scope gets read, modify and delete rights on the uploaded documents.
            uploadedFileInfo = await ApiClient.WorkflowUploadDocuments(new UploadDocumentContext()
            {
                ChannelId = Channel!.Id,
                SubmittalId = SubmittalDto!.Id,
                ReadUserAccessScopes = new List<DocumentUserAccessScopeDto>()
                {
                    DocumentUserAccessScopeDto.Administrator,
                    DocumentUserAccessScopeDto.ProgramManager,
                    DocumentUserAccessScopeDto.Reviewer,
                    DocumentUserAccessScopeDto.Contractor,
                    DocumentUserAccessScopeDto.Applicant
                },
                ModifyUserAccessScopes = new List<DocumentUserAccessScopeDto>()
                {
                    DocumentUserAccessScopeDto.Administrator,
                    DocumentUserAccessScopeDto.ProgramManager,
                    DocumentUserAccessScopeDto.Reviewer,
                    DocumentUserAccessScopeDto.Contractor,
                    DocumentUserAccessScopeDto.Applicant
                },
                DeleteUserAccessScopes = new List<DocumentUserAccessScopeDto>()
                {
                    DocumentUserAccessScopeDto.Administrator,
                    DocumentUserAccessScopeDto.ProgramManager,
                    DocumentUserAccessScopeDto.Reviewer,
                    DocumentUserAccessScopeDto.Contractor,
                    DocumentUserAccessScopeDto.Applicant
                },
            }, filesToUpload);
            
            // When the result is null or empty, the qualifier is left unchanged but the dialog
            // still closes below.
            if (uploadedFileInfo?.Count > 0)
            {
                QualifierDto? updatedModel = null;
                if (SelectedQualifierVM!._model is DocumentQualifierDto modelDoc)
                {
                    // A single-document qualifier keeps only the first returned document.
                    modelDoc.Value = uploadedFileInfo.First().Id;
                    modelDoc.FileName = uploadedFileInfo.First().Name;
                    updatedModel = modelDoc;
                } else if (SelectedQualifierVM!._model is MultiDocumentQualifierDto modelMultiDoc)
                {
                    List<MultiDocumentRecordDto> documents = new List<MultiDocumentRecordDto>();
                    uploadedFileInfo.ForEach(x =>
                    {
                        documents.Add(new MultiDocumentRecordDto() { Id = x.Id, FileName = x.Name });
                    });
                    // New records are appended after the existing ones, not swapped in for them.
                    modelMultiDoc.Documents.AddRange(documents);
                    updatedModel = modelMultiDoc;
                }

                var docUpdateRequest = new DocumentUpdateRequest()
                {
                    ChannelId = Channel.Id,
                    SubmittalId = SubmittalDto.Id,
                    Qualifier = updatedModel
                };

                // Saves the updated qualifier first, then checks the documents again.
                await ApiClient.UpdateApplicationDocument(docUpdateRequest);
                await ValidateDocuments();
            }
        }
        catch (Exception ex)
        {
            // A failure while reading, uploading or saving lands here and leaves the dialog open.
            IsUpdatingDocument = false;
            DocumentErrorMessage = "An error occurred while removing documents.";
            StateHasChanged();
            return;
        }

        // Reached after a successful upload, or when the upload returned no documents.
        IsApplicationDocumentUploadDialogVisible = false;
        IsUpdatingDocument = false;
        StateHasChanged();
    }
}
