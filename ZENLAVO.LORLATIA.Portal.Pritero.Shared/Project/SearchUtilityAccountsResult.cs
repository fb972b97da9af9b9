/*
 * An account id paired with an additional context string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SearchUtilityAccountsResult
    {
        public string AdditionalContext { get; set; }
        public string AccountId { get; set; }
    }
}
