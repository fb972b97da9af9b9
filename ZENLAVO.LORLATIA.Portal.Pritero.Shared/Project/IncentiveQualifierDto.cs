/*
 * Bundles a list of qualifiers with the ids that link a template and an evaluation result. It adds
 * equipment, system type, product type and description strings.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class IncentiveQualifierDto
    {
        public List<QualifierDto> Qualifiers { get; set; }
        public string Id { get; set; }
        public string IncentiveTemplateId { get; set; }
        public string IncentiveTemplateEvaluationResultId { get; set; }
        public string PostEquipment { get; set; }
        public string PostEquipmentDescription { get; set; }
        public string SystemTypeId { get; set; }
        /// <summary>
        /// Hidden is the enum's 0 value, so an instance whose status is never assigned starts as
        /// Hidden.
        /// </summary>
        public RequiredStatusDto PreEquipmentRequiredStatus { get; set; }
        public string PreEquipment { get; set; }
        public string Description { get; set; }
        public string ProductType { get; set; }
    }
}
