/*
 * Holds a workflow's processes in a list that starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ProjectWorkflowDto
    {
        public List<WorkflowProcessDto> Processes { get; set; }
    }
}
