using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    /// <summary>
    /// The user's channel roles and firms, carried as plain JSON in the token's
    /// "UserAuthorizationData" claim.
    /// </summary>
    public class UserAuthorizationData
    {
        public List<ChannelAuthorizationRecord> Channels { get; set; } = new List<ChannelAuthorizationRecord>();
    }
}
