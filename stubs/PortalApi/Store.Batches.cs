// Stand-in for the portal's backend API server: batch types and batches, written from the client's callers.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        public List<BatchTypeRecord> BatchTypes { get; set; } = new List<BatchTypeRecord>();
        public List<BatchRecord> Batches { get; set; } = new List<BatchRecord>();
    }

    public class BatchTypeRecord
    {
        public string ChannelId { get; set; }
        public BatchTypeDto BatchType { get; set; }
        /// <summary>
        /// The export documents: each lists the columns of an export and the applications it serves
        /// (none: every application).
        /// </summary>
        public List<BatchExportTemplateDto> ExportTemplates { get; set; } = new List<BatchExportTemplateDto>();
    }

    public class BatchRecord
    {
        public string ChannelId { get; set; }
        public DateTime CreatedAt { get; set; }
        public BatchDto Batch { get; set; }
    }
}
