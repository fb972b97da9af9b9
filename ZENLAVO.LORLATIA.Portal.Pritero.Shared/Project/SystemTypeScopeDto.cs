/*
 * Wraps a single ProductTypePropertyScopeType value for a system type.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SystemTypeScopeDto
    {
        public ProductTypePropertyScopeType Scope { get; set; }
    }
}
