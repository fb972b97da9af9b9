/*
 * Names the submittal and the opportunity for a new measure.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class CreateMeasureRequest
    {
        public string SubmittalId { get; set; }
        public string OpportunityGuid { get; set; }
    }
}
