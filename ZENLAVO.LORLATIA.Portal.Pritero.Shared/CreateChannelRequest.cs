/*
 * Carries a new channel's name, API ID and key; CopyChannelId defaults to empty while the others
 * start null.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class CreateChannelRequest
    {
        public string Name { get; set; }
        public string CopyChannelId { get; set; } = string.Empty;
        public string ApiId { get; set; }
        public string ApiKey { get; set; }
    }
}
