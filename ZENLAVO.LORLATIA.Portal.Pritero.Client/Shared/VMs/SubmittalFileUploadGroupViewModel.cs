/*
 * Wraps a file upload group DTO for display. Every property except IsVisible reads and writes
 * straight through to _model.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class SubmittalFileUploadGroupViewModel
{
    /// <summary>
    /// Public field behind every pass-through property; set by the constructor.
    /// </summary>
    public SubmittalFileUploadGroupDto _model;

    public SubmittalFileUploadGroupViewModel(SubmittalFileUploadGroupDto model)
    {
        _model = model;
    }

    public string Id { get => _model.Id; set => _model.Id = value; }

    public string FileUploadGroupNumber { get => _model.FileUploadGroupNumber; set => _model.FileUploadGroupNumber = value; }

    public string ChannelId { get => _model.ChannelId; set => _model.ChannelId = value; }

    public string ChannelUserId { get => _model.ChannelUserId; set => _model.ChannelUserId = value; }

    public string ChannelFirmId { get => _model.ChannelFirmId; set => _model.ChannelFirmId = value; }

    public string UserName { get => _model.UserName; set => _model.UserName = value; }

    public string FirmName { get => _model.FirmName; set => _model.FirmName = value; }

    public string DocumentId { get => _model.DocumentId; set => _model.DocumentId = value; }

    public DateTime UploadedTimestamp { get => _model.UploadedTimestamp; set => _model.UploadedTimestamp = value; }

    public List<SubmittalSummaryDto> Submittals { get => _model.Submittals; set => _model.Submittals = value; }

    /// <summary>
    /// View-only flag kept on this object rather than the DTO, so each new view model starts with
    /// it false.
    /// </summary>
    public bool IsVisible { get; set; }
}
