/*
 * Holds one option of a multi-select list: its display text and whether it is selected.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
		public class MultiSelectQualifierViewModel
		{
				public bool IsSelected { get; set; } = false;

				public string Description { get; set; } = string.Empty;
		}
}
