/*
 * Configures the submittal history page: its title, the new-project button text, and whether users
 * may edit all submittals or export them.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalHistoryPageStyleDto
    {
        public string PrimaryTitle { get; set; }
        public string CreateNewProjectButtonText { get; set; }
        public bool UsersMayEditAllSubmittals { get; set; }
        public bool UsersMayExportSubmittals { get; set; }
    }
}
