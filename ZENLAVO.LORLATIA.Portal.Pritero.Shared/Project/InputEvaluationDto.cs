/*
 * Wraps a single channel application input as a qualifier input.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class InputEvaluationDto
    {
        public ChannelApplicationInputDto QualifierInput { get; set; }
    }
}
