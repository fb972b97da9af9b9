/*
 * Export columns plus application ids. ExportProperties starts empty while ApplicationIds starts
 * null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchExportTemplateDto
    {
        public List<BatchTypeExportPropertyDto> ExportProperties { get; set; } = new List<BatchTypeExportPropertyDto>();
        public List<string> ApplicationIds { get; set; }
    }
}
