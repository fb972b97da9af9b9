/*
 * Base of the step types: an id, an execution order and a display title.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ProcessStepDto
    {
        public string Id { get; set; }
        public int ExecutionOrder { get; set; }
        public string DisplayTitle { get; set; }
    }
}
