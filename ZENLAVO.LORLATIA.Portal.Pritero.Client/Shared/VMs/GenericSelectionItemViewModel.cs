/*
 * Plain data holder pairing a Name with a Selected flag; the flag starts false and nothing here
 * changes it.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class GenericSelectionItemViewModel
    {
        #region Properties
        public string Name { get; set; }
        public bool Selected { get; set; }
        #endregion

        #region Constructor
        public GenericSelectionItemViewModel()
        {

        }
        #endregion
    }
}
