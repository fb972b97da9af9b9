/*
 * Per-application counts of submittals and measures within one chart group.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationChartGroupDto
    {
        public string ApplicationId { get; set; }
        public int NumberOfSubmittals { get; set; }
        public int NumberOfMeasures { get; set; }
    }
}
