/*
 * Id and name of a batch type, for use in lists.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchTypeSummaryDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
