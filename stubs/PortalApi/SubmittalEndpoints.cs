// Stand-in for the portal's backend API server: one submittal's summary, signature, submission and
// read-only details. Written from the callers: ProjectSummary and SubmittalDetails.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace PortalApi
{
    public static class SubmittalEndpoints
    {
        /// <summary>
        /// The submittal, if the caller made it or belongs to its firm; else null.
        /// </summary>
        private static SubmittalRecord Own(ApiCall call, string id) => call.Store.Submittals.FirstOrDefault(s => s.Submittal.Id == id
            && (s.ChannelUserId == call.User.Id || call.User.Channels.Any(c => c.ChannelId == s.ChannelId && c.Firms.Any(f => f.ChannelFirmId == s.ChannelFirmId))));

        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetSubmittal", call => Own(call, call.Arg<string>("id"))?.Current());

            api.MapApi("GetApplicationDetails", call =>
            {
                var application = call.Store.Channel(call.Arg<string>("channelId"))?.Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == call.Arg<string>("id"))
                    ?? throw Api.NotFound("Application");
                return new ApplicationDetailsDto
                {
                    InputForms = application.CoreApplicationInputForms,
                    ApplicationInputs = application.ApplicationInputs,
                    EvaluationInputs = application.AdditionalApplicationInputs,
                    Versions = new List<ApplicationVersionDto> { application },
                    IncentiveTemplates = call.Store.IncentiveTemplates.Where(t => application.ProjectOpportunities.Any(o => o.Incentives.Any(i => i.Id == t.Id))).ToList()
                };
            });

            api.MapApi("UpdateSubmittalSignature", call =>
            {
                var request = call.Arg<UpdateSubmittalSignatureRequest>("updateSignatureRequest");
                var record = Own(call, request?.SubmittalId) ?? throw Api.NotFound("Submittal");
                record.Submittal.ApplicantSignature = request.ApplicantSignature;
                return true;
            });

            // Submitting is a status change the channel's editable expression must allow.
            api.MapApi("UpdateSubmittalStatus", call =>
            {
                var request = call.Arg<SubmitSubmittalRequest>("submitSubmittalRequest");
                var record = Own(call, request?.SubmittalId) ?? throw Api.NotFound("Submittal");
                if (!SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(call.Store.Channel(record.ChannelId).Workspace.SubmittalEditableQualifyingExpression, record.Current()))
                {
                    throw new ApiError(StatusCodes.Status409Conflict, $"A submittal in status {record.Status} cannot be submitted");
                }
                record.Status = "Submitted";
                record.Submittal.SubmittedDate = DateTime.UtcNow;
                record.Submittal.TermsAndConditionsAgreement = request.AgreedToTermsAndConditions;
                record.Submittal.ApplicantSignature = request.ApplicantSignature;
                return record.Current();
            });

            api.MapApi("GetSubmittalDetail", call =>
                (call.Store.Submittals.FirstOrDefault(s => s.Submittal.Id == call.Arg<string>("id")) ?? throw Api.NotFound("Submittal")).Details(call.Store));

            // The page reads a refusal here as "not found or not yours".
            api.MapApi("GetSubmittalDetailsContext", call =>
            {
                var record = Own(call, call.Arg<string>("submittalId")) ?? throw new ApiError(StatusCodes.Status403Forbidden, "Forbidden");
                var channel = call.Store.Channel(record.ChannelId).Workspace;
                var forms = channel.ProjectWorkflow?.Processes.SelectMany(p => p.ProcessSteps).OfType<FormStepDto>().Select(s => s.Form).ToList() ?? new List<FormDto>();
                return new SubmittalDetailContextDto
                {
                    FormComponentResults = record.Submittal.FormResults.Select(r => forms.FirstOrDefault(f => f.Id == r.FormId)).Where(f => f != null)
                        .Select(f => new FormComponentResultDto { FormId = f.Id, FormTitle = f.Title, Form = f }).ToList(),
                    Application = channel.Applications?.FirstOrDefault(a => a.ApplicationId == record.Submittal.ApplicationId),
                    ChannelRequiredOutputs = channel.RequiredOutputs,
                    SubmittalInfoDisplayRecords = channel.DashboardStyle?.SubmittalInfoDisplayRecords,
                    ChannelInputs = channel.ChannelInputs
                };
            });
        }
    }
}
