/*
 * Plain data holder for one text item and an integer DisplayOrder; nothing here sorts or validates
 * them.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class GenericListViewModel
    {
        #region Properties
        public string ListItem { get; set; }
        public int DisplayOrder { get; set; }
        #endregion

        #region Constructor
        public GenericListViewModel()
        {

        }
        #endregion
    }
}
