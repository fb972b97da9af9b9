/*
 * Declares no members, so an instance holds no settings at all.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class NotificationSettingsDto
    {
    }
}
