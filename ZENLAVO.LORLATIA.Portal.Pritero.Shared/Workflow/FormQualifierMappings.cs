/*
 * Pairs a form id and a core form id with its qualifiers, which start null; it is the element of
 * StepValidationRequest.ProcessQualifiers and the type of
 * ValidateApplicationRequestDto.ApplicationFormInputs.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class FormQualifierMappings
    {
        public string FormId { get; set; }
        public List<QualifierDto> Qualifiers { get; set; }
        public string CoreFormId { get; set; }
    }
}
