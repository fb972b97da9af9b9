/*
 * Handles sign-in, token refresh and sign-out for the client by calling the login API and keeping
 * session data in browser local storage. Login, LoginAdmin, LoginGuest and RefreshToken each post
 * to an endpoint and store the returned JWT, EULA flag and channel list. They then notify the
 * CustomAuthStateProvider and put the token on the shared HttpClient as a bearer header. Logout
 * removes the stored token, EULA flag and channel list, marks the user as logged out and clears
 * that header. The Get and Set helpers read and write the stored values under the key constants
 * below.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.IdentityModel.Tokens;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Services
{
    public class AuthService : IAuthService
    {
        /// <summary>
        /// Local storage keys, public so other code can read the same entries. Logout does not
        /// clear the selected-firm entry.
        /// </summary>
        public const string LOCAL_STORAGE_EULA_ACCEPTED = "eulaAccepted";
        public const string LOCAL_STORAGE_AUTH_TOKEN = "authToken";
        public const string LOCAL_STORAGE_AUTHORIZED_CHANNELS = "authorizedChannels";
        public const string LOCAL_STORAGE_LATEST_SELECTED_FIRM = "latestSelectedFirm";

        private readonly HttpClient _httpClient;
        private readonly AuthenticationStateProvider _authenticationStateProvider;
        private readonly ILocalStorageService _localStorage;
        /// <summary>
        /// Extra keys removed on a successful Login and on Logout, so values saved under them in an
        /// earlier session are dropped. LoginAdmin, LoginGuest and RefreshToken do not clear them.
        /// </summary>
        private List<string> LOCAL_STORAGE_CLEARLIST = new List<string> { "submittalSearchCriteria" };

        public AuthService(
            HttpClient httpClient,
            AuthenticationStateProvider authenticationStateProvider,
            ILocalStorageService localStorage
            )
        {
            _httpClient = httpClient;
            _authenticationStateProvider = authenticationStateProvider;
            _localStorage = localStorage;
        }


        public async Task<AuthenticateResponse> Login(AuthenticateRequest requestData)
        {
            var requestMsg = JsonSerializer.Serialize(requestData);

            HttpResponseMessage response = await _httpClient.PostAsync(@$"api/v1/Login", new StringContent(requestMsg, Encoding.UTF8, "application/json"));

            var responseMsg = await response.Content.ReadAsStringAsync();

            // The body is parsed before the status check so a failed login still returns the
            // server's response to the caller. In that case nothing is stored, and the auth state
            // and the header stay unchanged.
            var loginResponse = JsonSerializer.Deserialize<AuthenticateResponse>(responseMsg, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            if (!response.IsSuccessStatusCode)
            {
                return loginResponse;
            }

            // Token, EULA acceptance and authorized channels are stored from the response and read
            // back later through the Get methods.
            await _localStorage.SetItemAsync(LOCAL_STORAGE_AUTH_TOKEN, loginResponse.JwtToken);
            await SetUserEULAAcceptance(loginResponse.EULAAccepted);
            await SetUserChannels(loginResponse.UserChannels);

            LOCAL_STORAGE_CLEARLIST.ForEach(async key =>
            {
                await _localStorage.RemoveItemAsync(key);
            });

            ((CustomAuthStateProvider)_authenticationStateProvider).MarkUserAsAuthenticated(loginResponse.JwtToken);

            // Setting the default header makes every later request through this HttpClient
            // instance send the new token without callers adding it.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", loginResponse.JwtToken);

            return loginResponse;
        }

        /// <summary>
        /// Same flow as Login, but against the admin endpoint with a SiteAdminAuthenticateRequest.
        /// Unlike Login, it leaves the keys in LOCAL_STORAGE_CLEARLIST in place.
        /// </summary>
        public async Task<AuthenticateResponse> LoginAdmin(SiteAdminAuthenticateRequest requestData)
        {
            var requestMsg = JsonSerializer.Serialize(requestData);

            HttpResponseMessage response = await _httpClient.PostAsync(@$"api/v1/Login/admin", new StringContent(requestMsg, Encoding.UTF8, "application/json"));

            var responseMsg = await response.Content.ReadAsStringAsync();

            var loginResponse = JsonSerializer.Deserialize<AuthenticateResponse>(responseMsg, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            if (!response.IsSuccessStatusCode)
            {
                return loginResponse;
            }

            await _localStorage.SetItemAsync(LOCAL_STORAGE_AUTH_TOKEN, loginResponse.JwtToken);
            await SetUserEULAAcceptance(loginResponse.EULAAccepted);
            await SetUserChannels(loginResponse.UserChannels);

            ((CustomAuthStateProvider)_authenticationStateProvider).MarkUserAsAuthenticated(loginResponse.JwtToken);

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", loginResponse.JwtToken);

            return loginResponse;
        }

        /// <summary>
        /// Same flow as LoginAdmin, but against the guest endpoint with an
        /// AuthenticateGuestRequest. It also leaves the LOCAL_STORAGE_CLEARLIST keys in place.
        /// </summary>
        public async Task<AuthenticateResponse> LoginGuest(AuthenticateGuestRequest requestData)
        {
            var requestMsg = JsonSerializer.Serialize(requestData);

            HttpResponseMessage response = await _httpClient.PostAsync(@$"api/v1/Login/guest", new StringContent(requestMsg, Encoding.UTF8, "application/json"));

            var responseMsg = await response.Content.ReadAsStringAsync();

            var loginResponse = JsonSerializer.Deserialize<AuthenticateResponse>(responseMsg, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            if (!response.IsSuccessStatusCode)
            {
                return loginResponse;
            }

            await _localStorage.SetItemAsync(LOCAL_STORAGE_AUTH_TOKEN, loginResponse.JwtToken);
            await SetUserEULAAcceptance(loginResponse.EULAAccepted);
            await SetUserChannels(loginResponse.UserChannels);

            ((CustomAuthStateProvider)_authenticationStateProvider).MarkUserAsAuthenticated(loginResponse.JwtToken);

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", loginResponse.JwtToken);

            return loginResponse;
        }

        public async Task Logout()
        {

            var revokeTokenModel = new RevokeTokenRequest()
            {
            };

            // The revoke response is not checked, so a non-success status still goes on to clear
            // the local token, flags and header.
            await _httpClient.PostAsync("api/v1/Login/revoke-token",
            new StringContent(JsonSerializer.Serialize(revokeTokenModel), Encoding.UTF8, "application/json"));

            await _localStorage.RemoveItemAsync(LOCAL_STORAGE_AUTH_TOKEN);
            await _localStorage.RemoveItemAsync(LOCAL_STORAGE_EULA_ACCEPTED);
            await _localStorage.RemoveItemAsync(LOCAL_STORAGE_AUTHORIZED_CHANNELS);

            LOCAL_STORAGE_CLEARLIST.ForEach(async key =>
            {
                await _localStorage.RemoveItemAsync(key);
            });

            ((CustomAuthStateProvider)_authenticationStateProvider).MarkUserAsLoggedOut();

            // Removing the header stops later requests on the shared HttpClient from sending the
            // old token.
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }

        /// <summary>
        /// Requests a new token scoped to channelId and applies it the same way the login methods
        /// do, then returns the new JWT string.
        /// </summary>
        public async Task<string> RefreshToken(string channelId)
        {
            await GetLatestSelectedFirm();

            HttpResponseMessage response = await _httpClient.PostAsJsonAsync(@$"api/v1/Login/refresh-token", new RefreshTokenRequest
            {
                ChannelId = channelId
            });

            var responseMsg = await response.Content.ReadAsStringAsync();

            var loginResponse = JsonSerializer.Deserialize<AuthenticateResponse>(responseMsg, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            // Unlike the login methods, a failed refresh throws SecurityTokenException instead of
            // returning the response. The stored token, flags and header are left as they were.
            if (!response.IsSuccessStatusCode)
            {
                throw new SecurityTokenException("Invalid token.");
            }

            await _localStorage.SetItemAsync(LOCAL_STORAGE_AUTH_TOKEN, loginResponse.JwtToken);
            await SetUserEULAAcceptance(loginResponse.EULAAccepted);
            await SetUserChannels(loginResponse.UserChannels);

            var userDetail = new JwtSecurityTokenHandler().ReadJwtToken(loginResponse.JwtToken).Claims.Single(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name");

            ((CustomAuthStateProvider)_authenticationStateProvider).MarkUserAsAuthenticated(loginResponse.JwtToken);

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", loginResponse.JwtToken);

            return loginResponse.JwtToken;
        }

        public async Task<bool> GetUserEULAAcceptance()
        {
            return await _localStorage.GetItemAsync<bool>(LOCAL_STORAGE_EULA_ACCEPTED);
        }

        public async Task SetUserEULAAcceptance(bool value)
        {
            await _localStorage.SetItemAsync(LOCAL_STORAGE_EULA_ACCEPTED, value);
        }

        public async Task<List<AuthenticateResponseChannelUserSummary>> GetUserChannels()
        {
            var userChannels = await _localStorage.GetItemAsync<List<AuthenticateResponseChannelUserSummary>>(LOCAL_STORAGE_AUTHORIZED_CHANNELS);
            // A missing entry yields an empty list rather than null, so callers can enumerate the
            // result directly.
            return userChannels != null ? userChannels : new List<AuthenticateResponseChannelUserSummary>();
        }

        /// <summary>
        /// Overwrites the whole stored channel list. Every login path and RefreshToken call this
        /// with the list from the server response.
        /// </summary>
        public async Task SetUserChannels(List<AuthenticateResponseChannelUserSummary> value)
        {
            await _localStorage.SetItemAsync(LOCAL_STORAGE_AUTHORIZED_CHANNELS, value);
        }

        public async Task<string> GetLatestSelectedFirm()
        {
            return await _localStorage.GetItemAsync<string>(LOCAL_STORAGE_LATEST_SELECTED_FIRM);
        }

        public async Task SetLatestSelectedFirm(string value)
        {
            await _localStorage.SetItemAsync(LOCAL_STORAGE_LATEST_SELECTED_FIRM, value);
        }
    }
}
