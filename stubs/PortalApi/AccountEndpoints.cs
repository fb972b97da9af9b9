// Stand-in for the portal's backend API server: password reset and accounts made from invitations,
// written from the client's callers (RequestPasswordReset, ResetPassword, CreateUser). There is no
// mail server: the link a user would be mailed is written to the console log.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public static class AccountEndpoints
    {
        private static readonly TimeSpan ResetLinkLifetime = TimeSpan.FromDays(1);

        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("PasswordResetRequest", call =>
            {
                // The page tells every caller the same ("emailed ... if it is associated with a valid
                // user account"), so an unknown address gets the same answer and no link.
                var request = call.Arg<PasswordResetRequestDto>("request");
                var channel = call.Store.Channel(request?.ChannelId) ?? throw Api.NotFound("Channel");
                var user = call.Store.UserByEmail(request.Username);
                if (user == null || !user.Channels.Any(c => c.ChannelId == channel.Style.Id))
                {
                    Console.WriteLine($"Password reset asked for '{request.Username}' in {channel.Style.ChannelAlias}: no such account, nothing mailed.");
                    return true;
                }
                SendResetLink(call, channel, user);
                return true;
            }, anonymous: true);
            api.MapApi("GetPasswordResetToken", call =>
            {
                var record = OpenToken(call.Store, call.Arg<string>("tokenId"), type => type == UserActionTokenTypeDto.PasswordReset);
                return new ResetPasswordTokenResponse { ValidToken = true, Username = record.Token.Username };
            }, anonymous: true);
            api.MapApi("ResetPassword", call =>
            {
                // ResetPassword's page reads "Token not found" as an expired link.
                var request = call.Arg<ResetPasswordRequest>("request");
                var record = call.Store.UserActionToken(request?.TokenId);
                if (record == null || record.Token.TokenType != UserActionTokenTypeDto.PasswordReset
                    || record.Token.ValidUntil <= DateTime.UtcNow || record.ChannelId != request.ChannelId)
                {
                    throw Api.NotFound("Token");
                }
                RequirePassword(request.Password);
                var user = call.Store.UserByEmail(record.Token.Username) ?? throw Api.NotFound("User");
                user.Password = request.Password;
                call.Store.UserActionTokens.Remove(record);
                return true;
            }, anonymous: true);
            api.MapApi("GetToken", call =>
            {
                var record = OpenToken(call.Store, call.Arg<string>("tokenId"), IsInvitation);
                return new GetTokenResponse
                {
                    Token = record.Token,
                    FirmName = InvitedFirms(call.Store, record).Select(f => f.Firm.Name).FirstOrDefault()
                };
            }, anonymous: true);
            api.MapApi("CreatePortalUser", call =>
            {
                // The stored invitation decides the user name, channel and firms, not the copy the
                // page sends back.
                var request = call.Arg<NewUserRequest>("request");
                var record = OpenToken(call.Store, request?.UserActionToken?.Id, IsInvitation);
                var channel = call.Store.Channel(record.ChannelId);
                if (request.ChannelId != channel?.Style.Id && !string.Equals(request.ChannelId, channel?.Style.ChannelAlias, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApiError(StatusCodes.Status400BadRequest, "Token Invalid.");
                }
                RequirePassword(request.Password);
                if (call.Store.UserByEmail(record.Token.Username) != null)
                {
                    throw new ApiError(StatusCodes.Status409Conflict, "Username Unavailable.");
                }
                var user = new UserRecord
                {
                    Id = Store.NewId(),
                    Email = record.Token.Username,
                    Password = request.Password,
                    Channels = new List<ChannelAuthorizationRecord>
                    {
                        new ChannelAuthorizationRecord
                        {
                            ChannelId = record.ChannelId,
                            // As every firm user of the seed: sign-in sends Firm users to their firm.
                            Roles = new List<string> { nameof(ChannelUserRoleType.Firm) },
                            Firms = InvitedFirms(call.Store, record).Select(f => new FirmAuthorizationRecord
                            {
                                ChannelFirmId = f.Firm.ChannelFirmId,
                                FirmId = f.Firm.FirmId,
                                Role = f.Role.ToString()
                            }).ToList()
                        }
                    }
                };
                call.Store.Users.Add(user);
                call.Store.UserContacts[user.Id] = request.ContactInformation;
                call.Store.UserActionTokens.Remove(record);
                Console.WriteLine($"Account {user.Email} made from invitation {record.Token.Id}.");
                return true;
            }, anonymous: true);
        }

        /// <summary>
        /// Stores a reset link for the user and writes it to the console log in place of mailing it.
        /// </summary>
        internal static void SendResetLink(ApiCall call, ChannelRecord channel, UserRecord user)
        {
            var token = new UserActionTokenDto
            {
                Id = Store.NewId(),
                Username = user.Email,
                TokenType = UserActionTokenTypeDto.PasswordReset,
                CreatedOn = DateTime.UtcNow,
                ValidUntil = DateTime.UtcNow.Add(ResetLinkLifetime)
            };
            call.Store.UserActionTokens.Add(new UserActionTokenRecord { ChannelId = channel.Style.Id, Token = token });
            Console.WriteLine($"Password reset link for {user.Email}: {call.Origin}/{channel.Style.ChannelAlias ?? channel.Style.Id}/resetpassword/{token.Id}");
        }

        /// <summary>
        /// Password-reset and firm-link tokens have pages of their own; organisation management lists
        /// its invitations under the other types.
        /// </summary>
        private static bool IsInvitation(UserActionTokenTypeDto type)
        {
            return type != UserActionTokenTypeDto.PasswordReset && type != UserActionTokenTypeDto.FirmLinking;
        }

        /// <summary>
        /// The open token of that id and kind; otherwise the errors the pages match: "Token Invalid."
        /// for an unknown (or used) token, "Token Unavailable." for an expired one.
        /// </summary>
        private static UserActionTokenRecord OpenToken(Store store, string id, Func<UserActionTokenTypeDto, bool> kind)
        {
            var record = store.UserActionToken(id);
            if (record == null || !kind(record.Token.TokenType))
            {
                throw new ApiError(StatusCodes.Status404NotFound, "Token Invalid.");
            }
            if (record.Token.ValidUntil <= DateTime.UtcNow)
            {
                throw new ApiError(StatusCodes.Status410Gone, "Token Unavailable.");
            }
            return record;
        }

        /// <summary>
        /// The channel's firms an invitation names, by channel firm id or firm id (organisation
        /// management sends either), with the membership each is given.
        /// </summary>
        private static List<(FirmRecord Firm, FirmMemberTypeDto Role)> InvitedFirms(Store store, UserActionTokenRecord record)
        {
            FirmRecord Find(string id) => store.Firms.FirstOrDefault(f => f.ChannelId == record.ChannelId && (f.ChannelFirmId == id || f.FirmId == id)) ?? throw Api.NotFound("Firm");
            return (record.Token.FirmsAsAdministrator ?? new List<string>()).Select(id => (Find(id), FirmMemberTypeDto.Manager))
                .Concat((record.Token.FirmsAsMember ?? new List<string>()).Select(id => (Find(id), FirmMemberTypeDto.Member)))
                .ToList();
        }

        private static void RequirePassword(string password)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                throw new ApiError(StatusCodes.Status400BadRequest, "Password is required.");
            }
        }
    }
}
