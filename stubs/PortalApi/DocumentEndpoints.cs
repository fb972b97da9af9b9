// Stand-in for the portal's backend API server: downloads of stored files.
using Microsoft.AspNetCore.StaticFiles;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public static class DocumentEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetDocument", call =>
            {
                var document = call.Store.Document(call.Arg<string>("id")) ?? throw Api.NotFound("Document");
                return new DocumentResponse { Id = document.Id, Name = document.Name, FileExtension = document.FileExtension, Data = document.Data };
            });
            // The client's DownloadDocument script: GET with the bearer token, the file as the answer.
            api.MapGet("document/{id}", (string id, HttpContext http, Store store, Tokens tokens) =>
            {
                var header = http.Request.Headers.Authorization.ToString();
                if (!header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) || tokens.Read(header.Substring(7).Trim()) == null)
                {
                    return Results.Text("Not Authorized", "text/plain", statusCode: StatusCodes.Status401Unauthorized);
                }
                DocumentRecord document;
                lock (store)
                {
                    document = store.Document(id);
                }
                if (document == null)
                {
                    return Results.Text("Document not found", "text/plain", statusCode: StatusCodes.Status404NotFound);
                }
                new FileExtensionContentTypeProvider().TryGetContentType(document.Name ?? "", out var contentType);
                return Results.File(document.Data, contentType ?? "application/octet-stream", document.Name);
            });
        }
    }
}
