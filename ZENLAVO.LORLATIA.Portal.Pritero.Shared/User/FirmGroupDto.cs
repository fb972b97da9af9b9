/*
 * An empty class with no members, so it carries no data.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class FirmGroupDto
    {
    }
}
