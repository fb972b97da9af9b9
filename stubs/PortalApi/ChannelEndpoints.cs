// Stand-in for the portal's backend API server: channel look-ups.
namespace PortalApi
{
    public static class ChannelEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetChannelIdFromAlias", call =>
            {
                var alias = call.Arg<string>("alias");
                var channel = call.Store.Channels.FirstOrDefault(c => string.Equals(c.Style.ChannelAlias, alias, StringComparison.OrdinalIgnoreCase));
                return channel?.Style.Id ?? throw Api.NotFound("Channel");
            }, anonymous: true);
            api.MapApi("GetChannelBaseStyle", call =>
            {
                return call.Store.Channel(call.Arg<string>("id"))?.Style ?? throw Api.NotFound("Channel");
            }, anonymous: true);
        }
    }
}
