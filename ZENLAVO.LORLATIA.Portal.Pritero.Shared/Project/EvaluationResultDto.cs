/*
 * Carries three lists (incentives, error strings and application outputs), each of them null until
 * a caller assigns it.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EvaluationResultDto
    {
        public List<IncentiveDto> Incentives { get; set; }
        public List<string> Errors { get; set; }
        public List<ApplicationOutputDto> ApplicationOutputs { get; set; }
    }
}
