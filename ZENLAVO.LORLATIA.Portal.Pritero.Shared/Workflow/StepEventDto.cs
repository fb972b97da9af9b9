/*
 * An empty class with no members or data.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class StepEventDto
    {
    }
}
