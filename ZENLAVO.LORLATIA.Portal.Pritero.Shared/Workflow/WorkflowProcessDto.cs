/*
 * A workflow process with a title, an id, an order and eligibility criteria; its steps are typed
 * as the base class, so the list can hold FormStepDto, SelectApplicationStepDto and other
 * subclasses, and it starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class WorkflowProcessDto
    {
        public List<ProcessStepDto> ProcessSteps { get; set; }
        public string DisplayTitle { get; set; }
        public ProcessEligibilityCriteriaDto WorkflowEligibilityCriteria { get; set; }
        public int ExecutionOrder { get; set; }
        public string Id { get; set; }
    }
}
