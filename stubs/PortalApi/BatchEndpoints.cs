// Stand-in for the portal's backend API server: batches of submitted submittals and their export files.
// Written from the callers: Batches and BatchDetails.
using ClosedXML.Excel;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace PortalApi
{
    /// <summary>
    /// Batch endpoints over the store's lists; MapApi holds the store's lock for each call.
    /// Batchable picks a channel's "Submitted" submittals, narrowed to an application and
    /// opportunity when given, that no batch of the type holds. CreateBatch takes them all, or
    /// answers 400 when there are none. It numbers the batch from the channel's batch count plus
    /// one: with 3 batches, "B-0004". Changes stamp the modifier through Modified. Export rows come
    /// from the listed batch ids, or else a creation-date range. They use the first template
    /// covering every row's application and are written as xlsx: batch number first, then one
    /// column per export property.
    /// </summary>
    public static class BatchEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetBatchTypesForChannel", call => call.Store.BatchTypes.Where(t => t.ChannelId == call.Arg<string>("channelId")).Select(t => t.BatchType).ToList());
            // The argument is named batchId but carries the batch type's id.
            api.MapApi("GetBatchType", call => BatchType(call, call.Arg<string>("batchId")).BatchType);
            api.MapApi("GetBatchSummariesForBatchType", call => call.Store.Batches
                .Where(b => b.ChannelId == call.Arg<string>("channelId") && b.Batch.BatchTypeId == call.Arg<string>("batchTypeId"))
                .Select(b => Summary(call, b)).ToList());
            api.MapApi("GetBatchesBySubmittalNumber", call =>
            {
                var ids = call.Store.Submittals.Where(s => string.Equals(s.Submittal.Number, call.Arg<string>("submittalNumber")?.Trim(), StringComparison.OrdinalIgnoreCase)).Select(s => s.Submittal.Id).ToList();
                return call.Store.Batches.Where(b => b.ChannelId == call.Arg<string>("channelId") && b.Batch.SubmittalIds.Any(ids.Contains)).Select(b => Summary(call, b)).ToList();
            });
            api.MapApi("GetBatchableSubmittalCountByApplication", call =>
            {
                var request = call.Arg<GetBatchRequest>("request");
                return (call.Store.Channel(request.ChannelId)?.Workspace.Applications ?? new List<ApplicationVersionDto>())
                    .ToDictionary(a => a.ApplicationId, a => Batchable(call, request.ChannelId, request.BatchTypeId, a.ApplicationId, null).Count().ToString());
            });
            api.MapApi("GetAvailableBatchSubmittals", call =>
            {
                var request = call.Arg<GetBatchRequest>("request");
                return Batchable(call, request.ChannelId, request.BatchTypeId, request.ApplicationId, request.OpportunityId).Select(s => SubmittalSummary(call, s)).ToList();
            });
            api.MapApi("CreateBatch", call =>
            {
                var request = call.Arg<GetBatchRequest>("model");
                var type = BatchType(call, request.BatchTypeId).BatchType;
                var submittalIds = Batchable(call, request.ChannelId, type.Id, request.ApplicationId, request.OpportunityId).Select(s => s.Submittal.Id).ToList();
                if (!submittalIds.Any())
                {
                    // The page reads the "title" of a problem answer.
                    throw new ApiError(StatusCodes.Status400BadRequest, "{\"title\": \"No submittals included in request\", \"status\": 400}");
                }
                var batch = new BatchDto
                {
                    Id = Store.NewId(),
                    BatchTypeId = type.Id,
                    Name = request.Name,
                    Number = $"B-{call.Store.Batches.Count(b => b.ChannelId == request.ChannelId) + 1:D4}",
                    SubmittalIds = submittalIds,
                    ApplicationId = request.ApplicationId,
                    OpportunityId = request.OpportunityId,
                    BatchTypePropertyValues = (type.BatchTypePropertyForm?.Components ?? new List<FormComponentDto>()).OfType<InputFormComponentDto>().Select(DefaultValue).ToList()
                };
                call.Store.Batches.Add(new BatchRecord { ChannelId = request.ChannelId, CreatedAt = DateTime.UtcNow, Batch = batch });
                return Modified(call, batch);
            });
            api.MapApi("GetBatchById", call => Batch(call, call.Arg<string>("batchId")).Batch);
            api.MapApi("GetBatchSubmittals", call =>
            {
                var record = Batch(call, call.Arg<string>("batchId"));
                return record.Batch.SubmittalIds.Select(id => call.Store.Submittals.FirstOrDefault(s => s.Submittal.Id == id)).Where(s => s != null)
                    .Select(s => SubmittalSummary(call, s)).Select(s => { s.CurrentSubmittalPropertyValues = PropertyValues(call, record, s.CurrentSubmittalPropertyValues); return s; }).ToList();
            });
            api.MapApi("UpdateBatch", call =>
            {
                var batch = Batch(call, call.Arg<string>("batchId")).Batch;
                var model = call.Arg<BatchUpdateRequest>("model");
                batch.Name = model.Name;
                batch.Notes = model.Notes;
                batch.SubmittalIds = model.SubmittalIds;
                batch.BatchTypePropertyValues = model.BatchTypePropertyValues;
                return Modified(call, batch);
            });
            api.MapApi("AddSubmittalsToBatch", call =>
            {
                var batch = Batch(call, call.Arg<string>("batchId")).Batch;
                batch.SubmittalIds = batch.SubmittalIds.Union(call.Arg<List<string>>("submittalIds")).ToList();
                return Modified(call, batch);
            });
            api.MapApi("RemoveSubmittalFromBatch", call =>
            {
                var batch = Batch(call, call.Arg<string>("batchId")).Batch;
                batch.SubmittalIds.Remove(call.Arg<string>("submittalId"));
                return Modified(call, batch);
            });
            api.MapApi("UpdateBatchSubmittalProperty", call =>
            {
                var request = call.Arg<BatchSubmittalPropertyUpdateRequest>("request");
                var record = Batch(call, request.BatchId);
                var property = call.Store.Channel(record.ChannelId).Workspace.SubmittalProperties?.FirstOrDefault(p => p.Name == request.SubmittalPropertyId);
                foreach (var submittal in call.Store.Submittals.Where(s => request.SubmittalIds.Contains(s.Submittal.Id) && record.Batch.SubmittalIds.Contains(s.Submittal.Id)).Select(s => s.Submittal))
                {
                    var value = new SubmittalPropertyValueDto { SubmittalPropertyId = request.SubmittalPropertyId, DataType = request.DataType, Value = request.Value, FriendlyName = property?.FriendlyName };
                    submittal.CurrentSubmittalPropertyValues = (submittal.CurrentSubmittalPropertyValues ?? new List<SubmittalPropertyValueDto>()).Where(v => v.SubmittalPropertyId != value.SubmittalPropertyId).Append(value).ToList();
                    (submittal.SubmittalPropertyValueHistory ??= new List<SubmittalPropertyValueHistoryDto>()).Add(new SubmittalPropertyValueHistoryDto { SubmittalPropertyValue = value, CreatedByFriendlyName = call.User.Email, Timestamp = DateTime.UtcNow });
                }
                return true;
            });
            api.MapApi("GenerateBatchExportFile", call =>
            {
                var request = call.Arg<BatchExportRequest>("request");
                var type = BatchType(call, request.BatchTypeId);
                var rows = call.Store.Batches
                    .Where(b => b.ChannelId == request.ChannelId && b.Batch.BatchTypeId == type.BatchType.Id
                        && (request.BatchIds != null ? request.BatchIds.Contains(b.Batch.Id) : b.CreatedAt >= request.StartDate && b.CreatedAt <= request.EndDate))
                    .SelectMany(b => b.Batch.SubmittalIds.Select(id => (b.Batch, call.Store.Submittals.FirstOrDefault(s => s.Submittal.Id == id)?.Submittal)))
                    .Where(row => row.Submittal != null).ToList();
                // The first export document that serves every exported submittal's application.
                var template = type.ExportTemplates.FirstOrDefault(t => t.ApplicationIds == null || !t.ApplicationIds.Any() || rows.All(row => t.ApplicationIds.Contains(row.Submittal.ApplicationId)))
                    ?? throw new ApiError(StatusCodes.Status400BadRequest, "An eligible export document was not found.");
                using var workbook = new XLWorkbook();
                var sheet = workbook.AddWorksheet("Batch Export");
                sheet.Cell(1, 1).Value = "Batch";
                for (var c = 0; c < template.ExportProperties.Count; c++)
                {
                    sheet.Cell(1, c + 2).Value = template.ExportProperties[c].PropertyName;
                    for (var r = 0; r < rows.Count; r++)
                    {
                        sheet.Cell(r + 2, 1).Value = rows[r].Batch.Number;
                        sheet.Cell(r + 2, c + 2).Value = XLCellValue.FromObject(ExportValue(rows[r].Batch, rows[r].Submittal, template.ExportProperties[c].PropertyName.Split('.').Last()));
                    }
                }
                using var stream = new MemoryStream();
                workbook.SaveAs(stream);
                return new BatchExportFileResponse { Extension = "xlsx", Data = stream.ToArray() };
            });
        }

        private static BatchTypeRecord BatchType(ApiCall call, string id)
        {
            return call.Store.BatchTypes.FirstOrDefault(t => t.BatchType.Id == id) ?? throw Api.NotFound("Batch type");
        }

        private static BatchRecord Batch(ApiCall call, string id)
        {
            return call.Store.Batches.FirstOrDefault(b => b.Batch.Id == id) ?? throw Api.NotFound("Batch");
        }

        private static BatchDto Modified(ApiCall call, BatchDto batch)
        {
            batch.LastModifiedDate = DateTime.UtcNow;
            batch.LastModifiedUser = call.User.Email;
            return batch;
        }

        /// <summary>
        /// The channel's submitted submittals (of the application and opportunity, when given) that no
        /// batch of the type holds yet.
        /// </summary>
        private static IEnumerable<SubmittalRecord> Batchable(ApiCall call, string channelId, string batchTypeId, string applicationId, string opportunityId)
        {
            return call.Store.Submittals.Where(s => s.ChannelId == channelId && s.Status == "Submitted"
                && (string.IsNullOrEmpty(applicationId) || s.Submittal.ApplicationId == applicationId)
                && (string.IsNullOrEmpty(opportunityId) || s.Submittal.Measures?.Any(m => m.ProductOpportunityGuid == opportunityId) == true)
                && !call.Store.Batches.Any(b => b.Batch.BatchTypeId == batchTypeId && b.Batch.SubmittalIds.Contains(s.Submittal.Id)));
        }

        private static decimal TotalValue(SubmittalDto submittal)
        {
            return SubmittalRecord.Value(submittal.Measures?.Where(m => !m.IsRemoved) ?? new List<MeasureDto>());
        }

        private static BatchSummaryDto Summary(ApiCall call, BatchRecord record)
        {
            var batch = record.Batch;
            var application = call.Store.Channel(record.ChannelId)?.Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == batch.ApplicationId);
            return new BatchSummaryDto
            {
                Id = batch.Id,
                Name = batch.Name,
                Number = batch.Number,
                BatchTypeId = batch.BatchTypeId,
                BatchTypeName = BatchType(call, batch.BatchTypeId).BatchType.Name,
                ApplicationName = application?.Name,
                OpportunityName = application?.ProjectOpportunities?.FirstOrDefault(o => o.Guid == batch.OpportunityId)?.Name,
                SubmittalCount = batch.SubmittalIds.Count,
                CreatedAt = record.CreatedAt,
                LastModifiedDate = batch.LastModifiedDate,
                LastModifiedUser = batch.LastModifiedUser,
                TotalIncentiveValue = call.Store.Submittals.Where(s => batch.SubmittalIds.Contains(s.Submittal.Id)).Sum(s => TotalValue(s.Submittal)),
                BatchTypePropertyValues = batch.BatchTypePropertyValues
            };
        }

        private static BatchSubmittalSummaryDto SubmittalSummary(ApiCall call, SubmittalRecord record)
        {
            var submittal = record.Submittal;
            return new BatchSubmittalSummaryDto
            {
                Id = submittal.Id,
                Name = submittal.Name,
                Number = submittal.Number,
                ChannelId = record.ChannelId,
                ChannelVersion = submittal.ChannelVersion,
                ChannelFirmId = record.ChannelFirmId,
                ChannelUserId = record.ChannelUserId,
                FirmName = call.Store.Firms.FirstOrDefault(f => f.ChannelFirmId == record.ChannelFirmId)?.Name,
                UserName = call.Store.User(record.ChannelUserId)?.Email,
                ApplicationId = submittal.ApplicationId,
                ApplicationDescription = submittal.ApplicationDescription,
                ZipCode = submittal.ZipCode,
                CustomerName = submittal.CustomerName,
                CreatedDate = record.CreatedDate,
                SubmittedDate = submittal.SubmittedDate,
                MeasureCount = submittal.Measures?.Count ?? 0,
                TotalValue = TotalValue(submittal),
                AccountNumber = submittal.AccountNumber,
                Status = record.Status,
                CurrentSubmittalPropertyValues = submittal.CurrentSubmittalPropertyValues ?? new List<SubmittalPropertyValueDto>(),
                Measures = submittal.Measures
            };
        }

        /// <summary>
        /// A batch submittal's property values: the stored ones, and for each other submittal property of
        /// the batch type, one with the property's friendly name and its default value ("" when it has none).
        /// </summary>
        private static List<SubmittalPropertyValueDto> PropertyValues(ApiCall call, BatchRecord record, List<SubmittalPropertyValueDto> values)
        {
            var type = BatchType(call, record.Batch.BatchTypeId).BatchType;
            return values.Concat((call.Store.Channel(record.ChannelId).Workspace.SubmittalProperties ?? new List<EvaluationInputDto>())
                .Where(p => type.ModifiableSubmittalPropertyIds.Concat(type.ReadonlySubmittalPropertyIds).Contains(p.Name) && values.All(v => v.SubmittalPropertyId != p.Name))
                .Select(p => new SubmittalPropertyValueDto { SubmittalPropertyId = p.Name, FriendlyName = p.FriendlyName, DataType = p.Type, Value = p.DefaultValue ?? "" })).ToList();
        }

        /// <summary>
        /// A batch property's starting value: its form input's default.
        /// </summary>
        private static QualifierDto DefaultValue(InputFormComponentDto input)
        {
            QualifierDto value = input switch
            {
                NumberInputFormComponentDto number => new NumberQualifierDto { Value = number.DefaultValue },
                DateTimeInputFormComponentDto date => new DateQualifierDto { Value = date.DefaultValue },
                EnumInputFormComponentDto options => new EnumerationQualifierDto { Value = options.DefaultValue, Options = options.Options },
                BooleanInputFormComponentDto flag => new BooleanQualifierDto { Value = flag.DefaultValue },
                _ => new StringQualifierDto { Value = (input as StringInputFormComponentDto)?.DefaultValue }
            };
            value.Name = input.Id;
            value.FriendlyName = input.Name;
            return value;
        }

        /// <summary>
        /// An export column's value for one submittal: the last part of the property's path names a
        /// submittal property, an input of the submittal's forms and qualifiers, a property of the
        /// batch, or a field of the submittal, in that order.
        /// </summary>
        private static object ExportValue(BatchDto batch, SubmittalDto submittal, string name)
        {
            var qualifiers = submittal.FormResults.SelectMany(f => f.InputValues ?? new List<QualifierDto>())
                .Concat(submittal.ApplicationQualifiers ?? new List<QualifierDto>()).Concat(submittal.ChannelQualifiers ?? new List<QualifierDto>())
                .Concat(batch.BatchTypePropertyValues ?? new List<QualifierDto>());
            return submittal.CurrentSubmittalPropertyValues?.FirstOrDefault(v => v.SubmittalPropertyId == name)?.Value
                ?? qualifiers.FirstOrDefault(q => q.Name == name)?.GetValueObject()
                ?? typeof(SubmittalDto).GetProperty(name)?.GetValue(submittal);
        }
    }
}
