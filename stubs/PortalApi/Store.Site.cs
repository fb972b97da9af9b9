// Stand-in for the portal's backend API server: the site settings (site name, channel defaults, email server,
// document repository), written from the client's caller (SiteSettings).
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace PortalApi
{
    public partial class Store
    {
        public SiteSettingsDto Site { get; set; }
        /// <summary>
        /// The document repository's access key; the settings show only its access id.
        /// </summary>
        public string S3ApiKey { get; set; }
    }
}
