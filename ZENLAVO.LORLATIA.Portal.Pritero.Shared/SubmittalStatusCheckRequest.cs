/*
 * Looks up a submittal's status by channel and submittal number.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SubmittalStatusCheckRequest
    {
        public string ChannelId { get; set; }
        public string SubmittalNumber { get; set; }
    }
}
