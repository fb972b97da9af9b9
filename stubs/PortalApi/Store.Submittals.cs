// Stand-in for the portal's backend API server: submittals, written from the client's callers.
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        public List<SubmittalRecord> Submittals { get; set; } = new List<SubmittalRecord>();
    }

    /// <summary>
    /// A submittal as the builder reads it, with what SubmittalDto does not carry: where it belongs
    /// and its status.
    /// </summary>
    public class SubmittalRecord
    {
        /// <summary>
        /// The submittal property that the channel's editable and deletable expressions read.
        /// </summary>
        public const string StatusProperty = "SubmittalProperty.SubmittalStatus";

        public string ChannelId { get; set; }
        public string ChannelFirmId { get; set; }
        public string ChannelUserId { get; set; }
        /// <summary>
        /// "Draft" until submitted; then the checker's status ("Submitted", "Returned", "Approved", ...).
        /// </summary>
        public string Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public SubmittalDto Submittal { get; set; }

        /// <summary>
        /// The stored submittal with its status written in as the submittal property value.
        /// </summary>
        public SubmittalDto Current()
        {
            Submittal.CurrentSubmittalPropertyValues = (Submittal.CurrentSubmittalPropertyValues ?? new List<SubmittalPropertyValueDto>())
                .Where(x => x.SubmittalPropertyId != StatusProperty)
                .Append(new SubmittalPropertyValueDto { SubmittalPropertyId = StatusProperty, FriendlyName = "Submittal Status", DataType = EvaluationInputTypeDto.String, Value = Status }).ToList();
            return Submittal;
        }

        /// <summary>
        /// The measures' incentive value; a measure the checker left out (not included) counts for nothing.
        /// </summary>
        public static decimal Value(IEnumerable<MeasureDto> measures) => measures.Where(m => m.Included).Sum(m => m.ProcessedTotalIncentiveValue);

        /// <summary>
        /// The read-only view: the submittal, its firm's and maker's names, its total value (of the included measures) and
        /// each output's total over its measures.
        /// </summary>
        public SubmittalDetailsDto Details(Store store)
        {
            var d = Current();
            return new SubmittalDetailsDto
            {
                Id = d.Id, ChannelId = ChannelId, ChannelFirmId = ChannelFirmId, ChannelUserId = ChannelUserId, Name = d.Name, Number = d.Number,
                ChannelFirmName = store.Firms.FirstOrDefault(f => f.ChannelFirmId == ChannelFirmId)?.Name, ChannelUserName = store.User(ChannelUserId)?.Email,
                ApplicationId = d.ApplicationId, ApplicationDescription = d.ApplicationDescription, ZipCode = d.ZipCode, AccountNumber = d.AccountNumber,
                CreatedDate = CreatedDate, SubmittedDate = d.SubmittedDate, Status = Status, TestMode = d.TestMode, Measures = d.Measures,
                TotalValue = Value(d.Measures),
                RequiredOutputValues = d.Measures.SelectMany(m => m.OpportunityOutputs).GroupBy(o => o.Name)
                    .Select(g => new RequiredOutputValueDto { Name = g.Key, Value = g.Sum(o => o.ProcessedIncentiveValue) }).ToList(),
                CurrentSubmittalPropertyValues = d.CurrentSubmittalPropertyValues, ApplicationQualifiers = d.ApplicationQualifiers, ChannelQualifiers = d.ChannelQualifiers,
                TermsAndConditionsAgreement = d.TermsAndConditionsAgreement, ApplicantSignature = d.ApplicantSignature,
                CurrentWorkflowProcess = d.CurrentWorkflowProcess, FormResults = d.FormResults
            };
        }
    }
}
