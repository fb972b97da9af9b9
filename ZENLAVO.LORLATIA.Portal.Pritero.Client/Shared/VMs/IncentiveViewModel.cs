/*
 * Plain data holder with string id, code, description, product-type and system-type fields, plus a
 * RequiredStatusDto and a SearchCriteriaScopeDto from the shared project model; the constructor
 * sets nothing, so all start null.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class IncentiveViewModel
    {
        #region Properties
        public string Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string ProductType { get; set; }
        public string SystemTypeId { get; set; }
        public string SystemTypeName { get; set; }
        public RequiredStatusDto PreEquipmentRequiredStatus { get; set; }
        public SearchCriteriaScopeDto TopDownScope { get; set; }
        #endregion

        #region Constructor
        public IncentiveViewModel()
        {

        }
        #endregion
    }
}
