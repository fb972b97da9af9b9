/*
 * Carries a new API id and key pair.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UpdateApiKeysRequest
    {
        public string ApiId { get; set; }
        public string ApiKey { get; set; }
    }
}
