/*
 * Full details of one submittal: the dashboard fields plus measures, the applicant signature, the
 * current workflow process, form results and required output values.
 * SubmittalDashboardDto.DashboardToDetails fills it in part, and GetTopEightRecords hands this
 * object, a channel and the display records on to DisplayRecord.GetTopEightRecords.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalDetailsDto
    {
        public string Id { get; set; }
        public bool Deleted { get; set; }
        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
        public string ChannelUserId { get; set; }
        public string FileUploadGroupNumber { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string ChannelFirmName { get; set; }
        public string ChannelUserName { get; set; }
        public string ApplicationId { get; set; }
        public string ApplicationDescription { get; set; }
        public string ZipCode { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime SubmittedDate { get; set; }
        public List<MeasureDto> Measures { get; set; }
        public decimal TotalValue { get; set; }
        public string AccountNumber { get; set; }
        public string Status { get; set; }
        public bool TestMode { get; set; }
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues { get; set; }
        public List<QualifierDto> ApplicationQualifiers { get; set; }
        public List<QualifierDto> ChannelQualifiers { get; set; }
        public bool TermsAndConditionsAgreement { get; set; }
        public string ApplicantSignature { get; set; }
        public string CurrentWorkflowProcess { get; set; }
        /// <summary>
        /// FormResults starts as an empty list; Measures and the other lists are null until set,
        /// and they stay null after DashboardToDetails too.
        /// </summary>
        public List<FormResultDto> FormResults { get; set; } = new List<FormResultDto>();
        public List<RequiredOutputValueDto> RequiredOutputValues { get; set; }

        /// <summary>
        /// See DisplayRecord.GetTopEightRecords.
        /// </summary>
        public List<DisplayRecord> GetTopEightRecords(UserChannelDto channel, List<SubmittalInfoDisplayRecordDto> records)
        {
            // Passes this instance as the first argument, so the static helper reads the submittal
            // itself, and its result is returned as it is.
            return DisplayRecord.GetTopEightRecords(this, channel, records);
        }
    }
}
