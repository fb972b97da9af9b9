/*
 * Holds an account number and a utility account type id, both defaulting to empty strings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;

public class CustomerEligibilityHashObject
{
    public string AccountNumber { get; set; } = string.Empty;
    public string UtilityAccountTypeId { get; set; } = string.Empty;
}
