/*
 * None is 0, so an unset method reads as None.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum SSEMethodDto
    {
        None,
        AES256,
        AWSKMS
    }
}
