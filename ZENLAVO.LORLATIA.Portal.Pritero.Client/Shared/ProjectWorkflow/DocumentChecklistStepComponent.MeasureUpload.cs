/*
 * Validates the files picked for one document qualifier of a measure, reads them into memory,
 * uploads them, and then records the returned document ids on the qualifier. Upload limits come
 * from the measure's incentive template input, found through the select-application step. Each
 * failure writes a message to the qualifier view model, clears the IsUpdatingDocument busy flag
 * and stops early. Only after the upload and the measure update both succeed is the upload panel
 * hidden and ValidateDocuments then Update run, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

public partial class DocumentChecklistStepComponent : ComponentBase
{
    public async Task InsertDocumentsAsync(
        BlazorInputFile.IFileListEntry[] files, QualifierViewModel qualifierVM, string? measureGuid = null)
    {
        // When measureGuid is null or has no match, measure is null, so the template lookup below
        // compares ids with null and the defaults apply.
        MeasureDto? measure = SubmittalDto.Measures.FirstOrDefault(x => x.Guid == measureGuid);

        SelectApplicationStepViewModel? selectAppVm = ProcessSteps.OfType<SelectApplicationStepViewModel>().FirstOrDefault();
        ApplicationInputDto? appInput = selectAppVm?.ApplicationDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == measure?.IncentiveTemplateId)?.IncentiveInputs.FirstOrDefault(x => x.ControlId == qualifierVM.InputControlId);
        // The count limit comes from the template only when multi-document upload is enabled;
        // otherwise it is one file.
        int maxNumberOfDocuments = appInput?.AllowMultidocUpload == true ? appInput.MaxNumberOfDocuments : 1;
        int maxFileSizeMb = appInput?.MaxFileSizeMB ?? 100;
        // Megabytes are counted in decimal, so the 100 MB default gives 100,000,000 bytes.
        int maxFileSizeBytes = maxFileSizeMb * 1000000;
        // An empty list means no extension rule, because the check below only runs when the list
        // has entries.
        List<string>? restrictedFileExtensions = appInput != null ? appInput.RestrictedFileExtensions : new List<string>();

        // Marks the component busy; every exit path below resets this flag.
        IsUpdatingDocument = true;

        // Keyed by HTML-encoded file name, with the file bytes as value, in the shape
        // WorkflowUploadDocuments takes.
        var documentsToUpload = new Dictionary<string, byte[]>();

        // The runtime type of the qualifier's model chooses the single-document or the
        // multi-document path.
        if (qualifierVM._model is DocumentQualifierDto documentQualifierDto)
        {
            // The single-document path checks maxNumberOfDocuments, so the one-file default applies
            // here when multi-upload is off or there is no application input.
            if (files.Count() > maxNumberOfDocuments)
            {
                qualifierVM.ErrorMessage = $"You can only upload a maximum of {maxNumberOfDocuments} document(s).";
                IsUpdatingDocument = false;
                StateHasChanged();
                return;
            }

            foreach (var file in files)
            {
                // The extension is the text after the last dot, so "plan.v2.PDF" gives "PDF", and
                // a name ending in a dot gives an empty string that is rejected.
                var extension = file?.Name?.Split('.', StringSplitOptions.None).Last();
                if (string.IsNullOrEmpty(extension))
                {
                    qualifierVM.ErrorMessage = "File must have an extension";
                }
                else if (restrictedFileExtensions.Any() && restrictedFileExtensions.Select(x => x.Replace(".", "").ToLower()).ToList().Contains(extension.ToLower()) == false)
                {
                    qualifierVM.ErrorMessage = $"File must have one of the following extensions: {string.Join(", ", restrictedFileExtensions.Select(x => $"'{x}'"))}";
                }
                else if (file!.Size > maxFileSizeBytes)
                {
                    qualifierVM.ErrorMessage = $"File cannot be larger than the {maxFileSizeBytes} maximum file size.";
                }
                else if (documentQualifierDto.FileName.ToLower() == file.Name.ToLower())
                {
                    qualifierVM.ErrorMessage = $"File {file.Name} has already been selected";
                }

                // The first file that fails any check stops the whole batch, so no file in the
                // batch is uploaded.
                if (!string.IsNullOrEmpty(qualifierVM.ErrorMessage))
                {
                    IsUpdatingDocument = false;
                    StateHasChanged();
                    return;
                }

                // The whole file is buffered in memory before upload; the size check above caps
                // how large this can get.
                var ms = new MemoryStream();
                await file!.Data.CopyToAsync(ms);
                var bytes = ms.ToArray();
                documentsToUpload.Add(WebUtility.HtmlEncode(file.Name), bytes);
            }
        }
        else if (qualifierVM!._model is MultiDocumentQualifierDto multiDocumentQualifierDto)
        {
            // Existing documents count toward the limit, and the evaluation input's maximum, when
            // present, overrides the template value; with 2 stored, 2 picked and a maximum of 3,
            // the batch is rejected.
            if (multiDocumentQualifierDto.Documents.Count() + files.Count() > (qualifierVM.EvaluationInput?.MaxNumberOfDocuments ?? maxNumberOfDocuments))
            {
                qualifierVM.ErrorMessage = $"You can only upload a maximum of {qualifierVM.EvaluationInput?.MaxNumberOfDocuments ?? maxNumberOfDocuments} document(s).";
                IsUpdatingDocument = false;
                StateHasChanged();
                return;
            }

            foreach (var file in files)
            {
                var extension = file?.Name?.Split('.', StringSplitOptions.None).Last();

                if (string.IsNullOrEmpty(extension))
                {
                    qualifierVM.ErrorMessage = "File must have an extension";
                }
                else if (restrictedFileExtensions.Any() && restrictedFileExtensions.Select(x => x.Replace(".", "").ToLower()).ToList().Contains(extension.ToLower()) == false)
                {
                    qualifierVM.ErrorMessage = $"File must have one of the following extensions: {string.Join(", ", restrictedFileExtensions.Select(x => $"'{x}'"))}";
                }
                else if (file!.Size > maxFileSizeBytes)
                {
                    qualifierVM.ErrorMessage = $"File cannot be larger than the {maxFileSizeBytes} maximum file size.";
                }
                else if (multiDocumentQualifierDto.Documents.FirstOrDefault(x => x.FileName.ToLower() == file.Name.ToLower()) is not null)
                {
                    qualifierVM.ErrorMessage = $"File {file.Name} has already been selected";
                }

                if (!string.IsNullOrEmpty(qualifierVM.ErrorMessage))
                {
                    IsUpdatingDocument = false;
                    StateHasChanged();
                    return;
                }

                StateHasChanged();
                var ms = new MemoryStream();
                await file!.Data.CopyToAsync(ms);
                var bytes = ms.ToArray();
                documentsToUpload.Add(WebUtility.HtmlEncode(file.Name), bytes);
            }
        }

        try
        {
            // Upload document function
            var uploadContext = new UploadDocumentContext()
            {
                ChannelId = Channel.Id,
                SubmittalId = SubmittalDto.Id,
                ReadUserAccessScopes = new List<DocumentUserAccessScopeDto>(){
                  DocumentUserAccessScopeDto.AdminProgram,
                  DocumentUserAccessScopeDto.AdminChannel,
                  DocumentUserAccessScopeDto.AdminFirm,
                  DocumentUserAccessScopeDto.ProjectSponsor,
                  DocumentUserAccessScopeDto.ProgramManager,
                  DocumentUserAccessScopeDto.IncentiveFirmManager
                },
                ModifyUserAccessScopes = new List<DocumentUserAccessScopeDto>(){
                  DocumentUserAccessScopeDto.AdminProgram,
                  DocumentUserAccessScopeDto.AdminChannel,
                  DocumentUserAccessScopeDto.AdminFirm,
                  DocumentUserAccessScopeDto.ProjectSponsor,
                  DocumentUserAccessScopeDto.ProgramManager,
                  DocumentUserAccessScopeDto.IncentiveFirmManager
                },
                DeleteUserAccessScopes = new List<DocumentUserAccessScopeDto>(){
                  DocumentUserAccessScopeDto.AdminProgram,
                  DocumentUserAccessScopeDto.AdminChannel,
                  DocumentUserAccessScopeDto.AdminFirm,
                  DocumentUserAccessScopeDto.ProjectSponsor,
                  DocumentUserAccessScopeDto.ProgramManager,
                  DocumentUserAccessScopeDto.IncentiveFirmManager
                }
            };

            // Stores the files for this submittal and channel; the returned list holds the new
            // document ids and names.
            List<DocumentDto>? documentResponse =
                await ApiClient.WorkflowUploadDocuments(uploadContext, documentsToUpload);

            QualifierDto? qualifierDto = null;
            // set the document in the qualifier
            if (documentResponse is { Count: > 0 })
            {
                if (qualifierVM._model is DocumentQualifierDto documentQualifier)
                {
                    // Only the first returned document is kept, since this qualifier holds one
                    // value.
                    documentQualifier.Value = documentResponse.First().Id;
                    documentQualifier.FileName = documentResponse.First().Name;
                    qualifierDto = documentQualifier;
                }
                else if (qualifierVM._model is MultiDocumentQualifierDto multiDocumentQualifier)
                {
                    var documentRecords = new List<MultiDocumentRecordDto>();

                    documentResponse.ForEach(x =>
                    {
                        documentRecords.Add(new MultiDocumentRecordDto { Id = x.Id, FileName = x.Name });
                    });

                    // New records are appended, so documents already on the qualifier stay.
                    multiDocumentQualifier.Documents.AddRange(documentRecords);
                    qualifierDto = multiDocumentQualifier;
                }

                // A false result is reported as an error and leaves the upload panel open.
                bool response = await ApiClient.UpdateMeasureDocuments(new DocumentUpdateRequest()
                {
                    Qualifier = qualifierDto,
                    ChannelId = Channel.Id,
                    SubmittalId = SubmittalDto.Id,
                    MeasureGuid = measureGuid
                });
                // A false result leaves the upload panel open so the user can retry.
                if (!response)
                {
                    qualifierVM.ErrorMessage = "An error has occurred while uploading document.";
                    IsUpdatingDocument = false;
                    StateHasChanged();
                    return;
                }
            }
        }
        catch
        {
            // Unlike the other failure paths, this one does not call StateHasChanged.
            qualifierVM.ErrorMessage = "An error has occurred while uploading document.";
            IsUpdatingDocument = false;
            return;
        }

        qualifierVM.ErrorMessage = string.Empty;
        IsUpdatingDocument = false;
        IsMeasureDocumentUploadVisible = false;
        // Documents are validated again before the parent is told of the change.
        await ValidateDocuments();
        await Update();
    }
}
