/*
 * Holds only an ordering integer, which is 0 when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ChannelApplicationInputDto
    {
        public int Order { get; set; }
    }
}
