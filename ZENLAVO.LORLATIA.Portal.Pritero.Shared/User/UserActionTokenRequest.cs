/*
 * Holds a channel id plus Limit and PageNumber paging ints, both 0 when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class UserActionTokenRequest
    {
        public string ChannelId { get; set; }
        public int Limit { get; set; }
        public int PageNumber { get; set; }
    }
}
