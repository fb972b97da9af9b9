/*
 * Process step subtype that adds no members; only its type sets it apart.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class CustomerEligibilityStepDto : ProcessStepDto
    {
    }
}
