/*
 * Maps an incentive output name to an opportunity output id, carrying the actual and max values as
 * strings rather than numbers.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class IncentiveToOpportunityOutputMappingDto
    {
        public string OpportunityOutputId { get; set; }
        public string IncentiveOutputName { get; set; }
        public string ActualValue { get; set; }
        public string MaxValue { get; set; }
    }
}
