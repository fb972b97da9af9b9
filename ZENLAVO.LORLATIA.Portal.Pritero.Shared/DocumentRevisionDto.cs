/*
 * Pairs a document id with an integer revision number, which is 0 when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class DocumentRevisionDto
    {
        public int RevisionNumber { get; set; }
        public string DocumentId { get; set; }
    }
}
