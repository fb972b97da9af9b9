/*
 * Defines one opportunity: its identity and text, incentives, inputs, qualifying expressions,
 * display inputs, property and input mappings, short circuits and outputs. It also holds quantity
 * rules, an enabled flag and qualifier configurations looked up by key.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class OpportunityDto
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<IncentiveDto> Incentives { get; set; }
        public List<EvaluationInputDto> ProjectOpportunityInputs { get; set; }
        public List<DescriptiveQualifierDto> ProjectOpportunityQualifyingExpressions { get; set; }
        public List<DisplayInputDto> DisplayInputs { get; set; }
        public List<VirtualProductPropertyDto> ProductPropertyMappings { get; set; }
        public List<VirtualIncentiveInputDto> IncentiveTemplateInputMappings { get; set; }
        public List<MeasureQualificationShortCircuitDto> MeasureQualificationShortCircuits { get; set; }
        public bool AllowQuantityChange { get; set; }
        public int MaxQuantity { get; set; }
        /// <summary>
        /// Plain int, 0 by default, so every opportunity left unassigned shares index 0.
        /// </summary>
        public int Index { get; set; }
        public bool Enabled { get; set; }
        public IncentiveQualifierDto MaximumQuantityIncentiveQualifier { get; set; }
        /// <summary>
        /// The dictionary is keyed by string and is null until assigned, so a lookup needs a null
        /// check first.
        /// </summary>
        public Dictionary<string, QualifierConfigurationsDto> IncentiveQualifierConfigurations { get; set; }
        public bool IgnoreCoreDescription { get; set; }
        public List<OpportunityOutputDto> OpportunityOutputs { get; set; }
    }
}
