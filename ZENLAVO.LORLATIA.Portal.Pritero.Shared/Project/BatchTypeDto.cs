/*
 * Defines a kind of batch: whether a batch is tied to one application or opportunity, which
 * submittal properties are editable or read-only, a submittal eligibility expression, export
 * settings, whether the export name gets a timestamp, user access, a property form and display
 * records.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchTypeDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool BatchIsApplicationSpecific { get; set; }
        public bool BatchIsOpportunitySpecific { get; set; }
        public List<string> ModifiableSubmittalPropertyIds { get; set; }
        public List<string> ReadonlySubmittalPropertyIds { get; set; }
        /// <summary>
        /// The eligibility rule is held as expression text here; this class never evaluates it.
        /// </summary>
        public string SubmittalEligibilityQualifyingExpression { get; set; }
        public BatchTypeExportConfigurationDto ExportConfiguration { get; set; }
        public bool IncludeTimestampInExportName { get; set; }
        public bool AllowUserAccess { get; set; }
        public FormDto BatchTypePropertyForm { get; set; }
        public List<SubmittalInfoDisplayRecordDto> BatchInfoDisplayRecords { get; set; }
    }
}
