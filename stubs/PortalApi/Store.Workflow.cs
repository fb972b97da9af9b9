// Stand-in for the portal's backend API server: the project builder's outside data and rules (a utility's
// customer accounts and their addresses, the programs' service areas and incentive rules, the products list).
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// The utility's customer system: what the eligibility step, the address search and the places
        /// look-up answer from.
        /// </summary>
        public List<UtilityAccountRecord> UtilityAccounts { get; set; } = new List<UtilityAccountRecord>();
        /// <summary>
        /// What the backend keeps of a channel's application beyond its ApplicationVersionDto.
        /// </summary>
        public List<ProgramRecord> Programs { get; set; } = new List<ProgramRecord>();
        /// <summary>
        /// The qualified products list the measure step searches: each product's system type (its id),
        /// QPL id (ScopeId), description and properties (Manufacturer, Model, ProductType, ...).
        /// </summary>
        public List<SystemConfigurationWithValueDto> Equipment { get; set; } = new List<SystemConfigurationWithValueDto>();
        public List<SystemTypeDto> SystemTypes { get; set; } = new List<SystemTypeDto>();

        public ProgramRecord Program(string channelId, string applicationId)
        {
            return Programs.FirstOrDefault(p => p.ChannelId == channelId && p.ApplicationId == applicationId);
        }

        public IncentiveTemplateDto IncentiveTemplate(string id)
        {
            return IncentiveTemplates.FirstOrDefault(t => t.Id == id);
        }
    }

    public class UtilityAccountRecord
    {
        public string ChannelId { get; set; }
        public string AccountNumber { get; set; }
        public string UtilityAccountType { get; set; }
        public string CustomerName { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public List<UtilityTypeDto> UtilityTypes { get; set; } = new List<UtilityTypeDto>();

        /// <summary>
        /// The address as the map service writes it, e.g. "120 Main St, Springfield, IL 62701, USA".
        /// </summary>
        public string Address => $"{Street}, {City}, {Region} {PostalCode}, USA";
    }

    public class ProgramRecord
    {
        public string ChannelId { get; set; }
        public string ApplicationId { get; set; }
        /// <summary>
        /// The zip codes the program serves.
        /// </summary>
        public List<string> ServiceArea { get; set; } = new List<string>();
        public List<UtilityTypeDto> UtilityTypes { get; set; } = new List<UtilityTypeDto>();
        /// <summary>
        /// Incentive template id to the expressions of a measure's "Quantity", "Incentive" and its opportunity's outputs
        /// (by output name), over the measure's values and its product's properties by name, e.g. "[Quantity] * 30".
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> IncentiveRules { get; set; } = new Dictionary<string, Dictionary<string, string>>();
    }
}
