/*
 * Request naming a submittal, channel, workflow process and process step by id; each id defaults
 * to empty.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class CleanseProcessDataRequest
    {
        public string SubmittalId { get; set; } = string.Empty;
        public string ChannelId { get; set; } = string.Empty;
        public string WorkflowProcessId { get; set; } = string.Empty;
        public string ProcessStepId { get; set; } = string.Empty;
    }
}
