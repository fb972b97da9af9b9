namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchTypeBatchDto
    {
        public string BatchTypeId { get; set; }
    }
}
