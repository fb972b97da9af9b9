/*
 * Searches firms in one channel by name filter, paged through Limit and PageNumber.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class FirmSearchRequest
    {
        public string ChannelId { get; set; }
        public string NameFilter { get; set; }
        public int Limit { get; set; }
        public int PageNumber { get; set; }
    }
}
