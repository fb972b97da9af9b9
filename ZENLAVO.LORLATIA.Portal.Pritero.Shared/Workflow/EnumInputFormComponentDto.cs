/*
 * Extends the input component with string Options, a DefaultValue and ExpressionOptionSubsets;
 * both lists start empty rather than null, and because it is an InputFormComponentDto,
 * FormDto.GetIntellisenseItems includes it.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class EnumInputFormComponentDto : InputFormComponentDto
    {
        public List<string> Options { get; set; } = new List<string>();
        public string DefaultValue { get; set; }
        public List<ExpressionOptionSubsetDto> ExpressionOptionSubsets { get; set; } = new List<ExpressionOptionSubsetDto>();
    }
}
