// Stand-in for the portal's backend API server: the project builder wizard (workflow v2): submittals made step by
// step, each step checked against the channel's workflow and programs. Written from ProjectBuilderV2 and its steps.
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace PortalApi
{
    public static class WorkflowEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("WorkflowCreateNew", call => CreateSubmittal(call, call.Arg<CreateSubmittalRequest>("createSubmittalDTO")));
            api.MapApi("CreateNew", call => CreateSubmittal(call, call.Arg<CreateSubmittalRequest>("createSubmittalDTO")));
            api.MapApi("WorkflowGetRefreshedSubmittal", call => Record(call, call.Arg<string>("id")).Current());

            api.MapApi("WorkflowGetApplicationDetails", call =>
            {
                var channel = Member(call, call.Arg<string>("channelId"));
                var app = channel.Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == call.Arg<string>("id")) ?? throw Api.NotFound("Application");
                return new ApplicationDetailsDto
                {
                    InputForms = app.CoreApplicationInputForms ?? new List<FormDto>(),
                    ApplicationInputs = app.ApplicationInputs ?? new List<ApplicationInputDto>(),
                    EvaluationInputs = app.AdditionalApplicationInputs ?? new List<EvaluationInputDto>(),
                    Versions = new List<ApplicationVersionDto> { app },
                    IncentiveTemplates = (app.ProjectOpportunities ?? new List<OpportunityDto>()).SelectMany(o => o.Incentives).Select(i => call.Store.IncentiveTemplate(i.Id)).Where(x => x != null).Distinct().ToList()
                };
            });

            api.MapApi("ValidateCustomerEligibility", call =>
            {
                var request = call.Arg<ValidateCustomerEligibilityRequest>("request");
                var channel = Member(call, request?.ChannelId);
                var number = request.UseSubmittalAccountNumber ? Record(call, request.SubmittalId).Submittal.AccountNumber : request.AccountNumber;
                var account = Account(call.Store, channel.Workspace, number, request.UtilityAccountTypeId, request.ApplicationId);
                return new ValidateCustomerEligibilityResponse
                {
                    IsSuccessful = account != null,
                    ZipCode = account?.PostalCode,
                    UtilityTypes = account?.UtilityTypes,
                    AccountHash = account == null ? null : AccountHash(account)
                };
            });

            // The utility's customer system: accounts of the type at the address; each answer is
            // "customer|street|city, region postal code".
            api.MapApi("WorkflowSearchAccountsByAddress", call =>
            {
                var request = call.Arg<UtilityAccountAddressSearchRequest>("request");
                Member(call, request?.ChannelId);
                bool Matches(string value, string wanted) => string.IsNullOrWhiteSpace(wanted) || string.Equals(value, wanted.Trim(), StringComparison.OrdinalIgnoreCase);
                return call.Store.UtilityAccounts.Where(a => a.ChannelId == request.ChannelId && a.UtilityAccountType == request.UtilityAccountTypeId
                        && Matches(a.Street, request.StreetAddress) && Matches(a.City, request.City) && Matches(a.Region, request.Region) && Matches(a.PostalCode, request.PostalCode))
                    .Select(a => new SearchUtilityAccountsResult { AccountId = a.AccountNumber, AdditionalContext = $"{a.CustomerName}|{a.Street}|{a.City}, {a.Region} {a.PostalCode}" })
                    .ToList();
            });

            // The map service's address look-up: the known addresses holding every word typed.
            api.MapApi("QueryPlacesApi", call =>
            {
                var words = (call.Arg<string>("searchString") ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                return call.Store.UtilityAccounts.Select(a => a.Address).Distinct()
                    .Where(address => words.Any() && words.All(w => address.Contains(w, StringComparison.OrdinalIgnoreCase))).ToList();
            });

            api.MapApi("ValidateApplicationsByServiceArea", call =>
            {
                var request = call.Arg<ValidateApplicationRequestDto>("request");
                var channel = Member(call, request?.ChannelId);
                var step = Process(channel.Workspace, request.WorkflowProcessId).ProcessSteps.FirstOrDefault(x => x.Id == request.ProcessStepId) as SelectApplicationStepDto;
                var values = Values(request.ApplicationFormInputs?.Qualifiers);
                return (channel.Workspace.Applications ?? new List<ApplicationVersionDto>())
                    .Where(a => a.Enabled && call.Store.Program(channel.Style.Id, a.ApplicationId) is ProgramRecord program
                        && program.ServiceArea.Contains(request.ServiceArea?.Trim())
                        && (request.UtilityTypes?.Any() != true || program.UtilityTypes.Any(request.UtilityTypes.Contains))
                        && Allowed(step, a.ApplicationId, values))
                    .Select(a => new ApplicationSummaryDto { Id = a.ApplicationId, Name = a.Name }).ToList();
            });

            // What the steps from the given one on hold is dropped, and the submittal goes back to the step before it.
            api.MapApi("ClearWorkflowProcessData", call =>
            {
                var request = call.Arg<CleanseProcessDataRequest>("request");
                var record = Record(call, request?.SubmittalId);
                var s = record.Submittal;
                var process = Process(call.Store.Channel(record.ChannelId).Workspace, request.WorkflowProcessId);
                var step = process.ProcessSteps.FirstOrDefault(x => x.Id == request.ProcessStepId) ?? throw Api.NotFound("Step");
                foreach (var x in process.ProcessSteps.Where(x => x.ExecutionOrder >= step.ExecutionOrder))
                {
                    switch (x)
                    {
                        case CustomerEligibilityStepDto:
                            s.AccountNumber = s.UtilityAccountTypeId = s.UtilityAccountTypeDescription = s.CustomerName = null;
                            s.IsAccountValid = false;
                            break;
                        case SelectApplicationStepDto app:
                            s.ApplicationId = s.ApplicationDescription = null;
                            s.ApplicationQualifiers = new List<QualifierDto>();
                            s.FormResults.RemoveAll(f => f.FormId == app.QualifierForm?.Id);
                            break;
                        case MeasureBuilderStepDto:
                            s.Measures = new List<MeasureDto>();
                            break;
                        case FormStepDto form:
                            s.FormResults.RemoveAll(f => f.FormId == form.Form?.Id);
                            break;
                    }
                }
                s.CurrentProcessStep = process.ProcessSteps.Where(x => x.ExecutionOrder < step.ExecutionOrder).OrderBy(x => x.ExecutionOrder).LastOrDefault()?.Id ?? process.ProcessSteps.OrderBy(x => x.ExecutionOrder).First().Id;
                return true;
            });

            api.MapApi("WorkflowGetQualifiedOpportunities", call =>
            {
                var record = Record(call, call.Arg<string>("submittalId"));
                return Offered(App(call.Store, record), record.Submittal);
            });

            api.MapApi("WorkflowCreateMeasure", call =>
            {
                var request = call.Arg<CreateMeasureRequest>("request");
                var record = Record(call, request?.SubmittalId);
                var opportunity = Qualified(App(call.Store, record), record.Submittal).FirstOrDefault(o => o.Guid == request.OpportunityGuid) ?? throw Api.NotFound("Opportunity");
                var template = opportunity.Incentives.Select(i => call.Store.IncentiveTemplate(i.Id)).First(x => x != null);
                var measure = new MeasureDto
                {
                    Guid = Guid.NewGuid().ToString(),
                    IncentiveTemplateId = template.Id,
                    ProductOpportunityGuid = opportunity.Guid,
                    ProductOpportunityDescription = opportunity.Description,
                    Quantity = 1,
                    Included = true,
                    OpportunityOutputs = new List<OpportunityOutputValueDto>(),
                    ConstraintEvaluationResults = new List<ConstraintEvaluationResultDto>(),
                    ActionItems = new List<ChecklistActionItemDto>(),
                    Qualifiers = WorkflowMeasures.Inputs(opportunity).Select(NewQualifier).ToList(),
                    IncentiveQualifier = new IncentiveQualifierDto
                    {
                        Id = template.Id,
                        IncentiveTemplateId = template.Id,
                        SystemTypeId = template.SystemTypeId,
                        ProductType = template.ProductType,
                        Qualifiers = new List<QualifierDto>()
                    }
                };
                (record.Submittal.Measures ??= new List<MeasureDto>()).Add(measure);
                return measure;
            });

            api.MapApi("WorkflowDeleteMeasure", call =>
            {
                var request = call.Arg<DeleteMeasureRequest>("request");
                return Record(call, request?.SubmittalId).Submittal.Measures?.RemoveAll(m => m.Guid == request.MeasureGuid) > 0;
            });

            api.MapApi("ValidateAndProcessStep", call =>
            {
                var request = call.Arg<StepValidationRequest>("request");
                var record = Record(call, request?.SubmittalId);
                var s = record.Submittal;
                var workspace = call.Store.Channel(record.ChannelId).Workspace;
                var process = Process(workspace, request.ProcessId);
                var step = process.ProcessSteps.FirstOrDefault(x => x.Id == request.StepId) ?? throw Api.NotFound("Step");
                var response = new StepValidationResponse { Errors = new List<string>(), SubmittalId = s.Id };
                switch (step)
                {
                    case CustomerEligibilityStepDto:
                        var account = Account(call.Store, workspace, request.UseSubmittalAccountInfo ? s.AccountNumber : request.AccountNumber, request.UtilityAccountTypeId, request.ApplicationId);
                        if (account == null)
                        {
                            response.Errors.Add("No records were found.");
                            break;
                        }
                        s.AccountNumber = account.AccountNumber;
                        s.UtilityAccountTypeId = account.UtilityAccountType;
                        s.UtilityAccountTypeDescription = request.UtilityAccountTypeDescription;
                        s.CustomerName = account.CustomerName;
                        s.ZipCode = account.PostalCode;
                        s.UtilityTypes = account.UtilityTypes;
                        s.IsAccountValid = true;
                        request.ReprocessedMeasures?.ForEach(m => WorkflowMeasures.Update(call.Store, record, m));
                        response.Measure = s.Measures;
                        break;
                    case SelectApplicationStepDto appStep:
                        var app = workspace.Applications?.FirstOrDefault(a => a.Enabled && a.ApplicationId == request.ApplicationId);
                        var form = request.ProcessQualifiers?.FirstOrDefault(f => f.FormId == appStep.QualifierForm?.Id)?.Qualifiers ?? new List<QualifierDto>();
                        response.Errors.AddRange(CheckForm(appStep.QualifierForm, form));
                        if (app == null)
                        {
                            response.Errors.Add("A program was not selected");
                            break;
                        }
                        if (call.Store.Program(record.ChannelId, app.ApplicationId)?.ServiceArea.Contains(request.ZipCode?.Trim()) != true)
                        {
                            response.Errors.Add($"Zip code {request.ZipCode} is outside the service area of {app.Name}.");
                        }
                        if (!Allowed(appStep, app.ApplicationId, Values(form)))
                        {
                            response.Errors.Add($"The project does not meet the requirements of {app.Name}.");
                        }
                        response.Errors.AddRange((app.ApplicationInputs ?? new List<ApplicationInputDto>()).Where(i => !i.NotUsedForIncentiveLogic)
                            .Select(i => Check(i.FriendlyName ?? i.Name, request.ApplicationQualifiers?.FirstOrDefault(q => q.Name == i.Name), i.IsRequired, i.Options, null, null)).Where(e => e != null));
                        if (response.Errors.Any())
                        {
                            break;
                        }
                        s.ApplicationId = app.ApplicationId;
                        s.ApplicationDescription = app.Name;
                        s.ZipCode = request.ZipCode.Trim();
                        s.ApplicationQualifiers = request.ApplicationQualifiers ?? new List<QualifierDto>();
                        SetForm(s, appStep.QualifierForm.Id, form);
                        response.QualifiedOpportunities = Offered(app, s);
                        break;
                    case MeasureBuilderStepDto:
                        response.Errors.AddRange(WorkflowMeasures.Process(call.Store, record, request.Measures));
                        response.Measure = s.Measures;
                        response.EvaluationId = response.Errors.Any() ? null : Store.NewId();
                        break;
                    case FormStepDto formStep:
                        var values = request.ProcessQualifiers?.FirstOrDefault(f => f.FormId == formStep.Form.Id)?.Qualifiers ?? new List<QualifierDto>();
                        response.Errors.AddRange(CheckForm(formStep.Form, values));
                        if (!response.Errors.Any())
                        {
                            SetForm(s, formStep.Form.Id, values);
                        }
                        break;
                    case DocumentChecklistStepDto:
                        response.Errors.AddRange(WorkflowMeasures.MissingDocuments(call.Store, record, process));
                        break;
                }
                if (!response.Errors.Any())
                {
                    Reached(s, process, step);
                }
                return response;
            });

            // The last step: the terms and signature, the forms' final values, then every step's data
            // again; a submittal that passes is submitted.
            api.MapApi("ExecuteProcess", call =>
            {
                var request = call.Arg<StepValidationRequest>("request");
                var record = Record(call, request?.SubmittalId);
                var s = record.Submittal;
                var workspace = call.Store.Channel(record.ChannelId).Workspace;
                var process = Process(workspace, request.ProcessId);
                var review = process.ProcessSteps.FirstOrDefault(x => x.Id == request.StepId) as ReviewAndSubmitStepDto ?? throw Api.NotFound("Step");
                var errors = new List<string>();
                if (review.RequireTermsAndConditions && !request.AgreedToTermsAndConditions)
                {
                    errors.Add("Terms and conditions have not been agreed to.");
                }
                if (review.RequireSignature && string.IsNullOrEmpty(request.ApplicantSignature))
                {
                    errors.Add("Required signature is missing.");
                }
                foreach (var mapping in request.ProcessQualifiers ?? new List<FormQualifierMappings>())
                {
                    var form = process.ProcessSteps.OfType<FormStepDto>().FirstOrDefault(f => f.Form?.Id == mapping.FormId)?.Form;
                    if (form != null && !CheckForm(form, mapping.Qualifiers).Any())
                    {
                        SetForm(s, form.Id, mapping.Qualifiers);
                    }
                }
                foreach (var step in process.ProcessSteps.OrderBy(x => x.ExecutionOrder))
                {
                    switch (step)
                    {
                        case CustomerEligibilityStepDto when !s.IsAccountValid && workspace.Applications?.FirstOrDefault(a => a.ApplicationId == s.ApplicationId)?.AccountValidationEnabled != false:
                            errors.Add("The customer's account has not been validated.");
                            break;
                        case SelectApplicationStepDto when string.IsNullOrEmpty(s.ApplicationId):
                            errors.Add("A program was not selected");
                            break;
                        case MeasureBuilderStepDto:
                            errors.AddRange(WorkflowMeasures.Process(call.Store, record, s.Measures?.Select(m => m.Guid).ToList()));
                            break;
                        case FormStepDto formStep:
                            errors.AddRange(CheckForm(formStep.Form, s.FormResults.FirstOrDefault(f => f.FormId == formStep.Form.Id)?.InputValues));
                            break;
                        case DocumentChecklistStepDto:
                            errors.AddRange(WorkflowMeasures.MissingDocuments(call.Store, record, process));
                            break;
                    }
                }
                if (!errors.Any())
                {
                    s.TermsAndConditionsAgreement = request.AgreedToTermsAndConditions;
                    s.ApplicantSignature = request.ApplicantSignature;
                    s.SubmittedDate = DateTime.UtcNow;
                    record.Status = "Submitted";
                    Reached(s, process, review);
                }
                return new StepValidationResponse { Errors = errors.Distinct().ToList(), SubmittalId = s.Id };
            });
        }

        public static SubmittalDto CreateSubmittal(ApiCall call, CreateSubmittalRequest request)
        {
            var channel = Member(call, request?.ChannelId);
            var process = channel.Workspace.ProjectWorkflow.Processes.OrderBy(p => p.ExecutionOrder).First();
            var firm = call.Store.Firms.FirstOrDefault(f => f.ChannelFirmId == request.ChannelFirmId
                && call.User.Channels.Any(c => c.ChannelId == channel.Style.Id && c.Firms.Any(x => x.ChannelFirmId == f.ChannelFirmId)));
            // Six characters, as the pages take a submittal number: two letters of the firm (its initials; GU for a
            // guest), then on from the channel's highest number.
            var next = 1 + call.Store.Submittals.Where(x => x.ChannelId == channel.Style.Id)
                .Select(x => int.TryParse(Regex.Match(x.Submittal.Number ?? "", @"\d+$").Value, out var n) ? n : 1000).DefaultIfEmpty(1000).Max();
            var words = firm?.Name.Split(' ', StringSplitOptions.RemoveEmptyEntries) ?? new[] { "GU" };
            var prefix = (words.Length > 1 ? string.Concat(words.Select(w => w[0])) : words[0]).ToUpperInvariant().Substring(0, 2);
            var submittal = new SubmittalDto
            {
                Id = Store.NewId(),
                Number = $"{prefix}{next}",
                Name = request.Name,
                TestMode = request.TestMode,
                ChannelVersion = channel.Workspace.ActiveVersion,
                GuestId = call.User.IsGuest ? call.User.Id : null,
                CurrentWorkflowProcess = process.Id,
                CurrentProcessStep = process.ProcessSteps.OrderBy(x => x.ExecutionOrder).First().Id,
                Measures = new List<MeasureDto>(),
                ApplicationQualifiers = new List<QualifierDto>(),
                ChannelQualifiers = new List<QualifierDto>()
            };
            call.Store.Submittals.Add(new SubmittalRecord
            {
                ChannelId = channel.Style.Id,
                ChannelFirmId = firm?.ChannelFirmId,
                ChannelUserId = call.User.Id,
                Status = "Draft",
                CreatedDate = DateTime.UtcNow,
                Submittal = submittal
            });
            return submittal;
        }

        /// <summary>
        /// The channel of that id, if the signed-in user is one of its members.
        /// </summary>
        private static ChannelRecord Member(ApiCall call, string channelId)
        {
            var channel = call.Store.Channel(channelId) ?? throw Api.NotFound("Channel");
            return call.User.Channels.Any(c => c.ChannelId == channel.Style.Id) ? channel : throw new ApiError(StatusCodes.Status403Forbidden, "Not Authorized");
        }

        /// <summary>
        /// The submittal of that id, if the signed-in user made it, belongs to its firm or checks or owns its channel.
        /// </summary>
        public static SubmittalRecord Record(ApiCall call, string id)
        {
            var record = call.Store.Submittals.FirstOrDefault(x => x.Submittal.Id == id);
            return record != null && (record.ChannelUserId == call.User.Id || call.User.Channels.Any(c => c.ChannelId == record.ChannelId && (c.Firms.Any(f => f.ChannelFirmId == record.ChannelFirmId) || c.Roles.Contains("Checker") || c.Roles.Contains("Owner"))))
                ? record : throw Api.NotFound("Submittal");
        }

        private static WorkflowProcessDto Process(UserChannelDto workspace, string id)
        {
            return workspace.ProjectWorkflow?.Processes?.FirstOrDefault(p => p.Id == id) ?? throw Api.NotFound("Workflow process");
        }

        public static ApplicationVersionDto App(Store store, SubmittalRecord record)
        {
            return store.Channel(record.ChannelId).Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == record.Submittal.ApplicationId) ?? throw Api.NotFound("Application");
        }

        public static ProgramRecord Program(Store store, SubmittalRecord record)
        {
            return store.Program(record.ChannelId, record.Submittal.ApplicationId) ?? throw Api.NotFound("Application");
        }

        private static UtilityAccountRecord Account(Store store, UserChannelDto workspace, string number, string type, string applicationId)
        {
            var app = workspace.Applications?.FirstOrDefault(a => a.ApplicationId == applicationId);
            return store.UtilityAccounts.FirstOrDefault(a => a.ChannelId == workspace.Id && a.AccountNumber == number?.Trim() && a.UtilityAccountType == type
                && (app == null || app.UtilityAccountTypes.Any(t => t.UtilityAccountType == type)));
        }

        /// <summary>
        /// The hash the eligibility step makes of its account number and type.
        /// </summary>
        private static string AccountHash(UtilityAccountRecord account)
        {
            var json = JsonConvert.SerializeObject(new { account.AccountNumber, UtilityAccountTypeId = account.UtilityAccountType });
            return Convert.ToHexString(SHA256.HashData(Encoding.ASCII.GetBytes(json)));
        }

        /// <summary>
        /// The step was passed: the submittal's current step moves on to it, never back.
        /// </summary>
        private static void Reached(SubmittalDto s, WorkflowProcessDto process, ProcessStepDto step)
        {
            var current = process.ProcessSteps.FirstOrDefault(x => x.Id == s.CurrentProcessStep && s.CurrentWorkflowProcess == process.Id);
            s.CurrentWorkflowProcess = process.Id;
            if (current == null || current.ExecutionOrder <= step.ExecutionOrder)
            {
                s.CurrentProcessStep = step.Id;
            }
        }

        public static Dictionary<string, object> Values(IEnumerable<QualifierDto> qualifiers)
        {
            return (qualifiers ?? Enumerable.Empty<QualifierDto>()).Where(q => q?.Name != null).GroupBy(q => q.Name).ToDictionary(g => g.Key, g => g.Last().GetValueObject());
        }

        public static bool Holds(string expression, Dictionary<string, object> values)
        {
            return Expression.Evaluate(expression, values) is { IsValid: true, Value: true };
        }

        /// <summary>
        /// An application the step's qualifier mappings name needs one of those mappings to hold.
        /// </summary>
        private static bool Allowed(SelectApplicationStepDto step, string applicationId, Dictionary<string, object> values)
        {
            var mappings = step?.QualifierMappings?.Where(m => m.Applications?.Contains(applicationId) == true).ToList() ?? new List<QualifierMappingDto>();
            return !mappings.Any() || mappings.Any(m => Holds(m.Expression, values));
        }

        /// <summary>
        /// The application's opportunities whose qualifying expressions hold with the submittal's program values.
        /// </summary>
        public static List<OpportunityDto> Qualified(ApplicationVersionDto app, SubmittalDto s)
        {
            var values = Values((s.ApplicationQualifiers ?? new List<QualifierDto>()).Concat(s.FormResults.SelectMany(f => f.InputValues ?? new List<QualifierDto>())));
            values["ZipCode"] = s.ZipCode;
            return (app.ProjectOpportunities ?? new List<OpportunityDto>())
                .Where(o => o.Enabled && (o.ProjectOpportunityQualifyingExpressions ?? new List<DescriptiveQualifierDto>()).All(e => Holds(e.QualifiedExpression, values)))
                .OrderBy(o => o.Index).ToList();
        }

        /// <summary>
        /// The qualified opportunities the wizard is sent, each listing its incentives' additional inputs among its own.
        /// </summary>
        private static List<OpportunityDto> Offered(ApplicationVersionDto app, SubmittalDto s)
        {
            return Qualified(app, s).Select(o =>
            {
                var offered = AdminEndpoints.Copy<OpportunityDto>(o);
                offered.ProjectOpportunityInputs = WorkflowMeasures.Inputs(o);
                return offered;
            }).ToList();
        }

        private static QualifierDto NewQualifier(EvaluationInputDto input)
        {
            QualifierDto q = input.Type switch
            {
                EvaluationInputTypeDto.Number => new NumberQualifierDto(),
                EvaluationInputTypeDto.Boolean => new BooleanQualifierDto(),
                EvaluationInputTypeDto.Date => new DateQualifierDto(),
                EvaluationInputTypeDto.Enumeration => new EnumerationQualifierDto { Options = input.Options },
                EvaluationInputTypeDto.MultiSelect => new MultiSelectQualifierDto { Options = input.Options },
                EvaluationInputTypeDto.Document => new MultiDocumentQualifierDto(),
                _ => new StringQualifierDto()
            };
            q.Name = input.Name;
            q.FriendlyName = input.FriendlyName;
            q.Inputs = new List<InputEvaluationDto>();
            return q;
        }

        /// <summary>
        /// The message of a value that breaks its input's rules (required, options, range), or null.
        /// </summary>
        public static string Check(string label, QualifierDto q, bool required, List<string> options, decimal? min, decimal? max)
        {
            var value = q?.GetValueObject();
            if (value == null || value is string text && text.Length == 0)
            {
                return required ? $"{label}: This field is required" : null;
            }
            var chosen = q is EnumerationQualifierDto e ? new List<string> { e.Value } : (q as MultiSelectQualifierDto)?.Value;
            if (options?.Any() == true && chosen?.FirstOrDefault(x => !options.Contains(x)) is string other)
            {
                return $"{label}: '{other}' is not one of its options.";
            }
            if (value is decimal number && (number < min || number > max))
            {
                return number < min ? $"{label}: '{number}' is less than the minimum value of '{min}'." : $"{label}: '{number}' is greater than the maximum value of '{max}'.";
            }
            return null;
        }

        public static IEnumerable<InputFormComponentDto> Inputs(IEnumerable<FormComponentDto> components)
        {
            return (components ?? Enumerable.Empty<FormComponentDto>())
                .SelectMany(c => c is GroupFormComponentDto g ? Inputs(g.Components) : c is InputFormComponentDto i ? new[] { i } : Enumerable.Empty<InputFormComponentDto>());
        }

        /// <summary>
        /// The form's rules checked on the values sent for it (matched by component id, else name).
        /// An input with a visibility expression counts only when its value is sent as visible.
        /// </summary>
        public static List<string> CheckForm(FormDto form, List<QualifierDto> values)
        {
            return Inputs(form?.Components).Where(c => !c.HideEditFromUser).Select(c =>
            {
                var q = values?.FirstOrDefault(x => x.InputMappingId == c.Id) ?? values?.FirstOrDefault(x => x.Name == c.Name);
                if (!string.IsNullOrEmpty(c.VisibilityExpression) && q?.IsVisible != true)
                {
                    return null;
                }
                var number = c as NumberInputFormComponentDto;
                var options = (c as EnumInputFormComponentDto)?.Options ?? (c as MultiSelectInputFormComponentDto)?.Options;
                return Check(c.Description ?? c.Name, q, c.Required, options, number?.HasMin == true ? number.MinValue : null, number?.HasMax == true ? number.MaxValue : null);
            }).Where(e => e != null).ToList();
        }

        public static void SetForm(SubmittalDto s, string formId, List<QualifierDto> values)
        {
            s.FormResults.RemoveAll(f => f.FormId == formId);
            s.FormResults.Add(new FormResultDto { FormId = formId, InputValues = values ?? new List<QualifierDto>() });
        }
    }
}
