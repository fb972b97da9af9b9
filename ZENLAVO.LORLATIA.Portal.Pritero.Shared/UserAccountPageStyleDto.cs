/*
 * Declares a type with no members, so instances carry no data.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UserAccountPageStyleDto
    {
    }
}
