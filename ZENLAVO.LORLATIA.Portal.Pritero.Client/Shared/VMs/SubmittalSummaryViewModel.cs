/*
 * Wraps a SubmittalSummaryDto so its fields can be bound as properties, and keeps no state of its
 * own. Every getter reads from the wrapped DTO and every setter writes straight back into it, so
 * edits through this object change the DTO instance the caller supplied. Status can only be read.
 */
using System;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class SubmittalSummaryViewModel
    {
        #region Constructor

        /// <summary>
        /// Holds the DTO passed to the constructor, not a copy, so anyone else holding the same DTO
        /// sees changes made through the setters. It is public and can be swapped, and the
        /// properties then follow the new instance.
        /// </summary>
        public SubmittalSummaryDto _model;

        /// <summary>
        /// The model is stored without a null check, so a null model makes every later property
        /// access throw NullReferenceException.
        /// </summary>
        public SubmittalSummaryViewModel(SubmittalSummaryDto model)
        {
            _model = model;
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Submittal Properties
        /// </summary>
        public string Id { get => _model.Id; set => _model.Id = value; }
        /// <summary>
        /// Each property from here on passes straight through to the matching DTO member, so
        /// setting a property changes the DTO at once.
        /// </summary>
        public bool Deleted { get => _model.Deleted; set => _model.Deleted = value; }
        public string ChannelId { get => _model.ChannelId; set => _model.ChannelId = value; }
        public int ChannelVersion { get => _model.ChannelVersion; set => _model.ChannelVersion = value; }
        public string ChannelFirmId { get => _model.ChannelFirmId; set => _model.ChannelFirmId = value; }
        public string ChannelUserId { get => _model.ChannelUserId; set => _model.ChannelUserId = value; }
        public string FileUploadGroupNumber { get => _model.FileUploadGroupNumber; set => _model.FileUploadGroupNumber = value; }
        public string Name { get => _model.Name; set => _model.Name = value; }
        public string Number { get => _model.Number; set => _model.Number = value; }
        public string FirmName { get => _model.FirmName; set => _model.FirmName = value; }
        public string UserName { get => _model.UserName; set => _model.UserName = value; }
        public string ApplicationDescription { get => _model.ApplicationDescription; set => _model.ApplicationDescription = value; }
        public string ZipCode { get => _model.ZipCode; set => _model.ZipCode = value; }
        public string CustomerName { get => _model.CustomerName; set => _model.CustomerName = value; }
        public DateTime CreatedDate { get => _model.CreatedDate; set => _model.CreatedDate = value; }
        public DateTime SubmittedDate { get => _model.SubmittedDate; set => _model.SubmittedDate = value; }
        public int MeasureCount { get => _model.MeasureCount; set => _model.MeasureCount = value; }
        public bool HasMeasuresWithConstraints { get => _model.HasMeasuresWithConstraints; set => _model.HasMeasuresWithConstraints = value; }
        public bool HasMeasureWithManualIncentiveOverride { get => _model.HasMeasureWithManualIncentiveOverride; set => _model.HasMeasureWithManualIncentiveOverride = value; }
        public decimal TotalValue { get => _model.TotalValue; set => _model.TotalValue = value; }
        public string AccountNumber { get => _model.AccountNumber; set => _model.AccountNumber = value; }
        /// <summary>
        /// Status has no setter, so a bound editor cannot change it; it only reflects whatever the
        /// DTO currently holds.
        /// </summary>
        public string Status { get => _model.Status; }

        #endregion
    }
}
