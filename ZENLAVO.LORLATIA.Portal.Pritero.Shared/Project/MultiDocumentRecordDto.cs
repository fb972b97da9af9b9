/*
 * One document's id and file name; MultiDocumentQualifierDto joins these names to form its value.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class MultiDocumentRecordDto
    {
        public string FileName { get; set; }
        public string Id { get; set; }
    }
}
