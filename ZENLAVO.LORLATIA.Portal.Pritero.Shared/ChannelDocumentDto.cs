/*
 * A channel document with an id, a name, a category and a description; the category is Templates
 * when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelDocumentDto
    {
        public string Id { get; set; }
        public string DocumentName { get; set; }
        public ChannelDocumentCategoryDto DocumentCategory { get; set; }
        public string DocumentDescription { get; set; }
    }
}
