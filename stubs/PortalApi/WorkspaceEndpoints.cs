// Stand-in for the portal's backend API server: the signed-in frame: the user's channel workspace and the EULA,
// written from the client's callers (UserLayoutBase, EULA).
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public static class WorkspaceEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetUserChannel", call =>
            {
                // The layout treats any failure as "Channel not found".
                var channel = MemberChannel(call, call.Arg<string>("id"));
                return channel.Workspace;
            });
            api.MapApi("SetUserAcceptedEULAVersion", call =>
            {
                // The next sign-in or token refresh in the channel then says EULAAccepted.
                var channelUser = call.Arg<ChannelUserDto>("channelUser") ?? throw new ApiError(StatusCodes.Status400BadRequest, "Channel user is required.");
                if (channelUser.CoreId != call.User.Id)
                {
                    throw new ApiError(StatusCodes.Status403Forbidden, "Not Authorized");
                }
                var channel = MemberChannel(call, channelUser.ChannelId);
                call.User.AcceptedEULAVersions[channel.Style.Id] = channelUser.EULAAcceptedVersion;
                return new ChannelUserDto
                {
                    CoreId = call.User.Id,
                    ChannelId = channel.Style.Id,
                    EULAAcceptedVersion = channelUser.EULAAcceptedVersion
                };
            });
        }

        /// <summary>
        /// The channel of that id, if the signed-in user is one of its members.
        /// </summary>
        private static ChannelRecord MemberChannel(ApiCall call, string channelId)
        {
            var channel = call.Store.Channel(channelId) ?? throw Api.NotFound("Channel");
            if (!call.User.Channels.Any(c => c.ChannelId == channel.Style.Id))
            {
                throw new ApiError(StatusCodes.Status403Forbidden, "Not Authorized");
            }
            return channel;
        }
    }
}
