/*
 * Links a PropertyName and a Name to one incentive template name.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class VirtualProductPropertyRecordDto
    {
        public string PropertyName { get; set; }
        public string Name { get; set; }
        public string IncentiveTemplateName { get; set; }
    }
}
