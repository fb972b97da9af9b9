/*
 * A text input with a default, a list of regular expression strings and validators; both lists
 * start empty rather than null, while DefaultValue starts null.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class StringInputFormComponentDto : InputFormComponentDto
    {
        public string DefaultValue { get; set; }
        public List<string> StringInputRegularExpressions { get; set; } = new List<string>();
        public List<EvaluationInputValidatorDto> Validators { get; set; } = new List<EvaluationInputValidatorDto>();
    }
}
