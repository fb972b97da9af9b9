/*
 * Wraps an OpportunityDto for the client. Each property reads and writes straight through to the
 * DTO held in a private field, so the view model keeps no state of its own. Two members are
 * read-only and expose the DTO's quantity rules. MeasureViewModel looks opportunities up by Guid
 * and matches their ProjectOpportunityInputs to qualifiers by name.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
		public class OpportunityViewModel
		{
				/// <summary>
				/// Readonly, so the wrapped DTO is fixed at construction, though its contents still
				/// change through the setters.
				/// </summary>
				private readonly OpportunityDto _model;

				public OpportunityViewModel(OpportunityDto model)
				{
						this._model = model;
				}

				public string Guid
				{
						get { return this._model.Guid; }
						set { this._model.Guid = value; }
				}

				public string Name
				{
						get { return this._model.Name; }
						set { this._model.Name = value; }
				}

				public string Description
				{
						get { return this._model.Description; }
						set { this._model.Description = value; }
				}

				public List<IncentiveDto> Incentives
				{
						get { return this._model.Incentives; }
						set { this._model.Incentives = value; }
				}

				/// <summary>
				/// MeasureViewModel.RefreshChildViewModels pairs each qualifier with the first
				/// input here whose Name equals the qualifier's Name.
				/// </summary>
				public List<EvaluationInputDto> ProjectOpportunityInputs
				{
						get { return this._model.ProjectOpportunityInputs; }
						set { this._model.ProjectOpportunityInputs = value; }
				}

				public List<DescriptiveQualifierDto> ProjectOpportunityQualifyingExpressions
				{
						get { return this._model.ProjectOpportunityQualifyingExpressions; }
						set { this._model.ProjectOpportunityQualifyingExpressions = value; }
				}

				public List<DisplayInputDto> DisplayInputs
				{
						get { return this._model.DisplayInputs; }
						set { this._model.DisplayInputs = value; }
				}

				public List<VirtualProductPropertyDto> ProductPropertyMappings
				{
						get { return this._model.ProductPropertyMappings; }
						set { this._model.ProductPropertyMappings = value; }
				}

				public List<VirtualIncentiveInputDto> IncentiveTemplateInputMappings
				{
						get { return this._model.IncentiveTemplateInputMappings; }
						set { this._model.IncentiveTemplateInputMappings = value; }
				}

				public List<MeasureQualificationShortCircuitDto> MeasureQualificationShortCircuits
				{
						get { return this._model.MeasureQualificationShortCircuits; }
						set { this._model.MeasureQualificationShortCircuits = value; }
				}

				/// <summary>
				/// Renames the DTO's AllowQuantityChange flag and has no setter, so the view cannot
				/// change whether the quantity is editable.
				/// </summary>
				public bool UserCanModifyQuantity
				{
						get { return this._model.AllowQuantityChange; }
				}

				public int MaxQuantity
				{
						get { return this._model.MaxQuantity; }
				}

				public int Index
				{
						get { return this._model.Index; }
						set { this._model.Index = value; }
				}
		}
}
