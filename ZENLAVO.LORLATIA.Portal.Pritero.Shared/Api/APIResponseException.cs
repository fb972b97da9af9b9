using System;
using System.Net;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api
{
    /// <summary>
    /// Thrown by ApiClient when the API answers with a non-success status. Description (and
    /// Message) is the response body text.
    /// </summary>
    public class APIResponseException : Exception
    {
        public APIResponseException(HttpStatusCode responseCode, string description)
            : base(description ?? string.Empty)
        {
            ResponseCode = responseCode;
            Description = description ?? string.Empty;
        }

        public HttpStatusCode ResponseCode { get; }
        public string Description { get; }
    }
}
