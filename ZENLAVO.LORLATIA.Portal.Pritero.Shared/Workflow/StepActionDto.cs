/*
 * Base of the step actions: an id, a name, a step id and a type string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class StepActionDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string StepId { get; set; }
        public string Type { get; set; }
    }
}
