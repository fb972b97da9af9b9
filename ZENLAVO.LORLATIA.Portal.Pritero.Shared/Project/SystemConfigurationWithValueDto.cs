/*
 * Describes one configured system with its type, named property values, scope and description.
 * IsActive and Value are nullable, so null means unset rather than false or zero.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SystemConfigurationWithValueDto
    {
        public string SystemType { get; set; }
        public List<SystemPropertyValueDto> SystemPropertyValues { get; set; }
        public bool? IsActive { get; set; }
        public string Description { get; set; }
        public string ScopeId { get; set; }
        public ProductTypePropertyScopeType Scope { get; set; }
        public decimal? Value { get; set; }
    }
}
