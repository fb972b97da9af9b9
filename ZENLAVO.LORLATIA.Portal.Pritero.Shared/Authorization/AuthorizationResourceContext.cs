namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization
{
    /// <summary>
    /// The channel and firm a page works in; the resource handed to the authorization policies.
    /// </summary>
    public class AuthorizationResourceContext
    {
        public string ChannelId { get; set; }
        public string FirmId { get; set; }
    }
}
