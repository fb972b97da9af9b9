// Stand-in for the portal's backend API server: organisation management (firms, members, roles, invitations, firm registrations).
// Written from the caller OrganizationManagement. Links it would mail are written to the console log.
using Newtonsoft.Json.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public static class OrganizationEndpoints
    {
        private static readonly TimeSpan LinkLifetime = TimeSpan.FromDays(7);

        /// <summary>
        /// The page's permission names and the channel roles they stand for.
        /// </summary>
        private static readonly Dictionary<string, string> Permissions = new Dictionary<string, string>
        {
            ["ProjectBuilder"] = nameof(ChannelUserRoleType.Builder),
            ["SubmittalManager"] = nameof(ChannelUserRoleType.Checker),
            ["BatchManager"] = nameof(ChannelUserRoleType.Monitor)
        };

        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("SearchFirms", call =>
            {
                // PageNumber is the number of firms to skip (the page sends size × (page - 1)).
                var request = call.Arg<FirmSearchRequest>("request");
                var firms = Linked(call.Store, request?.ChannelId).Where(f => f.Name.Contains(request.NameFilter ?? "", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f.Name).ToList();
                return new ChannelFirmSearchResult
                {
                    SearchResultTotal = firms.Count,
                    Firms = firms.Skip(request.PageNumber).Take(request.Limit)
                        .Select(f => new ChannelFirmSearchSummaryDto { Id = f.ChannelFirmId, ChannelId = f.ChannelId, CoreId = f.FirmId, FirmName = f.Name }).ToList()
                };
            });
            api.MapApi("GetFirms", call => Linked(call.Store, call.Arg<string>("channelId")).Select(f => Firm(call.Store, f)).ToList());
            api.MapApi("GetFirmsFromChannel", call => Linked(call.Store, call.Arg<string>("channelId")).Select(f => ChannelFirm(call.Store, f)).ToList());
            api.MapApi("GetChannelFirmDetails", call => Copy<ChannelFirmDetailsDto>(FindFirm(call.Store, call.Arg<string>("channelFirmId"))));
            api.MapApi("GetFirmAttributes", call => Copy<List<FirmAttributeDto>>((call.Store.Channel(call.Arg<string>("channelId")) ?? throw Api.NotFound("Channel"))
                .Style.FirmRegistrationConfiguration?.Attributes ?? new List<FirmAttributeValueDto>()));
            api.MapApi("UpdateFirm", call =>
            {
                var request = call.Arg<FirmUpdateRequest>("request");
                (Linked(call.Store, request?.ChannelId).FirstOrDefault(f => f.FirmId == request.Firm?.Id) ?? throw Api.NotFound("Firm")).Update(request.Firm);
                return true;
            });
            api.MapApi("UpdateFirmPrimaryContact", call =>
            {
                FindFirm(call.Store, call.Arg<string>("channelFirmId")).PrimaryContact = call.Arg<string>("primaryContact");
                return true;
            });

            api.MapApi("SearchChannelFirmMembers", call =>
            {
                // Page is the number of members to skip; a member shows when the filter is in the
                // email or name and every chosen permission is held.
                var request = call.Arg<SearchChannelFirmMembersRequest>("request");
                var firm = FindFirm(call.Store, request?.ChannelFirmId);
                var members = Members(call.Store, firm).Select(m => new ChannelFirmMemberResultDto
                {
                    ChannelUserId = m.User.Id,
                    Username = m.User.Email,
                    FirmMemberTypeDto = Membership(m.Firm),
                    ContactInformation = Contact(call.Store, m.User),
                    ChannelUserRoles = Permissions.Where(p => m.Channel.Roles.Contains(p.Value)).Select(p => p.Key).ToList()
                }).Where(m => (m.Username + " " + m.ContactInformation.Name).Contains(request.NameFilter ?? "", StringComparison.OrdinalIgnoreCase)
                    && (request.Permissions ?? new List<string>()).All(m.ChannelUserRoles.Contains)).OrderBy(m => m.Username).ToList();
                return new ChannelFirmMemberSearchResult
                {
                    ChannelFirmId = firm.ChannelFirmId,
                    MemberCountTotal = members.Count,
                    Members = members.Skip(request.Page).Take(request.Limit).ToList()
                };
            });
            api.MapApi("GetUser", call =>
            {
                var request = call.Arg<PortalUserDetailsRequest>("request");
                var user = call.Store.User(request?.ChannelUserId ?? request?.UserId);
                if (user == null || !user.Channels.Any(c => c.ChannelId == request.ChannelId))
                {
                    throw Api.NotFound("User");
                }
                return new PortalUserDetailsDto { Id = user.Id, Username = user.Email };
            });
            api.MapApi("UpdateUserRoles", call =>
            {
                // The request names no channel: the roles change in each channel the caller owns.
                var request = call.Arg<UserRoleUpdateRequest>("request");
                var user = call.Store.User(request?.ChannelUserId) ?? throw Api.NotFound("User");
                foreach (var channel in user.Channels.Where(c => call.User.Channels.Any(o => o.ChannelId == c.ChannelId && o.Roles.Contains(nameof(ChannelUserRoleType.Owner)))))
                {
                    channel.Roles = channel.Roles.Where(r => !Permissions.ContainsValue(r))
                        .Concat(request.Roles.Where(Permissions.ContainsKey).Select(p => Permissions[p])).Distinct().ToList();
                }
                return true;
            });
            api.MapApi("ModifyFirmUserStatus", call =>
            {
                var request = call.Arg<FirmUpdateRequest>("request");
                var firm = FindFirm(call.Store, request?.ChannelFirmId);
                string Role(string id) => request.FirmsAsAdministrator?.Contains(id) == true ? nameof(FirmMemberTypeDto.Manager)
                    : request.FirmsAsMember?.Contains(id) == true ? nameof(FirmMemberTypeDto.Member) : null;
                if (request.IsUpdateAdmins)
                {
                    // The lists name this firm's members (channel user ids) by the membership each is to have.
                    foreach (var member in Members(call.Store, firm))
                    {
                        member.Firm.Role = Role(member.User.Id) ?? member.Firm.Role;
                    }
                }
                else
                {
                    // The lists name every firm (firm ids) of the channel the user is to belong to.
                    var user = call.Store.User(request.User?.Id) ?? throw Api.NotFound("User");
                    user.JoinChannel(firm.ChannelId, nameof(ChannelUserRoleType.Firm)).Firms = Linked(call.Store, firm.ChannelId)
                        .Where(f => Role(f.FirmId) != null)
                        .Select(f => new FirmAuthorizationRecord { ChannelFirmId = f.ChannelFirmId, FirmId = f.FirmId, Role = Role(f.FirmId) }).ToList();
                }
                return ChannelFirm(call.Store, firm);
            });
            api.MapApi("RemoveFirmUser", call =>
            {
                var request = call.Arg<RemoveFirmUserRequest>("request");
                var firm = FindFirm(call.Store, request?.ChannelFirmId);
                foreach (var member in Members(call.Store, firm).Where(m => m.User.Id == request.ChannelUserId).ToList())
                {
                    member.Channel.Firms.Remove(member.Firm);
                }
                return ChannelFirm(call.Store, firm);
            });

            api.MapApi("InvitePortalUser", call =>
            {
                var request = call.Arg<PortalUserInviteRequestDto>("request");
                var channel = call.Store.Channel(request?.ChannelId) ?? throw Api.NotFound("Channel");
                if (call.Store.UserByEmail(request.Username) != null)
                {
                    throw new ApiError(StatusCodes.Status409Conflict, "Username Unavailable.");
                }
                if (!request.FirmsAsMember.All(id => Linked(call.Store, request.ChannelId).Any(f => f.FirmId == id || f.ChannelFirmId == id)))
                {
                    throw new ApiError(StatusCodes.Status400BadRequest, "Firm privileges not assigned.");
                }
                Invite(call, channel, request.Username, request.FirmsAsMember, null);
                return InviteUserResponse.OK;
            });
            api.MapApi("SendPasswordReset", call =>
            {
                var request = call.Arg<PasswordResetRequestDto>("request");
                AccountEndpoints.SendResetLink(call, call.Store.Channel(request?.ChannelId) ?? throw Api.NotFound("Channel"), call.Store.User(request.UserId) ?? throw Api.NotFound("User"));
                return true;
            });
            api.MapApi("SearchTokens", call =>
            {
                // PageNumber counts pages from 1; the page picks the token types it lists.
                var request = call.Arg<UserActionTokenRequest>("request");
                var tokens = call.Store.UserActionTokens.Where(t => t.ChannelId == request?.ChannelId).Select(t => t.Token).OrderByDescending(t => t.CreatedOn).ToList();
                return new UserActionTokenResponse
                {
                    TotalRecordCount = tokens.Count,
                    UserActionTokens = tokens.Skip((request.PageNumber - 1) * request.Limit).Take(request.Limit).ToList()
                };
            });
            api.MapApi("DeleteToken", call => call.Store.UserActionTokens.RemoveAll(t => t.Token.Id == call.Arg<string>("tokenId")) > 0);

            api.MapApi("GetFirmRegistrationRequests", call => call.Store.FirmRegistrationRequests.Where(r => r.ChannelId == call.Arg<string>("channelId")).ToList());
            api.MapApi("GetUnlinkedFirms", call => call.Store.Firms.Where(f => f.ChannelId == call.Arg<string>("channelId") && f.ChannelFirmId == null).Select(f => Firm(call.Store, f)).ToList());
            api.MapApi("CreateRegisteredFirm", call =>
            {
                // Approves a request with a new firm, or by linking the channel's unlinked firm.
                var request = call.Arg<CreateFirmRequest>("request");
                var registration = call.Store.FirmRegistrationRequests.FirstOrDefault(r => r.Id == request?.FirmRegistrationRequestId && r.ChannelId == request.ChannelId)
                    ?? throw Api.NotFound("Firm registration request");
                var channel = call.Store.Channel(request.ChannelId);
                FirmRecord firm;
                if (request.CreateNew)
                {
                    if (call.Store.Firms.Any(f => f.ChannelId == request.ChannelId && string.Equals(f.Name, request.Firm?.Name?.Trim(), StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new ApiError(StatusCodes.Status409Conflict, "Duplicate Resource");
                    }
                    firm = new FirmRecord { FirmId = Store.NewId(), ChannelId = request.ChannelId };
                    firm.Update(request.Firm);
                    call.Store.Firms.Add(firm);
                }
                else
                {
                    firm = call.Store.Firms.FirstOrDefault(f => f.FirmId == request.UnlinkedFirmId && f.ChannelId == request.ChannelId && f.ChannelFirmId == null) ?? throw Api.NotFound("Firm");
                }
                firm.ChannelFirmId = Store.NewId();
                call.Store.FirmRegistrationRequests.Remove(registration);
                // The requester manages the firm: an account of theirs gets a link code for the
                // firm-link page, anyone else an invitation.
                var requester = call.Store.UserByEmail(request.Username);
                var administrators = new List<string> { firm.ChannelFirmId };
                if (requester == null)
                {
                    Invite(call, channel, request.Username, new List<string>(), administrators);
                }
                else
                {
                    var code = new UserActionTokenDto { Id = Store.NewId(), Username = requester.Email, TokenType = UserActionTokenTypeDto.FirmLinking, CreatedOn = DateTime.UtcNow, ValidUntil = DateTime.UtcNow.Add(LinkLifetime), FirmsAsAdministrator = administrators };
                    call.Store.FirmLinkingTokens.Add(code);
                    Console.WriteLine($"Firm link for {code.Username}: {call.Origin}/{channel.Style.ChannelAlias ?? channel.Style.Id}/firmlink?token={code.Id}");
                }
                return true;
            });
            api.MapApi("RemoveFirmRegistrationRequest", call =>
            {
                var request = call.Arg<RemoveFirmRegistrationRequest>("request");
                return call.Store.FirmRegistrationRequests.RemoveAll(r => r.Id == request?.FirmRequestId && r.ChannelId == request.ChannelId) > 0;
            });
        }

        /// <summary>
        /// An invitation the create-user page takes; its link is written to the console log in place of mailing it.
        /// </summary>
        private static void Invite(ApiCall call, ChannelRecord channel, string email, List<string> members, List<string> administrators)
        {
            var token = new UserActionTokenDto
            {
                Id = Store.NewId(),
                Username = email.Trim(),
                TokenType = UserActionTokenTypeDto.User,
                CreatedOn = DateTime.UtcNow,
                ValidUntil = DateTime.UtcNow.Add(LinkLifetime),
                FirmsAsMember = members,
                FirmsAsAdministrator = administrators
            };
            call.Store.UserActionTokens.Add(new UserActionTokenRecord { ChannelId = channel.Style.Id, Token = token });
            Console.WriteLine($"Invitation link for {token.Username}: {call.Origin}/{channel.Style.ChannelAlias ?? channel.Style.Id}/createuser/{token.Id}");
        }

        private static IEnumerable<FirmRecord> Linked(Store store, string channelId)
        {
            return store.Firms.Where(f => f.ChannelId == channelId && f.ChannelFirmId != null);
        }

        private static FirmRecord FindFirm(Store store, string channelFirmId)
        {
            return store.Firms.FirstOrDefault(f => channelFirmId != null && f.ChannelFirmId == channelFirmId) ?? throw Api.NotFound("Firm");
        }

        /// <summary>
        /// Every membership in the firm: the user, their record of its channel and of the firm.
        /// </summary>
        private static List<(UserRecord User, ChannelAuthorizationRecord Channel, FirmAuthorizationRecord Firm)> Members(Store store, FirmRecord firm)
        {
            return store.Users.SelectMany(u => u.Channels.Where(c => c.ChannelId == firm.ChannelId)
                .SelectMany(c => c.Firms.Where(f => f.ChannelFirmId == firm.ChannelFirmId).Select(f => (u, c, f)))).ToList();
        }

        /// <summary>
        /// A firm's manager is what the page calls its administrator.
        /// </summary>
        private static FirmMemberTypeDto Membership(FirmAuthorizationRecord firm)
        {
            return firm.Role == nameof(FirmMemberTypeDto.Manager) ? FirmMemberTypeDto.Administrator : FirmMemberTypeDto.Member;
        }

        private static ContactInformationDto Contact(Store store, UserRecord user)
        {
            return store.UserContacts.GetValueOrDefault(user.Id) ?? new ContactInformationDto { EmailAddress = user.Email };
        }

        private static FirmDto Firm(Store store, FirmRecord firm)
        {
            var dto = Copy<FirmDto>(firm);
            dto.Id = firm.FirmId;
            dto.Members = Members(store, firm).Select(m => new PortalUserSummaryDto { Id = m.User.Id, Username = m.User.Email, FullName = Contact(store, m.User).Name }).ToList();
            return dto;
        }

        private static ChannelFirmDto ChannelFirm(Store store, FirmRecord firm)
        {
            return new ChannelFirmDto
            {
                Id = firm.ChannelFirmId,
                CoreId = firm.FirmId,
                Name = firm.Name,
                PrimaryContact = firm.PrimaryContact,
                Members = Members(store, firm).Select(m => new ChannelFirmMemberDto
                {
                    ChannelUserId = m.User.Id,
                    MembershipType = Membership(m.Firm)
                }).ToList()
            };
        }

        /// <summary>
        /// The value as another type with the same property names.
        /// </summary>
        private static T Copy<T>(object value)
        {
            return JToken.FromObject(value).ToObject<T>();
        }
    }
}
