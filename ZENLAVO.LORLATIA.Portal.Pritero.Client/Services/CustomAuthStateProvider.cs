using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Services
{
    /// <summary>
    /// The signed-in user is read from the JWT that AuthService keeps in local storage. An expired
    /// token still gives its claims (with "exp"), so ApiClientService.TryRefreshToken can refresh it;
    /// no token, or one that cannot be read, gives an anonymous user.
    /// </summary>
    public class CustomAuthStateProvider : AuthenticationStateProvider
    {
        private readonly ILocalStorageService _localStorage;

        public CustomAuthStateProvider(ILocalStorageService localStorage)
        {
            _localStorage = localStorage;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var token = await GetAccessToken();
            return new AuthenticationState(BuildUser(token));
        }

        /// <summary>
        /// Called after the token was written to local storage.
        /// </summary>
        public void MarkUserAsAuthenticated(string token)
        {
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(BuildUser(token))));
        }

        public void MarkUserAsLoggedOut()
        {
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()))));
        }

        public async Task<string> GetAccessToken()
        {
            return await _localStorage.GetItemAsync<string>(AuthService.LOCAL_STORAGE_AUTH_TOKEN);
        }

        private static ClaimsPrincipal BuildUser(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return new ClaimsPrincipal(new ClaimsIdentity());
            }

            JwtSecurityToken jwt;
            try
            {
                jwt = new JwtSecurityTokenHandler().ReadJwtToken(token);
            }
            catch (ArgumentException)
            {
                return new ClaimsPrincipal(new ClaimsIdentity());
            }

            return new ClaimsPrincipal(new ClaimsIdentity(jwt.Claims, "jwt", ClaimTypes.Name, ClaimTypes.Role));
        }
    }
}
