/*
 * Two flags for firm and guest users, both false by default.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ProcessEligibilityCriteriaDto
    {
        public bool IncludeFirmUsers { get; set; }
        public bool IncludeGuestUsers { get; set; }
    }
}
