/*
 * Reports success, a zip code, utility types and an account hash; IsSuccessful defaults false and
 * UtilityTypes starts null.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ValidateCustomerEligibilityResponse
    {
        public bool IsSuccessful { get; set; }
        public string ZipCode { get; set; }
        public List<UtilityTypeDto> UtilityTypes { get; set; }
        public string AccountHash { get; set; }
    }
}
