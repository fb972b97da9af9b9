/*
 * Pairs a list of error strings with a list of constraints; both stay null until set.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class IncentiveTemplateEvaluationResultDto
    {
        public List<string> Errors { get; set; }
        public List<ConstraintBaseDto> Constraints { get; set; }
    }
}
