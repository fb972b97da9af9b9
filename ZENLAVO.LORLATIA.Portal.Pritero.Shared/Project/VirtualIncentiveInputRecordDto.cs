/*
 * Names one incentive template, by name and by id, together with an input name.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class VirtualIncentiveInputRecordDto
    {
        public string IncentiveTemplateName { get; set; }
        public string Name { get; set; }
        public string IncentiveTemplateId { get; set; }
    }
}
