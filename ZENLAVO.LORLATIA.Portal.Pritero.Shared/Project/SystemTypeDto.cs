/*
 * Defines a system type by id, with the scopes it applies to and its property definitions.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SystemTypeDto
    {
        public string Id { get; set; }
        public List<SystemTypeScopeDto> SystemTypeScopes { get; set; }
        public List<SystemTypePropertyDto> Properties { get; set; }
    }
}
