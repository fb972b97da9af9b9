/*
 * Links one batch, by id and name, to its batch type.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchTypeBatchDto
    {
        public string BatchTypeId { get; set; }
        public string BatchId { get; set; }
        public string BatchName { get; set; }
    }
}
