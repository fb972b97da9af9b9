/*
 * Holds one channel firm member's data with no behaviour: account and lockout state, timestamps,
 * member type, identity provider, contact details and role names.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelFirmMemberResultDto
    {
        public string ChannelUserId { get; set; }
        public string Username { get; set; }        
        public bool AccountDisabled { get; set; }
        public bool AccountLockoutActive { get; set; }
        public int UnsuccessfulLoginAttempts { get; set; }
        public DateTime LockoutTimestamp { get; set; }
        public DateTime CreatedOn { get; set; }
        public FirmMemberTypeDto FirmMemberTypeDto { get; set; }
        public IdentityProvider IdentityProvider { get; set; }
        /// <summary>
        /// Contact details and the role list start non-null, so code can read them before anything
        /// assigns them.
        /// </summary>
        public ContactInformationDto ContactInformation { get; set; } = new ContactInformationDto();
        public List<string> ChannelUserRoles { get; set; } = new List<string>();
    }
}
