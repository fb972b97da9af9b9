/*
 * Holds site-wide settings: the site name and database version, plus the default document
 * repository, the default channel settings and the email settings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SiteSettingsDto
    {
        public string Id { get; set; }
        public string SiteName { get; set; }
        public string DatabaseVersion { get; set; }
        public S3DocumentRepositoryDto DefaultDocumentRepository { get; set; }
        public SiteChannelSettingsDto DefaultChannelSettings { get; set; }
        public EmailSettingsDto EmailSettings { get; set; }
    }
}
