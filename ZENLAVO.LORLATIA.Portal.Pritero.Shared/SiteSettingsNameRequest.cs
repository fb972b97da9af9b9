/*
 * Carries a new site name for the site settings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SiteSettingsNameRequest
    {
        public string SiteName { get; set; }
    }
}
