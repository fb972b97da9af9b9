/*
 * Bundles an application's input forms, application inputs, evaluation inputs, versions and
 * incentive templates. None of the five lists is initialized, so each stays null until assigned.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationDetailsDto
    {
        public List<FormDto> InputForms { get; set; }
        public List<ApplicationInputDto> ApplicationInputs { get; set; }
        public List<EvaluationInputDto> EvaluationInputs { get; set; }
        public List<ApplicationVersionDto> Versions { get; set; }
        public List<IncentiveTemplateDto> IncentiveTemplates { get; set; }
    }
}
