// Stand-in for the portal's backend API server: its stored password-reset links and invitations,
// written from the client's callers (ResetPassword, CreateUser, OrganizationManagement).
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// Password-reset links and invitations that are still open; a used one is removed.
        /// </summary>
        public List<UserActionTokenRecord> UserActionTokens { get; set; } = new List<UserActionTokenRecord>();

        /// <summary>
        /// User id to the contact details given when the account was made from an invitation.
        /// </summary>
        public Dictionary<string, ContactInformationDto> UserContacts { get; set; } = new Dictionary<string, ContactInformationDto>();

        public UserActionTokenRecord UserActionToken(string id)
        {
            return UserActionTokens.FirstOrDefault(t => t.Token.Id == id);
        }
    }

    public class UserActionTokenRecord
    {
        /// <summary>
        /// The channel the token was made in.
        /// </summary>
        public string ChannelId { get; set; }
        public UserActionTokenDto Token { get; set; }
    }
}
