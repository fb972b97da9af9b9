// Stand-in for the portal's backend API server: how one ApiClient method is answered.
// ApiClient sends `POST api/{Method}` with a JSON object of its named arguments (Newtonsoft with
// ApiClient.JsonSettings) and reads the result the same way; an error is a plain-text body.
using System.Security.Claims;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;

namespace PortalApi
{
    public class ApiCall
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(ApiClient.JsonSettings);

        public JObject Body { get; set; }
        public Store Store { get; set; }
        /// <summary>
        /// The bearer token's principal, or null for a caller without a valid token.
        /// </summary>
        public ClaimsPrincipal Principal { get; set; }
        public UserRecord User { get; set; }
        /// <summary>
        /// Scheme, host and path base of the request, e.g. http://127.0.0.1:5080, for links the
        /// server would mail.
        /// </summary>
        public string Origin { get; set; }

        public T Arg<T>(string name)
        {
            var token = Body?[name];
            return token == null || token.Type == JTokenType.Null ? default : token.ToObject<T>(Serializer);
        }
    }

    public class ApiError : Exception
    {
        public int Status { get; }

        public ApiError(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    public static class Api
    {
        /// <summary>
        /// Maps one ApiClient method. Unless it is anonymous, a caller needs a valid token of a
        /// known user. The store is locked while the handler runs.
        /// </summary>
        public static void MapApi<T>(this IEndpointRouteBuilder api, string method, Func<ApiCall, T> handler, bool anonymous = false)
        {
            api.MapPost(method, async (HttpContext http, Store store, Tokens tokens) =>
            {
                var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
                var header = http.Request.Headers.Authorization.ToString();
                var principal = header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? tokens.Read(header.Substring(7).Trim()) : null;
                var call = new ApiCall
                {
                    Body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text),
                    Store = store,
                    Principal = principal,
                    Origin = $"{http.Request.Scheme}://{http.Request.Host}{http.Request.PathBase}"
                };
                try
                {
                    T result;
                    lock (store)
                    {
                        call.User = store.User(principal?.FindFirst(ClaimTypes.NameIdentifier)?.Value);
                        if (call.User == null && !anonymous)
                        {
                            throw new ApiError(StatusCodes.Status401Unauthorized, "Not Authorized");
                        }
                        result = handler(call);
                    }
                    return Results.Content(JsonConvert.SerializeObject(result, ApiClient.JsonSettings), "application/json");
                }
                catch (ApiError error)
                {
                    return Results.Text(error.Message, "text/plain", statusCode: error.Status);
                }
            });
        }

        public static ApiError NotFound(string what)
        {
            return new ApiError(StatusCodes.Status404NotFound, what + " not found");
        }
    }
}
