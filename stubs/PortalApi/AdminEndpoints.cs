// Stand-in for the portal's backend API server: the site administrator's channel list, new and copied channels,
// site settings and a channel's workspace for preview, written from the client's callers (Channels, SiteSettings,
// PreviewLayout and the preview pages). Each needs a site administrator.
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public static class AdminEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("Admin_GetChannelSummaries", call => Admin(call).Store.Channels.Select(c => new ChannelSummaryDto
            {
                Id = c.Style.Id,
                Name = c.Style.Name,
                ActiveVersion = c.Style.ActiveVersion,
                WorkspaceExists = c.WorkspaceExists,
                Enabled = c.Style.Enabled ? "Enabled" : "Disabled"
            }).ToList());
            api.MapApi("Admin_CreateChannel", call =>
            {
                // A new channel takes the site's channel defaults and stays unpublished (version 0) until it is published.
                var request = Request<CreateChannelRequest>(call, "model");
                var defaults = call.Store.Site.DefaultChannelSettings;
                var channel = AddChannel(call.Store, request.Name, new ChannelStyleDto { GlobalStyle = Copy<GlobalStyleDto>(defaults.GlobalStyle) },
                    new UserChannelDto { EULAContent = defaults.EULAContent, GlobalStyle = Copy<GlobalStyleDto>(defaults.GlobalStyle), LoginStyle = new LoginPageStyleDto() });
                channel.ApiId = request.ApiId;
                channel.ApiKey = request.ApiKey;
                return Workspace(channel);
            });
            api.MapApi("Admin_CopyChannel", call =>
            {
                var request = Request<CreateChannelRequest>(call, "request");
                var source = call.Store.Channel(request.CopyChannelId) ?? throw Api.NotFound("Channel");
                var channel = AddChannel(call.Store, request.Name, Copy<ChannelStyleDto>(source.Style), Copy<UserChannelDto>(source.Workspace));
                channel.ApiId = source.ApiId;
                channel.ApiKey = source.ApiKey;
                return channel.Style.Id;
            });
            api.MapApi("Admin_DeleteWorkspace", call =>
            {
                var channel = call.Store.Channel(Admin(call).Arg<string>("channelId")) ?? throw Api.NotFound("Channel");
                var existed = channel.WorkspaceExists;
                channel.WorkspaceExists = false;
                return existed;
            });
            api.MapApi("Admin_GetUserChannelWorkspace", call =>
            {
                // The preview is of the workspace: the channel's saved draft where there is one, else the published one.
                var channel = call.Store.Channel(Admin(call).Arg<string>("id")) ?? throw Api.NotFound("Channel");
                return call.Store.ChannelDrafts.TryGetValue(channel.Style.Id, out var draft) ? new ChannelWorkspaceDto { ChannelId = channel.Style.Id, Channel = draft } : Workspace(channel);
            });

            api.MapApi("Admin_GetSiteSettings", call => Admin(call).Store.Site);
            api.MapApi("Admin_UpdateSiteName", call => Update(call, (SiteSettingsNameRequest r) => call.Store.Site.SiteName = r.SiteName));
            api.MapApi("Admin_UpdateEULASettings", call => Update(call, (SiteSettingsEULARequest r) => call.Store.Site.DefaultChannelSettings.EULAContent = r.EULAContent ?? call.Store.Site.DefaultChannelSettings.EULAContent));
            api.MapApi("Admin_UpdateSiteSettings", call => Update(call, (GlobalStyleDto r) => call.Store.Site.DefaultChannelSettings.GlobalStyle = r));
            api.MapApi("Admin_UpdateDocumentRepository", call => Update(call, (S3DocumentRepositoryDto r) => call.Store.Site.DefaultDocumentRepository = r));
            api.MapApi("Admin_UpdateEmailSettings", call => Update(call, (EmailSettingsDto r) => call.Store.Site.EmailSettings = r));
            api.MapApi("Admin_UpdateS3Keys", call => Update(call, (UpdateApiKeysRequest r) =>
            {
                // The page sends the key alone when only the key changes.
                call.Store.Site.DefaultDocumentRepository.ApiAccessId = r.ApiId ?? call.Store.Site.DefaultDocumentRepository.ApiAccessId;
                call.Store.S3ApiKey = r.ApiKey;
            }));
        }

        /// <summary>
        /// What the configuration and preview pages read of a channel: its workspace, with its name and API id.
        /// </summary>
        public static ChannelWorkspaceDto Workspace(ChannelRecord channel)
        {
            var dto = Copy<ChannelDto>(channel.Workspace);
            dto.Name = channel.Style.Name;
            dto.APIId = channel.ApiId;
            return new ChannelWorkspaceDto { ChannelId = channel.Style.Id, Channel = dto };
        }

        /// <summary>
        /// The call, if a site administrator makes it.
        /// </summary>
        public static ApiCall Admin(ApiCall call)
        {
            return call.User.IsSiteAdministrator ? call : throw new ApiError(StatusCodes.Status403Forbidden, "Not Authorized");
        }

        private static T Request<T>(ApiCall call, string name) where T : class
        {
            return Admin(call).Arg<T>(name) ?? throw new ApiError(StatusCodes.Status400BadRequest, "Missing request");
        }

        private static bool Update<T>(ApiCall call, Action<T> update) where T : class
        {
            update(Request<T>(call, "request"));
            return true;
        }

        /// <summary>
        /// A deep copy through JSON; same-named members carry over to another type.
        /// </summary>
        public static T Copy<T>(object value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, ApiClient.JsonSettings), ApiClient.JsonSettings);
        }

        /// <summary>
        /// Adds a channel of that name with a new id and an alias made of the name's letters and digits,
        /// numbered when another channel has it.
        /// </summary>
        private static ChannelRecord AddChannel(Store store, string name, ChannelStyleDto style, UserChannelDto workspace)
        {
            var alias = new string(name.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
            var unique = alias;
            for (var n = 2; store.Channels.Any(c => string.Equals(c.Style.ChannelAlias, unique, StringComparison.OrdinalIgnoreCase)); n++)
            {
                unique = alias + n;
            }
            style.Id = workspace.Id = Store.NewId();
            style.Name = name;
            style.ChannelAlias = workspace.ChannelAlias = unique;
            var channel = new ChannelRecord { Style = style, Workspace = workspace };
            store.Channels.Add(channel);
            return channel;
        }
    }
}
