/*
 * Wraps a measure DTO for the submittal details view: most properties read and write straight
 * through to _model, while a few flags and lists live only on the view model.
 * BuildEquipmentProperties fills two of those view-only collections, EquipmentRecords and
 * QPLHeader, from a measure's PostEquipment. It looks across the application, its details and the
 * system types to decide which equipment properties to list and which single property labels the
 * header. It empties both collections first, so it can be called again whenever its inputs change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class SubmittalDetailsMeasureViewModel
{
    /// <summary>
    /// Public field read and written by every pass-through property below; the constructor sets it
    /// before any of them can be used.
    /// </summary>
    public MeasureDto _model;

    public SubmittalDetailsMeasureViewModel(MeasureDto model)
    {
        _model = model;
    }

    public string Guid { get => _model.Guid; set => _model.Guid = value; }

    public string ProductOpportunityGuid { get => _model.ProductOpportunityGuid; set => _model.ProductOpportunityGuid = value; }

    public string ProductOpportunityCode { get => _model.ProductOpportunityCode; set => _model.ProductOpportunityCode = value; }

    public string ProductOpportunityDescription { get => _model.ProductOpportunityDescription; set => _model.ProductOpportunityDescription = value; }

    public int Quantity { get => _model.Quantity; set => _model.Quantity = value; }

    public decimal BaseIncentiveValue { get => _model.BaseIncentiveValue; set => _model.BaseIncentiveValue = value; }

    public decimal OverrideIncentiveValue { get => _model.OverrideIncentiveValue; set => _model.OverrideIncentiveValue = value; }

    public string SelectedOutputRule { get => _model.SelectedOutputRule; set => _model.SelectedOutputRule = value; }

    public List<QualifierDto> Qualifiers { get => _model.Qualifiers; set => _model.Qualifiers = value; }

    public decimal ProcessedTotalIncentiveValue { get => _model.ProcessedTotalIncentiveValue; set => _model.ProcessedTotalIncentiveValue = value; }

    public List<ChecklistActionItemDto> ActionItems { get => _model.ActionItems; set => _model.ActionItems = value; }

    public List<ConstraintEvaluationResultDto> ConstraintEvaluationResults { get => _model.ConstraintEvaluationResults; set => _model.ConstraintEvaluationResults = value; }

    public EquipmentRecordDto PreEquipment { get => _model.PreEquipment; set => _model.PreEquipment = value; }

    public EquipmentRecordDto PostEquipment { get => _model.PostEquipment; set => _model.PostEquipment = value; }

    public IncentiveQualifierDto IncentiveQualifier { get => _model.IncentiveQualifier; set => _model.IncentiveQualifier = value; }

    public IncentiveTemplateEvaluationResultDto IncentiveEvaluationResult { get => _model.IncentiveEvaluationResult; set => _model.IncentiveEvaluationResult = value; }

    public List<ConstraintQualifierDto> ConstraintQualifiers { get => _model.ConstraintQualifiers; set => _model.ConstraintQualifiers = value; }

    public CalculationDetailsDto BaseIncentiveValueAppliedCalculation { get => _model.BaseIncentiveValueAppliedCalculation; set => _model.BaseIncentiveValueAppliedCalculation = value; }

    public bool PostEquipmentOverride { get => _model.PostEquipmentOverride; set => _model.PostEquipmentOverride = value; }

    /// <summary>
    /// View-only state: this flag, IsAllNecessaryInputsSupplied, IsOverride and
    /// EvaluationErrorMessages live on this object and are never written to _model.
    /// </summary>
    public bool IsVisible { get; set; }

    public bool IsAllNecessaryInputsSupplied { get; set; }

    public bool Included { get => _model.Included; set => _model.Included = value; }

    /// <summary>
    /// Filled by BuildEquipmentProperties; after a call it is either this same cleared list or a
    /// new copy of the equipment's properties, depending on which branch ran.
    /// </summary>
    public List<EquipmentRecordPropertyDto> EquipmentRecords { get; set; } = new List<EquipmentRecordPropertyDto>();

    public List<OpportunityOutputValueDto> OpportunityOutputs { get => _model.OpportunityOutputs; set => _model.OpportunityOutputs = value; }

    /// <summary>
    /// Holds at most one entry after BuildEquipmentProperties, keyed by the header property's name
    /// with its value as text.
    /// </summary>
    public Dictionary<string, string> QPLHeader { get; set; } = new Dictionary<string, string>();

    public bool IsOverride { get; set; }

    /// <summary>
    /// Getter only, so this and DisabledDate cannot be changed through the view model.
    /// </summary>
    public bool IsRemoved => _model.IsRemoved;

    public DateTime DisabledDate => _model.DisabledDate;

    public List<string> EvaluationErrorMessages { get; set; } = new List<string>();

    /// <summary>
    /// Works on the measure argument, not on _model. measure.IncentiveQualifier must be non-null
    /// because its Id is read directly. If the measure has no PostEquipment, both collections end
    /// up empty.
    /// </summary>
    public void BuildEquipmentProperties(ApplicationVersionDto application, ApplicationDetailsDto appDetails, MeasureDto measure, List<SystemTypeDto> systemTypes)
    {
        // Clearing first makes a repeat call replace rather than append; without it, the
        // QPLHeader.Add below would throw on the already-present key.
        if (EquipmentRecords.Count > 0)
        {
            EquipmentRecords.Clear();
        }

        if (QPLHeader.Count > 0)
        {
            QPLHeader.Clear();
        }

        // Each lookup tolerates a miss: FirstOrDefault yields null and the null-conditional chains
        // carry it forward, so a missing opportunity, template or system type just leaves the
        // later values null.
        var opp = application.ProjectOpportunities.FirstOrDefault(y => y.Guid == measure.ProductOpportunityGuid);
        var incentiveTemplate = appDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == measure.IncentiveQualifier.Id);
        // Null when no opportunity or matching incentive is found, which takes the copy-all branch
        // below. If they exist but no style has IncludeInHeader set, it is an empty sequence,
        // which takes the first branch and adds no records.
        var searchStyle = opp?.Incentives.FirstOrDefault(x => x.Id == incentiveTemplate?.Id)?.EquipmentSearchResultStyles.Where(y => y.IncludeInHeader);
        var systemType = systemTypes.FirstOrDefault(x => x.Id == incentiveTemplate?.SystemTypeId);
        // Compares the lower-cased text of both values, so a Scope of Product matches a
        // TopDownScope whose text is "PRODUCT"; a null template gives no match.
        var systemTypeScope = systemType?.SystemTypeScopes.FirstOrDefault(x => x.Scope.ToString().ToLower() == incentiveTemplate?.TopDownScope.ToString().ToLower());

        if (measure.PostEquipment != null)
        {
            if (searchStyle != null)
            {
                // order by index and put in list
                foreach (var item in searchStyle.OrderBy(x => x.Index))
                {
                    // Names match case-insensitively, so a style named "product id" picks the
                    // property "Product ID". Styles with no matching property are skipped, so the
                    // list can be shorter than the style set.
                    var equip = measure.PostEquipment.Properties.FirstOrDefault(x => x.Name.ToLower() == item.Name.ToLower());

                    if (equip != null)
                    {
                        EquipmentRecords.Add(equip);
                    }
                }
            }
            else
            {
                // This copies the equipment's own property list, so a later Clear on the next call
                // leaves measure.PostEquipment.Properties intact.
                EquipmentRecords = measure.PostEquipment.Properties.ToList();
            }
        }

        EquipmentRecordPropertyDto? headerProperty = null;

        if (measure.PostEquipment != null)
        {
            // An unmatched or missing scope leaves headerProperty null, so no header is shown.
            switch (systemTypeScope?.Scope)
            {
                // Header lookups use exact, case-sensitive names, unlike the record matching
                // above.
                case ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.ProductTypePropertyScopeType.Datatable:
                    headerProperty = measure.PostEquipment.Properties.FirstOrDefault(x => x.Name == "AHRI Certified Reference Number");
                    break;
                case ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.ProductTypePropertyScopeType.Product:
                    headerProperty = measure.PostEquipment.Properties.FirstOrDefault(x => x.Name == "Product ID");
                    break;
                case ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.ProductTypePropertyScopeType.Equipment:
                    headerProperty = measure.PostEquipment.Properties.FirstOrDefault(x => x.Name == "ENERGY STAR Unique ID");
                    break;
            }

            if (headerProperty != null)
            {
                // ToString stores the value as text whatever its underlying type.
                QPLHeader.Add(headerProperty.Name, headerProperty.Value.ToString());
            }
        }
    }
}
