/*
 * Gathers the data of one step request: account and utility account type details, the application,
 * its form and qualifiers, measures, the submittal, channel, process and step ids, and the terms
 * agreement and signature. Every list starts null, and both flags default false.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class StepValidationRequest
    {
        public string AccountNumber { get; set; }
        public string UtilityAccountTypeId { get; set; }
        public string UtilityAccountTypeDescription { get; set; }
        public bool UseSubmittalAccountInfo { get; set; }
        public string ApplicationId { get; set; }
        public string ZipCode { get; set; }
        public string ApplicationFormId { get; set; }
        public List<QualifierDto> ApplicationQualifiers { get; set; }
        public List<string> Measures { get; set; }
        public string SubmittalId { get; set; }
        public string ChannelId { get; set; }
        public string ProcessId { get; set; }
        public string StepId { get; set; }
        /// <summary>
        /// Reprocessed measures are UpdateMeasureRequest objects, whereas Measures holds plain
        /// strings.
        /// </summary>
        public List<UpdateMeasureRequest> ReprocessedMeasures { get; set; }
        public List<FormQualifierMappings> ProcessQualifiers { get; set; }
        public bool AgreedToTermsAndConditions { get; set; }
        public string ApplicantSignature { get; set; }
    }
}
