/*
 * Outcome of one constraint: whether it applied, details, name, output type and the opportunity
 * output id.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ConstraintEvaluationResultDto
    {
        public bool ConstraintApplied { get; set; }
        public string Details { get; set; }
        public string Name { get; set; }
        public ConstraintOutputTypeDto OutputType { get; set; }
        public string OpportunityOutputId { get; set; }
    }
}
