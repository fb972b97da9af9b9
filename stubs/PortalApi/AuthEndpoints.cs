// Stand-in for the portal's backend API server: the sign-in endpoints under api/v1/Login.
// Each answers with a JSON AuthenticateResponse, on failure too.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace PortalApi
{
    /// <summary>
    /// Sign-in endpoints; each handler locks the store for its whole run. User and admin sign-in
    /// compare the stored password as given, and a user must also belong to the channel; guests are
    /// found by trimmed email, ignoring case, or created, then joined to the channel as Guest.
    /// Refusals go through Failed: a JSON AuthenticateResponse with IsSuccessful false and status
    /// 400, or 401 for a missing refresh token. SignedIn swaps the refresh cookie and token, then
    /// issues a JWT with the user's channels and firms. EULAAccepted is true with no channel, or
    /// when the accepted version is at least the workspace's.
    /// </summary>
    public static class AuthEndpoints
    {
        private const string RefreshCookie = "refreshToken";

        public static void Map(RouteGroupBuilder login)
        {
            login.MapPost("", (AuthenticateRequest request, Store store, Tokens tokens, HttpContext http) =>
            {
                lock (store)
                {
                    var user = store.UserByEmail(request.Email);
                    if (user == null || user.Password != request.Password)
                    {
                        return Failed("Email or password is incorrect.");
                    }
                    if (!user.Channels.Any(c => c.ChannelId == request.ChannelID))
                    {
                        return Failed("You do not have access to this channel.");
                    }
                    return SignedIn(user, request.ChannelID, store, tokens, http);
                }
            });
            login.MapPost("guest", (AuthenticateGuestRequest request, Store store, Tokens tokens, HttpContext http) =>
            {
                lock (store)
                {
                    var channel = store.Channel(request.ChannelID);
                    if (channel == null || !channel.Style.LoginStyle.GuestLoginEnabled)
                    {
                        return Failed("Guest sign-in is not enabled for this channel.");
                    }
                    if (string.IsNullOrWhiteSpace(request.Email) || !request.Email.Contains('@'))
                    {
                        return Failed("Enter a valid email address.");
                    }
                    var guest = store.Users.FirstOrDefault(u => u.IsGuest && string.Equals(u.Email, request.Email.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (guest == null)
                    {
                        guest = new UserRecord { Id = Store.NewId(), Email = request.Email.Trim(), IsGuest = true };
                        store.Users.Add(guest);
                    }
                    guest.JoinChannel(channel.Style.Id, nameof(ChannelUserRoleType.Guest));
                    return SignedIn(guest, channel.Style.Id, store, tokens, http);
                }
            });
            login.MapPost("admin", (SiteAdminAuthenticateRequest request, Store store, Tokens tokens, HttpContext http) =>
            {
                lock (store)
                {
                    var user = store.UserByEmail(request.Email);
                    if (user == null || !user.IsSiteAdministrator || user.Password != request.Password)
                    {
                        return Failed("Email or password is incorrect.");
                    }
                    return SignedIn(user, null, store, tokens, http);
                }
            });
            login.MapPost("refresh-token", (RefreshTokenRequest request, Store store, Tokens tokens, HttpContext http) =>
            {
                lock (store)
                {
                    UserRecord user = null;
                    if (http.Request.Cookies.TryGetValue(RefreshCookie, out var refresh) && store.RefreshTokens.TryGetValue(refresh, out var userId))
                    {
                        user = store.User(userId);
                    }
                    if (user == null)
                    {
                        return Failed("Invalid token.", StatusCodes.Status401Unauthorized);
                    }
                    return SignedIn(user, request?.ChannelId, store, tokens, http);
                }
            });
            login.MapPost("revoke-token", (Store store, HttpContext http) =>
            {
                lock (store)
                {
                    if (http.Request.Cookies.TryGetValue(RefreshCookie, out var refresh))
                    {
                        store.RefreshTokens.Remove(refresh);
                        http.Response.Cookies.Delete(RefreshCookie, new CookieOptions { Path = "/api/v1/Login" });
                    }
                    return Results.Json(new AuthenticateResponse { IsSuccessful = true });
                }
            });
        }

        private static IResult Failed(string error, int status = StatusCodes.Status400BadRequest)
        {
            return Results.Json(new AuthenticateResponse { IsSuccessful = false, Error = error }, statusCode: status);
        }

        /// <summary>
        /// A new token for the user in the channel, and a new refresh cookie in place of the old one.
        /// </summary>
        private static IResult SignedIn(UserRecord user, string channelId, Store store, Tokens tokens, HttpContext http)
        {
            if (http.Request.Cookies.TryGetValue(RefreshCookie, out var old))
            {
                store.RefreshTokens.Remove(old);
            }
            var refresh = Guid.NewGuid().ToString("N");
            store.RefreshTokens[refresh] = user.Id;
            http.Response.Cookies.Append(RefreshCookie, refresh, new CookieOptions { HttpOnly = true, Path = "/api/v1/Login", SameSite = SameSiteMode.Strict });

            var channel = store.Channel(channelId);
            return Results.Json(new AuthenticateResponse
            {
                IsSuccessful = true,
                JwtToken = tokens.Issue(user, channelId),
                EULAAccepted = channel == null || (user.AcceptedEULAVersions.TryGetValue(channel.Style.Id, out var version) && version >= channel.Workspace.EULAVersion),
                UserChannels = user.Channels.Select(c => new AuthenticateResponseChannelUserSummary
                {
                    ChannelId = c.ChannelId,
                    ChannelName = store.Channel(c.ChannelId)?.Style.Name,
                    ChannelUserRoles = c.Roles,
                    DefaultChannelFirmId = c.Firms.FirstOrDefault()?.ChannelFirmId,
                    Firms = c.Firms.Select(f => new AuthenticateResponseChannelFirmSummary
                    {
                        ChannelFirmId = f.ChannelFirmId,
                        FirmName = store.Firms.FirstOrDefault(x => x.ChannelFirmId == f.ChannelFirmId)?.Name,
                        FirmAuthorizationType = f.Role
                    }).ToList()
                }).ToList()
            });
        }
    }
}
