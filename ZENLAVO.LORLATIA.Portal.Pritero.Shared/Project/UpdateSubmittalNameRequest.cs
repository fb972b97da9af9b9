/*
 * Carries the new name and the id of the submittal to rename.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class UpdateSubmittalNameRequest
    {
        public string Name { get; set; }
        public string SubmittalId { get; set; }
    }
}
