/*
 * Request locating a document by channel, submittal, measure, form and document id, with a
 * qualifier. The ids default to empty, and Qualifier is null until set.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class DocumentUpdateRequest
    {
        public string ChannelId { get; set; } = string.Empty;
        public string SubmittalId { get; set; } = string.Empty;
        public string MeasureGuid { get; set; } = string.Empty;
        public string FormId { get; set; } = string.Empty;
        public string DocumentId { get; set; } = string.Empty;
        public Project.QualifierDto Qualifier { get; set; }
    }
}
