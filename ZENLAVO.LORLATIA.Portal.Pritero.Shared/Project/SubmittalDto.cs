/*
 * Holds the full state of one submittal: its workflow position, account and location data,
 * measures, qualifiers, evaluation result, signature, property values with their history, notes,
 * checklist and document ids. The public property names also act as lookup keys.
 * SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression reads a bracketed name it cannot
 * find among CurrentSubmittalPropertyValues from the same-named property here, found by reflection
 * with a case-sensitive match. Renaming a property therefore changes what such expressions read.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalDto
    {
        public string CurrentWorkflowProcess { get; set; }
        public string CurrentProcessStep { get; set; }
        public string ApplicationId { get; set; }
        public string ZipCode { get; set; }
        public bool TestMode { get; set; }
        public List<UtilityTypeDto> UtilityTypes { get; set; }
        public string UtilityAccountTypeId { get; set; }
        /// <summary>
        /// FormResults and Documents start as empty lists; every other list here stays null until
        /// assigned.
        /// </summary>
        public List<FormResultDto> FormResults { get; set; } = new List<FormResultDto>();
        public string Id { get; set; }
        public string UtilityAccountTypeDescription { get; set; }
        public string AccountNumber { get; set; }
        public List<MeasureDto> Measures { get; set; }
        public List<QualifierDto> ApplicationQualifiers { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public EvaluationResultDto EvaluationResult { get; set; }
        public bool TermsAndConditionsAgreement { get; set; }
        public string ApplicantSignature { get; set; }
        public int ChannelVersion { get; set; }
        public string ApplicationDescription { get; set; }
        public List<QualifierDto> ChannelQualifiers { get; set; }
        public string GuestId { get; set; }
        public bool IsAccountValid { get; set; }
        public string InvalidAccountErrorMessage { get; set; }
        public string CustomerName { get; set; }
        public DateTime SubmittedDate { get; set; }
        /// <summary>
        /// Searched first by the expression evaluator. The first entry whose SubmittalPropertyId or
        /// FriendlyName equals the bracketed name wins, and an entry whose Value is null falls
        /// through to the same-named property of this class.
        /// </summary>
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues { get; set; }
        public List<SubmittalPropertyValueHistoryDto> SubmittalPropertyValueHistory { get; set; }
        public List<ConversationNoteDto> AdminNotes { get; set; }
        public List<ChecklistActionItemDto> ApprovalChecklist { get; set; }
        public List<string> Documents { get; set; } = new List<string>();
    }
}
