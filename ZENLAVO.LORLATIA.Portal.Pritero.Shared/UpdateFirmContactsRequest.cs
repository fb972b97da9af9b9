/*
 * Request carrying a channel id, a firm id and a contacts list. The defaults keep the strings
 * empty and the list non-null.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UpdateFirmContactsRequest
    {
        public string ChannelId { get; set; } = string.Empty;
        public string ChannelFirmId { get; set; } = string.Empty;
        public List<ContactInformationDto> Contacts { get; set; } = new List<ContactInformationDto>();
    }
}
