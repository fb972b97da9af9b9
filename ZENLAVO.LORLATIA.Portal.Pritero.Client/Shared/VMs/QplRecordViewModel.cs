/*
 * Declares an empty view model class with no members.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
		public class QplRecordViewModel
		{
		}
}
