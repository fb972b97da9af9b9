// Stand-in for the portal's backend API server: the site administrator's application, opportunity and incentive
// configuration, saved into the channel's workspace (published with it by Admin_PublishChannel).
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace PortalApi
{
    public static class ApplicationConfigurationEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("Admin_GetApplicationDetails", call =>
            {
                var channel = AdminEndpoints.Admin(call).Store.Channel(call.Arg<string>("channelId")) ?? throw Api.NotFound("Channel");
                var app = channel.Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == call.Arg<string>("id")) ?? throw Api.NotFound("Application");
                return new ApplicationDetailsDto
                {
                    InputForms = app.CoreApplicationInputForms ?? new List<FormDto>(),
                    ApplicationInputs = app.ApplicationInputs ?? new List<ApplicationInputDto>(),
                    EvaluationInputs = app.AdditionalApplicationInputs ?? new List<EvaluationInputDto>(),
                    Versions = new List<ApplicationVersionDto> { app },
                    IncentiveTemplates = call.Store.IncentiveTemplates
                };
            });
            // The utility account types of the channel's customer accounts.
            api.MapApi("Admin_GetAvailableUtilityTypes", call => AdminEndpoints.Admin(call).Store.UtilityAccounts.Where(a => a.ChannelId == call.Arg<string>("channelId"))
                .Select(a => a.UtilityAccountType).Distinct().Select(t => new UtilityAccountTypeDto { Id = t, Name = t }).ToList());
            // The workspace sent (the channel's saved workspace as the page loaded it) takes the application sent and is
            // saved, unless an opportunity's inputs have a missing or repeated name.
            api.MapApi("Admin_UpdateApplication", call =>
            {
                var workspace = AdminEndpoints.Admin(call).Arg<ChannelWorkspaceDto>("workspaceDto") ?? throw new ApiError(StatusCodes.Status400BadRequest, "Missing workspace");
                var channel = call.Store.Channel(workspace.ChannelId) ?? throw Api.NotFound("Channel");
                var applications = workspace.Channel?.Applications ?? throw new ApiError(StatusCodes.Status400BadRequest, "Missing channel");
                var at = applications.FindIndex(a => a.ApplicationId == call.Arg<string>("applicationId"));
                if (at < 0)
                {
                    throw Api.NotFound("Application");
                }
                applications[at] = workspace.Application ?? applications[at];
                // An input added on the pages has only its display name; its name is made of that name's letters and digits.
                foreach (var input in applications[at].ProjectOpportunities.SelectMany(o => (o.ProjectOpportunityInputs ?? new List<EvaluationInputDto>())
                    .Concat(o.Incentives?.SelectMany(i => i.AdditionalIncentiveInputs ?? new List<EvaluationInputDto>()) ?? new List<EvaluationInputDto>())).Where(i => string.IsNullOrEmpty(i.Name)))
                {
                    input.Name = new string((input.FriendlyName ?? "").Where(char.IsLetterOrDigit).ToArray());
                }
                // The measure step asks an opportunity's inputs and its incentives' additional inputs as customer inputs.
                foreach (var opportunity in applications[at].ProjectOpportunities)
                {
                    var inputs = WorkflowMeasures.Inputs(opportunity);
                    var shown = opportunity.DisplayInputs ??= new List<DisplayInputDto>();
                    shown.RemoveAll(d => d.DisplayInputSource == DisplayInputSource.CustomerInput && inputs.All(i => i.Name != d.Name));
                    shown.AddRange(inputs.Where(i => shown.All(d => d.Name != i.Name)).ToList().Select((i, n) => new DisplayInputDto
                    {
                        Guid = Store.NewId(), Name = i.Name, FriendlyName = i.FriendlyName, DisplayInputSource = DisplayInputSource.CustomerInput, Index = shown.Count + n, ManagedOptions = new List<string>()
                    }).ToList());
                }
                var errors = applications[at].ProjectOpportunities.SelectMany(o => (o.ProjectOpportunityInputs ?? new List<EvaluationInputDto>()).GroupBy(i => i.Name)
                    .Where(g => string.IsNullOrWhiteSpace(g.Key) || g.Count() > 1)
                    .Select(g => string.IsNullOrWhiteSpace(g.Key) ? $"{o.Name}: an input has no name." : $"{o.Name}: the input name '{g.Key}' is used more than once.")).ToList();
                if (!errors.Any())
                {
                    workspace.Channel.Id = channel.Style.Id;
                    call.Store.ChannelDrafts[channel.Style.Id] = workspace.Channel;
                }
                return errors;
            });
        }
    }
}
