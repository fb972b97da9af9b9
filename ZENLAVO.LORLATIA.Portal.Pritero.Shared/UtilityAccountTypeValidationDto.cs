/*
 * Pairs an expression with a scope and opportunity ids; Scope defaults to Opportunity, its enum's
 * only member, and OpportunityGuids starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UtilityAccountTypeValidationDto
    {
        public UtilityAccountTypeValidationScopeDto Scope { get; set; }
        public string Expression { get; set; }
        public List<string> OpportunityGuids { get; set; }
    }
}
