/*
 * Forwards requests from client code to one ApiClient built on the host's base address with "api/"
 * appended. Before most requests it runs TryRefreshToken, which reads the current authentication
 * state, signs the user out when there is no "exp" claim, and otherwise writes a fresh or current
 * bearer token onto that shared ApiClient. Each wrapper awaits TryRefreshToken first and then
 * awaits the matching ApiClient member, so a request carries whatever token the last
 * TryRefreshToken call left on the client. The few methods that skip TryRefreshToken reuse that
 * last token, which is the empty string until a refresh has run. GetApplicationsByServiceArea also
 * rewrites application names from a channel the caller supplies, and CurrentUserHasRole reads a
 * role claim without touching the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.IdentityModel.Tokens;

using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;

using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Services
{
    using Shared = ZENLAVO.LORLATIA.Portal.Pritero.Shared;
    /// <summary>
    /// Wraps ApiClient so that each call first makes sure a current bearer token is attached.
    /// Methods that skip TryRefreshToken send whatever token was attached last.
    /// </summary>
    public class ApiClientService
    {
        /// <summary>
        /// The channel sent with every token refresh in TryRefreshToken. It stays an empty string
        /// until a caller sets it.
        /// </summary>
        public string ChannelContextId { get; set; } = "";
        /// <summary>
        /// The single client that every wrapper sends through. TryRefreshToken writes its
        /// AccessToken property, so all requests from this service share one token slot, and the
        /// next request sends whatever value the most recent check left there.
        /// </summary>
        private ApiClient _apiClient;
        /// <summary>
        /// This exposes the raw client. Calls made on it directly go out without the token check in
        /// TryRefreshToken.
        /// </summary>
        public ApiClient ApiClient => _apiClient;
        /// <summary>
        /// Supplies the user whose claims TryRefreshToken and CurrentUserHasRole read.
        /// TryRefreshToken also casts it to CustomAuthStateProvider to fetch the stored access
        /// token, so the registered provider must be of that type or the cast throws
        /// InvalidCastException on the non-refresh path.
        /// </summary>
        private readonly AuthenticationStateProvider _authProvider;

        /// <summary>
        /// Returns the same provider instance that was given to the constructor. CurrentUserHasRole
        /// reads claims through this property rather than through the field.
        /// </summary>
        public AuthenticationStateProvider AuthProvider => _authProvider;

        /// <summary>
        /// Used only inside TryRefreshToken, to get a new token through RefreshToken and to sign
        /// the user out through Logout.
        /// </summary>
        private readonly IAuthService _authService;
        /// <summary>
        /// Set once in the constructor and handed to the ApiClient. No shown member reads it again
        /// after that.
        /// </summary>
        private string _baseAddress = "";
        /// <summary>
        /// The HttpClient itself is not stored. Only its BaseAddress is read, so the HttpClient
        /// must already have a BaseAddress, otherwise the ToString call throws
        /// NullReferenceException.
        /// </summary>
        public ApiClientService(HttpClient httpClient, AuthenticationStateProvider authProvider, IAuthService authService)
        {
            // This is plain string concatenation. When the address ends in a path segment with no
            // trailing slash, "api/" is joined onto that segment with no separator in between.
            _baseAddress = httpClient.BaseAddress.ToString() + "api/";
            // The provider and auth service are readonly, so they stay the injected instances for
            // the life of this service.
            _authProvider = authProvider;
            _authService = authService;
            // The client starts with an empty token. A real token is attached only when
            // TryRefreshToken runs.
            _apiClient = new(_baseAddress, "", false);
        }
        /// <summary>
        /// Each wrapper from here on takes two awaited steps: TryRefreshToken, then the matching
        /// ApiClient member with the arguments passed through unchanged. An exception from either
        /// step reaches the caller. If the first step throws, no request is sent.
        /// </summary>
        public async Task<UserChannelDto> GetUserChannel(string id)
        {
            // The await matters. Starting the client call before this finishes could send the
            // request with the token from an earlier call.
            await TryRefreshToken();
            // ApiClient is the property over _apiClient, the same instance whose AccessToken was
            // just written.
            return await ApiClient.GetUserChannel(id);
        }
        /// <summary>
        /// The id goes to the client as given. This wrapper adds no checks of its own, and a null
        /// id is passed on unchanged.
        /// </summary>
        public async Task<ChannelStyleDto> GetChannelBaseStyle(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelBaseStyle(id);
        }
        /// <summary>
        /// The list from the client is returned directly, with no copy or null check here.
        /// </summary>
        public async Task<List<ChannelDocumentDto>> GetChannelDocument(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelDocument(channelId);
        }
        /// <summary>
        /// The version comes straight from the client as an int. Nothing in this class caches it
        /// between calls.
        /// </summary>
        public async Task<int> GetChannelVersion(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelVersion(id);
        }
        /// <summary>
        /// This does not call TryRefreshToken. It never signs the user out over a missing "exp"
        /// claim, and it sends the token that is currently attached, or an empty one before any
        /// refresh.
        /// </summary>
        public async Task<string> GetChannelIdFromAlias(string alias)
        {
            return await ApiClient.GetChannelIdFromAlias(alias);
        }
        /// <summary>
        /// Takes a submittal id, unlike the channel lookups above, which take a channel id.
        /// </summary>
        public async Task<ChannelContextDto> GetSubmittalChannelContext(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalChannelContext(submittalId);
        }
        /// <summary>
        /// Returns the admin context type. The non-privileged variant below takes the same single
        /// id but returns SubmittalDetailContextDto.
        /// </summary>
        public async Task<AdminSubmittalDetailContextDto> GetPrivilegedSubmittalDetailsContext(string submittalId)
        {
            await TryRefreshToken();
            // The client member called here is spelled GetPriviledgedSubmittalDetailContext, which
            // differs from this wrapper's name, so a search for the client side needs that
            // spelling.
            return await ApiClient.GetPriviledgedSubmittalDetailContext(submittalId);
        }
        public async Task<SubmittalDetailContextDto> GetSubmittalDetailsContext(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalDetailsContext(submittalId);
        }
        /// <summary>
        /// Returns full BatchTypeDto entries. The next two wrappers return BatchTypeSummaryDto for
        /// the same channel id.
        /// </summary>
        public async Task<List<BatchTypeDto>> GetBatchTypesForChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchTypesForChannel(channelId);
        }
        public async Task<List<BatchTypeSummaryDto>> GetBatchTypeSummariesForChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchTypeSummariesForChannel(channelId);
        }
        /// <summary>
        /// Goes to a different client member from GetBatchTypeSummariesForChannel, although both
        /// take one channel id and return the same summary type.
        /// </summary>
        public async Task<List<BatchTypeSummaryDto>> GetUserAccessibleBatchTypeSummariesForChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetUserAccessibleBatchTypeSummariesForChannel(channelId);
        }
        public async Task<BatchTypeDto> GetBatchType(string batchId)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchType(batchId);
        }
        /// <summary>
        /// Both arguments are strings, so passing batchTypeId first would still compile. The order
        /// channelId, batchTypeId must be kept at call sites, and the same holds for
        /// GetBatchesByBatchType below.
        /// </summary>
        public async Task<List<BatchSummaryDto>> GetBatchSummariesForBatchType(string channelId, string batchTypeId)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchSummariesForBatchType(channelId, batchTypeId);
        }
        /// <summary>
        /// Same two string arguments in the same order as GetBatchSummariesForBatchType, but it
        /// returns BatchTypeBatchDto entries instead of summaries.
        /// </summary>
        public async Task<List<BatchTypeBatchDto>> GetBatchesByBatchType(string channelId, string batchTypeId)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchesByBatchType(channelId, batchTypeId);
        }
        public async Task<BatchDto> GetBatchById(string batchId)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchById(batchId);
        }
        /// <summary>
        /// channelId comes first and the submittal number second. Both are strings, so a swapped
        /// call compiles and sends the values in the wrong places.
        /// </summary>
        public async Task<List<BatchSummaryDto>> GetBatchesBySubmittalNumber(string channelId, string submittalNumber)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchesBySubmittalNumber(channelId, submittalNumber);
        }
        /// <summary>
        /// This does not call TryRefreshToken. It uses the token attached by the last call that
        /// did.
        /// </summary>
        public async Task<List<BatchSubmittalSummaryDto>> GetBatchSubmittals(string batchId)
        {
            return await ApiClient.GetBatchSubmittals(batchId);
        }
        /// <summary>
        /// GetBatchRequest is shared by this call, GetBatchableSubmittalCountByApplication and
        /// CreateBatch, so one request object can feed all three.
        /// </summary>
        public async Task<List<BatchSubmittalSummaryDto>> GetAvailableBatchSubmittals(GetBatchRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.GetAvailableBatchSubmittals(request);
        }
        /// <summary>
        /// The dictionary values stay strings here. Any numeric use of them has to be parsed by the
        /// caller.
        /// </summary>
        public async Task<Dictionary<string,string>> GetBatchableSubmittalCountByApplication(GetBatchRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.GetBatchableSubmittalCountByApplication(request);
        }
        /// <summary>
        /// Takes the same GetBatchRequest type as the two reads above and returns the resulting
        /// BatchDto.
        /// </summary>
        public async Task<BatchDto> CreateBatch(GetBatchRequest model)
        {
            await TryRefreshToken();
            return await ApiClient.CreateBatch(model);
        }
        /// <summary>
        /// batchId and the model are passed separately. This wrapper does not copy the id into the
        /// model.
        /// </summary>
        public async Task<BatchDto> UpdateBatch(string batchId, BatchUpdateRequest model)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateBatch(batchId, model);
        }
        /// <summary>
        /// The result is only a bool. No updated batch comes back from this call.
        /// </summary>
        public async Task<bool> UpdateBatchSubmittalProperty(BatchSubmittalPropertyUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateBatchSubmittalProperty(request);
        }
        /// <summary>
        /// The export request is passed through unchanged, and the client's BatchExportFileResponse
        /// is returned as is.
        /// </summary>
        public async Task<BatchExportFileResponse> GenerateBatchExportFile(BatchExportRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.GenerateBatchExportFile(request);
        }
        /// <summary>
        /// The same list instance goes to the client. This wrapper neither copies nor checks it, so
        /// an empty list is sent unchanged.
        /// </summary>
        public async Task<BatchDto> AddSubmittalsToBatch(string batchId, List<string> submittalIds)
        {
            await TryRefreshToken();
            return await ApiClient.AddSubmittalsToBatch(batchId, submittalIds);
        }
        /// <summary>
        /// Takes a single submittal id, while AddSubmittalsToBatch takes a list. Both return the
        /// batch as the client reports it.
        /// </summary>
        public async Task<BatchDto> RemoveSubmittalFromBatch(string batchId, string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveSubmittalFromBatch(batchId, submittalId);
        }
        /// <summary>
        /// channelId goes to the server, while channel is used only for the local name lookup. The
        /// two should describe the same channel for the names to line up.
        /// </summary>
        public async Task<List<ApplicationSummaryDto>> GetApplicationsByServiceArea(string channelId, UserChannelDto channel, ApplicationSearchRequestDto applicationSearchRequest)
        {

            // The token is checked once, before the fetch. The name rewriting below runs locally
            // and sends no further request.
            await TryRefreshToken();

            // Only channelId and the search request reach the client. The channel object is never
            // sent.
            var applications = await ApiClient.GetApplicationsByServiceArea(channelId, applicationSearchRequest);

            // Each summary's Name is replaced by the name from the given channel's Applications
            // list, matched on ApplicationId. If there is no match, Name is set to null. Two
            // entries with the same ApplicationId make SingleOrDefault throw.
            applications.ForEach(x =>
            {
                // For example, a summary with Id "A" and a channel entry with ApplicationId "A"
                // and Name "Heat" ends up named "Heat", whatever name the client returned. If the
                // client returns null, ForEach throws NullReferenceException, and a null channel
                // or Applications list throws on this line.
                x.Name = channel.Applications
                    .SingleOrDefault(y => y.ApplicationId == x.Id)?
                    .Name;
            });
            // This is the same list object the client returned, changed in place, not a copy.
            return applications;
        }
        /// <summary>
        /// version is a nullable string that defaults to null, and it reaches the client as null
        /// when omitted.
        /// </summary>
        public async Task<ApplicationDetailsDto> GetApplicationDetails(string channelId, string id, string? version = null)
        {
            await TryRefreshToken();
            return await ApiClient.GetApplicationDetails(channelId, id, version);
        }
        /// <summary>
        /// Only a submittal id is needed here. GetApplicationDetails instead takes a channel id, an
        /// application id and a version.
        /// </summary>
        public async Task<ApplicationDetailsDto> GetSubmittalApplicationDetails(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalApplicationDetails(submittalId);
        }
        /// <summary>
        /// channelId then systemId, both strings. WorkflowGetManufacturers further down has the
        /// same shape but goes to a different client member.
        /// </summary>
        public async Task<List<string>> GetManufacturers(string channelId, string systemId)
        {
            await TryRefreshToken();
            return await ApiClient.GetManufacturers(channelId, systemId);
        }
        /// <summary>
        /// All five arguments go to the client in the same order. The list and the Evaluation are
        /// handed over as the same instances the caller passed.
        /// </summary>
        public async Task<List<SystemConfigurationWithValueDto>> SearchTopDown(string channelId, string submittalId, string projectOpportunityGuid, List<SystemConfigurationTopDownSearch> systemConfigurationTopDownSearch, Evaluation evaluation)
        {
            await TryRefreshToken();
            return await ApiClient.SearchTopDown(channelId, submittalId, projectOpportunityGuid, systemConfigurationTopDownSearch, evaluation);
        }
        /// <summary>
        /// Looks up one system type by channel id and name. GetSystemTypes below returns every
        /// system type for a channel.
        /// </summary>
        public async Task<SystemTypeDto> GetSystemType(string channelId, string systemTypeName)
        {
            await TryRefreshToken();
            return await ApiClient.GetSystemType(channelId, systemTypeName);
        }
        public async Task<List<SystemTypeDto>> GetSystemTypes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetSystemTypes(channelId);
        }
        /// <summary>
        /// Keyed by submittal id rather than channel id, unlike the two system type lookups above.
        /// </summary>
        public async Task<List<SystemTypeDto>> GetSystemTypesForSubmittal(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.GetSystemTypesForSubmittal(submittalId);
        }
        /// <summary>
        /// WorkflowCreateNew takes the same CreateSubmittalRequest but forwards to a different
        /// client member. The method chosen, not the request, decides which endpoint is used.
        /// </summary>
        public async Task<SubmittalDto> CreateNew(CreateSubmittalRequest createSubmittalDTO)
        {
            await TryRefreshToken();
            return await ApiClient.CreateNew(createSubmittalDTO);
        }
        /// <summary>
        /// The parameters come id first, then name, while the initializer below sets Name first.
        /// Properties are matched by name, so that order makes no difference.
        /// </summary>
        public async Task<bool> UpdateSubmittalName(string id, string name)
        {
            await TryRefreshToken();
            // The request object is built here from the id and name, so callers pass plain
            // strings.
            return await ApiClient.UpdateSubmittalName(new UpdateSubmittalNameRequest { Name = name, SubmittalId = id });
        }
        /// <summary>
        /// WorkflowSelectApplication takes the same request type and returns SubmittalDto too, but
        /// calls a separate client member.
        /// </summary>
        public async Task<SubmittalDto> SelectApplication(SubmittalApplicationSelectionRequest submittalApplicationSelectionDto)
        {
            await TryRefreshToken();
            return await ApiClient.SelectApplication(submittalApplicationSelectionDto);
        }
        /// <summary>
        /// This method and UpdateChannelQualifiers both take SubmittalQualifierRequest. Only the
        /// method chosen selects which client member receives it.
        /// </summary>
        public async Task<SubmittalDto> UpdateApplicationQualifiers(SubmittalQualifierRequest submittalApplicationQualifierRequest)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateApplicationQualifiers(submittalApplicationQualifierRequest);
        }
        public async Task<SubmittalDto> UpdateChannelQualifiers(SubmittalQualifierRequest submittalQualifierRequest)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateChannelQualifiers(submittalQualifierRequest);
        }
        /// <summary>
        /// Returns a list of OpportunityDto for one submittal id. The workflow variant further down
        /// has the same signature.
        /// </summary>
        public async Task<List<OpportunityDto>> GetQualifiedOpportunities(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.GetQualifiedOpportunities(submittalId);
        }
        /// <summary>
        /// Create and update return the resulting MeasureDto, while DeleteMeasure below returns
        /// only a bool.
        /// </summary>
        public async Task<MeasureDto> CreateMeasure(CreateMeasureRequest createMeasureRequest)
        {
            await TryRefreshToken();
            return await ApiClient.CreateMeasure(createMeasureRequest);
        }
        public async Task<MeasureDto> UpdateMeasure(UpdateMeasureRequest updateMeasureRequest)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateMeasure(updateMeasureRequest);
        }
        public async Task<bool> DeleteMeasure(DeleteMeasureRequest deleteMeasureRequest)
        {
            await TryRefreshToken();
            return await ApiClient.DeleteMeasure(deleteMeasureRequest);
        }
        /// <summary>
        /// The signature request is forwarded unchanged, and only a bool comes back.
        /// </summary>
        public async Task<bool> UpdateSubmittalSignature(UpdateSubmittalSignatureRequest updateSignatureRequest)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateSubmittalSignature(updateSignatureRequest);
        }
        /// <summary>
        /// The search request goes through as given. WorkflowSearchAccountsByAddress returns the
        /// same result type but takes a different request type.
        /// </summary>
        public async Task<List<SearchUtilityAccountsResult>> SearchAccountsByAddress(SearchUtilityAccountsRequest searchUtilityAccountsRequest)
        {
            await TryRefreshToken();
            return await ApiClient.SearchAccountsByAddress(searchUtilityAccountsRequest);
        }
        /// <summary>
        /// SelectAccount and ValidateAccount below both return ValidateAccountResponseDto, though
        /// they take different request types.
        /// </summary>
        public async Task<ValidateAccountResponseDto> SelectAccount(SelectAccountRequest selectAccountRequest)
        {
            await TryRefreshToken();
            return await ApiClient.SelectAccount(selectAccountRequest);
        }
        public async Task<ValidateAccountResponseDto> ValidateAccount(ValidateAccountRequest validateAccountRequest)
        {
            await TryRefreshToken();
            return await ApiClient.ValidateAccount(validateAccountRequest);
        }
        // upsert submittal from Submittal with details for props like locationdatatype and notes
        public async Task<bool> UpsertSubmittalFromDetailsDto(SubmittalDetailsAdminDto submittalDto)
        {
            // The admin details DTO is sent as a whole, and only a bool comes back, so the caller
            // keeps its own copy as the current state.
            await TryRefreshToken();
            return await ApiClient.UpsertSubmittalFromDetailsDto(submittalDto);
        }
        /// <summary>
        /// GetRefreshedSubmittal below has the same signature but calls a separate client member.
        /// </summary>
        public async Task<SubmittalDto> GetSubmittal(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittal(id);
        }
        public async Task<SubmittalDto> GetRefreshedSubmittal(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetRefreshedSubmittal(id);
        }
        /// <summary>
        /// The privileged variant below takes the same GetSubmittalRequestDto and returns the same
        /// response type. The method chosen selects the client member.
        /// </summary>
        public async Task<GetSubmittalResponseDto> GetSubmittalDashboardDtos(GetSubmittalRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalDashboardDtos(request);
        }
        public async Task<GetSubmittalResponseDto> GetPrivilegedSubmittalDashboardDtos(GetSubmittalRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.GetPrivilegedSubmittalDashboardDtos(request);
        }
        /// <summary>
        /// The admin variant below takes the same id and returns SubmittalDetailsAdminDto instead
        /// of SubmittalDetailsDto.
        /// </summary>
        public async Task<SubmittalDetailsDto> GetSubmittalDetail(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalDetail(id);
        }
        public async Task<SubmittalDetailsAdminDto> GetSubmittalDetailAdmin(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalDetailAdmin(id);
        }
        /// <summary>
        /// The opening brace sits on the signature line, but the body takes the same two steps as
        /// the other wrappers.
        /// </summary>
        public async Task<SubmittalDto> UpdateSubmittalStatus(SubmitSubmittalRequest submitSubmittalRequest) {
            await TryRefreshToken();
            return await ApiClient.UpdateSubmittalStatus(submitSubmittalRequest);
        }
        /// <summary>
        /// Add and edit both take UpdateSubmittalNotesRequest and both return the
        /// ConversationNoteDto from the client.
        /// </summary>
        public async Task<ConversationNoteDto> AddSubmittalNote(UpdateSubmittalNotesRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.AddSubmittalNote(request);
        }
        public async Task<ConversationNoteDto> EditSubmittalNote(UpdateSubmittalNotesRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.EditSubmittalNote(request);
        }
        /// <summary>
        /// ProcessConstraints, ValidateSubmittal and ValidateAndProcessSubmittal all take
        /// SubmittalRequestDto and return bool.
        /// </summary>
        public async Task<bool> ProcessConstraints(SubmittalRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.ProcessConstraints(request);
        }
        public async Task<bool> ValidateSubmittal(SubmittalRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.ValidateSubmittal(request);
        }
        /// <summary>
        /// This class does not run ValidateSubmittal and ProcessConstraints in sequence here. It
        /// forwards to a single client member.
        /// </summary>
        public async Task<bool> ValidateAndProcessSubmittal(SubmittalRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.ValidateAndProcessSubmittal(request);
        }
        /// <summary>
        /// Takes a channel id and returns batch submittal summaries, the same element type as
        /// GetBatchSubmittals, which skips the token check.
        /// </summary>
        public async Task<List<BatchSubmittalSummaryDto>> GetChannelSubmittalBatchSummaries(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelSubmittalBatchSummaries(channelId);
        }
        #region Client Statistics and Document methods
        /// <summary>
        /// channelFirmId and the date range are passed unchanged. The date range object is not
        /// checked here.
        /// </summary>
        public async Task<SubmittalStatisticsResponse> GetChannelFirmSubmittalStats(string channelFirmId, DateRangeDto dateRange)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelFirmSubmittalStats(channelFirmId, dateRange);
        }
        #endregion
        /// <summary>
        /// Returns the client's bool. The submittal id is not checked locally.
        /// </summary>
        public async Task<bool> RemoveSubmittal(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveSubmittal(submittalId);
        }

        /// <summary>
        /// The status check request goes through as given.
        /// </summary>
        public async Task<SubmittalStatusCheckResponse> GetSubmittalStatus(SubmittalStatusCheckRequest submittalStatusCheckRequest)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalStatus(submittalStatusCheckRequest);
        }

        /// <summary>
        /// Each call, including repeated searches, runs TryRefreshToken and reads the
        /// authentication state before the query is sent.
        /// </summary>
        public async Task<List<string>> QueryPlacesApi(string searchString)
        {
            await TryRefreshToken();
            return await ApiClient.QueryPlacesApi(searchString);
        }

        /// <summary>
        /// GetSubmittalFileUploadGroups, UploadGroupFile and ListEvents all take
        /// SubmittalFileUploadGroupRequest.
        /// </summary>
        public async Task<List<SubmittalFileUploadGroupDto>> GetSubmittalFileUploadGroups(SubmittalFileUploadGroupRequest requestData)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalFileUploadGroups(requestData);
        }
        public async Task<SubmittalFileUploadGroupDto> GetSubmittalFileUploadGroup(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetSubmittalFileUploadGroup(id);
        }
        /// <summary>
        /// documents maps string keys to whole file contents held in memory as byte arrays. The
        /// same dictionary instance goes to the client.
        /// </summary>
        public async Task<SubmittalFileUploadProcessedResultsDto> UploadGroupFile(SubmittalFileUploadGroupRequest requestContext, Dictionary<string, byte[]> documents)
        {
            await TryRefreshToken();
            return await ApiClient.UploadGroupFile(requestContext, documents);
        }
        public async Task<List<SubmittalFileUploadChannelEventDto>> ListEvents(SubmittalFileUploadGroupRequest requestData)
        {
            await TryRefreshToken();
            return await ApiClient.ListEvents(requestData);
        }
        /// <summary>
        /// Returns FirmDto entries. GetFirmsFromChannel below returns ChannelFirmDto entries for
        /// the same kind of id.
        /// </summary>
        public async Task<List<FirmDto>> GetFirms(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetFirms(channelId);
        }
        /// <summary>
        /// GetFirmDetails further down takes the same id and returns the same type, but calls a
        /// different client member.
        /// </summary>
        public async Task<ChannelFirmDetailsDto> GetChannelFirmDetails(string channelFirmId)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelFirmDetails(channelFirmId);
        }
        /// <summary>
        /// SearchChannelFirmMembers and SearchFirms take their own request types and return their
        /// own result types.
        /// </summary>
        public async Task<ChannelFirmMemberSearchResult> SearchChannelFirmMembers(SearchChannelFirmMembersRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.SearchChannelFirmMembers(request);
        }
        public async Task<ChannelFirmSearchResult> SearchFirms(FirmSearchRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.SearchFirms(request);
        }
        public async Task<List<ChannelFirmDto>> GetFirmsFromChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetFirmsFromChannel(channelId);
        }
        /// <summary>
        /// Fetches one firm by channelFirmId, not by channel id.
        /// </summary>
        public async Task<ChannelFirmDto> GetChannelFirm(string channelFirmId)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelFirm(channelFirmId);
        }
        /// <summary>
        /// Lists the documents of a submittal. The bytes of a single document come from
        /// GetDocumentData.
        /// </summary>
        public async Task<List<DocumentDto>> ListSubmittalDocuments(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.ListSubmittalDocuments(submittalId);
        }
        /// <summary>
        /// Like UploadGroupFile, the files travel as a dictionary of byte arrays. Here the result
        /// is a list of DocumentDto.
        /// </summary>
        public async Task<List<DocumentDto>> UploadDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents)
        {
            await TryRefreshToken();
            return await ApiClient.UploadDocuments(documentContext, documents);
        }
        public async Task<bool> UpdateDocumentProperties(UpdateDocumentPropertiesRequest documentProperties)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateDocumentProperties(documentProperties);
        }
        public async Task<bool> RemoveDocument(string id)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveDocument(id);
        }
        /// <summary>
        /// Returns raw bytes. GetDocument below returns a DocumentResponse for the same id.
        /// </summary>
        public async Task<byte[]> GetDocumentData(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetDocumentData(id);
        }
        public async Task<DocumentResponse> GetDocument(string id)
        {
            await TryRefreshToken();
            return await ApiClient.GetDocument(id);
        }
        /// <summary>
        /// The parameters go in the order userCoreID, channelID, eulaVersion.
        /// </summary>
        public async Task<ChannelUserDto> SetUserAcceptedEULAVersion(string userCoreID, string channelID, int eulaVersion)
        {
            await TryRefreshToken();
            // The DTO is built with only CoreId, ChannelId and EULAAcceptedVersion set. Its other
            // fields keep their defaults.
            return await ApiClient.SetUserAcceptedEULAVersion(new ChannelUserDto() { CoreId = userCoreID, ChannelId = channelID, EULAAcceptedVersion = eulaVersion });
        }
        /// <summary>
        /// The invite request is forwarded unchanged, and the client's InviteUserResponse is
        /// returned.
        /// </summary>
        public async Task<InviteUserResponse> InvitePortalUser(PortalUserInviteRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.InvitePortalUser(request);
        }
        /// <summary>
        /// Unlike ResetPassword and PasswordResetRequest, this call runs the token check. When
        /// there is no "exp" claim, the user is signed out first and the request still goes out
        /// with an empty token.
        /// </summary>
        public async Task<bool> SendPasswordReset(PasswordResetRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.SendPasswordReset(request);
        }
        /// <summary>
        /// There is no TryRefreshToken here. This call works without a signed-in user and never
        /// triggers a sign-out.
        /// </summary>
        public async Task<bool> ResetPassword(ResetPasswordRequest request)
        {
            return await ApiClient.ResetPassword(request);
        }
        /// <summary>
        /// The admin variant Admin_GetChannelUsersByChannel takes the same channel id but calls a
        /// separate client member.
        /// </summary>
        public async Task<List<ChannelUserDto>> GetChannelUsersByChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetChannelUsersByChannel(channelId);
        }
        /// <summary>
        /// There is no TryRefreshToken here. The token is looked up by id alone, before any sign-in
        /// state is checked.
        /// </summary>
        public async Task<GetTokenResponse> GetToken(string tokenId)
        {
            return await ApiClient.GetToken(tokenId);
        }
        /// <summary>
        /// There is no TryRefreshToken here, in the same way as GetToken.
        /// </summary>
        public async Task<ResetPasswordTokenResponse> GetPasswordResetToken(string tokenId)
        {
            return await ApiClient.GetPasswordResetToken(tokenId);
        }
        /// <summary>
        /// GetTokens, SearchTokens and DeleteToken run the token check, while GetToken and
        /// GetPasswordResetToken above do not.
        /// </summary>
        public async Task<List<UserActionTokenDto>> GetTokens(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetTokens(channelId);
        }
        public async Task<UserActionTokenResponse> SearchTokens(UserActionTokenRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.SearchTokens(request);
        }
        public async Task<bool> DeleteToken(string tokenId)
        {
            await TryRefreshToken();
            return await ApiClient.DeleteToken(tokenId);
        }
        /// <summary>
        /// There is no TryRefreshToken here, so no sign-in state is checked before the request.
        /// </summary>
        public async Task<bool> CreatePortalUser(NewUserRequest request)
        {
            return await ApiClient.CreatePortalUser(request);
        }        
        /// <summary>
        /// Returns summaries. GetUser below takes a request object and returns full details for one
        /// user.
        /// </summary>
        public async Task<List<PortalUserSummaryDto>> GetUsers(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetUsers(channelId);
        }
        public async Task<PortalUserDetailsDto> GetUser(PortalUserDetailsRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.GetUser(request);
        }
        /// <summary>
        /// ModifyFirmUserStatus and UpdateFirm both take FirmUpdateRequest. The first returns the
        /// ChannelFirmDto and the second only a bool.
        /// </summary>
        public async Task<ChannelFirmDto> ModifyFirmUserStatus(FirmUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.ModifyFirmUserStatus(request);
        }
        public async Task<bool> UpdateFirm(FirmUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateFirm(request);
        }
        /// <summary>
        /// Returns the ChannelFirmDto from the client after the removal.
        /// </summary>
        public async Task<ChannelFirmDto> RemoveFirmUser(RemoveFirmUserRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveFirmUser(request);
        }
        /// <summary>
        /// The admin variant Admin_GetFirmAttributes takes the same channel id and returns the same
        /// type.
        /// </summary>
        public async Task<List<FirmAttributeDto>> GetFirmAttributes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetFirmAttributes(channelId);
        }
        /// <summary>
        /// The role update request is passed through, and only a bool comes back.
        /// </summary>
        public async Task<bool> UpdateUserRoles(UserRoleUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateUserRoles(request);
        }
        /// <summary>
        /// Has the same argument and return type as GetChannelFirmDetails but forwards to a
        /// different client member.
        /// </summary>
        public async Task<ChannelFirmDetailsDto> GetFirmDetails(string channelFirmId)
        {
            await TryRefreshToken();
            return await ApiClient.GetFirmDetails(channelFirmId);
        }
        /// <summary>
        /// Returns ChannelUserDto entries for one channelFirmId.
        /// </summary>
        public async Task<List<ChannelUserDto>> GetFirmMembers(string channelFirmId)
        {
            await TryRefreshToken();
            return await ApiClient.GetFirmMembers(channelFirmId);
        }
        /// <summary>
        /// Returns the updated details. UpdateFirmContacts and UpdateFirmPrimaryContact below
        /// return only a bool.
        /// </summary>
        public async Task<ChannelFirmDetailsDto> UpdateFirmProfile(UpdateFirmRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateFirmProfile(request);
        }
        public async Task<bool> UpdateFirmContacts(UpdateFirmContactsRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateFirmContacts(request);
        }
        /// <summary>
        /// Both arguments are strings, channelFirmId first, so a swapped call compiles.
        /// </summary>
        public async Task<bool> UpdateFirmPrimaryContact(string channelFirmId, string primaryContact)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateFirmPrimaryContact(channelFirmId, primaryContact);
        }
        /// <summary>
        /// RemoveFirmMember, UpdateFirmMemberPermission and InviteFirmMember all take
        /// UpdateFirmMemberRequest. Only the invite returns a response object.
        /// </summary>
        public async Task<bool> RemoveFirmMember(UpdateFirmMemberRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveFirmMember(request);
        }
        public async Task<bool> UpdateFirmMemberPermission(UpdateFirmMemberRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateFirmMemberPermission(request);
        }
        public async Task<UpdateFirmMemberResponse> InviteFirmMember(UpdateFirmMemberRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.InviteFirmMember(request);
        }
        /// <summary>
        /// The registration request is sent unchanged, and only a bool comes back.
        /// </summary>
        public async Task<bool> RequestFirmRegistration(FirmRegistrationRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.RequestFirmRegistration(request);
        }
        /// <summary>
        /// Returns the pending requests as FirmRegistrationRequestDto, the same type
        /// RequestFirmRegistration sends.
        /// </summary>
        public async Task<List<FirmRegistrationRequestDto>> GetFirmRegistrationRequests(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetFirmRegistrationRequests(channelId);
        }
        /// <summary>
        /// The link request goes through as given, and the LinkToFirmResponse is returned.
        /// </summary>
        public async Task<LinkToFirmResponse> LinkUserToFirm(LinkToFirmRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.LinkUserToFirm(request);
        }
        /// <summary>
        /// Takes a channel id and returns FirmDto entries, like GetFirms, but calls a separate
        /// client member.
        /// </summary>
        public async Task<List<FirmDto>> GetUnlinkedFirms(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.GetUnlinkedFirms(channelId);
        }
        /// <summary>
        /// CreateRegisteredFirm and RemoveFirmRegistrationRequest each return only a bool.
        /// </summary>
        public async Task<bool> CreateRegisteredFirm(CreateFirmRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.CreateRegisteredFirm(request);
        }
        public async Task<bool> RemoveFirmRegistrationRequest(RemoveFirmRegistrationRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveFirmRegistrationRequest(request);
        }
        /// <summary>
        /// QuerySubmittalStatistics and QueryChartData take the same SubmittalStatisticsRequestDto
        /// but return different response types.
        /// </summary>
        public async Task<SubmittalStatisticsResponseDto> QuerySubmittalStatistics(SubmittalStatisticsRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.QuerySubmittalStatistics(request);
        }
        public async Task<ApplicationsToDateChartResponseDto> QueryChartData(SubmittalStatisticsRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.QueryChartData(request);
        }

        // v2 workflow methods
        public async Task<SubmittalDto> WorkflowCreateNew(CreateSubmittalRequest createSubmittalDTO)
        {
            // Same request type as CreateNew, but it goes to the workflow client member.
            await TryRefreshToken();
            return await ApiClient.WorkflowCreateNew(createSubmittalDTO);
        }
        /// <summary>
        /// Shared is the namespace alias declared at the top of the namespace block, so the
        /// workflow types are written with the Shared.Model.Workflow prefix.
        /// </summary>
        public async Task<Shared.Model.Workflow.ValidateCustomerEligibilityResponse> ValidateCustomerEligibility(Shared.Model.Workflow.ValidateCustomerEligibilityRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.ValidateCustomerEligibility(request);
        }
        /// <summary>
        /// ValidateAndProcessStep and ExecuteProcess take and return the same types. Only the
        /// client member differs.
        /// </summary>
        public async Task<Shared.Model.Workflow.StepValidationResponse> ValidateAndProcessStep(Shared.Model.Workflow.StepValidationRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.ValidateAndProcessStep(request);
        }
        public async Task<Shared.Model.Workflow.StepValidationResponse> ExecuteProcess(Shared.Model.Workflow.StepValidationRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.ExecuteProcess(request);
        }
        /// <summary>
        /// All six document update and remove wrappers here take
        /// Shared.Model.Workflow.DocumentUpdateRequest and return bool.
        /// </summary>
        public async Task<bool> UpdateFormDocuments(Shared.Model.Workflow.DocumentUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateFormDocuments(request);
        }
        public async Task<bool> RemoveFormDocument(Shared.Model.Workflow.DocumentUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveFormDocument(request);
        }
        public async Task<bool> UpdateMeasureDocuments(Shared.Model.Workflow.DocumentUpdateRequest request)
        {
            await TryRefreshToken();
            // The client member is UpdateMeasureDocument, in the singular, although this wrapper
            // is named UpdateMeasureDocuments.
            return await ApiClient.UpdateMeasureDocument(request);
        }
        public async Task<bool> RemoveMeasureDocument(Shared.Model.Workflow.DocumentUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveMeasureDocument(request);
        }
        public async Task<bool> UpdateApplicationDocument(Shared.Model.Workflow.DocumentUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.UpdateApplicationDocument(request);
        }
        public async Task<bool> RemoveApplicationDocument(Shared.Model.Workflow.DocumentUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.RemoveApplicationDocument(request);
        }
        /// <summary>
        /// The workflow counterpart of GetRefreshedSubmittal, with the same signature and a
        /// separate client member.
        /// </summary>
        public async Task<SubmittalDto> WorkflowGetRefreshedSubmittal(string id)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowGetRefreshedSubmittal(id);
        }
        /// <summary>
        /// Unlike GetApplicationDetails, there is no version parameter here. Only channelId and id
        /// are passed.
        /// </summary>
        public async Task<ApplicationDetailsDto> WorkflowGetApplicationDetails(string channelId, string id)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowGetApplicationDetails(channelId, id);
        }
        public async Task<SubmittalDto> WorkflowSelectApplication(SubmittalApplicationSelectionRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowSelectApplication(request);
        }
        /// <summary>
        /// Takes one request object in place of the channelId, channel and search request used by
        /// GetApplicationsByServiceArea, and does no local name rewriting.
        /// </summary>
        public async Task<List<ApplicationSummaryDto>> ValidateApplicationsByServiceArea(Shared.Model.Workflow.ValidateApplicationRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.ValidateApplicationsByServiceArea(request);
        }
        public async Task<SubmittalDto> WorkflowUpdateApplicationQualifiers(SubmittalQualifierRequest submittalApplicationQualifierRequest)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowUpdateApplicationQualifiers(submittalApplicationQualifierRequest);
        }
        /// <summary>
        /// The workflow counterpart of GetQualifiedOpportunities, with the same signature.
        /// </summary>
        public async Task<List<OpportunityDto>> WorkflowGetQualifiedOpportunities(string submittalId)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowGetQualifiedOpportunities(submittalId);
        }
        /// <summary>
        /// The three workflow measure wrappers take the same request types as CreateMeasure,
        /// UpdateMeasure and DeleteMeasure.
        /// </summary>
        public async Task<MeasureDto> WorkflowCreateMeasure(CreateMeasureRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowCreateMeasure(request);
        }
        public async Task<MeasureDto> WorkflowUpdateMeasure(UpdateMeasureRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowUpdateMeasure(request);
        }
        public async Task<bool> WorkflowDeleteMeasure(DeleteMeasureRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowDeleteMeasure(request);
        }
        /// <summary>
        /// Takes UtilityAccountAddressSearchRequest rather than SearchUtilityAccountsRequest, but
        /// returns the same result list type as SearchAccountsByAddress.
        /// </summary>
        public async Task<List<SearchUtilityAccountsResult>> WorkflowSearchAccountsByAddress(Shared.Model.Workflow.UtilityAccountAddressSearchRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowSearchAccountsByAddress(request);
        }
        /// <summary>
        /// The cleanse request is forwarded unchanged, and only a bool comes back.
        /// </summary>
        public async Task<bool> ClearWorkflowProcessData(Shared.Model.Workflow.CleanseProcessDataRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.ClearWorkflowProcessData(request);
        }
        /// <summary>
        /// The files travel in the same dictionary form as UploadDocuments.
        /// </summary>
        public async Task<List<DocumentDto>> WorkflowUploadDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowUploadDocuments(documentContext, documents);
        }
        public async Task<bool> WorkflowRemoveDocument(string id)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowRemoveDocument(id);
        }
        public async Task<List<string>> WorkflowGetManufacturers(string channelId, string systemId)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowGetManufacturers(channelId, systemId);
        }
        /// <summary>
        /// Same five arguments in the same order as SearchTopDown.
        /// </summary>
        public async Task<List<SystemConfigurationWithValueDto>> WorkflowSearchTopDown(string channelId, string submittalId, string projectOpportunityGuid, List<SystemConfigurationTopDownSearch> systemConfigurationTopDownSearch, Evaluation evaluation)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowSearchTopDown(channelId, submittalId, projectOpportunityGuid, systemConfigurationTopDownSearch, evaluation);
        }
        public async Task<List<SystemTypeDto>> WorkflowGetSystemTypes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.WorkflowGetSystemTypes(channelId);
        }

        // Admin/Developer Dashboard Methods
        /// <summary>
        /// Request to start the password reset process
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<bool> PasswordResetRequest(PasswordResetRequestDto request)
        {
            // There is no TryRefreshToken here, so it can be called with no signed-in user.
            return await ApiClient.PasswordResetRequest(request);
        }
        /// <summary>
        /// Takes no arguments. The token check is the only step before the request.
        /// </summary>
        public async Task<List<ChannelDto>> Admin_GetChannels()
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetChannels();
        }
        public async Task<List<ChannelWorkspaceDto>> Admin_GetChannelWorkspaces()
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetChannelWorkspaces();
        }
        /// <summary>
        /// Returns a single string for one channel. Admin_GetChannelWorkspaceHashes below returns a
        /// response object for the same id.
        /// </summary>
        public async Task<string> Admin_GetWorkspaceChannelHash(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetWorkspaceChannelHash(channelId);
        }
        public async Task<WorkspaceHashesResponse> Admin_GetChannelWorkspaceHashes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetChannelWorkspaceHashes(channelId);
        }
        /// <summary>
        /// Create and copy both take CreateChannelRequest. The create call returns the workspace,
        /// while the copy returns a string.
        /// </summary>
        public async Task<ChannelWorkspaceDto> Admin_CreateChannel(CreateChannelRequest model)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_CreateChannel(model);
        }
        public async Task<string> Admin_CopyChannel(CreateChannelRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_CopyChannel(request);
        }
        /// <summary>
        /// force is passed to the client unchanged, and so is Admin_UpdateApiKey's force flag
        /// below.
        /// </summary>
        public async Task<string> Admin_UpdateApiIdAndKey(UpdateApiKeysRequest requestData, bool force)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateApiIdAndKey(requestData, force);
        }
        public async Task<string> Admin_UpdateApiKey(ApiKeyRequest requestData, bool force)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateApiKey(requestData, force);
        }
        /// <summary>
        /// If model is null, reading model.ChannelId throws NullReferenceException, after the token
        /// check has already run.
        /// </summary>
        public async Task<ChannelWorkspaceDto> Admin_UpdateChannel(ChannelWorkspaceDto model)
        {
            await TryRefreshToken();
            // The channel id for the request is taken from the model itself, so model.ChannelId
            // must be filled in.
            return await ApiClient.Admin_UpdateChannel(model.ChannelId,model);
        }
        /// <summary>
        /// The firm DTO is sent as a whole, and only a bool comes back.
        /// </summary>
        public async Task<bool> Admin_UpdateChannelFirm(ChannelFirmDto channelFirmDto)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateChannelFirm(channelFirmDto);
        }
        /// <summary>
        /// Returns one workspace for the given id.
        /// </summary>
        public async Task<ChannelWorkspaceDto> Admin_GetUserChannelWorkspace(string id)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetUserChannelWorkspace(id);
        }
        /// <summary>
        /// Request to import Firms into specified channel
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="importRequestData"></param>
        /// <returns></returns>
        public async Task<ImportFirmsResponse> Admin_ImportChannelFirms(string channelId, ChannelFirmsImportRequest importRequestData)
        {
            // channelId and the import data are passed separately. The id is not copied into the
            // request object here.
            await TryRefreshToken();
            return await ApiClient.Admin_ImportChannelFirms(channelId, importRequestData);
        }
        /// <summary>
        /// Takes SearchChannelUsersRequest, the same type as Admin_SearchChannelUser, but returns a
        /// summary list instead of a response object.
        /// </summary>
        public async Task<List<PortalUserSummaryDto>> Admin_GetPortalUsers(SearchChannelUsersRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetPortalUsers(request);
        }
        /// <summary>
        /// Returns the latest history for every channel. Admin_GetLatestChannelHistory below takes
        /// one id.
        /// </summary>
        public async Task<List<ChannelHistoryDto>> Admin_GetLatestChannelHistories()
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetLatestChannelHistories();
        }
        public async Task<ChannelHistoryDto> Admin_GetLatestChannelHistory(string id)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetLatestChannelHistory(id);
        }
        /// <summary>
        /// Takes no arguments and returns the channel summaries from the client.
        /// </summary>
        public async Task<List<ChannelSummaryDto>> Admin_GetChannelSummaries()
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetChannelSummaries();
        }
        /// <summary>
        /// The workspace is identified only by channelId, and only a bool comes back.
        /// </summary>
        public async Task<bool> Admin_DeleteWorkspace(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_DeleteWorkspace(channelId);
        }
        /// <summary>
        /// Publish and validate both return ChannelPublishValidationResponseDto for a channel id.
        /// </summary>
        public async Task<ChannelPublishValidationResponseDto> Admin_PublishChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_PublishChannel(channelId);
        }
        public async Task<ChannelPublishValidationResponseDto> Admin_ValidateChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_ValidateChannel(channelId);
        }
        /// <summary>
        /// The admin counterpart of GetBatchTypesForChannel, with the same argument and return
        /// type.
        /// </summary>
        public async Task<List<BatchTypeDto>> Admin_GetBatchTypesForChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetBatchTypesForChannel(channelId);
        }
        /// <summary>
        /// Returns full BatchDto entries, whereas GetBatchSummariesForBatchType returns summaries
        /// for the same pair of ids.
        /// </summary>
        public async Task<List<BatchDto>> Admin_GetBatchsForBatchType(string channelId, string batchTypeId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetBatchsForBatchType(channelId, batchTypeId);
        }
        public async Task<BatchDto> Admin_GetBatch(string id)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetBatch(id);
        }
        /// <summary>
        /// version defaults to 0 here and is an int. The non-admin GetApplicationDetails instead
        /// takes a nullable string.
        /// </summary>
        public async Task<ApplicationDetailsDto> Admin_GetApplicationDetails(string channelId, string id, int version = 0)
        {
            // The int version goes to the client unchanged, so a caller that omits it sends 0.
            await TryRefreshToken();
            return await ApiClient.Admin_GetApplicationDetails(channelId, id, version);
        }
        /// <summary>
        /// applicationVersions maps strings to strings and is passed as the same instance to the
        /// client.
        /// </summary>
        public async Task<List<ApplicationDetailsDto>> Admin_GetApplicationDetailsList(string channelId, Dictionary<string, string> applicationVersions)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetApplicationDetailsList(channelId, applicationVersions);
        }
        /// <summary>
        /// Takes the same dictionary as Admin_GetApplicationDetailsList but returns
        /// ApplicationMappingSummaryDto entries.
        /// </summary>
        public async Task<List<ApplicationMappingSummaryDto>> Admin_GetApplicationSummaries(string channelId, Dictionary<string, string> applicationVersions)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetApplicationSummaries(channelId, applicationVersions);
        }
        /// <summary>
        /// Returns ApiApplicationSummary entries for a channel id.
        /// </summary>
        public async Task<List<ApiApplicationSummary>> Admin_GetAvailableApplications(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetAvailableApplications(channelId);
        }
        /// <summary>
        /// Returns the utility account types for a channel id.
        /// </summary>
        public async Task<List<UtilityAccountTypeDto>> Admin_GetAvailableUtilityTypes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetAvailableUtilityTypes(channelId);
        }
        /// <summary>
        /// version defaults to 0 and is passed on unchanged with the workspace and the application
        /// id.
        /// </summary>
        public async Task<List<string>> Admin_UpdateApplication(ChannelWorkspaceDto workspaceDto, string applicationId, int version = 0)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateApplication(workspaceDto, applicationId, version);
        }
        /// <summary>
        /// Admin_GetProductTypeProperties and Admin_GetSystemType each take a request object rather
        /// than plain ids.
        /// </summary>
        public async Task<List<ProductTypePropertyDto>> Admin_GetProductTypeProperties(ProductTypeRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetProductTypeProperties(request);
        }
        public async Task<SystemTypeDto> Admin_GetSystemType(SystemTypeRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetSystemType(request);
        }
        /// <summary>
        /// The admin counterpart of GetSystemTypes, with the same argument and return type.
        /// </summary>
        public async Task<List<SystemTypeDto>> Admin_GetSystemTypes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetSystemTypes(channelId);
        }
        /// <summary>
        /// Takes the same GetSubmittalRequestDto as the dashboard calls and returns the export as a
        /// byte array.
        /// </summary>
        public async Task<byte[]> ExportSubmittals(GetSubmittalRequestDto request)
        {
            await TryRefreshToken();
            return await ApiClient.ExportSubmittals(request);
        }
        /// <summary>
        /// Returns FirmDto entries. Admin_GetFirm below returns one firm for a SearchFirmRequest.
        /// </summary>
        public async Task<List<FirmDto>> Admin_GetFirms(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetFirms(channelId);
        }
        public async Task<FirmDto> Admin_GetFirm(SearchFirmRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetFirm(request);
        }
        public async Task<List<FirmAttributeDto>> Admin_GetFirmAttributes(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetFirmAttributes(channelId);
        }
        /// <summary>
        /// Returns FirmGroupDto entries for a channel id.
        /// </summary>
        public async Task<List<FirmGroupDto>> Admin_GetFirmGroups(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetFirmGroups(channelId);
        }
        /// <summary>
        /// This method and Admin_GetFirmNamesFromChannel below both return ChannelFirmDto lists for
        /// a channel id, but they call separate client members.
        /// </summary>
        public async Task<List<ChannelFirmDto>> Admin_GetFirmsFromChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetFirmsFromChannel(channelId);
        }
        public async Task<List<ChannelFirmDto>> Admin_GetFirmNamesFromChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetFirmNamesFromChannel(channelId);
        }
        /// <summary>
        /// The email address and the message configuration are passed separately, and only a bool
        /// comes back.
        /// </summary>
        public async Task<bool> Admin_SendTestEmail(string email, EmailMessageConfigurationDto emailConfig)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_SendTestEmail(email, emailConfig);
        }
        /// <summary>
        /// Takes the same arguments as UploadDocuments but calls the admin client member.
        /// </summary>
        public async Task<List<DocumentDto>> Admin_UploadDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UploadDocuments(documentContext, documents);
        }
        /// <summary>
        /// Raw bytes for one document id. Admin_GetDocument below returns a DocumentResponse.
        /// </summary>
        public async Task<byte[]> Admin_GetDocumentData(string id)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetDocumentData(id);
        }
        public async Task<DocumentResponse> Admin_GetDocument(string id)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetDocument(id);
        }
        /// <summary>
        /// Takes a dictionary that may hold several files but returns one
        /// PublicResourceDocumentDto.
        /// </summary>
        public async Task<PublicResourceDocumentDto> Admin_UploadPublicDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UploadPublicDocuments(documentContext, documents);
        }
        /// <summary>
        /// Removes a public document by id and returns only a bool.
        /// </summary>
        public async Task<bool> Admin_DeletePublicDocument(string id)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_DeletePublicDocument(id);
        }
        /// <summary>
        /// Takes a history request object and returns a single PublicResourceDocumentDto.
        /// </summary>
        public async Task<PublicResourceDocumentDto> Admin_GetPublicDocumentHistory(PublicResourceDocumentHistoryRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetPublicDocumentHistory(request);
        }
        /// <summary>
        /// The opening brace sits on the signature line, and the body still refreshes before
        /// reading the settings.
        /// </summary>
        public async Task<SiteSettingsDto> Admin_GetSiteSettings() {
            await TryRefreshToken(); 
            return await ApiClient.Admin_GetSiteSettings();
        }
        /// <summary>
        /// Each of the site settings updates below takes its own request type and returns bool.
        /// </summary>
        public async Task<bool> Admin_UpdateSiteName(SiteSettingsNameRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateSiteName(request);
        }
        public async Task<bool> Admin_UpdateEULASettings(SiteSettingsEULARequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateEULASettings(request);
        }
        public async Task<bool> Admin_UpdateSiteSettings(GlobalStyleDto request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateSiteSettings(request);
        }
        /// <summary>
        /// The repository DTO is sent as is, and only a bool comes back.
        /// </summary>
        public async Task<bool> Admin_UpdateDocumentRepository(S3DocumentRepositoryDto request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateDocumentRepository(request);
        }
        public async Task<bool> Admin_UpdateEmailSettings(EmailSettingsDto request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateEmailSettings(request);
        }
        /// <summary>
        /// Uses UpdateApiKeysRequest like Admin_UpdateApiIdAndKey, but has no force flag and
        /// returns bool instead of a string.
        /// </summary>
        public async Task<bool> Admin_UpdateS3Keys(UpdateApiKeysRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateS3Keys(request);
        }

        /// <summary>
        /// The admin counterpart of GetChannelUsersByChannel, with the same argument and return
        /// type.
        /// </summary>
        public async Task<List<ChannelUserDto>> Admin_GetChannelUsersByChannel(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetChannelUsersByChannel(channelId);

        }
 
        /// <summary>
        /// Update returns bool, while Admin_CreateChannelUser below returns the created
        /// ChannelUserDto.
        /// </summary>
        public async Task<bool> Admin_UpdateChannelUser(ChannelUserDto channelUserDto)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateChannelUser(channelUserDto);
        }
        public async Task<ChannelUserDto> Admin_CreateChannelUser(ChannelUserDto userDto)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_CreateChannelUser(userDto);
        }
        /// <summary>
        /// The admin counterpart of GetUsers, with the same argument and return type.
        /// </summary>
        public async Task<List<PortalUserSummaryDto>> Admin_GetUsers(string channelId)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_GetUsers(channelId);
        }

        /// <summary>
        /// Takes the same FirmUpdateRequest as UpdateFirm and ModifyFirmUserStatus but calls the
        /// admin client member.
        /// </summary>
        public async Task<bool> Admin_UpdateFirm(FirmUpdateRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_UpdateFirm(request);
        }
        /// <summary>
        /// Returns a SearchChannelUsersResponse, unlike Admin_GetPortalUsers, which takes the same
        /// request type.
        /// </summary>
        public async Task<SearchChannelUsersResponse> Admin_SearchChannelUser(SearchChannelUsersRequest request)
        {
            await TryRefreshToken();
            return await ApiClient.Admin_SearchChannelUser(request);
        }
        /// <summary>
        /// Runs before almost every call in this class. It puts a bearer token on the shared
        /// ApiClient and refreshes that token when it is within two minutes of expiry. Call it
        /// before the ApiClient call, not after, so the request goes out with the token this method
        /// picks.
        /// </summary>
        public async Task TryRefreshToken()
        {
            // The authentication state is read anew on each call. Nothing here caches the user or
            // the expiry between calls.
            var authState = await _authProvider.GetAuthenticationStateAsync();
            // User is a ClaimsPrincipal, and the lookup on the next line takes the first "exp"
            // claim across its identities.
            var user = authState.User;

            //check token validity
            var exp = user.FindFirst(c => c.Type.Equals("exp"))?.Value;
            // With no "exp" claim there is nothing to measure expiry against, so the user is
            // signed out.
            if (string.IsNullOrEmpty(exp))
            {
                // invalid token, need login
                await _authService.Logout();
                // After sign-out the client's token is cleared, so later requests, including those
                // from methods that skip this check, go out with an empty token instead of the
                // previous one.
                ApiClient.AccessToken = "";
                // Returning here does not stop the caller. The wrapper still sends its request,
                // now with the empty token.
                return;
            }

            // exp is read as whole seconds since the Unix epoch. A non-numeric value makes
            // Convert.ToInt64 throw FormatException, and a value outside the range DateTimeOffset
            // can hold makes FromUnixTimeSeconds throw ArgumentOutOfRangeException. Neither is
            // caught here.
            var expTime = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(exp));

            // DateTimeOffset minus DateTime converts the DateTime to a DateTimeOffset.
            // DateTime.UtcNow converts with a zero offset, so both sides are UTC and the
            // difference is exact.
            var timeUTC = DateTime.UtcNow;
            // TotalMinutes keeps the fraction, so exactly 120 seconds left gives 2.0 and still
            // refreshes, while 121 seconds gives about 2.02 and does not.
            var diff = expTime - timeUTC;
            // A token that has already expired gives a negative difference, so it also takes this
            // branch. Example: exp at 10:00:00 and now 09:58:30 gives 1.5 minutes, so it
            // refreshes. Now 09:57:00 gives 3 minutes, so it keeps the current token.
            if (diff.TotalMinutes <= 2)
            {
                // Only SecurityTokenException leads to sign-out. Any other exception from the
                // refresh goes up to the calling method, and its API call is never made.
                try
                {
                    //get refreshed token with context channelid
                    var newToken = await _authService.RefreshToken(this.ChannelContextId);

                    // attach current access token
                    ApiClient.AccessToken = newToken;
                }
                catch (SecurityTokenException) { 
                    // When refresh fails, AccessToken is not changed. The call that follows still
                    // runs with whatever token was attached before.
                    await _authService.Logout();
                }
            }
            else
            {
                // attach current access token
                ApiClient.AccessToken = await ((CustomAuthStateProvider)_authProvider).GetAccessToken();
            }
        }

        /// <summary>
        /// This reads the role claim straight from the current authentication state without calling
        /// TryRefreshToken. It checks the standard role claim type. The claim value must equal the
        /// enum member's name as given by ToString().
        /// </summary>
        public async Task<bool> CurrentUserHasRole(AdministrativeRoleTypeDto roleType)
        {
            // HasClaim checks every identity of the user. It matches the claim type ignoring case
            // but compares the value ordinally, so the role name must match in case too. An enum
            // value with no named member turns into its number and matches only a claim with that
            // number.
            return (await AuthProvider.GetAuthenticationStateAsync()).User.HasClaim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", roleType.ToString());
        }
    }
}
