/*
 * Wraps a single submittal number used as the search key.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class FormApplicationSearch
    {
        public string submittalNumber { get; set; }
    }
}
