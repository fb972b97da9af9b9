/*
 * Holds the EULA text and the global style used as channel defaults.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SiteChannelSettingsDto
    {
        public string EULAContent { get; set; }
        public GlobalStyleDto GlobalStyle { get; set; }
    }
}
