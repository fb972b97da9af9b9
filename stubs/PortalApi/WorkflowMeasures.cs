// Stand-in for the portal's backend API server: the project builder's measures (checks and incentives by the
// program's rules) and the documents of a submittal's forms, measures and application.
using System.Net;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace PortalApi
{
    /// <summary>
    /// Registers named API handlers that work on submittal records held in an in-memory Store,
    /// changing measures, qualifiers and document lists in place. Uploads add each file to the
    /// store and its id to the submittal. Removals drop the matching ids from the store's
    /// documents, the submittal's list and the qualifier that held them. Updating a measure and the
    /// measure step both reprice measures through Price, which evaluates the incentive template's
    /// rule expressions against the measure's values, its product's properties and its quantity.
    /// Process sets the evaluation result only when Check finds no error.
    /// </summary>
    public static class WorkflowMeasures
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("WorkflowUploadDocuments", Upload);
            api.MapApi("UploadDocuments", Upload);
            api.MapApi("WorkflowGetSystemTypes", call => call.Store.SystemTypes);
            api.MapApi("WorkflowGetManufacturers", call => call.Store.Equipment.Where(p => p.SystemType == call.Arg<string>("systemId"))
                .Select(p => Property(p, "Manufacturer")?.ToString()).Distinct().OrderBy(x => x).ToList());
            // The products of the opportunity's incentives' system types that meet every criterion; with an
            // evaluation, only those that qualify for one of its incentives.
            api.MapApi("WorkflowSearchTopDown", call =>
            {
                var record = WorkflowEndpoints.Record(call, call.Arg<string>("submittalId"));
                var templates = Templates(call.Store, WorkflowEndpoints.App(call.Store, record), call.Arg<string>("projectOpportunityGuid"));
                var criteria = call.Arg<List<SystemConfigurationTopDownSearch>>("systemConfigurationTopDownSearch") ?? new List<SystemConfigurationTopDownSearch>();
                var qualifiedOnly = call.Arg<Evaluation>("evaluation") != null;
                return call.Store.Equipment.Where(p => templates.Any(t => t.SystemTypeId == p.SystemType) && criteria.All(c => Meets(p, c))
                    && (!qualifiedOnly || templates.Any(t => Qualifies(t, p)))).ToList();
            });
            api.MapApi("WorkflowUpdateMeasure", call =>
            {
                var request = call.Arg<UpdateMeasureRequest>("request");
                return Update(call.Store, WorkflowEndpoints.Record(call, request?.SubmittalId), request);
            });
            api.MapApi("RemoveDocument", call =>
            {
                var id = call.Arg<string>("id");
                var record = call.Store.Submittals.FirstOrDefault(x => x.Submittal.Documents?.Contains(id) == true);
                Drop(call, WorkflowEndpoints.Record(call, record?.Submittal.Id), null, id);
                return true;
            });
            api.MapApi("UpdateFormDocuments", call => Document(call, (s, r) => Put(Form(s, r.FormId), r.Qualifier)));
            api.MapApi("RemoveFormDocument", call => Document(call, (s, r) => s.FormResults.FirstOrDefault(f => f.FormId == r.FormId)?.InputValues?.FirstOrDefault(q => q.Name == r.Qualifier?.Name)));
            api.MapApi("UpdateMeasureDocument", call => Document(call, (s, r) => Put(Measure(s, r.MeasureGuid, r.Qualifier?.Name), r.Qualifier)));
            api.MapApi("RemoveMeasureDocument", call => Document(call, (s, r) => Measure(s, r.MeasureGuid, r.Qualifier?.Name).FirstOrDefault(q => q.Name == r.Qualifier?.Name)));
            api.MapApi("UpdateApplicationDocument", call => Document(call, (s, r) => Put(s.ApplicationQualifiers ??= new List<QualifierDto>(), r.Qualifier)));
            api.MapApi("RemoveApplicationDocument", call => Document(call, (s, r) => s.ApplicationQualifiers?.FirstOrDefault(q => q.Name == r.Qualifier?.Name)));
        }

        private static List<DocumentDto> Upload(ApiCall call)
        {
            var record = WorkflowEndpoints.Record(call, call.Arg<UploadDocumentContext>("documentContext")?.SubmittalId);
            return (call.Arg<Dictionary<string, byte[]>>("documents") ?? new Dictionary<string, byte[]>()).Select(file =>
            {
                var document = call.Store.AddDocument(record.ChannelId, WebUtility.HtmlDecode(file.Key), file.Value);
                (record.Submittal.Documents ??= new List<string>()).Add(document.Id);
                return new DocumentDto { Id = document.Id, Name = document.Name };
            }).ToList();
        }

        /// <summary>
        /// An update puts the request's qualifier in place (the change gives null); a removal gives the stored
        /// qualifier, whose document of the request's id (all of them without one) is dropped.
        /// </summary>
        private static bool Document(ApiCall call, Func<SubmittalDto, DocumentUpdateRequest, QualifierDto> change)
        {
            var request = call.Arg<DocumentUpdateRequest>("request");
            var record = WorkflowEndpoints.Record(call, request?.SubmittalId);
            var stored = change(record.Submittal, request);
            if (stored != null || !string.IsNullOrEmpty(request.DocumentId))
            {
                Drop(call, record, stored, request.DocumentId);
            }
            return true;
        }

        private static QualifierDto Put(List<QualifierDto> list, QualifierDto qualifier)
        {
            var at = list.FindIndex(q => q.Name == qualifier.Name);
            if (at < 0)
            {
                list.Add(qualifier);
            }
            else
            {
                list[at] = qualifier;
            }
            return null;
        }

        private static List<QualifierDto> Form(SubmittalDto s, string formId)
        {
            var result = s.FormResults.FirstOrDefault(f => f.FormId == formId);
            if (result == null)
            {
                s.FormResults.Add(result = new FormResultDto { FormId = formId });
            }
            return result.InputValues ??= new List<QualifierDto>();
        }

        /// <summary>
        /// The measure's list that holds a qualifier of that name: its own, else its incentive qualifier's.
        /// </summary>
        private static List<QualifierDto> Measure(SubmittalDto s, string guid, string name)
        {
            var measure = s.Measures?.FirstOrDefault(m => m.Guid == guid) ?? throw Api.NotFound("Measure");
            var incentive = measure.IncentiveQualifier.Qualifiers ??= new List<QualifierDto>();
            return measure.Qualifiers?.Any(q => q.Name == name) == true ? measure.Qualifiers : incentive;
        }

        private static void Drop(ApiCall call, SubmittalRecord record, QualifierDto qualifier, string documentId)
        {
            var ids = qualifier switch
            {
                MultiDocumentQualifierDto multi => multi.Documents.Select(d => d.Id).ToList(),
                DocumentQualifierDto single => new List<string> { single.Value },
                _ => new List<string> { documentId }
            };
            ids.RemoveAll(id => id == null || documentId != null && id != documentId);
            (qualifier as MultiDocumentQualifierDto)?.Documents.RemoveAll(d => ids.Contains(d.Id));
            if (qualifier is DocumentQualifierDto document && ids.Contains(document.Value))
            {
                document.Value = document.FileName = null;
            }
            call.Store.Documents.RemoveAll(d => ids.Contains(d.Id));
            record.Submittal.Documents?.RemoveAll(ids.Contains);
        }

        /// <summary>
        /// The measure takes the request's values and is priced again.
        /// </summary>
        public static MeasureDto Update(Store store, SubmittalRecord record, UpdateMeasureRequest request)
        {
            var m = record.Submittal.Measures?.FirstOrDefault(x => x.Guid == request.MeasureGuid) ?? throw Api.NotFound("Measure");
            m.Qualifiers = request.Qualifiers ?? m.Qualifiers;
            m.IncentiveQualifier.Qualifiers = request.IncentiveQualifiers ?? m.IncentiveQualifier.Qualifiers;
            m.ConstraintQualifiers = request.ConstraintQualifiers ?? m.ConstraintQualifiers;
            m.Quantity = request.Quantity;
            var product = store.Equipment.FirstOrDefault(p => p.ScopeId == (request.PostEquipment ?? m.IncentiveQualifier.PostEquipment));
            m.IncentiveQualifier.PostEquipment = product?.ScopeId;
            m.IncentiveQualifier.PostEquipmentDescription = product?.Description;
            // The product decides which of the opportunity's incentives the measure gets.
            if (Templates(store, WorkflowEndpoints.App(store, record), m.ProductOpportunityGuid).FirstOrDefault(x => product != null && Qualifies(x, product)) is IncentiveTemplateDto template)
            {
                m.IncentiveTemplateId = m.IncentiveQualifier.Id = m.IncentiveQualifier.IncentiveTemplateId = template.Id;
                m.IncentiveQualifier.ProductType = template.ProductType;
            }
            Price(store, WorkflowEndpoints.Program(store, record), WorkflowEndpoints.App(store, record), m);
            return m;
        }

        public static List<IncentiveTemplateDto> Templates(Store store, ApplicationVersionDto app, string opportunityGuid)
        {
            var opportunity = app.ProjectOpportunities?.FirstOrDefault(o => o.Guid == opportunityGuid) ?? throw Api.NotFound("Opportunity");
            return opportunity.Incentives.Select(i => store.IncentiveTemplate(i.Id)).Where(x => x != null).ToList();
        }

        private static object Property(SystemConfigurationWithValueDto product, string name)
        {
            return name == nameof(product.ScopeId) ? product.ScopeId : product.SystemPropertyValues?.FirstOrDefault(v => v.Name == name)?.Value;
        }

        private static bool Meets(SystemConfigurationWithValueDto product, SystemConfigurationTopDownSearch criterion)
        {
            var value = Property(product, criterion.PropertyName);
            return criterion.Operator == "contains"
                ? value?.ToString().Contains(criterion.Value ?? "", StringComparison.OrdinalIgnoreCase) == true
                : WorkflowEndpoints.Holds($"[Value] {criterion.Operator} [Wanted]", new Dictionary<string, object> { ["Value"] = value, ["Wanted"] = criterion.Value });
        }

        /// <summary>
        /// An active product of the template's system type and product type.
        /// </summary>
        private static bool Qualifies(IncentiveTemplateDto template, SystemConfigurationWithValueDto product)
        {
            return product.IsActive != false && product.SystemType == template.SystemTypeId
                && (string.IsNullOrEmpty(template.ProductType) || Equals(Property(product, "ProductType"), template.ProductType));
        }

        /// <summary>
        /// The measure step: the submittal keeps the measures sent, each checked against its opportunity's and
        /// incentive template's inputs; when all pass, each is given its incentive.
        /// </summary>
        public static List<string> Process(Store store, SubmittalRecord record, List<string> guids)
        {
            var s = record.Submittal;
            s.Measures = (s.Measures ?? new List<MeasureDto>()).Where(m => guids?.Contains(m.Guid) == true).ToList();
            if (!s.Measures.Any())
            {
                return new List<string> { "A measure must be added in order to continue." };
            }
            var app = WorkflowEndpoints.App(store, record);
            var program = WorkflowEndpoints.Program(store, record);
            var errors = s.Measures.SelectMany(m => Check(store, app, s, m)).ToList();
            if (!errors.Any())
            {
                s.EvaluationResult = new EvaluationResultDto
                {
                    Errors = new List<string>(),
                    Incentives = s.Measures.Select(m =>
                    {
                        Price(store, program, app, m);
                        m.IncentiveQualifier.IncentiveTemplateEvaluationResultId = Store.NewId();
                        return new IncentiveDto { Id = m.IncentiveQualifier.IncentiveTemplateEvaluationResultId, IncentiveId = m.IncentiveQualifier.IncentiveTemplateId };
                    }).ToList()
                };
            }
            return errors;
        }

        private static IEnumerable<string> Check(Store store, ApplicationVersionDto app, SubmittalDto s, MeasureDto m)
        {
            var opportunity = WorkflowEndpoints.Qualified(app, s).FirstOrDefault(o => o.Guid == m.ProductOpportunityGuid);
            if (opportunity == null)
            {
                yield return "A measure's opportunity is not offered by the program.";
                yield break;
            }
            var template = store.IncentiveTemplate(m.IncentiveQualifier?.IncentiveTemplateId);
            var checks = Inputs(opportunity).Where(i => !i.HideEditFromUser).Select(i => (i.VisibilityExpression, q: m.Qualifiers?.FirstOrDefault(q => q.Name == i.Name),
                    message: (Func<QualifierDto, string>)(q => WorkflowEndpoints.Check(i.FriendlyName ?? i.Name, q, i.Required, i.Options, i.HasMin ? i.NumberInputMin : null, i.HasMax ? i.NumberInputMax : null))))
                .Concat((template?.IncentiveInputs ?? new List<ApplicationInputDto>()).Select(i => (i.VisibilityExpression, q: m.IncentiveQualifier.Qualifiers?.FirstOrDefault(q => q.Name == i.Name),
                    message: (Func<QualifierDto, string>)(q => WorkflowEndpoints.Check(i.FriendlyName ?? i.Name, q, i.IsRequired, i.Options, null, null)))));
            foreach (var (expression, q, message) in checks)
            {
                if ((string.IsNullOrEmpty(expression) || q?.IsVisible == true) && message(q) is string error)
                {
                    yield return $"{opportunity.Name}: {error}";
                }
            }
            if (m.Quantity < 1 || opportunity.MaxQuantity > 0 && m.Quantity > opportunity.MaxQuantity)
            {
                yield return $"{opportunity.Name}: the quantity must be from 1 to {opportunity.MaxQuantity}.";
            }
            var product = store.Equipment.FirstOrDefault(p => p.ScopeId == m.IncentiveQualifier?.PostEquipment);
            if ((!string.IsNullOrEmpty(template?.SystemTypeName) || !string.IsNullOrEmpty(template?.ProductType)) && (product == null || !Qualifies(template, product)))
            {
                yield return product == null ? $"{opportunity.Name}: the installed product has not been selected." : $"{opportunity.Name}: {product.Description} does not qualify for the incentive.";
            }
        }

        /// <summary>
        /// The measure's quantity, incentive and its opportunity's outputs: its template's rules over the measure's
        /// values, its product's properties and its quantity.
        /// </summary>
        public static void Price(Store store, ProgramRecord program, ApplicationVersionDto app, MeasureDto m)
        {
            var template = store.IncentiveTemplate(m.IncentiveQualifier?.IncentiveTemplateId);
            var values = WorkflowEndpoints.Values((m.Qualifiers ?? new List<QualifierDto>()).Concat(m.IncentiveQualifier?.Qualifiers ?? new List<QualifierDto>()));
            values["Quantity"] = (decimal)m.Quantity;
            store.Equipment.FirstOrDefault(p => p.ScopeId == m.IncentiveQualifier?.PostEquipment)?.SystemPropertyValues.ForEach(v => values[v.Name] = v.Value);
            var rules = template == null ? null : program.IncentiveRules.GetValueOrDefault(template.Id);
            decimal? Value(string rule) => !string.IsNullOrEmpty(rule) && Expression.Evaluate(rule, values).Value is decimal value ? Math.Round(Math.Max(value, 0), 2) : null;
            decimal? Rule(string name) => Value(rules?.GetValueOrDefault(name));
            // The quantity is counted by a rule where the template has one, e.g. "[FixtureCount]".
            if (Rule("Quantity") is decimal quantity)
            {
                m.Quantity = (int)quantity;
                values["Quantity"] = quantity;
            }
            var incentive = Rule("Incentive");
            m.BaseIncentiveValue = m.ProcessedTotalIncentiveValue = incentive ?? 0;
            m.SelectedOutputRule = template?.OutputRules?.FirstOrDefault()?.IncentiveCode;
            m.IncentiveEvaluationResult = new IncentiveTemplateEvaluationResultDto
            {
                Errors = incentive == null ? new List<string> { "The incentive could not be computed from the measure's values." } : new List<string>(),
                Constraints = new List<ConstraintBaseDto>()
            };
            // An output the opportunity's incentive maps to a value of its own takes that value, at most its maximum.
            var opportunity = app.ProjectOpportunities.FirstOrDefault(o => o.Guid == m.ProductOpportunityGuid);
            var mappings = opportunity?.Incentives?.FirstOrDefault(i => i.IncentiveId == template?.Id)?.AdditionalOutputs ?? new List<IncentiveToOpportunityOutputMappingDto>();
            decimal? Output(OpportunityOutputDto o) => mappings.FirstOrDefault(x => x.OpportunityOutputId == o.Id) is { } mapping && Value(mapping.ActualValue) is decimal value
                ? Math.Min(value, Value(mapping.MaxValue) ?? value) : Rule(o.Name);
            m.OpportunityOutputs = (opportunity?.OpportunityOutputs ?? new List<OpportunityOutputDto>())
                .Select(o => (o, value: Output(o) ?? 0))
                .Select(x => new OpportunityOutputValueDto { OpportunityOutputId = x.o.Id, Name = x.o.Name, BaseIncentiveValue = x.value, ProcessedIncentiveValue = x.value }).ToList();
        }

        /// <summary>
        /// A measure's own inputs: its opportunity's and the additional inputs of the opportunity's incentives.
        /// </summary>
        public static List<EvaluationInputDto> Inputs(OpportunityDto opportunity)
        {
            return (opportunity?.ProjectOpportunityInputs ?? new List<EvaluationInputDto>())
                .Concat(opportunity?.Incentives?.SelectMany(i => i.AdditionalIncentiveInputs ?? new List<EvaluationInputDto>()) ?? new List<EvaluationInputDto>())
                .GroupBy(i => i.Name).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// The required document inputs of the process's forms, the application and the measures that hold no document.
        /// </summary>
        public static List<string> MissingDocuments(Store store, SubmittalRecord record, WorkflowProcessDto process)
        {
            var s = record.Submittal;
            bool Empty(QualifierDto q) => q?.GetValueObject() == null;
            var app = store.Channel(record.ChannelId).Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == s.ApplicationId);
            var forms = process.ProcessSteps.Select(x => x is FormStepDto f ? f.Form : (x as SelectApplicationStepDto)?.QualifierForm).Where(f => f != null)
                .SelectMany(f => WorkflowEndpoints.Inputs(f.Components).OfType<DocumentInputFormComponentDto>().Where(c => c.Required)
                    .Where(c => Empty(s.FormResults.FirstOrDefault(r => r.FormId == f.Id)?.InputValues?.FirstOrDefault(q => q.InputMappingId == c.Id || q.Name == c.Name)))
                    .Select(c => c.Description ?? c.Name));
            var application = (app?.ApplicationInputs ?? new List<ApplicationInputDto>()).Where(i => i.Type == InputValueType.Document && i.IsRequired)
                .Where(i => Empty(s.ApplicationQualifiers?.FirstOrDefault(q => q.Name == i.Name))).Select(i => i.FriendlyName ?? i.Name);
            var measures = (s.Measures ?? new List<MeasureDto>()).SelectMany(m => Inputs(app?.ProjectOpportunities?.FirstOrDefault(o => o.Guid == m.ProductOpportunityGuid))
                .Where(i => i.Type == EvaluationInputTypeDto.Document && i.Required && Empty(m.Qualifiers?.FirstOrDefault(q => q.Name == i.Name))).Select(i => i.FriendlyName ?? i.Name));
            return forms.Concat(application).Concat(measures).Select(x => $"{x}: a document must be uploaded.").ToList();
        }
    }
}
