/*
 * Values for one opportunity output, found by output id and name: processed, override and base
 * decimals, each 0 when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class OpportunityOutputValueDto
    {
        public string OpportunityOutputId { get; set; }
        public string Name { get; set; }
        public decimal ProcessedIncentiveValue { get; set; }
        public decimal OverrideIncentiveValue { get; set; }
        public decimal BaseIncentiveValue { get; set; }
    }
}
