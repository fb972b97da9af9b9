/*
 * One numbered version of an application. It carries utility account types with their validation
 * switches, linked and core input forms, application inputs, project opportunities, transaction
 * types, required outputs with a channel-override flag, extra evaluation inputs and an enabled
 * flag.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationVersionDto
    {
        public string ApplicationId { get; set; }
        /// <summary>
        /// UtilityAccountTypes is the only list here initialized empty; every other list stays null
        /// until set.
        /// </summary>
        public List<UtilityAccountTypeConfigurationDto> UtilityAccountTypes { get; set; } = new List<UtilityAccountTypeConfigurationDto>();
        public bool AccountValidationEnabled { get; set; }
        public bool UtilityAccountZipCodeValidationEnabled { get; set; }
        public string Name { get; set; }
        public List<LinkedCoreApplicationFormDto> LinkedCoreApplicationForms { get; set; }
        public int Version { get; set; }
        public List<ApplicationInputDto> ApplicationInputs { get; set; }
        public List<OpportunityDto> ProjectOpportunities { get; set; }
        public List<FormDto> CoreApplicationInputForms { get; set; }
        public List<TransactionTypeEnum> TransactionTypes { get; set; }
        public bool RequiredOutputsOverrideChannel { get; set; }
        public List<RequiredOutputDto> RequiredOutputs { get; set; }
        /// <summary>
        /// These extra inputs use EvaluationInputDto rather than ApplicationInputDto, so they carry
        /// its validator, bounds and display flags instead.
        /// </summary>
        public List<EvaluationInputDto> AdditionalApplicationInputs { get; set; }
        /// <summary>
        /// Enabled defaults to false, so a version created in code stays disabled until this is
        /// set.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
