/*
 * Identifies a stored document by id, name and file extension, with free-text notes.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class DocumentDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FileExtension { get; set; }
        public string Notes { get; set; }
    }
}
