/*
 * Error is 0, so an unset severity reads as Error.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum MessageSeverityTypeDto
    {
        Error,
        Warning,
        Info
    }
}
