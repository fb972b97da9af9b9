/*
 * Names only the channel whose token refresh is requested.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class RefreshTokenRequest
    {
        public string ChannelId { get; set; }
    }
}
