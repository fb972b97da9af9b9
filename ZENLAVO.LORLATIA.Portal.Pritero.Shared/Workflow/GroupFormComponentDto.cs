/*
 * A component holding child components, which FormDto.AddInputItems descends into recursively;
 * Components starts empty and groups may nest inside groups.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class GroupFormComponentDto : FormComponentDto
    {
        public List<FormComponentDto> Components { get; set; } = new List<FormComponentDto>();
        public string Title { get; set; }
        public string Subtitle { get; set; }
    }
}
