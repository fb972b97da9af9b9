// Stand-in for the portal's backend API server: signs and reads its HS256 tokens.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;

namespace PortalApi
{
    public class Tokens
    {
        private readonly SymmetricSecurityKey _key;
        private readonly string _issuer;
        private readonly int _minutes;

        public Tokens(IConfiguration configuration)
        {
            _key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]));
            _issuer = configuration["Jwt:Issuer"];
            _minutes = int.Parse(configuration["Jwt:Minutes"] ?? "30");
        }

        /// <summary>
        /// The claims keep their full type names (no short JWT names), since the client reads them
        /// from the raw token.
        /// </summary>
        public string Issue(UserRecord user, string channelId)
        {
            var claims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, user.Email),
                new Claim(ClaimTypes.NameIdentifier, user.Id),
                new Claim("UserAuthorizationData", JsonConvert.SerializeObject(new UserAuthorizationData { Channels = user.Channels }))
            };
            if (user.IsGuest)
            {
                claims.Add(new Claim(ClaimTypes.Role, nameof(GlobalUserRoleType.Guest)));
            }
            if (user.IsSiteAdministrator)
            {
                claims.Add(new Claim(ClaimTypes.Role, nameof(GlobalUserRoleType.SiteAdministrator)));
            }
            if (!string.IsNullOrEmpty(channelId))
            {
                claims.Add(new Claim("ChannelId", channelId));
            }
            var token = new JwtSecurityToken(_issuer, _issuer, claims, DateTime.UtcNow, DateTime.UtcNow.AddMinutes(_minutes),
                new SigningCredentials(_key, SecurityAlgorithms.HmacSha256));
            var handler = new JwtSecurityTokenHandler();
            handler.OutboundClaimTypeMap.Clear();
            return handler.WriteToken(token);
        }

        /// <summary>
        /// The principal of a valid, unexpired token of this server; null for anything else.
        /// </summary>
        public ClaimsPrincipal Read(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            var handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
            try
            {
                return handler.ValidateToken(token, new TokenValidationParameters
                {
                    ValidIssuer = _issuer,
                    ValidAudience = _issuer,
                    IssuerSigningKey = _key,
                    ClockSkew = TimeSpan.Zero
                }, out _);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
