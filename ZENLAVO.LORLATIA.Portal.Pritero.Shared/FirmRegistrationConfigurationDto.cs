/*
 * Firm registration settings: an on/off flag, a title, custom content and firm attribute values.
 * Attributes starts as an empty list, so a new instance can be iterated without a null check.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class FirmRegistrationConfigurationDto
    {
        public bool RegistrationEnabled { get; set; }
        public List<FirmAttributeValueDto> Attributes { get; set; } = new List<FirmAttributeValueDto>();
        public string Title { get; set; }
        public string CustomContent { get; set; }
    }
}
