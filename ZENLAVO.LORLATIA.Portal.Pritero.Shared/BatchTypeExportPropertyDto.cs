/*
 * Names a property to export, its scope, and the application and opportunity ids as strings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class BatchTypeExportPropertyDto
    {
        public string PropertyName { get; set; }
        public BatchTypeExportPropertyScopeDto Scope { get; set; }
        public string ApplicationId { get; set; }
        public string OpportunityGuid { get; set; }
    }
}
