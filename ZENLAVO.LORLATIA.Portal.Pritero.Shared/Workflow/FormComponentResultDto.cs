/*
 * Holds a form's id and title beside the form itself; all three start null.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class FormComponentResultDto
    {
        public string FormId { get; set; }
        public string FormTitle { get; set; }
        public FormDto Form { get; set; }
    }
}
