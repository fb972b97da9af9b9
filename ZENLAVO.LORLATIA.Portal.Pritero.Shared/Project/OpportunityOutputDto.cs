/*
 * Defines an output by id, name and description, with a flag for whether users see it.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class OpportunityOutputDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool VisibleToUsers { get; set; }
        public string Id { get; set; }
    }
}
