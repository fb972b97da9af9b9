/*
 * Electric is 0, so an unset UtilityTypeDto reads as Electric.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public enum UtilityTypeDto
    {
        Electric,
        Gas,
        Water,
        NonUtility
    }
}
