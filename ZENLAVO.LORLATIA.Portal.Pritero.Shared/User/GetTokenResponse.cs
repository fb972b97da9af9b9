/*
 * Pairs a UserActionTokenDto with a firm name string.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class GetTokenResponse
    {
        public UserActionTokenDto Token { get; set; }
        public string FirmName { get; set; }
    }
}
