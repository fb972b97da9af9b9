/*
 * Wraps one application version for the admin submittal detail view.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class AdminSubmittalDetailContextDto
    {
        public ApplicationVersionDto Application { get; set; }
    }
}
