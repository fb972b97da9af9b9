/*
 * Bundles form component results, an application version, channel required outputs, info display
 * records and channel inputs for a submittal's details; every member is null until set.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalDetailContextDto
    {
        public List<FormComponentResultDto> FormComponentResults { get; set; }
        public ApplicationVersionDto Application { get; set; }
        public List<RequiredOutputDto> ChannelRequiredOutputs { get; set; }
        public List<SubmittalInfoDisplayRecordDto> SubmittalInfoDisplayRecords { get; set; }
        public List<EvaluationInputDto> ChannelInputs { get; set; }
    }
}
