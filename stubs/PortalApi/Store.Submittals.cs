// Stand-in for the portal's backend API server: submittals, written from the client's callers.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        public List<SubmittalRecord> Submittals { get; set; } = new List<SubmittalRecord>();
    }

    /// <summary>
    /// A submittal as the builder reads it, with what SubmittalDto does not carry: where it belongs
    /// and its status.
    /// </summary>
    public class SubmittalRecord
    {
        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
        public string ChannelUserId { get; set; }
        /// <summary>
        /// "Draft" until submitted; then the checker's status ("Submitted", "Returned", "Approved", ...).
        /// </summary>
        public string Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public SubmittalDto Submittal { get; set; }
    }
}
