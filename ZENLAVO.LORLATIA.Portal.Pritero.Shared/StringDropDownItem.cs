/*
 * Pairs a stored Value with its displayed Text for a list entry.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class StringDropDownItem
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
