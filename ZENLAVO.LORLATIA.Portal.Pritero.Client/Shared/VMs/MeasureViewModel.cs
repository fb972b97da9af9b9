/*
 * Wraps a MeasureDto so a measure card can bind to it. Most properties read and write straight
 * through to that DTO, while UI state such as step, loading and visibility flags and error text
 * lives only on the view model. RefreshChildViewModels rebuilds the Qualifiers list by pairing the
 * DTO's qualifiers with the opportunity's inputs of the same name. IsMeasureCompleted passes this
 * object through a MeasureBuilderStepViewModel for blur handling, opportunity selection and step
 * staging. After those calls it judges completeness from this object's flags and the step the
 * builder reports.
 */
using Telerik.DataSource;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class MeasureViewModel
    {

        /// <summary>
        /// Backing DTO for every pass-through property; it is public, so replacing it changes what
        /// all those properties read and write.
        /// </summary>
        public MeasureDto _model;

        public string Guid
        {
            get { return this._model.Guid; }
            set { this._model.Guid = value; }
        }

        public string ProductOpportunityGuid
        {
            get { return this._model.ProductOpportunityGuid; }
            set { this._model.ProductOpportunityGuid = value; }
        }

        public string ProductOpportunityCode
        {
            get { return this._model.ProductOpportunityCode; }
            set { this._model.ProductOpportunityCode = value; }
        }

        public string ProductOpportunityDescription
        {
            get { return this._model.ProductOpportunityDescription; }
            set { this._model.ProductOpportunityDescription = value; }
        }

        public int Quantity
        {
            get { return this._model.Quantity; }
            set { this._model.Quantity = value; }
        }

        public bool Included
        {
            get { return this._model.Included; }
            set { this._model.Included = value; }
        }

        public decimal BaseIncentiveValue
        {
            get { return this._model.BaseIncentiveValue; }
            set { this._model.BaseIncentiveValue = value; }
        }

        public decimal OverrideIncentiveValue
        {
            get { return this._model.OverrideIncentiveValue; }
            set { this._model.OverrideIncentiveValue = value; }
        }

        public IncentiveQualifierDto? IncentiveQualifier
        {
            get { return this._model.IncentiveQualifier; }
            set { this._model.IncentiveQualifier = value; }
        }

        public IncentiveTemplateEvaluationResultDto? IncentiveEvaluationResult
        {
            get { return this._model.IncentiveEvaluationResult; }
            set { this._model.IncentiveEvaluationResult = value; }
        }

        public List<ConstraintEvaluationResultDto> ConstraintEvaluationResults
        {
            get { return this._model.ConstraintEvaluationResults; }
            set { this._model.ConstraintEvaluationResults = value; }
        }

        public decimal ProcessedTotalIncentiveValue
        {
            get { return this._model.ProcessedTotalIncentiveValue; }
            set { this._model.ProcessedTotalIncentiveValue = value; }
        }

        public List<ChecklistActionItemDto> ActionItems
        {
            get { return this._model.ActionItems; }
            set { this._model.ActionItems = value; }
        }

        public List<ConstraintQualifierDto> ConstraintQualifiers
        {
            get { return this._model.ConstraintQualifiers; }
            set { this._model.ConstraintQualifiers = value; }
        }

        /// <summary>
        /// Not stored on the DTO: it stays empty until RefreshChildViewModels runs with an
        /// opportunity that has matching inputs.
        /// </summary>
        public List<QualifierViewModel> Qualifiers { get; set; } = new List<QualifierViewModel>();

        public string SelectedOutputRule
        {
            get { return this._model.SelectedOutputRule; }
            set { this._model.SelectedOutputRule = value; }
        }

        public string SelectedItems
        {
            get
            {
                // Builds a pipe-prefixed string and then strips the first character, so a
                // description "Pump A" becomes "|Pump A" and then "Pump A". The result stays empty
                // unless an opportunity GUID is set and the qualifier has a post-equipment
                // description.
                string selectedItemsDisplay = string.Empty;
                if (!string.IsNullOrEmpty(this.ProductOpportunityGuid) && this.IncentiveQualifier != null && !string.IsNullOrEmpty(this.IncentiveQualifier.PostEquipmentDescription))
                {
                    selectedItemsDisplay += "|" + this.IncentiveQualifier.PostEquipmentDescription;
                }

                if (!string.IsNullOrEmpty(selectedItemsDisplay))
                {
                    return selectedItemsDisplay.Substring(1, selectedItemsDisplay.Length - 1);
                }

                return string.Empty;
            }
        }

        public bool IsOpportunityDropDownEnabled { get; set; } = true;

        public bool IsVisible { get; set; }

        public string CardTitle { get; set; }

        public List<QualifierDto> IncentiveQualifiersOrderedByVisibility { get; set; } = new List<QualifierDto>();

        public List<QualifierViewModel> OpportunityQualifiersOrderedByVisibility { get; set; } = new List<QualifierViewModel>();

        public bool IsAllNecessaryInputsSupplied { get; set; }

        public bool IsQualifiersVisible { get; set; }

        public bool IsCardClosed { get; set; }

        public bool AreAllIncentiveLogicInputsComplete { get; set; }

        public bool IsAllIncentiveInputsComplete { get; set; }

        public string MeasureBaseValue { get; set; } = string.Empty;

        public bool IncentiveQualifierNeedsRefresh { get; set; }

        public bool IsOpportunityCardDataLoading { get; set; }

        public bool IsPostEquipmentSearchWindowLoading { get; set; }

        public bool IsComplete { get; set; }

        public bool DisableSelectEquipment { get; set; } = true;

        public bool HideSelectEquipment { get; set; }

        public bool DisableAdditionalInfo { get; set; } = true;

        public bool HideAdditionalInfo { get; set; }

        public bool IsValidatingMeasure { get; set; }

        public bool OverwriteMeasure { get; set; }

        public bool IsOnDefaultStep { get; set; } = true;

        public string ErrorMessage { get; set; } = string.Empty;

        public bool IsRemovingMeasure { get; set; }

        public bool CanShowWizard { get; set; }

        public string BackUpProductOpportunityGuid { get; set; } = string.Empty; // only used in the edit form in the scenario that the user deletes the Incentive

        public bool InEditMode { get; set; }

        public bool ChangeSelectedMeasureDisplay { get; set; } // if the user has chosen a different measure

        public string ShortCircuitDescription { get; set; }

        public IncentiveTemplateEvaluationResultDto SelectedIncentiveTemplateEvaluationResult { get; set; }

        public string Status { get; set; }

        public string EvaluationId { get; set; }

        public string EventProgramManager { get; set; }

        public List<string> MtoReviewApplicant2MCFs { get; set; }

        public MeasureViewModel(MeasureDto model, string cardTitle = null)
        {
            this._model = model;
            // The card title is set only for a non-empty argument, so passing null or an empty
            // string leaves CardTitle null.
            if (!string.IsNullOrEmpty(cardTitle))
            {
                this.CardTitle = cardTitle;
            }

            // Snapshots the opportunity GUID present at construction; later changes to
            // ProductOpportunityGuid do not update this copy.
            this.BackUpProductOpportunityGuid = this.ProductOpportunityGuid;
        }

        /// <summary>
        /// When the opportunity changes, the viewmodel children need to be refreshed as new information becomes available.
        /// </summary>
        /// <param name="opportunity"></param>
        public void RefreshChildViewModels(OpportunityViewModel opportunity)
        {
            // rebuild the qualifiers
            List<QualifierViewModel> tempQualifierViewModels = new List<QualifierViewModel>();
            // Only qualifiers whose Name matches one of the opportunity's inputs get a view model,
            // and the rest are dropped. A null opportunity yields an empty list, and when several
            // inputs share a name the first is paired.
            foreach (var qualifier in this._model.Qualifiers)
            {
                if (opportunity != null && opportunity.ProjectOpportunityInputs.Any(y => y.Name == qualifier.Name))
                {
                    tempQualifierViewModels.Add(new QualifierViewModel(qualifier, opportunity.ProjectOpportunityInputs.First(y => y.Name == qualifier.Name)));
                }
            }

            // Replaces the list instead of editing it in place, so anything still holding the old
            // list keeps the old items.
            this.Qualifiers = tempQualifierViewModels;
        }

        /// <summary>
        /// Returns whether the measure is complete for the step the builder reports. When
        /// applicationDataChanged is true, every call and flag update below still runs, but the
        /// result is false.
        /// </summary>
        public async Task<bool> IsMeasureCompleted(
            MeasureBuilderStepViewModel measureBuilderStepVM,
            SelectApplicationStepViewModel? applicationStep,
            SubmittalDto? submittal,
            UserChannelDto? channel,
            Dictionary<string, List<string>> selectedInputOptionSubsets,
            ApiClientService apiClient,
            bool applicationDataChanged = false)
        {
            // The three builder calls run in this order, and all of them finish before any flag
            // below is read, so the checks see whatever state those calls leave on this object.
            measureBuilderStepVM.OpportunityQualifierOnBlurHandler(this, applicationStep!, submittal!, channel!, selectedInputOptionSubsets!);
            await measureBuilderStepVM.OpportunitySelectionChanged(this.ProductOpportunityGuid, this, channel!, apiClient, applicationStep!, submittal!, selectedInputOptionSubsets, true);

            measureBuilderStepVM.StageValidSteps(this);

            // Additional info stays disabled when no post equipment is chosen or the quantity is
            // zero or less. For example, equipment chosen with Quantity 0 still disables it.
            this.DisableAdditionalInfo = string.IsNullOrEmpty(this.IncentiveQualifier?.PostEquipment) || this.Quantity <= 0; // display only when there is a valid quantity

            // CardTitle becomes null when the current GUID is not among the qualified
            // opportunities.
            this.CardTitle = measureBuilderStepVM.QualifiedOpportunities.FirstOrDefault(x => x.Guid == this.ProductOpportunityGuid)?.Name;

            OpportunityViewModel? selectedOpportunity = measureBuilderStepVM.QualifiedOpportunities.FirstOrDefault(x => x.Guid == this.ProductOpportunityGuid);

            if (selectedOpportunity is not null)
            {
                selectedOpportunity.DisplayInputs.Any(x => x.DisplayInputSource == DisplayInputSource.HardcodedMeasureValue);
            }

            bool isValid = true;

            // Step 1 needs only the incentive logic inputs. Step 2 also needs the additional
            // inputs unless that section is hidden, and equipment unless its selection is hidden.
            // Step 3 needs all three, with no hidden exemptions. Any other step number leaves
            // isValid true at this point.
            int selectedStep = measureBuilderStepVM.AvailableSteps(this);
            if (selectedStep == 1) // basic info incomplete
            {
                if (!this.AreAllIncentiveLogicInputsComplete)
                {
                    isValid = false;
                }
            }
            else if (selectedStep == 2)
            {
                if (!this.AreAllIncentiveLogicInputsComplete)
                {
                    isValid = false;
                }

                // Because the equipment check is an else-if, a step 2 measure missing both inputs
                // and equipment fails on the inputs branch alone; the result is false either way.
                if (!this.IsAllNecessaryInputsSupplied && !this.HideAdditionalInfo)
                {
                    isValid = false;
                }
                else if (string.IsNullOrEmpty(this.IncentiveQualifier?.PostEquipment) && !this.HideSelectEquipment)
                {
                    isValid = false;
                }
            }
            else if (selectedStep == 3)
            {
                if (!this.AreAllIncentiveLogicInputsComplete || (string.IsNullOrEmpty(this.IncentiveQualifier?.PostEquipment) || !this.IsAllNecessaryInputsSupplied))
                {
                    isValid = false;
                }
            }

            // Applies whatever the step: incomplete incentive logic inputs disable both equipment
            // selection and additional info and force false, even for step numbers the branches
            // above skip.
            if (!this.AreAllIncentiveLogicInputsComplete)
            {
                this.DisableSelectEquipment = true;
                this.DisableAdditionalInfo = true;

                isValid = false;
            }

            return !applicationDataChanged ? isValid : false;
        }
    }
}
