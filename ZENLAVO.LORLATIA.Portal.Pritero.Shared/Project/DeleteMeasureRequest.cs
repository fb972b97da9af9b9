/*
 * Identifies one measure, and its submittal, for deletion.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DeleteMeasureRequest
    {
        public string MeasureGuid { get; set; }
        public string SubmittalId { get; set; }
    }
}
