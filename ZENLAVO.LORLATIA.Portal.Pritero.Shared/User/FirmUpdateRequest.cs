/*
 * Bundles a channel id, a channel firm id, a user, a firm and three flags in one request.
 * FirmsAsMember starts as an empty list, while FirmsAsAdministrator stays null until assigned.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class FirmUpdateRequest
    {
        public string ChannelId { get; set; }
        public bool IsUpdateAdmins { get; set; }
        public bool IsAddToFirm { get; set; }
        public string ChannelFirmId { get; set; }
        public PortalUserDetailsDto User { get; set; }
        public List<string> FirmsAsMember { get; set; } = new List<string>();
        public List<string> FirmsAsAdministrator { get; set; }
        public FirmDto Firm { get; set; }
        public bool UpdateMembers { get; set; }
    }
}
