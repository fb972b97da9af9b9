/*
 * Wraps one SubmittalFileUploadChannelEventDto, which stays null until assigned.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalFileUploadProcessedResultsDto
    {
        public SubmittalFileUploadChannelEventDto EventResult { get; set; }
    }
}
