/*
 * Groups four AllowAdmin booleans, a registration title, custom content and enable flag, and the
 * core attribute configurations. Every flag defaults to false and CoreFirmAttributes to null when
 * unset.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class FirmSettingsDto
    {
        public bool AllowAdminProfileManagement { get; set; }
        public bool AllowAdminAttributeManagement { get; set; }
        public bool AllowAdminUserInvitations { get; set; }
        public bool AllowAdminUserRemoval { get; set; }
        public string RegistrationTitle { get; set; }
        public string RegistrationCustomContent { get; set; }
        public List<FirmAttributeConfigurationDto> CoreFirmAttributes { get; set; }
        public bool RegistrationEnabled { get; set; }
    }
}
