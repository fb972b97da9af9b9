/*
 * A process step holding a qualifier form with its mappings and managed inputs; both lists start
 * null, unlike the lists inside ManagedInputDto.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class SelectApplicationStepDto : ProcessStepDto
    {
        public FormDto QualifierForm { get; set; }
        public List<QualifierMappingDto> QualifierMappings { get; set; }
        public List<ManagedInputDto> ManagedInputs { get; set; }
    }
}
