/*
 * Describes one submittal field in a display: its name, friendly label and order, whether it is
 * enabled or shown to admins, and its record type.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SubmittalInfoDisplayRecordDto
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public string FriendlyName { get; set; }
        public int Order { get; set; }
        public bool ShowForAdmin { get; set; }
        public DisplayRecordTypeDto RecordType { get; set; }
    }
}
