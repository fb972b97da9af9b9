/*
 * Locates a document store: an access id, an encryption key id, a bucket name, a region, a
 * server-side encryption method and a base folder path. The region defaults to USEast1 and the
 * method to None.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class S3DocumentRepositoryDto
    {
        public string ApiAccessId { get; set; }
        public string EncryptionKeyId { get; set; }
        public string BucketName { get; set; }
        public RegionEndpointDto regionEndpoint { get; set; }
        public SSEMethodDto ServerEncryptionMethod { get; set; }
        public string BaseFolderPath { get; set; }
    }
}
