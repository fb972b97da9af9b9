/*
 * Wraps a submittal details DTO for the view, with nearly every property passing reads and writes
 * straight through to _model. On construction it also builds CurrentSubmittalPropertyValueVMs, one
 * view model per property value on the DTO, copying each entry's id, data type and value. That
 * list is built only then. Replacing CurrentSubmittalPropertyValues afterward does not rebuild it,
 * and assigning a new Value to one of its view models does not change the DTO entry.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class SubmittalDetailsViewModel
{
    /// <summary>
    /// Public field behind every pass-through property; the constructor sets it before anything
    /// reads it.
    /// </summary>
    public SubmittalDetailsDto _model;

    public string Id { get => _model.Id; set => _model.Id = value; }

    public bool Deleted { get => _model.Deleted; set => _model.Deleted = value; }

    public string ChannelId { get => _model.ChannelId; set => _model.ChannelId = value; }

    public string ChannelFirmId { get => _model.ChannelFirmId; set => _model.ChannelFirmId = value; }

    public string ChannelUserId { get => _model.ChannelUserId; set => _model.ChannelUserId = value; }

    public string FileUploadGroupNumber { get => _model.FileUploadGroupNumber; set => _model.FileUploadGroupNumber = value; }

    public string Name { get => _model.Name; set => _model.Name = value; }

    public string Number { get => _model.Number; set => _model.Number = value; }

    public string ChannelFirmName { get => _model.ChannelFirmName; set => _model.ChannelFirmName = value; }

    public string ChannelUserName { get => _model.ChannelUserName; set => _model.ChannelUserName = value; }

    public string ApplicationId { get => _model.ApplicationId; set => _model.ApplicationId = value; }

    public string ApplicationDescription { get => _model.ApplicationDescription; set => _model.ApplicationDescription = value; }

    public string ZipCode { get => _model.ZipCode; set => _model.ZipCode = value; }

    public DateTime CreatedDate { get => _model.CreatedDate; set => _model.CreatedDate = value; }

    public DateTime SubmittedDate { get => _model.SubmittedDate; set => _model.SubmittedDate = value; }

    public List<MeasureDto> Measures { get => _model.Measures; set => _model.Measures = value; }

    public decimal TotalValue { get => _model.TotalValue; set => _model.TotalValue = value; }

    public string AccountNumber { get => _model.AccountNumber; set => _model.AccountNumber = value; }

    /// <summary>
    /// Getter only, so the status cannot be changed through this view model.
    /// </summary>
    public string Status { get => _model.Status; }

    public bool TestMode { get => _model.TestMode; set => _model.TestMode = value; }

    /// <summary>
    /// The empty list from this initializer is replaced when the constructor calls
    /// LoadSubmittalPropertyValueVMs.
    /// </summary>
    public List<SubmittalPropertyValueViewModel> CurrentSubmittalPropertyValueVMs { get; set; } = new List<SubmittalPropertyValueViewModel>();

    public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues { get => _model.CurrentSubmittalPropertyValues; set => _model.CurrentSubmittalPropertyValues = value; }

    public List<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.QualifierDto> ApplicationQualifiers { get => _model.ApplicationQualifiers; set => _model.ApplicationQualifiers = value; }

    public List<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.QualifierDto> ChannelQualifiers { get => _model.ChannelQualifiers; set => _model.ChannelQualifiers = value; }

    public bool TermsAndConditionsAgreement { get => _model.TermsAndConditionsAgreement; set => _model.TermsAndConditionsAgreement = value; }

    public string ApplicantSignature { get => _model.ApplicantSignature; set => _model.ApplicantSignature = value; }

    public string CurrentWorkflowProcess { get => _model.CurrentWorkflowProcess; set => _model.CurrentWorkflowProcess = value; }

    public List<FormResultDto> FormResults { get => _model.FormResults; set => _model.FormResults = value; }

    public List<RequiredOutputValueDto> RequiredOutputValues { get => _model.RequiredOutputValues; set => _model.RequiredOutputValues = value; }

    public SubmittalDetailsViewModel(SubmittalDetailsDto model)
    {
        // Must come before the loader call, because the loader reads
        // CurrentSubmittalPropertyValues through _model.
        _model = model;
        LoadSubmittalPropertyValueVMs();
    }

    /// <summary>
    /// Builds a fresh list in source order and assigns it in one step; an empty DTO list gives an
    /// empty list. The DTO's CurrentSubmittalPropertyValues must be non-null, since ForEach is
    /// called on it directly. Value is copied by reference, so a mutable object value stays shared
    /// with the DTO entry.
    /// </summary>
    private void LoadSubmittalPropertyValueVMs()
    {
        var properties = new List<SubmittalPropertyValueViewModel>();

        CurrentSubmittalPropertyValues.ForEach(x => properties.Add(new SubmittalPropertyValueViewModel()
        {
            SubmittalPropertyId = x.SubmittalPropertyId,
            DataType = x.DataType,
            Value = x.Value
        }));

        CurrentSubmittalPropertyValueVMs = properties;
    }
}
