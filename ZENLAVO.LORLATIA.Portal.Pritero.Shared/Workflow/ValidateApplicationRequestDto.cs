/*
 * Bundles a channel id, utility types, a service area, the workflow process and step ids, and the
 * application form's inputs as one FormQualifierMappings; the list starts null.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ValidateApplicationRequestDto
    {
        public string ChannelId { get; set; }
        public List<UtilityTypeDto> UtilityTypes { get; set; }
        public string ServiceArea { get; set; }
        public string WorkflowProcessId { get; set; }
        public string ProcessStepId { get; set; }
        public FormQualifierMappings ApplicationFormInputs { get; set; }
    }
}
