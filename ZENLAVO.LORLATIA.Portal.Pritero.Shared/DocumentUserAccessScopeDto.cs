/*
 * Twenty-two access scopes whose order fixes their numeric values, from WorkUser at 0 to
 * IncentiveFirmManager at 21, so Applicants (9) and Applicant (16) are distinct, and reordering
 * shifts every later value.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum DocumentUserAccessScopeDto
    {
        WorkUser,
        Company,
        StakeHolder,
        BinAdmin,
        AgentAdmin,
        PublicUser,
        ProcessTeam,
        ProcessTeamReview,
        ReviewPartners,
        Applicants,
        Consultants,
        Provincial,
        Administrator,
        ProgramManager,
        Reviewer,
        Contractor,
        Applicant,
        AdminProgram,
        AdminChannel,
        AdminFirm,
        ProjectSponsor,
        IncentiveFirmManager
    }
}
