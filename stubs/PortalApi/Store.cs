// Stand-in for the portal's backend API server: its in-memory store, loaded from seed.json at start.
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public partial class Store
    {
        public List<ChannelRecord> Channels { get; set; } = new List<ChannelRecord>();
        public List<FirmRecord> Firms { get; set; } = new List<FirmRecord>();
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();

        /// <summary>
        /// Refresh token to user id; a sign-in adds one, a revoke removes it.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> RefreshTokens { get; } = new Dictionary<string, string>();

        public static Store Load(string path)
        {
            return JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), ApiClient.JsonSettings);
        }

        /// <summary>
        /// A new id in the 24-hex-digit form the client expects of channel ids.
        /// </summary>
        public static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        public ChannelRecord Channel(string id)
        {
            return Channels.FirstOrDefault(c => c.Style.Id == id);
        }

        public UserRecord User(string id)
        {
            return Users.FirstOrDefault(u => u.Id == id);
        }

        public UserRecord UserByEmail(string email)
        {
            return Users.FirstOrDefault(u => !u.IsGuest && string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ChannelRecord
    {
        /// <summary>
        /// What the sign-in pages read.
        /// </summary>
        public ChannelStyleDto Style { get; set; }
        /// <summary>
        /// What a signed-in user's pages read.
        /// </summary>
        public UserChannelDto Workspace { get; set; }
        /// <summary>
        /// The channel's API id and key, given when the site administrator creates it.
        /// </summary>
        public string ApiId { get; set; }
        public string ApiKey { get; set; }
        /// <summary>
        /// False once the site administrator deletes the channel's workspace.
        /// </summary>
        public bool WorkspaceExists { get; set; } = true;
    }

    public partial class FirmRecord
    {
        public string ChannelFirmId { get; set; }
        public string FirmId { get; set; }
        public string ChannelId { get; set; }
        public string Name { get; set; }
    }

    public class UserRecord
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool IsGuest { get; set; }
        public bool IsSiteAdministrator { get; set; }
        public List<ChannelAuthorizationRecord> Channels { get; set; } = new List<ChannelAuthorizationRecord>();
        /// <summary>
        /// Channel id to the EULA version the user accepted there.
        /// </summary>
        public Dictionary<string, int> AcceptedEULAVersions { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// The user's record of that channel, made if missing, with the role added if missing.
        /// </summary>
        public ChannelAuthorizationRecord JoinChannel(string channelId, string role)
        {
            var channel = Channels.FirstOrDefault(c => c.ChannelId == channelId);
            if (channel == null)
            {
                channel = new ChannelAuthorizationRecord { ChannelId = channelId };
                Channels.Add(channel);
            }
            if (!channel.Roles.Contains(role))
            {
                channel.Roles.Add(role);
            }
            return channel;
        }
    }
}
