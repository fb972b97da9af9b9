namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// Selection state for a firm user on the organisation page; the page only creates and holds it.
    /// </summary>
    public class ChannelFirmUserViewModel
    {
    }
}
