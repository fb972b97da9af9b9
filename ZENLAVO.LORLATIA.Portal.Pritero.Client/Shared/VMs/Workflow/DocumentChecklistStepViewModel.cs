/*
 * View model for a document checklist workflow step. The constructor copies the id, execution
 * order and title from the step DTO. ExtractAllDocumentQualifiers gathers visible document
 * qualifiers into TotalDocumentQualifiers, and UpdateHash turns that list's JSON into a SHA-256
 * hex fingerprint stored in Hash. Moving to the next step depends on AllRequiredDocumentsAreValid,
 * which this class reads but never sets.
 */
using System.Security.Cryptography;
using System.Text;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;

public class DocumentChecklistStepViewModel : ProcessStepViewModel
{
    public DocumentChecklistStepDto _model = null!;
    public bool AllRequiredDocumentsAreValid { get; set; }
    public bool DocumentInputsFound { get; set; }
    public List<QualifierDto> TotalDocumentQualifiers { get; set; } = new();
    public Dictionary<string, List<DocumentData>> TotalDocumentData { get; set; } = new();
    public string Hash { get; set; } = string.Empty;


    public DocumentChecklistStepViewModel(DocumentChecklistStepDto model)
    {
        _model = model;
        BuildVM();
    }

    public void BuildVM()
    {
        Id = _model.Id;
        ExecutionOrder = _model.ExecutionOrder;
        DisplayTitle = _model.DisplayTitle;
    }

    /// <summary>
    /// Returns false only while a validation is in progress.
    /// </summary>
    public override bool Enabled()
    {
        if (IsValidating)
        {
            return false;
        }
        return true;
    }

    public override bool ValidateNextButtonOnClick()
    {
        ValidationErrorMessage = string.Empty;
        // This class never sets the flag, so its value comes from whoever holds the view model.
        // When it is false the step fails with a fixed message and IsValid is set to false.
        if (!AllRequiredDocumentsAreValid)
        {
            ValidationErrorMessage = "All required inputs must have a minimum of 1 uploaded document.";
            IsValid = false;
            return IsValid;
        }
        IsValid = true;
        return IsValid;
    }

    public override void ClearErrorMessages() => ValidationErrorMessage = string.Empty;

    /// <summary>
    /// Keeps only visible single-document or multi-document qualifiers. Matches are appended
    /// without clearing the list, so calling this twice adds each match twice and changes the hash.
    /// </summary>
    public void ExtractAllDocumentQualifiers(List<QualifierDto> qualifiers)
    {
        qualifiers.Where(x => x.IsVisible).ToList()
            .ForEach((x) =>
            {
                if (x is DocumentQualifierDto || x is MultiDocumentQualifierDto)
                {
                    TotalDocumentQualifiers.Add(x);
                }
            });
    }

    public void UpdateHash()
    {
        string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(TotalDocumentQualifiers);
        //Compute the hash
        using SHA256 sha = SHA256.Create();
        //Compute hash - returns byte array 
        //Convert byte array to a string 
        byte[] bytes = Encoding.ASCII.GetBytes(jsonString);
        byte[] hash = sha.ComputeHash(bytes);
        StringBuilder builder = new();
        // SHA-256 yields 32 bytes, and each is written as two uppercase hex digits. For example,
        // 0x0A becomes "0A", so the result is a 64-character string.
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("X2"));
        }
        Hash = builder.ToString();
    }
}


public class DocumentData
{
    public string Context { get; set; } = string.Empty;
    public bool Required { get; set; } = false;
    public int MaxNumberOfFiles { get; set; } = 0;
    public string InputName { get; set; } = string.Empty;
    public List<string> Files { get; set; } = new();
}
