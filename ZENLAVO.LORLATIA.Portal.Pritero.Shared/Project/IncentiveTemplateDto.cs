/*
 * Gathers an incentive template's identity and description with its output rules, input
 * definitions, constraints and resource groups; all of these lists stay null until assigned.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class IncentiveTemplateDto
    {
        public string Id { get; set; }
        public List<OutputRuleDto> OutputRules { get; set; }
        public string SystemTypeName { get; set; }
        public string ProductType { get; set; }
        public List<ApplicationInputDto> IncentiveInputs { get; set; }
        public string SystemTypeId { get; set; }
        public string TopDownScope { get; set; }
        public List<ConstraintBaseDto> Constraints { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Entries are the member-less IncentiveResourceGroupDTO, so each one in this list holds no
        /// data of its own.
        /// </summary>
        public List<IncentiveResourceGroupDTO> ResourceGroups { get; set; }
    }
}
