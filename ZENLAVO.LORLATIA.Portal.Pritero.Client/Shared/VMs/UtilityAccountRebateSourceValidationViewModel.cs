/*
 * Wraps a UtilityAccountRebateSourceValidationDto for binding and pairs it with a list of
 * selectable opportunities. LoadAvailableOpportunities builds that list from the enabled
 * opportunities and marks each one selected when the DTO's OpportunityGuids contains its Guid.
 * SelectedOpportunities then joins the selected names for display. It must therefore be read after
 * the load; before that, it gives "N/A".
 */
using System;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using Telerik.Blazor.Components;
using System.Collections.Generic;
using System.Linq;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class UtilityAccountRebateSourceValidationViewModel
    {
        #region Constructor

        public UtilityAccountRebateSourceValidationDto _model;
        /// <summary>
        /// A new 32-digit hex id without hyphens is generated for each instance. It is not stored
        /// in the DTO, so it changes every time a view model is built.
        /// </summary>
        public string Guid { get; set; } = System.Guid.NewGuid().ToString("N");

        public List<AvailableOpportunity> AvailableOpportunities { get; set; } = new List<AvailableOpportunity>();
        public UtilityAccountRebateSourceValidationViewModel(UtilityAccountRebateSourceValidationDto model)
        {
            _model = model;
        }

        #endregion


        #region Bindable Properties

        /// <summary>
        /// UtilityAccountRebateSourceValidation Properties
        /// </summary>
        public string Name { get => _model.Name; set => _model.Name = value; }
        public string ExternalRebateSourceId { get => _model.ExternalRebateSourceId; set => _model.ExternalRebateSourceId = value; }
        public string UtilityAccountTypeId { get => _model.UtilityAccountTypeId; set => _model.UtilityAccountTypeId = value; }
        public string QuantityField { get => _model.QuantityField; set => _model.QuantityField = value; }
        public string Expression { get => _model.Expression; set => _model.Expression = value; }
        public List<string> OpportunityGuids { get => _model.OpportunityGuids; set => _model.OpportunityGuids = value; }
        public List<AccountPropertyDefinitionDto> PropertyDefinitions { get => _model.PropertyDefinitions; set => _model.PropertyDefinitions = value; }

        /// <summary>
        /// Example: with "Alpha" and "Beta" selected, the loop builds ", Alpha, Beta" and Substring
        /// drops the leading ", " to give "Alpha, Beta".
        /// </summary>
        public string SelectedOpportunities
        {
            get
            {
                var retVal = "N/A";

                // Throws if OpportunityGuids is null. The names come from the Selected flags set
                // at load time, not from OpportunityGuids itself, so changing the guids later does
                // not change this text until the list is reloaded.
                if (OpportunityGuids.Any())
                {
                    var oppString = string.Empty;
                    AvailableOpportunities.Where(x => x.Selected).ToList().ForEach(x =>
                    {
                        oppString += $", {x.Name}";
                    });
                    if (!string.IsNullOrEmpty(oppString))
                    {
                        retVal = oppString.Substring(2, oppString.Length - 2);
                    }
                }
                return retVal;
            }
        }

        #endregion

        #region Public functions
        public void LoadAvailableOpportunities(List<OpportunityDto> availableOpportunities)
        {
            var opps = new List<AvailableOpportunity>();
            // Disabled opportunities are skipped, so a guid that points to a disabled or unknown
            // opportunity never shows as selected. The list is replaced, not merged, on each call.
            availableOpportunities.Where(x => x.Enabled).ToList().ForEach(x =>
            {
                var opp = new AvailableOpportunity
                {
                    Name = x.Name,
                    Guid = x.Guid,
                    Selected = OpportunityGuids.Any(y => y == x.Guid)
                };
                opps.Add(opp);
            });
            AvailableOpportunities = opps;
        }
        #endregion

    }
}
