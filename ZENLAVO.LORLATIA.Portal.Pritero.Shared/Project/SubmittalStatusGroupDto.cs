/*
 * Summarizes one status within a time bucket: submittal and measure counts, the incentive sum and
 * the percent share, the last two held as double.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalStatusGroupDto
    {
        public int NumberOfSubmittals { get; set; }
        public int NumberOfMeasures { get; set; }
        public double SumOfIncentives { get; set; }
        public string SubmittalStatusValue { get; set; }
        public double PercentOfAppStatus { get; set; }
    }
}
