/*
 * Carries new EULA text for the site settings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SiteSettingsEULARequest
    {
        public string EULAContent { get; set; }
    }
}
