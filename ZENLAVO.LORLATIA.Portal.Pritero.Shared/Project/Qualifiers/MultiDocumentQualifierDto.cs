using System.Collections.Generic;
using System.Linq;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class MultiDocumentQualifierDto : QualifierDto
    {
        public List<MultiDocumentRecordDto> Documents { get; set; } = new List<MultiDocumentRecordDto>();

        /// <summary>
        /// The file names joined with ", ", or null when no document is attached.
        /// </summary>
        public override object GetValueObject()
        {
            return Documents == null || Documents.Count == 0 ? null : string.Join(", ", Documents.Select(x => x.FileName));
        }
    }
}
