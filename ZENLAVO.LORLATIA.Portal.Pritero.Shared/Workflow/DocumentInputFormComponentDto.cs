/*
 * Settings for a document upload input: whether several files are allowed, a limit of one
 * document, restricted extensions and a 50 MB size limit by default.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class DocumentInputFormComponentDto : InputFormComponentDto
    {
        public bool AllowMultidocUpload { get; set; }
        public int MaxNumberOfDocuments { get; set; } = 1;
        public List<string> RestrictedFileExtensions { get; set; } = new();
        public int MaxFileSizeMB { get; set; } = 50;
    }
}
