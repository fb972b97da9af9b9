/*
 * Declares the client-side authentication contract: separate logins for regular users, guests and
 * site administrators, each returning an AuthenticateResponse, plus logout and a token refresh
 * scoped to a channel id. It also pairs getters and setters for EULA acceptance, the user's
 * channel summaries and the latest selected firm.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Services
{
    public interface IAuthService
    {
        Task<AuthenticateResponse> Login(AuthenticateRequest authenticateRequest);
        Task<AuthenticateResponse> LoginGuest(AuthenticateGuestRequest authenticateRequest);
        Task<AuthenticateResponse> LoginAdmin(SiteAdminAuthenticateRequest authenticateRequest);
        Task Logout();
        /// <summary>
        /// Takes the channel the new token is for and yields the token as a string.
        /// </summary>
        Task<string> RefreshToken(string channelId);
        Task<bool> GetUserEULAAcceptance();
        Task<List<AuthenticateResponseChannelUserSummary>> GetUserChannels();
        Task SetUserChannels(List<AuthenticateResponseChannelUserSummary> data);
        Task SetUserEULAAcceptance(bool value);
        Task<string> GetLatestSelectedFirm();
        Task SetLatestSelectedFirm(string data);
    }
}
