/*
 * Publish task that names a batch type by its hash and its type name.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class BatchTypePublishTaskDto
    {
        public string BatchTypeHash { get; set; }
        public string TypeName { get; set; }
    }
}
