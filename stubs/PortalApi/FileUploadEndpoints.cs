// Stand-in for the portal's backend API server: submittals uploaded in bulk as rows of the channel's xlsx template
// (a group per file, an event with an error line per invalid row). Written from FileUploadGroups and FileUploadGroupDetails.
using System.Globalization;
using System.Net;
using ClosedXML.Excel;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace PortalApi
{
    public static class FileUploadEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
            api.MapApi("ListEvents", call =>
            {
                var request = call.Arg<SubmittalFileUploadGroupRequest>("requestData");
                return call.Store.FileUploadEvents.Where(e => e.ChannelId == request.ChannelId && e.ChannelFirmId == request.ChannelFirmId).OrderByDescending(e => e.Timestamp).ToList();
            });

            // The group with its submittals as they are now.
            api.MapApi("GetSubmittalFileUploadGroup", call =>
            {
                var group = call.Store.FileUploadGroups.FirstOrDefault(g => g.Id == call.Arg<string>("id")
                    && call.User.Channels.Any(c => c.ChannelId == g.ChannelId && c.Firms.Any(f => f.ChannelFirmId == g.ChannelFirmId))) ?? throw Api.NotFound("Submittal file upload group");
                group.Submittals = group.Submittals.Select(x => call.Store.Submittals.FirstOrDefault(s => s.Submittal.Id == x.Id)).Where(s => s != null)
                    .Select(s => Summary(call.Store, s, group.FileUploadGroupNumber)).ToList();
                return group;
            });

            api.MapApi("UploadGroupFile", call =>
            {
                var request = call.Arg<SubmittalFileUploadGroupRequest>("requestContext");
                SubmittalFileUploadChannelEventDto result = null;
                foreach (var file in call.Arg<Dictionary<string, byte[]>>("documents") ?? new Dictionary<string, byte[]>())
                {
                    result = Upload(call, request, WebUtility.HtmlDecode(file.Key), file.Value);
                }
                return new SubmittalFileUploadProcessedResultsDto { EventResult = result };
            });

            // The client's DownloadDocument script: GET with the bearer token, the event's errors one a line.
            api.MapGet("submittalfileuploadgroup/errors/{id}", (string id, HttpContext http, Store store, Tokens tokens) =>
            {
                var header = http.Request.Headers.Authorization.ToString();
                if (!header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) || tokens.Read(header.Substring(7).Trim()) == null)
                {
                    return Results.Text("Not Authorized", "text/plain", statusCode: StatusCodes.Status401Unauthorized);
                }
                lock (store)
                {
                    var uploadEvent = store.FileUploadEvents.FirstOrDefault(e => e.Id == id);
                    return uploadEvent == null ? Results.Text("Event not found", "text/plain", statusCode: StatusCodes.Status404NotFound)
                        : Results.Text(string.Join("\r\n", uploadEvent.Errors), "text/plain");
                }
            });
        }

        /// <summary>
        /// The file is kept as a new group's document; each row under the header row makes a draft submittal or
        /// an error line.
        /// </summary>
        private static SubmittalFileUploadChannelEventDto Upload(ApiCall call, SubmittalFileUploadGroupRequest request, string name, byte[] data)
        {
            var group = new SubmittalFileUploadGroupDto
            {
                Id = Store.NewId(),
                FileUploadGroupNumber = $"UG-{1001 + call.Store.FileUploadGroups.Count(g => g.ChannelId == request.ChannelId)}",
                ChannelId = request.ChannelId,
                ChannelFirmId = request.ChannelFirmId,
                ChannelUserId = call.User.Id,
                FirmName = call.Store.Firms.FirstOrDefault(f => f.ChannelFirmId == request.ChannelFirmId)?.Name,
                UserName = call.User.Email,
                UploadedTimestamp = DateTime.UtcNow,
                DocumentId = call.Store.AddDocument(request.ChannelId, name, data).Id,
                Submittals = new List<SubmittalSummaryDto>()
            };
            var errors = new List<string>();
            var rows = 0;
            XLWorkbook workbook = null;
            try
            {
                workbook = new XLWorkbook(new MemoryStream(data));
            }
            catch (Exception)
            {
                errors.Add($"{name} could not be read as an xlsx workbook.");
            }
            using (workbook)
            {
                var sheet = workbook?.Worksheet(1);
                var columns = sheet?.Row(1).CellsUsed().ToDictionary(c => c.GetString().Trim(), c => c.Address.ColumnNumber);
                foreach (var row in sheet?.RowsUsed().Where(r => r.RowNumber() > 1) ?? Enumerable.Empty<IXLRow>())
                {
                    rows++;
                    var rowErrors = Row(call, request, group, column => columns.TryGetValue(column, out var at) ? row.Cell(at).Value.ToString(CultureInfo.InvariantCulture).Trim() : "");
                    if (rowErrors.Any())
                    {
                        errors.Add($"Row {row.RowNumber()}: {string.Join("; ", rowErrors)}");
                    }
                }
            }
            call.Store.FileUploadGroups.Add(group);
            var uploadEvent = new SubmittalFileUploadChannelEventDto
            {
                Id = Store.NewId(),
                ChannelId = request.ChannelId,
                ChannelUserId = call.User.Id,
                ChannelFirmId = request.ChannelFirmId,
                Timestamp = group.UploadedTimestamp,
                Message = $"{name}: {rows} rows read, {group.Submittals.Count} submittals created.",
                IsProcessedComplete = true,
                SubmittalFileUploadGroupId = group.Id,
                SubmittalsCreatedCount = group.Submittals.Count,
                Errors = errors
            };
            call.Store.FileUploadEvents.Add(uploadEvent);
            return uploadEvent;
        }

        /// <summary>
        /// One row, by the template's columns: a submittal with the account, the application and its inputs, and
        /// one measure checked and priced by the program's rules as the wizard does. Its errors, or none.
        /// </summary>
        private static List<string> Row(ApiCall call, SubmittalFileUploadGroupRequest request, SubmittalFileUploadGroupDto group, Func<string, string> cell)
        {
            var s = WorkflowEndpoints.CreateSubmittal(call, new CreateSubmittalRequest { ChannelId = request.ChannelId, ChannelFirmId = request.ChannelFirmId, Name = cell("Name") });
            var record = call.Store.Submittals.Last();
            var errors = new List<string>();
            var app = call.Store.Channel(record.ChannelId).Workspace.Applications?.FirstOrDefault(a => a.Enabled && a.Name == cell("Application"));
            var account = call.Store.UtilityAccounts.FirstOrDefault(a => a.ChannelId == record.ChannelId && a.AccountNumber == cell("AccountNumber"));
            var type = app?.UtilityAccountTypes.FirstOrDefault(t => t.UtilityAccountType == account?.UtilityAccountType);
            if (string.IsNullOrEmpty(s.Name))
            {
                errors.Add("Name: This field is required");
            }
            if (app == null)
            {
                errors.Add($"Application '{cell("Application")}' is not offered.");
            }
            else if (type == null)
            {
                errors.Add($"Account '{cell("AccountNumber")}' was not found.");
            }
            else
            {
                s.AccountNumber = account.AccountNumber;
                s.UtilityAccountTypeId = type.UtilityAccountType;
                s.UtilityAccountTypeDescription = type.Description;
                s.CustomerName = account.CustomerName;
                s.ZipCode = account.PostalCode;
                s.UtilityTypes = account.UtilityTypes;
                s.IsAccountValid = true;
                s.ApplicationId = app.ApplicationId;
                s.ApplicationDescription = app.Name;
                if (call.Store.Program(record.ChannelId, app.ApplicationId)?.ServiceArea.Contains(s.ZipCode) != true)
                {
                    errors.Add($"Zip code {s.ZipCode} is outside the service area of {app.Name}.");
                }
                var inputs = (app.ApplicationInputs ?? new List<ApplicationInputDto>()).Where(i => !i.NotUsedForIncentiveLogic).ToList();
                s.ApplicationQualifiers = inputs.Select(i => Qualifier(i, cell(i.Name))).ToList();
                errors.AddRange(inputs.Select((i, n) => WorkflowEndpoints.Check(i.FriendlyName ?? i.Name, s.ApplicationQualifiers[n], i.IsRequired, i.Options, null, null)).Where(e => e != null));
                var code = cell("MeasureCode");
                var offer = WorkflowEndpoints.Qualified(app, s).SelectMany(o => o.Incentives.Select(i => (o, t: call.Store.IncentiveTemplate(i.Id))))
                    .FirstOrDefault(x => x.t?.OutputRules?.Any(r => r.IncentiveCode == code) == true);
                if (offer.o == null)
                {
                    errors.Add($"Measure '{code}' is not offered for this project.");
                }
                else if (!errors.Any())
                {
                    var product = call.Store.Equipment.FirstOrDefault(p => p.ScopeId == cell("Product"));
                    s.Measures.Add(new MeasureDto
                    {
                        Guid = Guid.NewGuid().ToString(),
                        IncentiveTemplateId = offer.t.Id,
                        ProductOpportunityGuid = offer.o.Guid,
                        ProductOpportunityDescription = offer.o.Description,
                        Quantity = 1,
                        Included = true,
                        OpportunityOutputs = new List<OpportunityOutputValueDto>(),
                        ConstraintEvaluationResults = new List<ConstraintEvaluationResultDto>(),
                        ActionItems = new List<ChecklistActionItemDto>(),
                        Qualifiers = new List<QualifierDto>(),
                        IncentiveQualifier = new IncentiveQualifierDto
                        {
                            Id = offer.t.Id,
                            IncentiveTemplateId = offer.t.Id,
                            SystemTypeId = offer.t.SystemTypeId,
                            ProductType = offer.t.ProductType,
                            PostEquipment = product?.ScopeId,
                            PostEquipmentDescription = product?.Description,
                            Qualifiers = (offer.t.IncentiveInputs ?? new List<ApplicationInputDto>()).Select(i => Qualifier(i, cell(i.Name))).ToList()
                        }
                    });
                    WorkflowMeasures.Price(call.Store, WorkflowEndpoints.Program(call.Store, record), app, s.Measures[0]);
                    errors.AddRange(WorkflowMeasures.Process(call.Store, record, s.Measures.Select(m => m.Guid).ToList()));
                }
            }
            if (errors.Any())
            {
                call.Store.Submittals.Remove(record);
            }
            else
            {
                group.Submittals.Add(Summary(call.Store, record, group.FileUploadGroupNumber));
            }
            return errors;
        }

        private static QualifierDto Qualifier(ApplicationInputDto input, string text)
        {
            QualifierDto q = input.Type switch
            {
                InputValueType.Number => new NumberQualifierDto { Value = decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var n) ? n : null },
                InputValueType.Enumeration => new EnumerationQualifierDto { Value = text, Options = input.Options },
                _ => new StringQualifierDto { Value = text }
            };
            q.Name = input.Name;
            q.FriendlyName = input.FriendlyName;
            q.IsVisible = true;
            return q;
        }

        private static SubmittalSummaryDto Summary(Store store, SubmittalRecord record, string groupNumber)
        {
            var d = record.Details(store);
            return new SubmittalSummaryDto
            {
                Id = d.Id, Status = d.Status, Name = d.Name, Number = d.Number, TotalValue = d.TotalValue, ChannelId = d.ChannelId, ChannelVersion = record.Submittal.ChannelVersion,
                ChannelFirmId = d.ChannelFirmId, ChannelUserId = d.ChannelUserId, FirmName = d.ChannelFirmName, UserName = d.ChannelUserName, FileUploadGroupNumber = groupNumber,
                ApplicationDescription = d.ApplicationDescription, ZipCode = d.ZipCode, CustomerName = record.Submittal.CustomerName, AccountNumber = d.AccountNumber,
                CreatedDate = d.CreatedDate, SubmittedDate = d.SubmittedDate, MeasureCount = d.Measures.Count
            };
        }
    }
}
