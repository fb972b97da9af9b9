/*
 * Document count and per-file size limits in MB, both 0 when unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DocumentQualifierRequirementDto
    {
        public int MaxNumberOfDocuments { get; set; }
        public int MaxFileSizeMB { get; set; }
    }
}
