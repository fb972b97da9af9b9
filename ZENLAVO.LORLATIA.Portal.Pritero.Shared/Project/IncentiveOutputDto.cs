/*
 * Names one output of an incentive template by template id and output name.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class IncentiveOutputDto
    {
        public string IncentiveTemplateId { get; set; }
        public string OutputName { get; set; }
    }
}
