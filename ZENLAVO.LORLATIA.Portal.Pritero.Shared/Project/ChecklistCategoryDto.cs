/*
 * A named checklist category with an order and a Type that defaults to 0.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ChecklistCategoryDto
    {
        public string Name { get; set; }
        public ChecklistTypeDto Type { get; set; }
        public int Order { get; set; }
    }
}
