/*
 * Names one input of an application and lists value mappings for it; ValueMappings starts as an
 * empty list, not null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ManagedInputDto
    {
        public string ApplicationName { get; set; }
        public string InputName { get; set; }
        public string ApplicationId { get; set; }
        public List<ManagedValueMappingDto> ValueMappings { get; set; } = new List<ManagedValueMappingDto>();
    }
}
