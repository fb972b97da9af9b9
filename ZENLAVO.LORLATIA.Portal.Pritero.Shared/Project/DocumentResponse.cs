/*
 * A document's id, name and extension, with its full contents as bytes.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DocumentResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FileExtension { get; set; }
        public byte[] Data { get; set; }
    }
}
