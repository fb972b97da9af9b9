/*
 * Plain data holder pairing a Name with a Description; it has no logic, and both properties start
 * null.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class GenericComboBoxItemViewModel
    {
        #region Properties
        public string Name { get; set; }
        public string Description { get; set; }
        #endregion

        #region Constructor
        public GenericComboBoxItemViewModel()
        {

        }
        #endregion
    }
}
