/*
 * Member is 0, Administrator 1 and Manager 2; FirmAdmin is another name for 1, so it equals
 * Administrator.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public enum FirmMemberTypeDto
    {
        Member,
        Administrator,
        Manager,
        FirmAdmin = Administrator
    }
}
