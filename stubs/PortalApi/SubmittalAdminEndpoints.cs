// Stand-in for the portal's backend API server: the channel's submittal search and export, and one submittal's admin
// view (status, properties and their history, documents, notes); callers SubmittalHistory, UserAdminSubmittalDetails.
using ClosedXML.Excel;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public static class SubmittalAdminEndpoints
    {
        private const string StatusProperty = "SubmittalStatus";

        /// <summary>
        /// Only a channel's checkers and owners manage its submittals (the client's CanManageSubmittals).
        /// </summary>
        private static void Privileged(ApiCall call, string channelId)
        {
            if (!call.User.Channels.Any(c => c.ChannelId == channelId && c.Roles.Any(r => r == "Checker" || r == "Owner")))
            {
                throw new ApiError(StatusCodes.Status403Forbidden, "Access Denied");
            }
        }

        private static SubmittalRecord Record(ApiCall call, string id)
        {
            var record = call.Store.Submittals.FirstOrDefault(s => s.Submittal.Id == id) ?? throw Api.NotFound("Submittal");
            Privileged(call, record.ChannelId);
            return record;
        }

        /// <summary>
        /// The members another type shares by name.
        /// </summary>
        private static T Copy<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, ApiClient.JsonSettings), ApiClient.JsonSettings);

        /// <summary>
        /// The channel's submittals that pass the request's filters, newest first: created within the
        /// dates, of the status, applications and batch, and holding the term in their name, number,
        /// maker's user name or account number.
        /// </summary>
        private static List<SubmittalDashboardDto> Search(ApiCall call, GetSubmittalRequestDto r)
        {
            Privileged(call, r.ChannelId);
            var batch = call.Store.Batches.FirstOrDefault(b => b.Batch.Id == r.BatchId)?.Batch;
            return call.Store.Submittals.Where(s => s.ChannelId == r.ChannelId && (r.IncludeDraft || s.Status != "Draft") && (r.IncludeTest || !s.Submittal.TestMode)
                    && (string.IsNullOrEmpty(r.SearchStatus) || s.Status == r.SearchStatus)
                    && s.CreatedDate >= r.SearchStartDate && s.CreatedDate <= r.SearchEndDate
                    && (r.ApplicationIds?.Any() != true || r.ApplicationIds.Contains(s.Submittal.ApplicationId))
                    && (string.IsNullOrEmpty(r.BatchId) || batch?.SubmittalIds.Contains(s.Submittal.Id) == true)
                    && (string.IsNullOrEmpty(r.SearchTerm) || new[] { s.Submittal.Name, s.Submittal.Number, call.Store.User(s.ChannelUserId)?.Email, s.Submittal.AccountNumber }
                        .Any(x => x?.Contains(r.SearchTerm, StringComparison.OrdinalIgnoreCase) == true)))
                .OrderByDescending(s => s.CreatedDate).Select(s =>
                {
                    var dashboard = Copy<SubmittalDashboardDto>(s.Details(call.Store));
                    dashboard.BatchSummaries = call.Store.Batches.Where(b => b.Batch.SubmittalIds.Contains(s.Submittal.Id))
                        .Select(b => new BatchSummaryDto { Id = b.Batch.Id, Name = b.Batch.Name, Number = b.Batch.Number, BatchTypeId = b.Batch.BatchTypeId }).ToList();
                    return dashboard;
                }).ToList();
        }

        /// <summary>
        /// One value per submittal property of the channel but the status (which is the record's own):
        /// the stored one, else the property's default ("" for text).
        /// </summary>
        private static List<SubmittalPropertyValueDto> Properties(ApiCall call, SubmittalRecord record) => (call.Store.Channel(record.ChannelId).Workspace.SubmittalProperties ?? new List<EvaluationInputDto>())
            .Where(p => p.Name != StatusProperty).Select(p => new SubmittalPropertyValueDto
            {
                SubmittalPropertyId = p.Name, FriendlyName = p.FriendlyName, DataType = p.Type,
                Value = record.Submittal.CurrentSubmittalPropertyValues?.FirstOrDefault(v => v.SubmittalPropertyId == p.Name)?.Value
                    ?? (p.Type is EvaluationInputTypeDto.Boolean or EvaluationInputTypeDto.Number or EvaluationInputTypeDto.Date ? null : p.DefaultValue ?? "")
            }).ToList();

        /// <summary>
        /// A note as its reader sees it: owned when the reader wrote it.
        /// </summary>
        private static ConversationNoteDto Note(ApiCall call, ConversationNoteDto note)
        {
            var copy = Copy<ConversationNoteDto>(note);
            copy.IsOwner = note.Username == call.User.Email;
            return copy;
        }

        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("GetPrivilegedSubmittalDashboardDtos", call =>
            {
                var request = call.Arg<GetSubmittalRequestDto>("request");
                var submittals = Search(call, request);
                return new GetSubmittalResponseDto { SubmittalCount = submittals.Count, SubmittalDtos = submittals.Skip(request.Skip).Take(request.Limit).ToList() };
            });

            api.MapApi("GetBatchTypeSummariesForChannel", call =>
            {
                var channelId = call.Arg<string>("channelId");
                Privileged(call, channelId);
                return call.Store.BatchTypes.Where(t => t.ChannelId == channelId).Select(t => new BatchTypeSummaryDto { Id = t.BatchType.Id, Name = t.BatchType.Name }).ToList();
            });

            api.MapApi("GetBatchesByBatchType", call =>
            {
                var channelId = call.Arg<string>("channelId");
                Privileged(call, channelId);
                return call.Store.Batches.Where(b => b.ChannelId == channelId && b.Batch.BatchTypeId == call.Arg<string>("batchTypeId"))
                    .Select(b => new BatchTypeBatchDto { BatchTypeId = b.Batch.BatchTypeId, BatchId = b.Batch.Id, BatchName = b.Batch.Name }).ToList();
            });

            // A workbook of every submittal the filters let through: its list fields, then the channel's submittal properties.
            api.MapApi("ExportSubmittals", call =>
            {
                var request = call.Arg<GetSubmittalRequestDto>("request");
                var properties = (call.Store.Channel(request.ChannelId)?.Workspace.SubmittalProperties ?? new List<EvaluationInputDto>()).Where(p => p.Name != StatusProperty).ToList();
                var columns = new (string, Func<SubmittalDashboardDto, object>)[]
                {
                    ("Number", s => s.Number), ("Name", s => s.Name), ("Status", s => s.Status), ("Program", s => s.ApplicationDescription),
                    ("Firm", s => s.ChannelFirmName), ("Created By", s => s.ChannelUserName), ("Created", s => s.CreatedDate),
                    ("Submitted", s => s.SubmittedDate == default ? null : s.SubmittedDate), ("Total Value", s => s.TotalValue), ("Account Number", s => s.AccountNumber)
                }.Concat(properties.Select(p => (p.FriendlyName, (Func<SubmittalDashboardDto, object>)(s => s.CurrentSubmittalPropertyValues?.FirstOrDefault(v => v.SubmittalPropertyId == p.Name)?.Value)))).ToList();
                var submittals = Search(call, request);
                using var workbook = new XLWorkbook();
                var sheet = workbook.AddWorksheet("Submittals");
                for (var c = 0; c < columns.Count; c++)
                {
                    sheet.Cell(1, c + 1).Value = columns[c].Item1;
                    for (var r = 0; r < submittals.Count; r++)
                    {
                        sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(columns[c].Item2(submittals[r]));
                    }
                }
                using var stream = new MemoryStream();
                workbook.SaveAs(stream);
                return stream.ToArray();
            });

            api.MapApi("GetPriviledgedSubmittalDetailContext", call =>
            {
                var record = Record(call, call.Arg<string>("submittalId"));
                return new AdminSubmittalDetailContextDto
                {
                    Application = call.Store.Channel(record.ChannelId).Workspace.Applications?.FirstOrDefault(a => a.ApplicationId == record.Submittal.ApplicationId)
                };
            });

            api.MapApi("GetSubmittalDetailAdmin", call =>
            {
                var record = Record(call, call.Arg<string>("id"));
                var details = Copy<SubmittalDetailsAdminDto>(record.Details(call.Store));
                details.CurrentSubmittalPropertyValues = Properties(call, record);
                details.SubmittalPropertyValueHistory = record.Submittal.SubmittalPropertyValueHistory ?? new List<SubmittalPropertyValueHistoryDto>();
                details.AdminNotes = (record.Submittal.AdminNotes ?? new List<ConversationNoteDto>()).Select(n => Note(call, n)).ToList();
                details.ApprovalChecklist = record.Submittal.ApprovalChecklist ?? new List<ChecklistActionItemDto>();
                return details;
            });

            // The status and each submittal property whose value changed are stored and written to the
            // history; the measures (their inclusion) and the approval checklist are taken as sent.
            api.MapApi("UpsertSubmittalFromDetailsDto", call =>
            {
                var dto = call.Arg<SubmittalDetailsAdminDto>("submittalDto");
                var record = Record(call, dto?.Id);
                var submittal = record.Submittal;
                var current = Properties(call, record);
                var changes = (dto.CurrentSubmittalPropertyValues ?? new List<SubmittalPropertyValueDto>())
                    .Where(v => current.Any(c => c.SubmittalPropertyId == v.SubmittalPropertyId && $"{c.Value}" != $"{v.Value}")).ToList();
                if (!string.IsNullOrEmpty(dto.Status) && dto.Status != record.Status)
                {
                    var status = call.Store.Channel(record.ChannelId).Workspace.SubmittalProperties?.FirstOrDefault(p => p.Name == StatusProperty);
                    record.Status = dto.Status;
                    changes.Add(new SubmittalPropertyValueDto { SubmittalPropertyId = StatusProperty, FriendlyName = status?.FriendlyName, DataType = EvaluationInputTypeDto.Enumeration, Value = dto.Status });
                }
                foreach (var value in changes)
                {
                    value.FriendlyName = current.FirstOrDefault(c => c.SubmittalPropertyId == value.SubmittalPropertyId)?.FriendlyName ?? value.FriendlyName;
                    if (value.SubmittalPropertyId != StatusProperty)
                    {
                        submittal.CurrentSubmittalPropertyValues = (submittal.CurrentSubmittalPropertyValues ?? new List<SubmittalPropertyValueDto>())
                            .Where(v => v.SubmittalPropertyId != value.SubmittalPropertyId).Append(value).ToList();
                    }
                    (submittal.SubmittalPropertyValueHistory ??= new List<SubmittalPropertyValueHistoryDto>())
                        .Add(new SubmittalPropertyValueHistoryDto { SubmittalPropertyValue = value, CreatedByFriendlyName = call.User.Email, Timestamp = DateTime.UtcNow });
                }
                submittal.Measures = dto.Measures ?? submittal.Measures;
                submittal.ApprovalChecklist = dto.ApprovalChecklist;
                return true;
            });

            api.MapApi("AddSubmittalNote", call =>
            {
                var request = call.Arg<UpdateSubmittalNotesRequest>("request");
                var note = new ConversationNoteDto
                {
                    Guid = Store.NewId(), Note = request.Note, Username = call.User.Email, Fullname = call.User.Email,
                    Avatar = call.User.Email.Substring(0, 1).ToUpper(), TimeStamp = DateTime.UtcNow
                };
                (Record(call, request.SubmittalId).Submittal.AdminNotes ??= new List<ConversationNoteDto>()).Add(note);
                return Note(call, note);
            });

            api.MapApi("EditSubmittalNote", call =>
            {
                var request = call.Arg<UpdateSubmittalNotesRequest>("request");
                var note = Record(call, request.SubmittalId).Submittal.AdminNotes?.FirstOrDefault(n => n.Guid == request.Guid) ?? throw Api.NotFound("Note");
                note.Note = request.Note;
                note.Edited = true;
                return Note(call, note);
            });

            api.MapApi("ListSubmittalDocuments", call => (Record(call, call.Arg<string>("submittalId")).Submittal.Documents ?? new List<string>())
                .Select(call.Store.Document).Where(d => d != null)
                .Select(d => new DocumentDto { Id = d.Id, Name = d.Name, FileExtension = d.FileExtension, Notes = call.Store.DocumentNotes.GetValueOrDefault(d.Id) }).ToList());

            api.MapApi("GetDocumentData", call => (call.Store.Document(call.Arg<string>("id")) ?? throw Api.NotFound("Document")).Data);

            api.MapApi("UpdateDocumentProperties", call =>
            {
                var request = call.Arg<UpdateDocumentPropertiesRequest>("documentProperties");
                call.Store.DocumentNotes[(call.Store.Document(request?.Id) ?? throw Api.NotFound("Document")).Id] = request.Notes;
                return true;
            });
        }
    }
}
