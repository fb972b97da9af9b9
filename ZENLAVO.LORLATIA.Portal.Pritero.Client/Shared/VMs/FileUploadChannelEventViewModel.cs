/*
 * Forwards each field of a SubmittalFileUploadChannelEventDto for display and editing, and adds
 * one flag that is kept only on the view model.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class FileUploadChannelEventViewModel
    {
        /// <summary>
        /// Public field holding the wrapped DTO. Every forwarding property reads and writes it
        /// directly, so the DTO always reflects the latest edit.
        /// </summary>
        public SubmittalFileUploadChannelEventDto _model;

        public FileUploadChannelEventViewModel(SubmittalFileUploadChannelEventDto model)
        {
            _model = model;
        }

        public string Id
        {
            get => _model.Id;
            set => _model.Id = value;
        }

        public string ChannelId
        {
            get => _model.ChannelId;
            set => _model.ChannelId = value;
        }

        public string ChannelUserId
        {
            get => _model.ChannelUserId;
            set => _model.ChannelUserId = value;
        }

        public string ChannelFirmId
        {
            get => _model.ChannelFirmId;
            set => _model.ChannelFirmId = value;
        }

        public DateTime Timestamp
        {
            get => _model.Timestamp;
            set => _model.Timestamp = value;
        }

        public string Message
        {
            get => _model.Message;
            set => _model.Message = value;
        }

        public bool IsProcessedComplete
        {
            get => _model.IsProcessedComplete;
            set => _model.IsProcessedComplete = value;
        }

        public string SubmittalFileUploadGroupId
        {
            get => _model.SubmittalFileUploadGroupId;
            set => _model.SubmittalFileUploadGroupId = value;
        }

        public int SubmittalsCreatedCount
        {
            get => _model.SubmittalsCreatedCount;
            set => _model.SubmittalsCreatedCount = value;
        }

        /// <summary>
        /// Returns the DTO's own list, so adding errors here changes the DTO. A null list on the
        /// DTO comes back as null.
        /// </summary>
        public List<string> Errors
        {
            get => _model.Errors;
            set => _model.Errors = value;
        }

        /// <summary>
        /// The only property not stored on the DTO. It belongs to this view model alone, starts
        /// false, and is lost when a new view model is built for the same DTO.
        /// </summary>
        public bool IsVisible { get; set; }
    }
}
