/*
 * An output rule that carries only an incentive code string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class OutputRuleDto
    {
        public string IncentiveCode { get; set; }
    }
}
