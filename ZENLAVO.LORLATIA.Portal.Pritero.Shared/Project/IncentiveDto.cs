/*
 * Describes one incentive with its ids, the output name and resource-type ids for its value and
 * quantity, extra output mappings, equipment search styles and extra inputs. It also carries a
 * quantity-multiplier flag and an optional extra calculation string for the value output.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class IncentiveDto
    {
        public string Id { get; set; }
        public string IncentiveId { get; set; }
        public string IncentiveValueOutputName { get; set; }
        public string IncentiveValueResourceTypeId { get; set; }
        public string IncentiveQuantityResourceTypeId { get; set; }
        public List<IncentiveToOpportunityOutputMappingDto> AdditionalOutputs { get; set; }
        public List<EquipmentSearchResultStyleDto> EquipmentSearchResultStyles { get; set; }
        public bool UseIncentiveQuantityOutputMultiplier { get; set; }
        public string IncentiveValueOutputAdditionalCalculation { get; set; }
        public List<EvaluationInputDto> AdditionalIncentiveInputs { get; set; }
    }
}
