/*
 * Wraps a UtilityAccountTypeValidationDto for binding, showing its enum Scope as a string and
 * pairing the DTO with selectable opportunities. LoadAvailableOpportunities marks each enabled
 * opportunity selected when its Guid is in OpportunityGuids. SelectedOpportunities lists those
 * names only when Scope is Opportunity. AvailableOpportunity, the small holder class used by both
 * validation view models, is also declared here.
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
    public class UtilityAccountTypeValidationViewModel
    {
        #region Constructor

        public UtilityAccountTypeValidationDto _model;

        public UtilityAccountTypeValidationViewModel(UtilityAccountTypeValidationDto model)
        {
            _model = model;
        }

        #endregion


        #region Bindable Properties

        /// <summary>
        /// UtilityAccountTypeValidation Properties
        /// </summary>
        public string Scope { get => _model.Scope.ToString(); set => _model.Scope = (UtilityAccountTypeValidationScopeDto)System.Enum.Parse(typeof(UtilityAccountTypeValidationScopeDto), value); }
        public string Expression { get => _model.Expression; set => _model.Expression = value; }
        public List<string> OpportunityGuids { get => _model.OpportunityGuids; set => _model.OpportunityGuids = value; }
        public string SelectedOpportunities
        {
            get
            {

                var retVal = "N/A";

                // Any other scope returns "N/A", even when opportunities are selected. Otherwise
                // it joins the selected names the same way, so "A" and "B" give "A, B".
                if (_model.Scope == UtilityAccountTypeValidationScopeDto.Opportunity && OpportunityGuids.Any())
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
        public List<AvailableOpportunity> AvailableOpportunities { get; set; } = new List<AvailableOpportunity>();

        #endregion
        #region Public functions
        public void LoadAvailableOpportunities(List<OpportunityDto> availableOpportunities)
        {
            var opps = new List<AvailableOpportunity>();
            // Only enabled opportunities appear, and Selected reflects OpportunityGuids as it was
            // at the time of the call.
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

    /// <summary>
    /// A plain name, Guid and selection flag for one opportunity; it is filled by
    /// LoadAvailableOpportunities and has no link back to any DTO.
    /// </summary>
    public class AvailableOpportunity
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public bool Selected { get; set; }
    }
}
