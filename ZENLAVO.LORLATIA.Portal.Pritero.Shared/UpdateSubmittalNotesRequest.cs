/*
 * Request to change one note on a submittal, addressed by its Guid.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UpdateSubmittalNotesRequest
    {
        public string SubmittalId { get; set; } = string.Empty;
        public string Guid { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
    }
}
