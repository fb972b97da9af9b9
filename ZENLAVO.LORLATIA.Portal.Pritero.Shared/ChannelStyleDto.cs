/*
 * Holds a channel's name, enabled flags, active version, alias and nested global, login page and
 * firm registration settings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelStyleDto
    {      
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool WorkflowV2Enabled { get; set; }
        public int ActiveVersion { get; set; }
        public string ChannelAlias { get; set; }
        /// <summary>
        /// These three nested objects start as new instances, so a new DTO needs no null checks on
        /// them.
        /// </summary>
        public GlobalStyleDto GlobalStyle { get; set; } = new GlobalStyleDto();
        public LoginPageStyleDto LoginStyle { get; set; } = new LoginPageStyleDto();
        public FirmRegistrationConfigurationDto FirmRegistrationConfiguration { get; set; } = new FirmRegistrationConfigurationDto();
    }
}
