/*
 * A submittal's dashboard row, holding its identifiers, names, dates, total value, status,
 * property values, qualifiers, state flags and batch summaries. DashboardToDetails builds a
 * SubmittalDetailsDto from the fields that the two types share.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalDashboardDto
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
        /// <summary>
        /// Non-nullable DateTime, so when it is never assigned it reads DateTime.MinValue.
        /// </summary>
        public DateTime SubmittedDate { get; set; }
        /// <summary>
        /// Decimal total, 0 when unset, which DashboardToDetails copies unchanged.
        /// </summary>
        public decimal TotalValue { get; set; }
        public string AccountNumber { get; set; }
        public string Status { get; set; }
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues { get; set; }
        public List<QualifierDto> ApplicationQualifiers { get; set; }
        public List<QualifierDto> ChannelQualifiers { get; set; }
        public bool TestMode { get; set; }
        public bool TermsAndConditionsAgreement { get; set; }
        public bool IsApplicationSigned { get; set; }
        public bool WorkflowProcessValid { get; set; }
        public bool IsEditable { get; set; }
        public bool IsRemovable { get; set; }
        public List<BatchSummaryDto> BatchSummaries { get; set; }

        /// <summary>
        /// A details object holding the fields this dashboard row shares with SubmittalDetailsDto.
        /// </summary>
        public SubmittalDetailsDto DashboardToDetails()
        {
            // Copies 23 values into a new details object. The property-value list and both
            // qualifier lists are assigned by reference, so the row and the result share the same
            // list instances and a change made through one shows in the other.
            // IsApplicationSigned, WorkflowProcessValid, IsEditable, IsRemovable and
            // BatchSummaries are not carried over. On the result, Measures, ApplicantSignature,
            // CurrentWorkflowProcess and RequiredOutputValues stay null, and FormResults keeps its
            // empty initial list.
            return new SubmittalDetailsDto
            {
                Id = Id,
                Deleted = Deleted,
                ChannelId = ChannelId,
                ChannelFirmId = ChannelFirmId,
                ChannelUserId = ChannelUserId,
                FileUploadGroupNumber = FileUploadGroupNumber,
                Name = Name,
                Number = Number,
                ChannelFirmName = ChannelFirmName,
                ChannelUserName = ChannelUserName,
                ApplicationId = ApplicationId,
                ApplicationDescription = ApplicationDescription,
                ZipCode = ZipCode,
                CreatedDate = CreatedDate,
                SubmittedDate = SubmittedDate,
                TotalValue = TotalValue,
                AccountNumber = AccountNumber,
                Status = Status,
                TestMode = TestMode,
                CurrentSubmittalPropertyValues = CurrentSubmittalPropertyValues,
                ApplicationQualifiers = ApplicationQualifiers,
                ChannelQualifiers = ChannelQualifiers,
                TermsAndConditionsAgreement = TermsAndConditionsAgreement,
            };
        }
    }
}
