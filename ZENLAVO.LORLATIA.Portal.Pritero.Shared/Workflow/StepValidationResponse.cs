/*
 * Returns errors, measures, qualified opportunities, a maximum-quantity incentive qualifier and
 * incentive qualifier configurations keyed by string, with evaluation, program manager and
 * submittal ids. Nothing is initialised, so every collection starts null.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class StepValidationResponse
    {
        public List<string> Errors { get; set; }
        public List<MeasureDto> Measure { get; set; }
        public List<OpportunityDto> QualifiedOpportunities { get; set; }
        public IncentiveQualifierDto MaximumQuantityIncentiveQualifier { get; set; }
        public Dictionary<string, QualifierConfigurationsDto> IncentiveQualifierConfigurations { get; set; }
        public string EvaluationId { get; set; }
        public string EventProgramManager { get; set; }
        public string SubmittalId { get; set; }
    }
}
