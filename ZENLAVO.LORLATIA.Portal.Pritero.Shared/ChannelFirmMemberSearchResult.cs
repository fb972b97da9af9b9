/*
 * Pairs one firm's member records with a total that is kept apart from the list's count; Members
 * starts empty, not null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelFirmMemberSearchResult
    {       
        public string ChannelFirmId { get; set; }
        public int MemberCountTotal { get; set; }
        public List<ChannelFirmMemberResultDto> Members { get; set; } = new List<ChannelFirmMemberResultDto>();
    }
}
