/*
 * Pairs a friendly display name with a string value; holds no logic.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public class PropertyText
    {
        public string FriendlyName { get; set; }
        public string Value { get; set; }
    }
}
