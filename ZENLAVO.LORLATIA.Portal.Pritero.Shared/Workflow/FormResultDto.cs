/*
 * Holds one form's id with its input values as qualifiers; the list starts null.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class FormResultDto
    {
        public string FormId { get; set; }
        public List<QualifierDto> InputValues { get; set; }
    }
}
