/*
 * Links a channel firm id to its core id, name, primary contact and member list.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ChannelFirmDto
    {
        public string Id { get; set; }
        public string CoreId { get; set; }
        public string Name { get; set; }
        public string PrimaryContact { get; set; }
        public List<ChannelFirmMemberDto> Members { get; set; }
    }
}
