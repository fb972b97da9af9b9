// Stand-in for the portal's backend API server: a channel's configuration (save, validate and publish its workspace),
// written from the client's ChannelConfiguration page. Publishing writes the saved workspace into what the sign-in
// pages (the channel's style) and the signed-in pages and wizard (the channel's workspace) read.
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace PortalApi
{
    public static class ChannelConfigurationEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("Admin_GetChannelWorkspaces", call => AdminEndpoints.Admin(call).Store.Channels.Where(c => c.WorkspaceExists)
                .Select(c => new ChannelWorkspaceDto { ChannelId = c.Style.Id, Channel = Draft(call.Store, c) }).ToList());
            api.MapApi("Admin_UpdateChannel", call =>
            {
                var channel = Channel(call, "channelId");
                var model = call.Arg<ChannelWorkspaceDto>("model")?.Channel ?? throw new ApiError(StatusCodes.Status400BadRequest, "Missing channel");
                model.Id = channel.Style.Id;
                call.Store.ChannelDrafts[model.Id] = model;
                return new ChannelWorkspaceDto { ChannelId = model.Id, Channel = model };
            });
            api.MapApi("Admin_ValidateChannel", call =>
            {
                var channel = Channel(call, "channelId");
                return Validate(call.Store, Draft(call.Store, channel));
            });
            api.MapApi("Admin_PublishChannel", call =>
            {
                var channel = Channel(call, "channelId");
                var draft = Draft(call.Store, channel);
                var validation = Validate(call.Store, draft);
                if (validation.ValidationMessages.Any(m => m.Severity == MessageSeverityTypeDto.Error))
                {
                    return validation;
                }
                draft.ActiveVersion = channel.Style.ActiveVersion + 1;
                channel.Workspace = Copy<UserChannelDto>(draft);
                var style = channel.Style;
                (style.Name, style.ChannelAlias, style.Enabled, style.WorkflowV2Enabled, style.ActiveVersion) = (draft.Name, draft.ChannelAlias, draft.Enabled, draft.WorkflowV2Enabled, draft.ActiveVersion);
                (style.GlobalStyle, style.LoginStyle) = (Copy<GlobalStyleDto>(draft.GlobalStyle), Copy<LoginPageStyleDto>(draft.LoginStyle));
                style.FirmRegistrationConfiguration = new FirmRegistrationConfigurationDto
                {
                    RegistrationEnabled = draft.FirmSettings.RegistrationEnabled,
                    Title = draft.FirmSettings.RegistrationTitle,
                    CustomContent = draft.FirmSettings.RegistrationCustomContent,
                    Attributes = Copy<List<FirmAttributeValueDto>>(draft.FirmSettings.CoreFirmAttributes ?? new List<FirmAttributeConfigurationDto>())
                };
                call.Store.ChannelDrafts[style.Id] = draft;
                call.Store.ChannelHistories.Add(new ChannelHistoryDto
                {
                    Id = Store.NewId(), ChannelId = style.Id, Version = draft.ActiveVersion, PublishedTimestamp = DateTime.UtcNow,
                    PublishedBy = call.User.Email, Channel = Copy<ChannelDto>(draft), ValidationResponse = validation
                });
                return validation;
            });
            api.MapApi("Admin_GetLatestChannelHistory", call => AdminEndpoints.Admin(call).Store.ChannelHistories
                .Where(h => h.ChannelId == call.Arg<string>("id")).OrderBy(h => h.Version).LastOrDefault());
        }

        private static ChannelRecord Channel(ApiCall call, string name)
        {
            return AdminEndpoints.Admin(call).Store.Channel(call.Arg<string>(name)) ?? throw Api.NotFound("Channel");
        }

        /// <summary>
        /// The saved workspace, or else the published one: the workspace with the sign-in pages' style and firm
        /// registration, and empty settings where nothing is stored yet.
        /// </summary>
        private static ChannelDto Draft(Store store, ChannelRecord channel)
        {
            if (store.ChannelDrafts.TryGetValue(channel.Style.Id, out var saved))
            {
                return Copy<ChannelDto>(saved);
            }
            var draft = AdminEndpoints.Workspace(channel).Channel;
            var style = channel.Style;
            (draft.Enabled, draft.GlobalStyle, draft.LoginStyle) = (style.Enabled, Copy<GlobalStyleDto>(style.GlobalStyle), Copy<LoginPageStyleDto>(style.LoginStyle));
            var registration = style.FirmRegistrationConfiguration ?? new FirmRegistrationConfigurationDto();
            draft.FirmSettings = new FirmSettingsDto
            {
                RegistrationEnabled = registration.RegistrationEnabled,
                RegistrationTitle = registration.Title,
                RegistrationCustomContent = registration.CustomContent,
                CoreFirmAttributes = Copy<List<FirmAttributeConfigurationDto>>(registration.Attributes)
            };
            draft.DocumentRepository ??= new S3DocumentRepositoryDto();
            draft.TestSettings ??= new TestSettingsDto();
            draft.DashboardStyle ??= new DashboardPageStyleDto();
            draft.DashboardStyle.StaticStyle ??= new DashboardStaticStyleDto();
            draft.SubmittalHistoryStyle ??= new SubmittalHistoryPageStyleDto();
            draft.ProjectBuildStyle ??= new ProjectBuilderPageStyleDto();
            draft.ProjectBuildStyle.StaticStyle ??= new ProjectBuilderStaticStyleDto();
            return draft;
        }

        /// <summary>
        /// Errors: a channel alias that is missing or another channel's; a workflow process or step without a title,
        /// or with the title of another step of its process (export properties name inputs by these titles); a
        /// form input without a name, or with the name of another input of its form.
        /// </summary>
        private static ChannelPublishValidationResponseDto Validate(Store store, ChannelDto draft)
        {
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(draft.ChannelAlias))
            {
                errors.Add("The channel alias is required.");
            }
            else if (store.Channels.Any(c => c.Style.Id != draft.Id && string.Equals(c.Style.ChannelAlias, draft.ChannelAlias, StringComparison.OrdinalIgnoreCase)))
            {
                errors.Add($"The channel alias '{draft.ChannelAlias}' belongs to another channel.");
            }
            foreach (var process in draft.ProjectWorkflow?.Processes ?? new List<WorkflowProcessDto>())
            {
                if (string.IsNullOrWhiteSpace(process.DisplayTitle))
                {
                    errors.Add("A workflow process has no title.");
                }
                errors.AddRange(Repeats(process.ProcessSteps.Select(s => s.DisplayTitle), $"Process '{process.DisplayTitle}': a step"));
                foreach (var step in process.ProcessSteps.OfType<FormStepDto>().Where(s => s.Form != null))
                {
                    errors.AddRange(Repeats(Inputs(step.Form.Components).Select(i => i.Name), $"Form step '{step.DisplayTitle}': an input"));
                }
            }
            return new ChannelPublishValidationResponseDto
            {
                ChannelId = draft.Id,
                Timestamp = DateTime.UtcNow,
                ValidationMessages = errors.Select(e => new ChannelValidationMessageDto { Severity = MessageSeverityTypeDto.Error, Details = e }).ToList()
            };
        }

        private static IEnumerable<string> Repeats(IEnumerable<string> names, string what)
        {
            return names.Where(string.IsNullOrWhiteSpace).Take(1).Select(_ => $"{what} has no name.")
                .Concat(names.Where(n => !string.IsNullOrWhiteSpace(n)).GroupBy(n => n).Where(g => g.Count() > 1).Select(g => $"{what} name '{g.Key}' is used more than once."));
        }

        private static IEnumerable<InputFormComponentDto> Inputs(IEnumerable<FormComponentDto> components)
        {
            return components.SelectMany(c => c is GroupFormComponentDto group ? Inputs(group.Components) : c is InputFormComponentDto input ? new[] { input } : Enumerable.Empty<InputFormComponentDto>());
        }

        private static T Copy<T>(object value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, ApiClient.JsonSettings), ApiClient.JsonSettings);
        }
    }
}
