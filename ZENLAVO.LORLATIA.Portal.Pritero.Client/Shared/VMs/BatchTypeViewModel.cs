/*
 * Wraps a batch type object for editing in place and adds two values of its own. The first is a
 * three-way specificity choice kept in step with the object's two specificity flags; the
 * constructor derives the choice from the flags and writes it back. The second is a readable copy
 * of the submittal eligibility expression, which stays empty until
 * LoadFriendlySubmittalEligibilityQualifyingExpression is called. ExpressionErrors is a list held
 * only here and starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class BatchTypeViewModel
    {
        public BatchTypeDto _model;

        public string Id
        {
            get => _model.Id;
            set => _model.Id = value;
        }

        public string Name
        {
            get => _model.Name;
            set => _model.Name = value;
        }

        /// <summary>
        /// Backing value for BatchSpecificity. Only that property's setter assigns it, and the
        /// constructor always calls that setter.
        /// </summary>
        private BatchSpecificityType _batchSpecificity;
        public bool BatchIsApplicationSpecific
        {
            get => _model.BatchIsApplicationSpecific;
            set => _model.BatchIsApplicationSpecific = value;
        }
        public bool BatchIsOpportunitySpecific
        {
            get => _model.BatchIsOpportunitySpecific;
            set => _model.BatchIsOpportunitySpecific = value;
        }

        public List<string> ModifiableSubmittalPropertyIds
        {
            get => _model.ModifiableSubmittalPropertyIds;
            set => _model.ModifiableSubmittalPropertyIds = value;
        }

        public List<string> ReadonlySubmittalPropertyIds
        {
            get => _model.ReadonlySubmittalPropertyIds;
            set => _model.ReadonlySubmittalPropertyIds = value;
        }

        public string SubmittalEligibilityQualifyingExpression
        {
            get => _model.SubmittalEligibilityQualifyingExpression;
            set => _model.SubmittalEligibilityQualifyingExpression = value;
        }
        public string FriendlySubmittalEligibilityQualifyingExpression { get; set; }

        public List<string> ExpressionErrors { get; set; } = new List<string>();

        /// <summary>
        /// All four flag combinations map to a choice. Neither flag gives None, application only
        /// gives application-specific, and the opportunity flag gives opportunity-specific whatever
        /// the application flag says. Because the choice goes through the BatchSpecificity setter,
        /// the flags are rewritten: a model with opportunity true and application false leaves with
        /// both true.
        /// </summary>
        public BatchTypeViewModel(BatchTypeDto model)
        {
            _model = model;

            if (!_model.BatchIsOpportunitySpecific && !_model.BatchIsApplicationSpecific)
                BatchSpecificity = BatchSpecificityType.None;
            
            if (!_model.BatchIsOpportunitySpecific && _model.BatchIsApplicationSpecific)
                BatchSpecificity = BatchSpecificityType.BatchIsApplicationSpecific;

            if (_model.BatchIsOpportunitySpecific)
                BatchSpecificity = BatchSpecificityType.BatchIsOpportunitySpecific;
        }

        /// <summary>
        /// Maps the choice onto the two flags. None clears both, application-specific sets only the
        /// application flag, and opportunity-specific sets both. Setting the flags through their
        /// own properties does not update this value.
        /// </summary>
        public BatchSpecificityType BatchSpecificity
        {
            get => _batchSpecificity;
            set
            {
                _batchSpecificity = value;
                BatchIsApplicationSpecific = value != BatchSpecificityType.None;
                BatchIsOpportunitySpecific = value == BatchSpecificityType.BatchIsOpportunitySpecific;
            }
        }

        public BatchTypeExportConfigurationDto ExportConfiguration
        {
            get => _model.ExportConfiguration;
            set => _model.ExportConfiguration = value;
        }


        public bool IncludeTimestampInExportName
        {
            get => _model.IncludeTimestampInExportName;
            set => _model.IncludeTimestampInExportName = value;
        }

        public bool AllowUserAccess
        {
            get => _model.AllowUserAccess;
            set => _model.AllowUserAccess = value;
        }

        public FormDto BatchTypePropertyForm
        {
            get => _model.BatchTypePropertyForm;
            set => _model.BatchTypePropertyForm = value;
        }

        public List<SubmittalInfoDisplayRecordDto> BatchInfoDisplayRecords
        {
            get => _model.BatchInfoDisplayRecords;
            set => _model.BatchInfoDisplayRecords = value;
        }

        /// <summary>
        /// Starts from a copy of the raw expression and splits it on square brackets, so
        /// "[SubmittalProperty.ZipCode] &gt; 0" yields "", "SubmittalProperty.ZipCode" and " &gt;
        /// 0". For each piece containing "SubmittalProperty.", the text after its first dot
        /// ("ZipCode") is matched against the model names in submittalProperties. On a match, the
        /// bracketed reference in the copy is replaced by the friendly name. Pieces with no match
        /// stay as written, and a null expression throws NullReferenceException at the Split.
        /// </summary>
        public void LoadFriendlySubmittalEligibilityQualifyingExpression(List<EvaluationInputViewModel> submittalProperties)
        {
            FriendlySubmittalEligibilityQualifyingExpression = SubmittalEligibilityQualifyingExpression;

            SubmittalEligibilityQualifyingExpression.Split(new char[] { '[', ']' })
                                                    .ToList()
                                                    .ForEach(x =>
                                                    {
                                                        if (x.Contains("SubmittalProperty."))
                                                        {
                                                            string toCheck = x.Substring(x.IndexOf('.') + 1);
                                                            var submittalProperty = submittalProperties.FirstOrDefault(y => y._model.Name == toCheck);
                                                            if (submittalProperty != null)
                                                            {
                                                                // Replace changes every occurrence, so a reference
                                                                // repeated in the expression is fully converted on
                                                                // its first match; later identical pieces find
                                                                // nothing left to replace.
                                                                FriendlySubmittalEligibilityQualifyingExpression = FriendlySubmittalEligibilityQualifyingExpression.Replace("[" + x + "]", "[SubmittalProperty." + submittalProperty._model.FriendlyName + "]");
                                                            }
                                                        }
                                                    });
        }

        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a named member. The Description
        /// attributes carry display text for each member.
        /// </summary>
        public enum BatchSpecificityType
        {
            [Description("None")] None = 1,
            [Description("Batch Is Opportunity Specific")] BatchIsOpportunitySpecific = 2,
            [Description("Batch Is Application Specific")] BatchIsApplicationSpecific = 3,
        }
    }
}
