// Stand-in for the portal's backend API server: firm registration, joining a firm by link code, the public status check.
// Written from the callers: FirmRegistration, Link and SubmittalStatusCheck.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace PortalApi
{
    public static class FirmEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("RequestFirmRegistration", call =>
            {
                var request = call.Arg<FirmRegistrationRequestDto>("request") ?? throw new ApiError(StatusCodes.Status400BadRequest, "Missing request");
                var configuration = call.Store.Channel(request.ChannelId)?.Style.FirmRegistrationConfiguration;
                if (configuration == null || !configuration.RegistrationEnabled)
                {
                    throw new ApiError(StatusCodes.Status403Forbidden, "Firm registration is disabled");
                }
                // The page marks every firm detail as required, and each attribute the channel does not mark optional.
                var missing = new Dictionary<string, string>
                {
                    ["Email"] = request.EmailAddress,
                    ["First Name"] = request.FirstName,
                    ["Last Name"] = request.LastName,
                    ["Phone Number"] = request.PhoneNumber,
                    ["Company Name"] = request.RequestedCompanyName,
                    ["Company Address"] = request.CompanyAddress,
                    ["Company City"] = request.CompanyCity,
                    ["Company State"] = request.CompanyState,
                    ["Company Zipcode"] = request.CompanyZipcode
                }.Where(field => string.IsNullOrWhiteSpace(field.Value)).Select(field => field.Key)
                    .Concat(configuration.Attributes.Where(attribute => !attribute.Optional
                        && string.IsNullOrWhiteSpace(request.FirmAttributeValues?.FirstOrDefault(value => value.Name == attribute.Name)?.Value))
                        .Select(attribute => attribute.Description ?? attribute.Name))
                    .ToList();
                if (missing.Any())
                {
                    throw new ApiError(StatusCodes.Status400BadRequest, "Missing required value: " + string.Join(", ", missing));
                }
                request.Id = Store.NewId();
                call.Store.FirmRegistrationRequests.Add(request);
                return true;
            }, anonymous: true);

            api.MapApi("LinkUserToFirm", call =>
            {
                var request = call.Arg<LinkToFirmRequest>("request");
                var token = call.Store.FirmLinkingTokens.FirstOrDefault(t => t.Id == request?.Token?.Trim() && t.TokenType == request.TokenType && t.ValidUntil > DateTime.UtcNow);
                var firms = token?.FirmsAsMember.Concat(token.FirmsAsAdministrator ?? new List<string>())
                    .Select(id => call.Store.Firms.FirstOrDefault(f => f.ChannelFirmId == id && f.ChannelId == request.ChannelId))
                    .Where(f => f != null).ToList();
                var user = call.Store.UserByEmail(token?.Username);
                if (firms == null || !firms.Any() || user == null)
                {
                    throw new ApiError(StatusCodes.Status404NotFound, "Token Not Found");
                }
                // The token links its own user; someone else signed in may not use it.
                if (call.User != null && call.User.Id != user.Id)
                {
                    throw new ApiError(StatusCodes.Status403Forbidden, "Forbidden");
                }
                var channel = user.JoinChannel(request.ChannelId, nameof(ChannelUserRoleType.Firm));
                // Linking again changes nothing and says so.
                var previouslyLinked = true;
                foreach (var firm in firms.Where(f => !channel.Firms.Any(x => x.ChannelFirmId == f.ChannelFirmId)))
                {
                    var role = token.FirmsAsAdministrator?.Contains(firm.ChannelFirmId) == true ? "Manager" : "Member";
                    channel.Firms.Add(new FirmAuthorizationRecord { ChannelFirmId = firm.ChannelFirmId, FirmId = firm.FirmId, Role = role });
                    previouslyLinked = false;
                }
                return new LinkToFirmResponse
                {
                    IsSuccessful = true,
                    PreviouslyLinked = previouslyLinked,
                    FirmName = firms[0].Name,
                    FirmId = firms[0].ChannelFirmId
                };
            }, anonymous: true);

            api.MapApi("GetSubmittalStatus", call =>
            {
                var request = call.Arg<SubmittalStatusCheckRequest>("submittalStatusCheckRequest");
                var record = call.Store.Submittals.FirstOrDefault(s => s.ChannelId == request?.ChannelId
                    && string.Equals(s.Submittal.Number, request.SubmittalNumber?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (record == null)
                {
                    throw Api.NotFound("Submittal");
                }
                return new SubmittalStatusCheckResponse
                {
                    SubmittalStatus = record.Status,
                    SubmittalNumber = record.Submittal.Number,
                    SubmittalDate = record.Submittal.SubmittedDate
                };
            }, anonymous: true);
        }
    }
}
