/*
 * Request built from a name and four identifier strings; every field is a string with no default
 * value.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class GetBatchRequest
    {
        public string Name { get; set; }
        public string ChannelId { get; set; }
        public string BatchTypeId { get; set; }
        public string ApplicationId { get; set; }
        public string OpportunityId { get; set; }
    }
}
