/*
 * Represents one measure in a submittal: its qualifiers and incentive qualifier, evaluation and
 * constraint results, quantity, per-output values, required documents, action items, and pre- and
 * post-equipment records. It keeps three decimal incentive values (base, override and processed),
 * each 0 when unset, alongside flags for inclusion, removal and post-equipment override.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class MeasureDto
    {
        public List<QualifierDto> Qualifiers { get; set; }
        public string ProductOpportunityGuid { get; set; }
        public IncentiveQualifierDto IncentiveQualifier { get; set; }
        public IncentiveTemplateEvaluationResultDto IncentiveEvaluationResult { get; set; }
        public decimal ProcessedTotalIncentiveValue { get; set; }
        public string SelectedOutputRule { get; set; }
        public List<ConstraintEvaluationResultDto> ConstraintEvaluationResults { get; set; }
        public int Quantity { get; set; }
        public List<OpportunityOutputValueDto> OpportunityOutputs { get; set; }
        public string Guid { get; set; }
        public List<DocumentQualifierRequirementDto> RequiredDocuments { get; set; }
        public List<DocumentQualifierRequirementDto> MTORequiredDocuments { get; set; }
        public string IncentiveTemplateId { get; set; }
        public string ProductOpportunityCode { get; set; }
        public string ProductOpportunityDescription { get; set; }
        public bool Included { get; set; }
        public decimal BaseIncentiveValue { get; set; }
        public decimal OverrideIncentiveValue { get; set; }
        public List<ChecklistActionItemDto> ActionItems { get; set; }
        /// <summary>
        /// This is the only list with an initializer here, so a new instance has an empty list of
        /// these while every other list is null.
        /// </summary>
        public List<ConstraintQualifierDto> ConstraintQualifiers { get; set; } = new List<ConstraintQualifierDto>();
        public EquipmentRecordDto PreEquipment { get; set; }
        public EquipmentRecordDto PostEquipment { get; set; }
        public CalculationDetailsDto BaseIncentiveValueAppliedCalculation { get; set; }
        public bool PostEquipmentOverride { get; set; }
        public bool IsRemoved { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so a measure that was never disabled holds DateTime.MinValue
        /// here.
        /// </summary>
        public DateTime DisabledDate { get; set; }
    }
}
