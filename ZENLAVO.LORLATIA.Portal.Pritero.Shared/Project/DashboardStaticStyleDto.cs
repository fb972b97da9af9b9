/*
 * Fixed dashboard settings: a switch for file upload groups, switches and captions for the monthly
 * and total status value charts, and the titles and search placeholders for submittal and file
 * upload group result lists.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DashboardStaticStyleDto
    {
        /// <summary>
        /// Every property here is a bool or a string, so toggles left unset read false and texts
        /// left unset read null.
        /// </summary>
        public bool FileUploadGroupsEnabled { get; set; }
        public bool ShowMonthlyStatusValuesChart { get; set; }
        public bool ShowTotalStatusValuesChart { get; set; }
        public string MonthlyStatusValuesChartDisplayText { get; set; }
        public string TotalStatusValuesChartDisplayText { get; set; }
        public string DashboardSubmittalResultsTitle { get; set; }
        public string DashboardFileUploadGroupsResultsTitle { get; set; }
        public string SubmittalSummariesResultsTitle { get; set; }
        public string SubmittalSummariesSearchStatusPlaceholder { get; set; }
        public string SubmittalSummariesSearchTermPlaceholder { get; set; }
        public string FileUploadGroupsResultsTitle { get; set; }
        public string FileUploadEventsResultsTitle { get; set; }
        public string FileUploadGroupsSearchStatusPlaceholder { get; set; }
        public string FileUploadGroupsSearchTermPlaceholder { get; set; }
    }
}
