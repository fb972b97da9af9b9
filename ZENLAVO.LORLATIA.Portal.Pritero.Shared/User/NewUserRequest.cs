/*
 * Carries a password, a channel id, a UserActionTokenDto and contact information; the token and
 * contact objects are null unless set.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class NewUserRequest
    {
        public string Password { get; set; }
        public string ChannelId { get; set; }
        public UserActionTokenDto UserActionToken { get; set; }
        public ContactInformationDto ContactInformation { get; set; }
    }
}
