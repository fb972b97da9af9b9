/*
 * Document categories: Templates (value zero, the default) and Guides.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum ChannelDocumentCategoryDto
    {
        Templates,
        Guides
    }
}
