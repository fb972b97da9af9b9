/*
 * Pairs a channel id with a token string and its type, which defaults to FirmLinking, value 0.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class LinkToFirmRequest
    {
        public string ChannelId { get; set; }
        public string Token { get; set; }
        public UserActionTokenTypeDto TokenType { get; set; }
    }
}
