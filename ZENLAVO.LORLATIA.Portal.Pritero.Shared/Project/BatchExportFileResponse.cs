/*
 * Exported file contents as bytes, plus the extension to name the file with.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchExportFileResponse
    {
        public string Extension { get; set; }
        public byte[] Data { get; set; }
    }
}
