/*
 * An input component with option strings, the values selected among them, option subsets and a
 * control style. Options and ExpressionOptionSubsets start empty, but SelectedValues starts null;
 * the style defaults to CheckBoxList.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class MultiSelectInputFormComponentDto : InputFormComponentDto
    {
        public List<string> Options { get; set; } = new List<string>();
        public List<string> SelectedValues { get; set; }
        public List<ExpressionOptionSubsetDto> ExpressionOptionSubsets { get; set; } = new List<ExpressionOptionSubsetDto>();
        public MultiSelectControlStyleDto MultiSelectControlStyle { get; set; }
    }
}
