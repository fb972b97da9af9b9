// Stand-in for the portal's backend API server: firm registration requests and firm-linking tokens,
// written from the client's callers (FirmRegistration, Link, OrganizationManagement).
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// Requests sent from the firm registration page, waiting for the channel owner.
        /// </summary>
        public List<FirmRegistrationRequestDto> FirmRegistrationRequests { get; set; } = new List<FirmRegistrationRequestDto>();
        /// <summary>
        /// Link codes (the token's Id) that add the token's user to the firms they name (ChannelFirmIds).
        /// </summary>
        public List<UserActionTokenDto> FirmLinkingTokens { get; set; } = new List<UserActionTokenDto>();
    }
}
