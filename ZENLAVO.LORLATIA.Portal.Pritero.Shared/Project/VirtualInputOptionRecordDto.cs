/*
 * Pairs an incentive template id with an option string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class VirtualInputOptionRecordDto
    {
        public string IncentiveTemplateId { get; set; }
        public string Option { get; set; }
    }
}
