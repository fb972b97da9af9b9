/*
 * Fields sent to update a batch in a channel. SubmittalIds starts empty, and
 * BatchTypePropertyValues starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchUpdateRequest
    {
        public string Name { get; set; }
        public List<string> SubmittalIds { get; set; } = new List<string>();
        public string Notes { get; set; }
        public string ChannelId { get; set; }
        public string BatchTypeId { get; set; }
        public List<QualifierDto> BatchTypePropertyValues { get; set; }
    }
}
