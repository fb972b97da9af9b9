// Route convention: every method Foo(a, b) sends POST {APIBaseAddress}Foo with the header
// "Authorization: bearer {AccessToken}" and a JSON object body whose property names are the
// parameter names, e.g. GetBatchById(batchId) posts {"batchId":"..."} to api/GetBatchById.
// Bodies and answers are Newtonsoft JSON with JsonSettings; the answer is the JSON of the return
// type. A non-success status throws APIResponseException with the response text.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api
{
    /// <summary>
    /// Typed client for the portal API. Each public method builds an anonymous object from its
    /// arguments, names the route with nameof and hands both to Send, which does the POST, the
    /// status check and the decoding. Because the route comes from nameof, renaming a method
    /// changes the URL it calls, and the method name, letter for letter, is the route sent. One
    /// instance keeps one HttpClient, the base address and the current token for all of its calls.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// The JSON settings of both sides: type names for polymorphic values ($type), limited to
        /// the short names KnownTypesBinder allows.
        /// </summary>
        public static JsonSerializerSettings JsonSettings { get; } = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = KnownTypesBinder.GetKnownTypeBinder()
        };

        /// <summary>
        /// Created once in the constructor and reused for every call. It has no BaseAddress, so
        /// Send builds the full URL itself.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Fixed at construction; it only controls the console line written in Send.
        /// </summary>
        private readonly bool _logRequests;

        /// <param name="baseAddress">The API root, ending in "api/".</param>
        /// <param name="accessToken">The bearer token; may be empty until a user signs in.</param>
        /// <param name="logRequests">Writes each request's route and status to the console.</param>
        public ApiClient(string baseAddress, string accessToken, bool logRequests)
        {
            // Stored as given and later joined to the route by plain concatenation. A base of
            // "api/" plus GetUser gives "api/GetUser", while a base without the trailing slash
            // runs straight into the route name.
            APIBaseAddress = baseAddress;
            // Only stored here; Send reads the property again on every call.
            AccessToken = accessToken;
            _logRequests = logRequests;
            _httpClient = new HttpClient();
        }

        public string APIBaseAddress { get; }
        /// <summary>
        /// Writable so that a token obtained after sign-in can be set on the existing client. Each
        /// request reads it when its header is built, so requests already sent keep the old token.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// Shared by every endpoint method: T is the declared return type and body is the anonymous
        /// argument object. Transport failures and timeouts surface as HttpClient's own exceptions,
        /// not as APIResponseException, so a caller that catches only APIResponseException sees
        /// those exceptions propagate.
        /// </summary>
        private async Task<T> Send<T>(string method, object body)
        {
            // Disposed when the method returns, as is the response below. Because the anonymous
            // object's property types equal the parameter types, JsonSettings writes a $type entry
            // only for a nested value whose runtime type differs from its declared type.
            using var request = new HttpRequestMessage(HttpMethod.Post, APIBaseAddress + method)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json")
            };
            // TryAddWithoutValidation skips header format checks, so the token goes out exactly as
            // stored. With an empty or null token the header value is just "bearer ".
            request.Headers.TryAddWithoutValidation("Authorization", "bearer " + AccessToken);
            // The default completion option buffers the whole response before this await returns.
            using var response = await _httpClient.SendAsync(request);
            // Read before the status check so that the error path can carry the server's text.
            var text = await response.Content.ReadAsStringAsync();
            // Logs only the full URL and the numeric status, for example "-> 401"; bodies and the
            // token are never written.
            if (_logRequests)
            {
                Console.WriteLine($"POST {request.RequestUri} -> {(int)response.StatusCode}");
            }
            // True only for statuses 200 through 299; every other status throws below.
            if (!response.IsSuccessStatusCode)
            {
                // Thrown after logging, so a failing call still leaves its console line when
                // logging is on.
                throw new APIResponseException(response.StatusCode, text);
            }
            // Decoded with the same settings as the request. A literal null answer gives null for
            // reference types, and [] gives an empty list.
            return JsonConvert.DeserializeObject<T>(text, JsonSettings);
        }

        /// <summary>
        /// Body {"id":"..."}; a JSON null answer leaves the caller a null UserChannelDto.
        /// </summary>
        public Task<UserChannelDto> GetUserChannel(string id) => Send<UserChannelDto>(nameof(GetUserChannel), new { id });
        /// <summary>
        /// Body {"id":"..."}, decoded into one ChannelStyleDto.
        /// </summary>
        public Task<ChannelStyleDto> GetChannelBaseStyle(string id) => Send<ChannelStyleDto>(nameof(GetChannelBaseStyle), new { id });
        /// <summary>
        /// Sends channelId. An answer of [] decodes to an empty list, and null decodes to a null
        /// reference.
        /// </summary>
        public Task<List<ChannelDocumentDto>> GetChannelDocument(string channelId) => Send<List<ChannelDocumentDto>>(nameof(GetChannelDocument), new { channelId });
        /// <summary>
        /// The answer is read as a bare JSON number such as 3.
        /// </summary>
        public Task<int> GetChannelVersion(string id) => Send<int>(nameof(GetChannelVersion), new { id });
        /// <summary>
        /// The answer is read as a JSON string, so the server must send it quoted, for example
        /// "abc" with the quotes.
        /// </summary>
        public Task<string> GetChannelIdFromAlias(string alias) => Send<string>(nameof(GetChannelIdFromAlias), new { alias });
        /// <summary>
        /// The property name submittalId comes from the parameter name, so renaming the parameter
        /// renames the JSON property.
        /// </summary>
        public Task<ChannelContextDto> GetSubmittalChannelContext(string submittalId) => Send<ChannelContextDto>(nameof(GetSubmittalChannelContext), new { submittalId });
        /// <summary>
        /// Same body as GetSubmittalDetailsContext, but a different route and a different answer
        /// type.
        /// </summary>
        public Task<AdminSubmittalDetailContextDto> GetPriviledgedSubmittalDetailContext(string submittalId) => Send<AdminSubmittalDetailContextDto>(nameof(GetPriviledgedSubmittalDetailContext), new { submittalId });
        public Task<SubmittalDetailContextDto> GetSubmittalDetailsContext(string submittalId) => Send<SubmittalDetailContextDto>(nameof(GetSubmittalDetailsContext), new { submittalId });
        /// <summary>
        /// Returns full BatchTypeDto objects, while GetBatchTypeSummariesForChannel returns the
        /// summary type for the same argument.
        /// </summary>
        public Task<List<BatchTypeDto>> GetBatchTypesForChannel(string channelId) => Send<List<BatchTypeDto>>(nameof(GetBatchTypesForChannel), new { channelId });
        public Task<List<BatchTypeSummaryDto>> GetBatchTypeSummariesForChannel(string channelId) => Send<List<BatchTypeSummaryDto>>(nameof(GetBatchTypeSummariesForChannel), new { channelId });
        /// <summary>
        /// Same body and answer type as the line above; only the route differs.
        /// </summary>
        public Task<List<BatchTypeSummaryDto>> GetUserAccessibleBatchTypeSummariesForChannel(string channelId) => Send<List<BatchTypeSummaryDto>>(nameof(GetUserAccessibleBatchTypeSummariesForChannel), new { channelId });
        /// <summary>
        /// Sends its argument under the property batchId; the answer is one BatchTypeDto.
        /// </summary>
        public Task<BatchTypeDto> GetBatchType(string batchId) => Send<BatchTypeDto>(nameof(GetBatchType), new { batchId });
        /// <summary>
        /// Properties are written in parameter order: {"channelId":"c","batchTypeId":"t"}.
        /// </summary>
        public Task<List<BatchSummaryDto>> GetBatchSummariesForBatchType(string channelId, string batchTypeId) => Send<List<BatchSummaryDto>>(nameof(GetBatchSummariesForBatchType), new { channelId, batchTypeId });
        /// <summary>
        /// Same two properties as GetBatchSummariesForBatchType, decoded into BatchTypeBatchDto
        /// items.
        /// </summary>
        public Task<List<BatchTypeBatchDto>> GetBatchesByBatchType(string channelId, string batchTypeId) => Send<List<BatchTypeBatchDto>>(nameof(GetBatchesByBatchType), new { channelId, batchTypeId });
        /// <summary>
        /// Sends {"batchId":...}, whereas Admin_GetBatch takes its value under the property id
        /// instead.
        /// </summary>
        public Task<BatchDto> GetBatchById(string batchId) => Send<BatchDto>(nameof(GetBatchById), new { batchId });
        /// <summary>
        /// submittalNumber is sent as a string, so leading zeros such as "007" survive.
        /// </summary>
        public Task<List<BatchSummaryDto>> GetBatchesBySubmittalNumber(string channelId, string submittalNumber) => Send<List<BatchSummaryDto>>(nameof(GetBatchesBySubmittalNumber), new { channelId, submittalNumber });
        public Task<List<BatchSubmittalSummaryDto>> GetBatchSubmittals(string batchId) => Send<List<BatchSubmittalSummaryDto>>(nameof(GetBatchSubmittals), new { batchId });
        /// <summary>
        /// The request DTO is nested, giving {"request":{...}} rather than the DTO's fields at the
        /// top level.
        /// </summary>
        public Task<List<BatchSubmittalSummaryDto>> GetAvailableBatchSubmittals(GetBatchRequest request) => Send<List<BatchSubmittalSummaryDto>>(nameof(GetAvailableBatchSubmittals), new { request });
        /// <summary>
        /// The answer is a JSON object whose keys and values both decode as strings.
        /// </summary>
        public Task<Dictionary<string, string>> GetBatchableSubmittalCountByApplication(GetBatchRequest request) => Send<Dictionary<string, string>>(nameof(GetBatchableSubmittalCountByApplication), new { request });
        /// <summary>
        /// Nested under model, although GetAvailableBatchSubmittals sends the same GetBatchRequest
        /// under request.
        /// </summary>
        public Task<BatchDto> CreateBatch(GetBatchRequest model) => Send<BatchDto>(nameof(CreateBatch), new { model });
        /// <summary>
        /// Sends {"batchId":"...","model":{...}}, so the id travels beside the update, not inside
        /// it.
        /// </summary>
        public Task<BatchDto> UpdateBatch(string batchId, BatchUpdateRequest model) => Send<BatchDto>(nameof(UpdateBatch), new { batchId, model });
        /// <summary>
        /// The answer is a bare JSON true or false.
        /// </summary>
        public Task<bool> UpdateBatchSubmittalProperty(BatchSubmittalPropertyUpdateRequest request) => Send<bool>(nameof(UpdateBatchSubmittalProperty), new { request });
        /// <summary>
        /// Nested as request; the answer decodes into a BatchExportFileResponse object.
        /// </summary>
        public Task<BatchExportFileResponse> GenerateBatchExportFile(BatchExportRequest request) => Send<BatchExportFileResponse>(nameof(GenerateBatchExportFile), new { request });
        /// <summary>
        /// submittalIds goes out as a JSON array, so an empty list sends [] and a null list sends
        /// null.
        /// </summary>
        public Task<BatchDto> AddSubmittalsToBatch(string batchId, List<string> submittalIds) => Send<BatchDto>(nameof(AddSubmittalsToBatch), new { batchId, submittalIds });
        /// <summary>
        /// Removes one id per call, whereas AddSubmittalsToBatch takes a list.
        /// </summary>
        public Task<BatchDto> RemoveSubmittalFromBatch(string batchId, string submittalId) => Send<BatchDto>(nameof(RemoveSubmittalFromBatch), new { batchId, submittalId });
        /// <summary>
        /// Two properties: channelId and the nested applicationSearchRequest object.
        /// </summary>
        public Task<List<ApplicationSummaryDto>> GetApplicationsByServiceArea(string channelId, ApplicationSearchRequestDto applicationSearchRequest) => Send<List<ApplicationSummaryDto>>(nameof(GetApplicationsByServiceArea), new { channelId, applicationSearchRequest });
        /// <summary>
        /// version is a string here, so it is sent quoted, such as "2"; Admin_GetApplicationDetails
        /// sends an int as a bare 2.
        /// </summary>
        public Task<ApplicationDetailsDto> GetApplicationDetails(string channelId, string id, string version) => Send<ApplicationDetailsDto>(nameof(GetApplicationDetails), new { channelId, id, version });
        public Task<ApplicationDetailsDto> GetSubmittalApplicationDetails(string submittalId) => Send<ApplicationDetailsDto>(nameof(GetSubmittalApplicationDetails), new { submittalId });
        public Task<List<string>> GetManufacturers(string channelId, string systemId) => Send<List<string>>(nameof(GetManufacturers), new { channelId, systemId });
        /// <summary>
        /// Five properties in parameter order, with systemConfigurationTopDownSearch written as a
        /// JSON array.
        /// </summary>
        public Task<List<SystemConfigurationWithValueDto>> SearchTopDown(string channelId, string submittalId, string projectOpportunityGuid, List<SystemConfigurationTopDownSearch> systemConfigurationTopDownSearch, Evaluation evaluation) => Send<List<SystemConfigurationWithValueDto>>(nameof(SearchTopDown), new { channelId, submittalId, projectOpportunityGuid, systemConfigurationTopDownSearch, evaluation });
        public Task<SystemTypeDto> GetSystemType(string channelId, string systemTypeName) => Send<SystemTypeDto>(nameof(GetSystemType), new { channelId, systemTypeName });
        /// <summary>
        /// GetSystemTypes, WorkflowGetSystemTypes and Admin_GetSystemTypes send the same
        /// {"channelId":...} to three routes.
        /// </summary>
        public Task<List<SystemTypeDto>> GetSystemTypes(string channelId) => Send<List<SystemTypeDto>>(nameof(GetSystemTypes), new { channelId });
        public Task<List<SystemTypeDto>> GetSystemTypesForSubmittal(string submittalId) => Send<List<SystemTypeDto>>(nameof(GetSystemTypesForSubmittal), new { submittalId });
        /// <summary>
        /// The property keeps the parameter's casing, createSubmittalDTO, capital DTO included;
        /// WorkflowCreateNew sends the same name to its own route.
        /// </summary>
        public Task<SubmittalDto> CreateNew(CreateSubmittalRequest createSubmittalDTO) => Send<SubmittalDto>(nameof(CreateNew), new { createSubmittalDTO });
        public Task<bool> UpdateSubmittalName(UpdateSubmittalNameRequest request) => Send<bool>(nameof(UpdateSubmittalName), new { request });
        /// <summary>
        /// Nested as submittalApplicationSelectionDto, whereas WorkflowSelectApplication sends the
        /// same request type under request.
        /// </summary>
        public Task<SubmittalDto> SelectApplication(SubmittalApplicationSelectionRequest submittalApplicationSelectionDto) => Send<SubmittalDto>(nameof(SelectApplication), new { submittalApplicationSelectionDto });
        /// <summary>
        /// Nested as submittalApplicationQualifierRequest, the same name that
        /// WorkflowUpdateApplicationQualifiers uses.
        /// </summary>
        public Task<SubmittalDto> UpdateApplicationQualifiers(SubmittalQualifierRequest submittalApplicationQualifierRequest) => Send<SubmittalDto>(nameof(UpdateApplicationQualifiers), new { submittalApplicationQualifierRequest });
        /// <summary>
        /// Same request type as UpdateApplicationQualifiers, but nested as
        /// submittalQualifierRequest.
        /// </summary>
        public Task<SubmittalDto> UpdateChannelQualifiers(SubmittalQualifierRequest submittalQualifierRequest) => Send<SubmittalDto>(nameof(UpdateChannelQualifiers), new { submittalQualifierRequest });
        public Task<List<OpportunityDto>> GetQualifiedOpportunities(string submittalId) => Send<List<OpportunityDto>>(nameof(GetQualifiedOpportunities), new { submittalId });
        /// <summary>
        /// Nested as createMeasureRequest, whereas WorkflowCreateMeasure sends the same type under
        /// request.
        /// </summary>
        public Task<MeasureDto> CreateMeasure(CreateMeasureRequest createMeasureRequest) => Send<MeasureDto>(nameof(CreateMeasure), new { createMeasureRequest });
        /// <summary>
        /// Nested as updateMeasureRequest, whereas WorkflowUpdateMeasure uses request.
        /// </summary>
        public Task<MeasureDto> UpdateMeasure(UpdateMeasureRequest updateMeasureRequest) => Send<MeasureDto>(nameof(UpdateMeasure), new { updateMeasureRequest });
        /// <summary>
        /// Nested as deleteMeasureRequest; the answer is a bare boolean.
        /// </summary>
        public Task<bool> DeleteMeasure(DeleteMeasureRequest deleteMeasureRequest) => Send<bool>(nameof(DeleteMeasure), new { deleteMeasureRequest });
        public Task<bool> UpdateSubmittalSignature(UpdateSubmittalSignatureRequest updateSignatureRequest) => Send<bool>(nameof(UpdateSubmittalSignature), new { updateSignatureRequest });
        /// <summary>
        /// Takes a SearchUtilityAccountsRequest; WorkflowSearchAccountsByAddress returns the same
        /// result type from a UtilityAccountAddressSearchRequest.
        /// </summary>
        public Task<List<SearchUtilityAccountsResult>> SearchAccountsByAddress(SearchUtilityAccountsRequest searchUtilityAccountsRequest) => Send<List<SearchUtilityAccountsResult>>(nameof(SearchAccountsByAddress), new { searchUtilityAccountsRequest });
        /// <summary>
        /// SelectAccount and ValidateAccount both decode into ValidateAccountResponseDto.
        /// </summary>
        public Task<ValidateAccountResponseDto> SelectAccount(SelectAccountRequest selectAccountRequest) => Send<ValidateAccountResponseDto>(nameof(SelectAccount), new { selectAccountRequest });
        public Task<ValidateAccountResponseDto> ValidateAccount(ValidateAccountRequest validateAccountRequest) => Send<ValidateAccountResponseDto>(nameof(ValidateAccount), new { validateAccountRequest });
        /// <summary>
        /// Nested as submittalDto, although the type is SubmittalDetailsAdminDto.
        /// </summary>
        public Task<bool> UpsertSubmittalFromDetailsDto(SubmittalDetailsAdminDto submittalDto) => Send<bool>(nameof(UpsertSubmittalFromDetailsDto), new { submittalDto });
        /// <summary>
        /// Same body {"id":...} as GetRefreshedSubmittal; only the route differs.
        /// </summary>
        public Task<SubmittalDto> GetSubmittal(string id) => Send<SubmittalDto>(nameof(GetSubmittal), new { id });
        public Task<SubmittalDto> GetRefreshedSubmittal(string id) => Send<SubmittalDto>(nameof(GetRefreshedSubmittal), new { id });
        /// <summary>
        /// GetPrivilegedSubmittalDashboardDtos takes the same request and answer types on its own
        /// route.
        /// </summary>
        public Task<GetSubmittalResponseDto> GetSubmittalDashboardDtos(GetSubmittalRequestDto request) => Send<GetSubmittalResponseDto>(nameof(GetSubmittalDashboardDtos), new { request });
        public Task<GetSubmittalResponseDto> GetPrivilegedSubmittalDashboardDtos(GetSubmittalRequestDto request) => Send<GetSubmittalResponseDto>(nameof(GetPrivilegedSubmittalDashboardDtos), new { request });
        /// <summary>
        /// GetSubmittalDetail and GetSubmittalDetailAdmin send the same id and decode different
        /// detail types.
        /// </summary>
        public Task<SubmittalDetailsDto> GetSubmittalDetail(string id) => Send<SubmittalDetailsDto>(nameof(GetSubmittalDetail), new { id });
        public Task<SubmittalDetailsAdminDto> GetSubmittalDetailAdmin(string id) => Send<SubmittalDetailsAdminDto>(nameof(GetSubmittalDetailAdmin), new { id });
        public Task<SubmittalDto> UpdateSubmittalStatus(SubmitSubmittalRequest submitSubmittalRequest) => Send<SubmittalDto>(nameof(UpdateSubmittalStatus), new { submitSubmittalRequest });
        /// <summary>
        /// AddSubmittalNote and EditSubmittalNote share UpdateSubmittalNotesRequest, so the route
        /// is the only difference in what is sent.
        /// </summary>
        public Task<ConversationNoteDto> AddSubmittalNote(UpdateSubmittalNotesRequest request) => Send<ConversationNoteDto>(nameof(AddSubmittalNote), new { request });
        public Task<ConversationNoteDto> EditSubmittalNote(UpdateSubmittalNotesRequest request) => Send<ConversationNoteDto>(nameof(EditSubmittalNote), new { request });
        /// <summary>
        /// ProcessConstraints, ValidateSubmittal and ValidateAndProcessSubmittal send an identical
        /// body; only the route differs.
        /// </summary>
        public Task<bool> ProcessConstraints(SubmittalRequestDto request) => Send<bool>(nameof(ProcessConstraints), new { request });
        public Task<bool> ValidateSubmittal(SubmittalRequestDto request) => Send<bool>(nameof(ValidateSubmittal), new { request });
        public Task<bool> ValidateAndProcessSubmittal(SubmittalRequestDto request) => Send<bool>(nameof(ValidateAndProcessSubmittal), new { request });
        public Task<List<BatchSubmittalSummaryDto>> GetChannelSubmittalBatchSummaries(string channelId) => Send<List<BatchSubmittalSummaryDto>>(nameof(GetChannelSubmittalBatchSummaries), new { channelId });
        /// <summary>
        /// Sends channelFirmId plus a nested dateRange object.
        /// </summary>
        public Task<SubmittalStatisticsResponse> GetChannelFirmSubmittalStats(string channelFirmId, DateRangeDto dateRange) => Send<SubmittalStatisticsResponse>(nameof(GetChannelFirmSubmittalStats), new { channelFirmId, dateRange });
        public Task<bool> RemoveSubmittal(string submittalId) => Send<bool>(nameof(RemoveSubmittal), new { submittalId });
        public Task<SubmittalStatusCheckResponse> GetSubmittalStatus(SubmittalStatusCheckRequest submittalStatusCheckRequest) => Send<SubmittalStatusCheckResponse>(nameof(GetSubmittalStatus), new { submittalStatusCheckRequest });
        /// <summary>
        /// searchString is sent as given; the answer is a JSON array of strings.
        /// </summary>
        public Task<List<string>> QueryPlacesApi(string searchString) => Send<List<string>>(nameof(QueryPlacesApi), new { searchString });
        /// <summary>
        /// Nested as requestData; ListEvents sends the same request type under the same name.
        /// </summary>
        public Task<List<SubmittalFileUploadGroupDto>> GetSubmittalFileUploadGroups(SubmittalFileUploadGroupRequest requestData) => Send<List<SubmittalFileUploadGroupDto>>(nameof(GetSubmittalFileUploadGroups), new { requestData });
        public Task<SubmittalFileUploadGroupDto> GetSubmittalFileUploadGroup(string id) => Send<SubmittalFileUploadGroupDto>(nameof(GetSubmittalFileUploadGroup), new { id });
        /// <summary>
        /// documents becomes a JSON object keyed by the dictionary keys with base64 values. Every 3
        /// bytes of a file grow to 4 characters, so a 3 MB file adds about 4 MB to the body.
        /// </summary>
        public Task<SubmittalFileUploadProcessedResultsDto> UploadGroupFile(SubmittalFileUploadGroupRequest requestContext, Dictionary<string, byte[]> documents) => Send<SubmittalFileUploadProcessedResultsDto>(nameof(UploadGroupFile), new { requestContext, documents });
        public Task<List<SubmittalFileUploadChannelEventDto>> ListEvents(SubmittalFileUploadGroupRequest requestData) => Send<List<SubmittalFileUploadChannelEventDto>>(nameof(ListEvents), new { requestData });
        public Task<List<FirmDto>> GetFirms(string channelId) => Send<List<FirmDto>>(nameof(GetFirms), new { channelId });
        public Task<ChannelFirmDetailsDto> GetChannelFirmDetails(string channelFirmId) => Send<ChannelFirmDetailsDto>(nameof(GetChannelFirmDetails), new { channelFirmId });
        public Task<ChannelFirmMemberSearchResult> SearchChannelFirmMembers(SearchChannelFirmMembersRequest request) => Send<ChannelFirmMemberSearchResult>(nameof(SearchChannelFirmMembers), new { request });
        public Task<ChannelFirmSearchResult> SearchFirms(FirmSearchRequest request) => Send<ChannelFirmSearchResult>(nameof(SearchFirms), new { request });
        public Task<List<ChannelFirmDto>> GetFirmsFromChannel(string channelId) => Send<List<ChannelFirmDto>>(nameof(GetFirmsFromChannel), new { channelId });
        public Task<ChannelFirmDto> GetChannelFirm(string channelFirmId) => Send<ChannelFirmDto>(nameof(GetChannelFirm), new { channelFirmId });
        public Task<List<DocumentDto>> ListSubmittalDocuments(string submittalId) => Send<List<DocumentDto>>(nameof(ListSubmittalDocuments), new { submittalId });
        /// <summary>
        /// Same document encoding as UploadGroupFile: base64 values inside a JSON object keyed as
        /// in the dictionary.
        /// </summary>
        public Task<List<DocumentDto>> UploadDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents) => Send<List<DocumentDto>>(nameof(UploadDocuments), new { documentContext, documents });
        public Task<bool> UpdateDocumentProperties(UpdateDocumentPropertiesRequest documentProperties) => Send<bool>(nameof(UpdateDocumentProperties), new { documentProperties });
        /// <summary>
        /// Removes by document id; WorkflowRemoveDocument sends the same body to a separate route.
        /// </summary>
        public Task<bool> RemoveDocument(string id) => Send<bool>(nameof(RemoveDocument), new { id });
        /// <summary>
        /// The answer must be a base64 JSON string, which Newtonsoft decodes into the byte array.
        /// </summary>
        public Task<byte[]> GetDocumentData(string id) => Send<byte[]>(nameof(GetDocumentData), new { id });
        public Task<DocumentResponse> GetDocument(string id) => Send<DocumentResponse>(nameof(GetDocument), new { id });
        /// <summary>
        /// Nested as channelUser; the answer decodes into a ChannelUserDto.
        /// </summary>
        public Task<ChannelUserDto> SetUserAcceptedEULAVersion(ChannelUserDto channelUser) => Send<ChannelUserDto>(nameof(SetUserAcceptedEULAVersion), new { channelUser });
        public Task<InviteUserResponse> InvitePortalUser(PortalUserInviteRequestDto request) => Send<InviteUserResponse>(nameof(InvitePortalUser), new { request });
        /// <summary>
        /// PasswordResetRequest sends the same PasswordResetRequestDto under the same name to its
        /// own route.
        /// </summary>
        public Task<bool> SendPasswordReset(PasswordResetRequestDto request) => Send<bool>(nameof(SendPasswordReset), new { request });
        public Task<bool> ResetPassword(ResetPasswordRequest request) => Send<bool>(nameof(ResetPassword), new { request });
        /// <summary>
        /// Admin_GetChannelUsersByChannel sends the same body to its own route.
        /// </summary>
        public Task<List<ChannelUserDto>> GetChannelUsersByChannel(string channelId) => Send<List<ChannelUserDto>>(nameof(GetChannelUsersByChannel), new { channelId });
        /// <summary>
        /// GetToken and GetPasswordResetToken send the same {"tokenId":...} body and decode
        /// different response types.
        /// </summary>
        public Task<GetTokenResponse> GetToken(string tokenId) => Send<GetTokenResponse>(nameof(GetToken), new { tokenId });
        public Task<ResetPasswordTokenResponse> GetPasswordResetToken(string tokenId) => Send<ResetPasswordTokenResponse>(nameof(GetPasswordResetToken), new { tokenId });
        public Task<List<UserActionTokenDto>> GetTokens(string channelId) => Send<List<UserActionTokenDto>>(nameof(GetTokens), new { channelId });
        public Task<UserActionTokenResponse> SearchTokens(UserActionTokenRequest request) => Send<UserActionTokenResponse>(nameof(SearchTokens), new { request });
        public Task<bool> DeleteToken(string tokenId) => Send<bool>(nameof(DeleteToken), new { tokenId });
        public Task<bool> CreatePortalUser(NewUserRequest request) => Send<bool>(nameof(CreatePortalUser), new { request });
        /// <summary>
        /// Admin_GetUsers sends the same channelId to its own route and decodes the same list type.
        /// </summary>
        public Task<List<PortalUserSummaryDto>> GetUsers(string channelId) => Send<List<PortalUserSummaryDto>>(nameof(GetUsers), new { channelId });
        /// <summary>
        /// Nested as request, unlike GetUsers, which sends a bare channelId.
        /// </summary>
        public Task<PortalUserDetailsDto> GetUser(PortalUserDetailsRequest request) => Send<PortalUserDetailsDto>(nameof(GetUser), new { request });
        /// <summary>
        /// FirmUpdateRequest goes to three routes: this one answers a ChannelFirmDto, while
        /// UpdateFirm and Admin_UpdateFirm answer a boolean.
        /// </summary>
        public Task<ChannelFirmDto> ModifyFirmUserStatus(FirmUpdateRequest request) => Send<ChannelFirmDto>(nameof(ModifyFirmUserStatus), new { request });
        public Task<bool> UpdateFirm(FirmUpdateRequest request) => Send<bool>(nameof(UpdateFirm), new { request });
        public Task<ChannelFirmDto> RemoveFirmUser(RemoveFirmUserRequest request) => Send<ChannelFirmDto>(nameof(RemoveFirmUser), new { request });
        /// <summary>
        /// Admin_GetFirmAttributes is the same call on its own route.
        /// </summary>
        public Task<List<FirmAttributeDto>> GetFirmAttributes(string channelId) => Send<List<FirmAttributeDto>>(nameof(GetFirmAttributes), new { channelId });
        public Task<bool> UpdateUserRoles(UserRoleUpdateRequest request) => Send<bool>(nameof(UpdateUserRoles), new { request });
        /// <summary>
        /// Same body and answer type as GetChannelFirmDetails; only the route differs.
        /// </summary>
        public Task<ChannelFirmDetailsDto> GetFirmDetails(string channelFirmId) => Send<ChannelFirmDetailsDto>(nameof(GetFirmDetails), new { channelFirmId });
        public Task<List<ChannelUserDto>> GetFirmMembers(string channelFirmId) => Send<List<ChannelUserDto>>(nameof(GetFirmMembers), new { channelFirmId });
        public Task<ChannelFirmDetailsDto> UpdateFirmProfile(UpdateFirmRequest request) => Send<ChannelFirmDetailsDto>(nameof(UpdateFirmProfile), new { request });
        public Task<bool> UpdateFirmContacts(UpdateFirmContactsRequest request) => Send<bool>(nameof(UpdateFirmContacts), new { request });
        /// <summary>
        /// Two top-level strings, {"channelFirmId":...,"primaryContact":...}, with no wrapper
        /// object.
        /// </summary>
        public Task<bool> UpdateFirmPrimaryContact(string channelFirmId, string primaryContact) => Send<bool>(nameof(UpdateFirmPrimaryContact), new { channelFirmId, primaryContact });
        /// <summary>
        /// UpdateFirmMemberRequest feeds three routes, and only InviteFirmMember decodes something
        /// other than a boolean.
        /// </summary>
        public Task<bool> RemoveFirmMember(UpdateFirmMemberRequest request) => Send<bool>(nameof(RemoveFirmMember), new { request });
        public Task<bool> UpdateFirmMemberPermission(UpdateFirmMemberRequest request) => Send<bool>(nameof(UpdateFirmMemberPermission), new { request });
        public Task<UpdateFirmMemberResponse> InviteFirmMember(UpdateFirmMemberRequest request) => Send<UpdateFirmMemberResponse>(nameof(InviteFirmMember), new { request });
        /// <summary>
        /// Takes the DTO that FirmRegistrationRequestViewModel wraps, so a caller passes its
        /// _model, nested here as request.
        /// </summary>
        public Task<bool> RequestFirmRegistration(FirmRegistrationRequestDto request) => Send<bool>(nameof(RequestFirmRegistration), new { request });
        /// <summary>
        /// Returns the same DTO type as a list, ready to be wrapped one by one in
        /// FirmRegistrationRequestViewModel.
        /// </summary>
        public Task<List<FirmRegistrationRequestDto>> GetFirmRegistrationRequests(string channelId) => Send<List<FirmRegistrationRequestDto>>(nameof(GetFirmRegistrationRequests), new { channelId });
        public Task<LinkToFirmResponse> LinkUserToFirm(LinkToFirmRequest request) => Send<LinkToFirmResponse>(nameof(LinkUserToFirm), new { request });
        public Task<List<FirmDto>> GetUnlinkedFirms(string channelId) => Send<List<FirmDto>>(nameof(GetUnlinkedFirms), new { channelId });
        public Task<bool> CreateRegisteredFirm(CreateFirmRequest request) => Send<bool>(nameof(CreateRegisteredFirm), new { request });
        public Task<bool> RemoveFirmRegistrationRequest(RemoveFirmRegistrationRequest request) => Send<bool>(nameof(RemoveFirmRegistrationRequest), new { request });
        /// <summary>
        /// QueryChartData takes the same request type but decodes a chart response.
        /// </summary>
        public Task<SubmittalStatisticsResponseDto> QuerySubmittalStatistics(SubmittalStatisticsRequestDto request) => Send<SubmittalStatisticsResponseDto>(nameof(QuerySubmittalStatistics), new { request });
        public Task<ApplicationsToDateChartResponseDto> QueryChartData(SubmittalStatisticsRequestDto request) => Send<ApplicationsToDateChartResponseDto>(nameof(QueryChartData), new { request });
        /// <summary>
        /// Same body as CreateNew, including the property name createSubmittalDTO, on a separate
        /// route.
        /// </summary>
        public Task<SubmittalDto> WorkflowCreateNew(CreateSubmittalRequest createSubmittalDTO) => Send<SubmittalDto>(nameof(WorkflowCreateNew), new { createSubmittalDTO });
        /// <summary>
        /// The response type is written with its Workflow namespace, so the answer decodes into
        /// that type specifically.
        /// </summary>
        public Task<Shared.Model.Workflow.ValidateCustomerEligibilityResponse> ValidateCustomerEligibility(ValidateCustomerEligibilityRequest request) => Send<Shared.Model.Workflow.ValidateCustomerEligibilityResponse>(nameof(ValidateCustomerEligibility), new { request });
        /// <summary>
        /// ExecuteProcess sends the same StepValidationRequest and decodes the same
        /// StepValidationResponse on its own route.
        /// </summary>
        public Task<Shared.Model.Workflow.StepValidationResponse> ValidateAndProcessStep(StepValidationRequest request) => Send<Shared.Model.Workflow.StepValidationResponse>(nameof(ValidateAndProcessStep), new { request });
        public Task<Shared.Model.Workflow.StepValidationResponse> ExecuteProcess(StepValidationRequest request) => Send<Shared.Model.Workflow.StepValidationResponse>(nameof(ExecuteProcess), new { request });
        /// <summary>
        /// This route and the next five, covering form, measure and application documents, all take
        /// a DocumentUpdateRequest nested as request and answer a boolean.
        /// </summary>
        public Task<bool> UpdateFormDocuments(DocumentUpdateRequest request) => Send<bool>(nameof(UpdateFormDocuments), new { request });
        public Task<bool> RemoveFormDocument(DocumentUpdateRequest request) => Send<bool>(nameof(RemoveFormDocument), new { request });
        public Task<bool> UpdateMeasureDocument(DocumentUpdateRequest request) => Send<bool>(nameof(UpdateMeasureDocument), new { request });
        public Task<bool> RemoveMeasureDocument(DocumentUpdateRequest request) => Send<bool>(nameof(RemoveMeasureDocument), new { request });
        public Task<bool> UpdateApplicationDocument(DocumentUpdateRequest request) => Send<bool>(nameof(UpdateApplicationDocument), new { request });
        public Task<bool> RemoveApplicationDocument(DocumentUpdateRequest request) => Send<bool>(nameof(RemoveApplicationDocument), new { request });
        public Task<SubmittalDto> WorkflowGetRefreshedSubmittal(string id) => Send<SubmittalDto>(nameof(WorkflowGetRefreshedSubmittal), new { id });
        /// <summary>
        /// Two properties, channelId and id; unlike GetApplicationDetails, no version is sent.
        /// </summary>
        public Task<ApplicationDetailsDto> WorkflowGetApplicationDetails(string channelId, string id) => Send<ApplicationDetailsDto>(nameof(WorkflowGetApplicationDetails), new { channelId, id });
        /// <summary>
        /// Nested as request, not as submittalApplicationSelectionDto as in SelectApplication.
        /// </summary>
        public Task<SubmittalDto> WorkflowSelectApplication(SubmittalApplicationSelectionRequest request) => Send<SubmittalDto>(nameof(WorkflowSelectApplication), new { request });
        public Task<List<ApplicationSummaryDto>> ValidateApplicationsByServiceArea(ValidateApplicationRequestDto request) => Send<List<ApplicationSummaryDto>>(nameof(ValidateApplicationsByServiceArea), new { request });
        public Task<SubmittalDto> WorkflowUpdateApplicationQualifiers(SubmittalQualifierRequest submittalApplicationQualifierRequest) => Send<SubmittalDto>(nameof(WorkflowUpdateApplicationQualifiers), new { submittalApplicationQualifierRequest });
        public Task<List<OpportunityDto>> WorkflowGetQualifiedOpportunities(string submittalId) => Send<List<OpportunityDto>>(nameof(WorkflowGetQualifiedOpportunities), new { submittalId });
        public Task<MeasureDto> WorkflowCreateMeasure(CreateMeasureRequest request) => Send<MeasureDto>(nameof(WorkflowCreateMeasure), new { request });
        public Task<MeasureDto> WorkflowUpdateMeasure(UpdateMeasureRequest request) => Send<MeasureDto>(nameof(WorkflowUpdateMeasure), new { request });
        public Task<bool> WorkflowDeleteMeasure(DeleteMeasureRequest request) => Send<bool>(nameof(WorkflowDeleteMeasure), new { request });
        public Task<List<SearchUtilityAccountsResult>> WorkflowSearchAccountsByAddress(UtilityAccountAddressSearchRequest request) => Send<List<SearchUtilityAccountsResult>>(nameof(WorkflowSearchAccountsByAddress), new { request });
        public Task<bool> ClearWorkflowProcessData(CleanseProcessDataRequest request) => Send<bool>(nameof(ClearWorkflowProcessData), new { request });
        /// <summary>
        /// Same base64 document encoding as UploadDocuments, on the workflow route.
        /// </summary>
        public Task<List<DocumentDto>> WorkflowUploadDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents) => Send<List<DocumentDto>>(nameof(WorkflowUploadDocuments), new { documentContext, documents });
        public Task<bool> WorkflowRemoveDocument(string id) => Send<bool>(nameof(WorkflowRemoveDocument), new { id });
        /// <summary>
        /// Same two properties as GetManufacturers, on the workflow route.
        /// </summary>
        public Task<List<string>> WorkflowGetManufacturers(string channelId, string systemId) => Send<List<string>>(nameof(WorkflowGetManufacturers), new { channelId, systemId });
        /// <summary>
        /// Same five properties, in the same order, as SearchTopDown.
        /// </summary>
        public Task<List<SystemConfigurationWithValueDto>> WorkflowSearchTopDown(string channelId, string submittalId, string projectOpportunityGuid, List<SystemConfigurationTopDownSearch> systemConfigurationTopDownSearch, Evaluation evaluation) => Send<List<SystemConfigurationWithValueDto>>(nameof(WorkflowSearchTopDown), new { channelId, submittalId, projectOpportunityGuid, systemConfigurationTopDownSearch, evaluation });
        public Task<List<SystemTypeDto>> WorkflowGetSystemTypes(string channelId) => Send<List<SystemTypeDto>>(nameof(WorkflowGetSystemTypes), new { channelId });
        public Task<bool> PasswordResetRequest(PasswordResetRequestDto request) => Send<bool>(nameof(PasswordResetRequest), new { request });
        /// <summary>
        /// An empty anonymous object, so the body is {} while the auth header is still sent.
        /// </summary>
        public Task<List<ChannelDto>> Admin_GetChannels() => Send<List<ChannelDto>>(nameof(Admin_GetChannels), new { });
        public Task<List<ChannelWorkspaceDto>> Admin_GetChannelWorkspaces() => Send<List<ChannelWorkspaceDto>>(nameof(Admin_GetChannelWorkspaces), new { });
        /// <summary>
        /// The answer is read as a quoted JSON string.
        /// </summary>
        public Task<string> Admin_GetWorkspaceChannelHash(string channelId) => Send<string>(nameof(Admin_GetWorkspaceChannelHash), new { channelId });
        public Task<WorkspaceHashesResponse> Admin_GetChannelWorkspaceHashes(string channelId) => Send<WorkspaceHashesResponse>(nameof(Admin_GetChannelWorkspaceHashes), new { channelId });
        public Task<ChannelWorkspaceDto> Admin_CreateChannel(CreateChannelRequest model) => Send<ChannelWorkspaceDto>(nameof(Admin_CreateChannel), new { model });
        /// <summary>
        /// Nested as request, although Admin_CreateChannel sends the same type as model; the answer
        /// is a JSON string.
        /// </summary>
        public Task<string> Admin_CopyChannel(CreateChannelRequest request) => Send<string>(nameof(Admin_CopyChannel), new { request });
        /// <summary>
        /// force goes out as a JSON true or false beside requestData.
        /// </summary>
        public Task<string> Admin_UpdateApiIdAndKey(UpdateApiKeysRequest requestData, bool force) => Send<string>(nameof(Admin_UpdateApiIdAndKey), new { requestData, force });
        public Task<string> Admin_UpdateApiKey(ApiKeyRequest requestData, bool force) => Send<string>(nameof(Admin_UpdateApiKey), new { requestData, force });
        /// <summary>
        /// Sends {"channelId":...,"model":{...}}, with the whole workspace under model.
        /// </summary>
        public Task<ChannelWorkspaceDto> Admin_UpdateChannel(string channelId, ChannelWorkspaceDto model) => Send<ChannelWorkspaceDto>(nameof(Admin_UpdateChannel), new { channelId, model });
        /// <summary>
        /// Nested as channelFirmDto; the answer is a bare boolean.
        /// </summary>
        public Task<bool> Admin_UpdateChannelFirm(ChannelFirmDto channelFirmDto) => Send<bool>(nameof(Admin_UpdateChannelFirm), new { channelFirmDto });
        public Task<ChannelWorkspaceDto> Admin_GetUserChannelWorkspace(string id) => Send<ChannelWorkspaceDto>(nameof(Admin_GetUserChannelWorkspace), new { id });
        /// <summary>
        /// Sends channelId beside the nested importRequestData.
        /// </summary>
        public Task<ImportFirmsResponse> Admin_ImportChannelFirms(string channelId, ChannelFirmsImportRequest importRequestData) => Send<ImportFirmsResponse>(nameof(Admin_ImportChannelFirms), new { channelId, importRequestData });
        public Task<List<PortalUserSummaryDto>> Admin_GetPortalUsers(SearchChannelUsersRequest request) => Send<List<PortalUserSummaryDto>>(nameof(Admin_GetPortalUsers), new { request });
        /// <summary>
        /// Empty body {}; the answer is a JSON array.
        /// </summary>
        public Task<List<ChannelHistoryDto>> Admin_GetLatestChannelHistories() => Send<List<ChannelHistoryDto>>(nameof(Admin_GetLatestChannelHistories), new { });
        public Task<ChannelHistoryDto> Admin_GetLatestChannelHistory(string id) => Send<ChannelHistoryDto>(nameof(Admin_GetLatestChannelHistory), new { id });
        public Task<List<ChannelSummaryDto>> Admin_GetChannelSummaries() => Send<List<ChannelSummaryDto>>(nameof(Admin_GetChannelSummaries), new { });
        public Task<bool> Admin_DeleteWorkspace(string channelId) => Send<bool>(nameof(Admin_DeleteWorkspace), new { channelId });
        /// <summary>
        /// Admin_PublishChannel and Admin_ValidateChannel send the same {"channelId":...} and
        /// decode the same response type.
        /// </summary>
        public Task<ChannelPublishValidationResponseDto> Admin_PublishChannel(string channelId) => Send<ChannelPublishValidationResponseDto>(nameof(Admin_PublishChannel), new { channelId });
        public Task<ChannelPublishValidationResponseDto> Admin_ValidateChannel(string channelId) => Send<ChannelPublishValidationResponseDto>(nameof(Admin_ValidateChannel), new { channelId });
        public Task<List<BatchTypeDto>> Admin_GetBatchTypesForChannel(string channelId) => Send<List<BatchTypeDto>>(nameof(Admin_GetBatchTypesForChannel), new { channelId });
        public Task<List<BatchDto>> Admin_GetBatchsForBatchType(string channelId, string batchTypeId) => Send<List<BatchDto>>(nameof(Admin_GetBatchsForBatchType), new { channelId, batchTypeId });
        public Task<BatchDto> Admin_GetBatch(string id) => Send<BatchDto>(nameof(Admin_GetBatch), new { id });
        /// <summary>
        /// version is an int here and goes out as a bare number such as 2.
        /// </summary>
        public Task<ApplicationDetailsDto> Admin_GetApplicationDetails(string channelId, string id, int version) => Send<ApplicationDetailsDto>(nameof(Admin_GetApplicationDetails), new { channelId, id, version });
        /// <summary>
        /// applicationVersions becomes a JSON object of string pairs, such as {"app1":"3"}.
        /// </summary>
        public Task<List<ApplicationDetailsDto>> Admin_GetApplicationDetailsList(string channelId, Dictionary<string, string> applicationVersions) => Send<List<ApplicationDetailsDto>>(nameof(Admin_GetApplicationDetailsList), new { channelId, applicationVersions });
        public Task<List<ApplicationMappingSummaryDto>> Admin_GetApplicationSummaries(string channelId, Dictionary<string, string> applicationVersions) => Send<List<ApplicationMappingSummaryDto>>(nameof(Admin_GetApplicationSummaries), new { channelId, applicationVersions });
        public Task<List<ApiApplicationSummary>> Admin_GetAvailableApplications(string channelId) => Send<List<ApiApplicationSummary>>(nameof(Admin_GetAvailableApplications), new { channelId });
        public Task<List<UtilityAccountTypeDto>> Admin_GetAvailableUtilityTypes(string channelId) => Send<List<UtilityAccountTypeDto>>(nameof(Admin_GetAvailableUtilityTypes), new { channelId });
        /// <summary>
        /// The whole workspace DTO is sent beside applicationId and an int version.
        /// </summary>
        public Task<List<string>> Admin_UpdateApplication(ChannelWorkspaceDto workspaceDto, string applicationId, int version) => Send<List<string>>(nameof(Admin_UpdateApplication), new { workspaceDto, applicationId, version });
        public Task<List<ProductTypePropertyDto>> Admin_GetProductTypeProperties(ProductTypeRequest request) => Send<List<ProductTypePropertyDto>>(nameof(Admin_GetProductTypeProperties), new { request });
        public Task<SystemTypeDto> Admin_GetSystemType(SystemTypeRequest request) => Send<SystemTypeDto>(nameof(Admin_GetSystemType), new { request });
        public Task<List<SystemTypeDto>> Admin_GetSystemTypes(string channelId) => Send<List<SystemTypeDto>>(nameof(Admin_GetSystemTypes), new { channelId });
        /// <summary>
        /// The answer must be a base64 JSON string, which is decoded into the bytes of the export.
        /// </summary>
        public Task<byte[]> ExportSubmittals(GetSubmittalRequestDto request) => Send<byte[]>(nameof(ExportSubmittals), new { request });
        /// <summary>
        /// Admin_GetFirms, Admin_GetFirmsFromChannel and Admin_GetFirmNamesFromChannel each send
        /// only channelId; the last two decode the same ChannelFirmDto list.
        /// </summary>
        public Task<List<FirmDto>> Admin_GetFirms(string channelId) => Send<List<FirmDto>>(nameof(Admin_GetFirms), new { channelId });
        /// <summary>
        /// Nested as request, not as a bare channelId like Admin_GetFirms.
        /// </summary>
        public Task<FirmDto> Admin_GetFirm(SearchFirmRequest request) => Send<FirmDto>(nameof(Admin_GetFirm), new { request });
        public Task<List<FirmAttributeDto>> Admin_GetFirmAttributes(string channelId) => Send<List<FirmAttributeDto>>(nameof(Admin_GetFirmAttributes), new { channelId });
        public Task<List<FirmGroupDto>> Admin_GetFirmGroups(string channelId) => Send<List<FirmGroupDto>>(nameof(Admin_GetFirmGroups), new { channelId });
        public Task<List<ChannelFirmDto>> Admin_GetFirmsFromChannel(string channelId) => Send<List<ChannelFirmDto>>(nameof(Admin_GetFirmsFromChannel), new { channelId });
        public Task<List<ChannelFirmDto>> Admin_GetFirmNamesFromChannel(string channelId) => Send<List<ChannelFirmDto>>(nameof(Admin_GetFirmNamesFromChannel), new { channelId });
        /// <summary>
        /// email is a plain string property beside the nested emailConfig object.
        /// </summary>
        public Task<bool> Admin_SendTestEmail(string email, EmailMessageConfigurationDto emailConfig) => Send<bool>(nameof(Admin_SendTestEmail), new { email, emailConfig });
        public Task<List<DocumentDto>> Admin_UploadDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents) => Send<List<DocumentDto>>(nameof(Admin_UploadDocuments), new { documentContext, documents });
        /// <summary>
        /// Same base64 answer handling as GetDocumentData.
        /// </summary>
        public Task<byte[]> Admin_GetDocumentData(string id) => Send<byte[]>(nameof(Admin_GetDocumentData), new { id });
        public Task<DocumentResponse> Admin_GetDocument(string id) => Send<DocumentResponse>(nameof(Admin_GetDocument), new { id });
        /// <summary>
        /// Uses the same base64 dictionary encoding for uploads but decodes a single
        /// PublicResourceDocumentDto.
        /// </summary>
        public Task<PublicResourceDocumentDto> Admin_UploadPublicDocuments(UploadDocumentContext documentContext, Dictionary<string, byte[]> documents) => Send<PublicResourceDocumentDto>(nameof(Admin_UploadPublicDocuments), new { documentContext, documents });
        public Task<bool> Admin_DeletePublicDocument(string id) => Send<bool>(nameof(Admin_DeletePublicDocument), new { id });
        public Task<PublicResourceDocumentDto> Admin_GetPublicDocumentHistory(PublicResourceDocumentHistoryRequest request) => Send<PublicResourceDocumentDto>(nameof(Admin_GetPublicDocumentHistory), new { request });
        /// <summary>
        /// Empty body {}, like the other parameterless Admin calls.
        /// </summary>
        public Task<SiteSettingsDto> Admin_GetSiteSettings() => Send<SiteSettingsDto>(nameof(Admin_GetSiteSettings), new { });
        /// <summary>
        /// This settings update and the next five each nest their DTO as request and answer a
        /// boolean.
        /// </summary>
        public Task<bool> Admin_UpdateSiteName(SiteSettingsNameRequest request) => Send<bool>(nameof(Admin_UpdateSiteName), new { request });
        public Task<bool> Admin_UpdateEULASettings(SiteSettingsEULARequest request) => Send<bool>(nameof(Admin_UpdateEULASettings), new { request });
        public Task<bool> Admin_UpdateSiteSettings(GlobalStyleDto request) => Send<bool>(nameof(Admin_UpdateSiteSettings), new { request });
        public Task<bool> Admin_UpdateDocumentRepository(S3DocumentRepositoryDto request) => Send<bool>(nameof(Admin_UpdateDocumentRepository), new { request });
        public Task<bool> Admin_UpdateEmailSettings(EmailSettingsDto request) => Send<bool>(nameof(Admin_UpdateEmailSettings), new { request });
        public Task<bool> Admin_UpdateS3Keys(UpdateApiKeysRequest request) => Send<bool>(nameof(Admin_UpdateS3Keys), new { request });
        public Task<List<ChannelUserDto>> Admin_GetChannelUsersByChannel(string channelId) => Send<List<ChannelUserDto>>(nameof(Admin_GetChannelUsersByChannel), new { channelId });
        public Task<bool> Admin_UpdateChannelUser(ChannelUserDto channelUserDto) => Send<bool>(nameof(Admin_UpdateChannelUser), new { channelUserDto });
        /// <summary>
        /// Nested as userDto, not as channelUserDto as in Admin_UpdateChannelUser.
        /// </summary>
        public Task<ChannelUserDto> Admin_CreateChannelUser(ChannelUserDto userDto) => Send<ChannelUserDto>(nameof(Admin_CreateChannelUser), new { userDto });
        public Task<List<PortalUserSummaryDto>> Admin_GetUsers(string channelId) => Send<List<PortalUserSummaryDto>>(nameof(Admin_GetUsers), new { channelId });
        public Task<bool> Admin_UpdateFirm(FirmUpdateRequest request) => Send<bool>(nameof(Admin_UpdateFirm), new { request });
        /// <summary>
        /// Nested as request; the answer is a single SearchChannelUsersResponse, while
        /// Admin_GetPortalUsers returns a list for the same request type.
        /// </summary>
        public Task<SearchChannelUsersResponse> Admin_SearchChannelUser(SearchChannelUsersRequest request) => Send<SearchChannelUsersResponse>(nameof(Admin_SearchChannelUser), new { request });
    }
}
