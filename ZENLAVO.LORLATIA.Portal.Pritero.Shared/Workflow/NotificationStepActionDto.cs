/*
 * A step action carrying a subject, plain and rich message bodies, a user scope defaulting to
 * ProgramTeamMembers, and a ProgramTeamMembersToNotify list that starts empty.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class NotificationStepActionDto : StepActionDto
    {
        public ProcessUserAccessScopeDto UserScope { get; set; }
        public List<string> ProgramTeamMembersToNotify { get; set; } = new List<string>();
        public string Subject { get; set; }
        public string PlainMessage { get; set; }
        public string RichMessage { get; set; }
    }
}
