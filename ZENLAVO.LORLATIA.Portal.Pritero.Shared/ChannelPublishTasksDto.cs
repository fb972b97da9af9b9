/*
 * Collects publish work in four lists: submittal property, batch type and public resource document
 * tasks, plus document IDs to delete.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{    
    public class ChannelPublishTasksDto
    {
        public List<SubmittalPropertyPublishTaskDto> SubmittalPropertyPublishTasks { get; set; } = new List<SubmittalPropertyPublishTaskDto>();
        public List<BatchTypePublishTaskDto> BatchTypePublishTasks { get; set; } = new List<BatchTypePublishTaskDto>();
        public List<PublicResourceDocumentPublishTaskDto> PublicResourcePublishTasks { get; set; } = new List<PublicResourceDocumentPublishTaskDto>();
        /// <summary>
        /// All four lists start empty, so callers can add to them without null checks.
        /// </summary>
        public List<string> DeleteDocumentIDs { get; set; } = new List<string>();
    }
}
