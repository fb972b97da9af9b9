/*
 * Describes a document kept in revisions: id, name, description, category and its list of
 * revisions, which is null until assigned.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class RevisionedDocumentDto
    {
        public string Id { get; set; }
        public string DocumentName { get; set; }
        public string DocumentDescription { get; set; }
        public List<DocumentRevisionDto> DocumentRevisions { get; set; }
        public ChannelDocumentCategoryDto DocumentCategory { get; set; }
    }
}
