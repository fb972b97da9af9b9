/*
 * Holds the whole configuration of one channel. This covers identity and alias, EULA version and
 * content, page styles, notification, firm and test settings, applications and inputs, and
 * submittal property definitions. It also holds the qualifying expressions, the document
 * repository and documents, checklist definitions, required outputs and the workflow. Every list
 * and nested object stays null until assigned, and bool flags such as Enabled and
 * WorkflowV2Enabled default to false, so a newly built channel has Enabled false.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class ChannelDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string APIId { get; set; }
        /// <summary>
        /// An integer version; ChannelUserDto stores an EULAAcceptedVersion of the same type, but
        /// nothing in this class compares the two.
        /// </summary>
        public int EULAVersion { get; set; }
        public EULABehaviorDto EULABehavior { get; set; }
        public string EULAContent { get; set; }
        public GlobalStyleDto GlobalStyle { get; set; }
        public LoginPageStyleDto LoginStyle { get; set; }
        public DashboardPageStyleDto DashboardStyle { get; set; }
        public SubmittalHistoryPageStyleDto SubmittalHistoryStyle { get; set; }
        public UserAccountPageStyleDto UserAccountStyle { get; set; }
        public ProjectBuilderPageStyleDto ProjectBuildStyle { get; set; }
        public NotificationSettingsDto NotificationSettings { get; set; }
        public List<ApplicationVersionDto> Applications { get; set; }
        public List<EvaluationInputDto> ChannelInputs { get; set; }
        public List<EvaluationInputDto> SubmittalProperties { get; set; }
        /// <summary>
        /// If passed to SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression, blank text
        /// yields true and any text that does not evaluate to true yields false. The same holds for
        /// the deletable expression below.
        /// </summary>
        public string SubmittalEditableQualifyingExpression { get; set; }
        public string SubmittalDeletableQualifyingExpression { get; set; }
        public S3DocumentRepositoryDto DocumentRepository { get; set; }
        public List<ChecklistActionDefinitionDto> ActionDefinitions { get; set; }
        public List<string> RestrictedSubmittalStates { get; set; }
        public List<ChecklistCategoryDto> ChecklistCategories { get; set; }
        public TestSettingsDto TestSettings { get; set; }
        public List<RevisionedDocumentDto> RevisionedDocuments { get; set; }
        public List<PublicResourceDocumentDto> PublicResourceDocuments { get; set; }
        public int ActiveVersion { get; set; }
        public FirmSettingsDto FirmSettings { get; set; }
        public List<RequiredOutputDto> RequiredOutputs { get; set; }
        public bool WorkflowV2Enabled { get; set; }
        public string ChannelAlias { get; set; }
        public ProjectWorkflowDto ProjectWorkflow { get; set; }
        public bool Enabled { get; set; }
    }
}
