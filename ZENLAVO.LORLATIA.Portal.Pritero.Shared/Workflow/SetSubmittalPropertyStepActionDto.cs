/*
 * A step action naming a submittal property and a value for it; its Options list starts empty, not
 * null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class SetSubmittalPropertyStepActionDto : StepActionDto
    {
        public string SubmittalProperty { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        public string SubmittalValue { get; set; }
    }
}
