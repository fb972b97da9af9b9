/*
 * Wraps a batch submittal summary object for display and selection. Most fields forward read-write
 * to the wrapped object, so edits change that object directly. Status, the current property values
 * and the measures are exposed read-only, and a selection flag is the one value kept on the
 * wrapper itself.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class BatchSubmittalSummaryViewModel
    {
        /// <summary>
        /// Holds the object given to the constructor as passed. Every property below dereferences
        /// it, so a null model throws NullReferenceException on first access.
        /// </summary>
        public BatchSubmittalSummaryDto _model;

        public BatchSubmittalSummaryViewModel(BatchSubmittalSummaryDto model)
        {
            this._model = model;
        }

        public string Id
        {
            get => _model.Id;
            set => _model.Id = value;
        }

        /// <summary>
        /// Writing this only changes the flag on the wrapped object; nothing here removes or hides
        /// the entry.
        /// </summary>
        public bool Deleted
        {
            get => _model.Deleted;
            set => _model.Deleted = value;
        }

        public string ChannelId
        {
            get => _model.ChannelId;
            set => _model.ChannelId = value;
        }

        public int ChannelVersion
        {
            get => _model.ChannelVersion;
            set => _model.ChannelVersion = value;
        }

        public string ChannelFirmId
        {
            get => _model.ChannelFirmId;
            set => _model.ChannelFirmId = value;
        }

        public string ChannelUserId
        {
            get => _model.ChannelUserId;
            set => _model.ChannelUserId = value;
        }

        public string FileUploadGroupNumber
        {
            get => _model.FileUploadGroupNumber;
            set => _model.FileUploadGroupNumber = value;
        }

        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        public string Number
        {
            get => _model.Number;
            set => _model.Number = value;
        }

        public string FirmName
        {
            get => _model.FirmName;
            set => _model.FirmName = value;
        }

        public string UserName
        {
            get => _model.UserName;
            set => _model.UserName = value;
        }

        public string ApplicationId
        {
            get => _model.ApplicationId;
            set => _model.ApplicationId = value;
        }

        public string ApplicationDescription
        {
            get => _model.ApplicationDescription;
            set => _model.ApplicationDescription = value;
        }

        public string ZipCode
        {
            get => _model.ZipCode;
            set => _model.ZipCode = value;
        }

        public string CustomerName
        {
            get => _model.CustomerName;
            set => _model.CustomerName = value;
        }

        public DateTime CreatedDate
        {
            get => _model.CreatedDate;
            set => _model.CreatedDate = value;
        }

        public DateTime SubmittedDate
        {
            get => _model.SubmittedDate;
            set => _model.SubmittedDate = value;
        }

        public int MeasureCount
        {
            get => _model.MeasureCount;
            set => _model.MeasureCount = value;
        }

        public bool HasMeasuresWithConstraints
        {
            get => _model.HasMeasuresWithConstraints;
            set => _model.HasMeasuresWithConstraints = value;
        }

        public bool HasMeasureWithManualIncentiveOverride
        {
            get => _model.HasMeasureWithManualIncentiveOverride;
            set => _model.HasMeasureWithManualIncentiveOverride = value;
        }

        /// <summary>
        /// Forwarded unchanged; the view model does not compute it from Measures.
        /// </summary>
        public decimal TotalValue
        {
            get => _model.TotalValue;
            set => _model.TotalValue = value;
        }

        public string AccountNumber
        {
            get => _model.AccountNumber;
            set => _model.AccountNumber = value;
        }

        /// <summary>
        /// Has no setter, so a view can show the status but not change it.
        /// </summary>
        public string Status => _model.Status;        

        /// <summary>
        /// Only the property is read-only. Items in the returned list can still be added, removed
        /// or edited, and those changes reach the wrapped object.
        /// </summary>
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues => _model.CurrentSubmittalPropertyValues;        

        public List<MeasureDto> Measures => _model.Measures;        

        /// <summary>
        /// Starts false and is not stored on the wrapped object, so it is lost if a fresh view
        /// model is built for the same object.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
