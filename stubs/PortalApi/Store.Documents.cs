// Stand-in for the portal's backend API server: stored files (uploads, channel documents, exports),
// served by id.
namespace PortalApi
{
    public partial class Store
    {
        public List<DocumentRecord> Documents { get; set; } = new List<DocumentRecord>();

        public DocumentRecord Document(string id)
        {
            return Documents.FirstOrDefault(d => d.Id == id);
        }

        /// <summary>
        /// Keeps a file and gives it a new id.
        /// </summary>
        public DocumentRecord AddDocument(string channelId, string name, byte[] data)
        {
            var document = new DocumentRecord
            {
                Id = NewId(),
                ChannelId = channelId,
                Name = name,
                FileExtension = Path.GetExtension(name ?? "").TrimStart('.'),
                Data = data ?? Array.Empty<byte>()
            };
            Documents.Add(document);
            return document;
        }
    }

    public class DocumentRecord
    {
        public string Id { get; set; }
        public string ChannelId { get; set; }
        public string Name { get; set; }
        public string FileExtension { get; set; }
        /// <summary>
        /// The file's bytes (base64 in seed.json).
        /// </summary>
        public byte[] Data { get; set; }
    }
}
