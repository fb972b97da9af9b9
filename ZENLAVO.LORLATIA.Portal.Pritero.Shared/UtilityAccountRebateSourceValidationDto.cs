/*
 * A plain data holder with no logic: a named expression with its rebate source and account type
 * ids, a quantity field, opportunity ids and account property definitions; both lists start null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UtilityAccountRebateSourceValidationDto
    {
        public string Name { get; set; }
        public string ExternalRebateSourceId { get; set; }
        public string UtilityAccountTypeId { get; set; }
        public string QuantityField { get; set; }
        public string Expression { get; set; }
        public List<string> OpportunityGuids { get; set; }
        public List<AccountPropertyDefinitionDto> PropertyDefinitions { get; set; }
    }
}
