/*
 * Carries a channel's settings as plain properties: page styles, EULA content and version,
 * workflow, applications, inputs, outputs and qualifying expressions kept as text. The one method,
 * IsAvailableFirmModel, reads only Applications and the given application, so no other property
 * affects it. Unset lists stay null and the numbers default to 0.
 */
using System.Collections.Generic;
using System.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class UserChannelDto
    {
        public string Id { get; set; }
        public DashboardPageStyleDto DashboardStyle { get; set; }
        public List<EvaluationInputDto> SubmittalProperties { get; set; }
        public List<ApplicationVersionDto> Applications { get; set; }
        public string EULAContent { get; set; }
        public LoginPageStyleDto LoginStyle { get; set; }
        public bool WorkflowV2Enabled { get; set; }
        public int EULAVersion { get; set; }
        public string SubmittalEditableQualifyingExpression { get; set; }
        public string SubmittalDeletableQualifyingExpression { get; set; }
        public ProjectWorkflowDto ProjectWorkflow { get; set; }
        public ProjectBuilderPageStyleDto ProjectBuildStyle { get; set; }
        public GlobalStyleDto GlobalStyle { get; set; }
        public TransactionTypeEnum TransactionType { get; set; }
        public int ActiveVersion { get; set; }
        public List<RequiredOutputDto> RequiredOutputs { get; set; }
        public List<EvaluationInputDto> ChannelInputs { get; set; }
        public SubmittalHistoryPageStyleDto SubmittalHistoryStyle { get; set; }
        public EULABehaviorDto EULABehavior { get; set; }
        public string ChannelAlias { get; set; }
        public bool Enabled { get; set; }
        public bool EnableNotifications { get; set; }

        /// <summary>
        /// True when the application is one of this channel's applications and is enabled.
        /// </summary>
        public bool IsAvailableFirmModel(ApplicationVersionDto application)
        {
            // Entries are matched by ApplicationId alone, and their other fields are not compared;
            // the Enabled flag checked is the argument's, not the stored entry's. A null
            // Applications list is treated as empty, giving false, as does a null argument.
            return application != null && application.Enabled
                && (Applications ?? new List<ApplicationVersionDto>()).Any(x => x.ApplicationId == application.ApplicationId);
        }
    }
}
