/*
 * Checklist action item with only a completion flag, false by default.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ChecklistActionItemDto
    {
        public bool Complete { get; set; }
    }
}
