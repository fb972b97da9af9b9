/*
 * Wraps a SubmittalDto for display and editing, with some values worked out once when the object
 * is built. The constructor can copy the current property values into a separate list of
 * SubmittalPropertyValueViewModel objects. It can also look up a named output in the evaluation
 * result and format it as currency for SubmittalValue, and it can override FirmName. Most other
 * properties read or write the DTO directly, so list edits land in the wrapped model. Status reads
 * and writes the "SubmittalStatus" entry inside CurrentSubmittalPropertyValues, and
 * EvaluateSubmittal hands the whole DTO to SubmittalStatusEvaluation.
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
    public class SubmittalViewModel
    {
        #region Constructor

        /// <summary>
        /// Holds the caller's DTO itself, not a copy; the list properties below return and replace
        /// the DTO's own lists.
        /// </summary>
        public SubmittalDto _model;

        public SubmittalViewModel(SubmittalDto model, bool loadPropertyVMs = false, string submittalValueName = null, string firmName = null)
        {
            _model = model;
            // The copy is taken once, here; later changes to CurrentSubmittalPropertyValues do not
            // refresh CurrentSubmittalPropertyValueVMs.
            if (loadPropertyVMs)
            {
                LoadSubmittalPropertyValueVMs();
            }
            if (!string.IsNullOrEmpty(submittalValueName))
            {
                // The null-conditional chain yields null when the evaluation result, its outputs,
                // the match or its Result is missing, and SubmittalValue then keeps "--".
                // SingleOrDefault throws InvalidOperationException if two outputs share the name.
                var result = _model.EvaluationResult?.ApplicationOutputs?.SingleOrDefault(x => x.Name == submittalValueName)?.Result;
                if (result != null)
                {
                    // "C" formats with the current culture, so a result of 1234.5 shows as
                    // "$1,234.50" under en-US. A result that cannot convert to decimal throws
                    // here, in the constructor.
                    SubmittalValue = Convert.ToDecimal(result).ToString("C");
                }
            }
            // An empty or null firm name leaves the "N/A" default in place.
            if (!string.IsNullOrEmpty(firmName))
            {
                FirmName = firmName;
            }
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Submittal Properties
        /// </summary>
        public string Id => _model.Id;
        public string Name => _model.Name;
        public string Number => _model.Number;
        public string CustomerName => _model.CustomerName;
        public DateTime SubmittalDate => _model.SubmittedDate;
        /// <summary>
        /// Stays "--" unless the constructor finds a matching output; Incentive returns this same
        /// text.
        /// </summary>
        public string SubmittalValue { get; set; } = "--";
        public string Status
        {
            get
            {
                // SingleOrDefault throws if the list holds two "SubmittalStatus" entries, and
                // throws if CurrentSubmittalPropertyValues is null. When the entry exists but its
                // Value is null, the getter returns null rather than "Unknown".
                var statusValue = _model.CurrentSubmittalPropertyValues.SingleOrDefault(x => x.SubmittalPropertyId == "SubmittalStatus");
                return statusValue != null ? statusValue.Value?.ToString() : "Unknown";
            }
            set
            {
                // Adds a "SubmittalStatus" entry when none exists yet.
                var statusValue = _model.CurrentSubmittalPropertyValues.SingleOrDefault(x => x.SubmittalPropertyId == "SubmittalStatus");
                if (statusValue == null)
                {
                    statusValue = new SubmittalPropertyValueDto { SubmittalPropertyId = "SubmittalStatus" };
                    _model.CurrentSubmittalPropertyValues.Add(statusValue);
                }
                // Because the value is written into the DTO's own list entry, the getter returns
                // it afterwards and the change travels with the DTO.
                statusValue.Value = value;
            }
        }
        public string Incentive => SubmittalValue;
        /// <summary>
        /// These three always return an empty string; nothing in this class sets them.
        /// </summary>
        public string PaymentSubmittalBatch => string.Empty;
        public string Equipment => string.Empty;
        public string Invoice => string.Empty;
        public string FirmName { get; set; } = "N/A";
        public string ApplicationId => _model.ApplicationId;
        public List<MeasureDto> Measures => _model.Measures;
        public string ZipCode => _model.ZipCode;
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues
        {
            get => _model.CurrentSubmittalPropertyValues;
            set => _model.CurrentSubmittalPropertyValues = value;
        }
        /// <summary>
        /// Each entry is a new object built in LoadSubmittalPropertyValueVMs, so changing an
        /// entry's fields here does not change the DTO's entries.
        /// </summary>
        public List<SubmittalPropertyValueViewModel> CurrentSubmittalPropertyValueVMs { get; set; } = new List<SubmittalPropertyValueViewModel>();
        public List<SubmittalPropertyValueHistoryDto> SubmittalPropertyValueHistory
        {
            get => _model.SubmittalPropertyValueHistory;
            set => _model.SubmittalPropertyValueHistory = value;
        }
        public List<ConversationNoteDto> AdminNotes
        {
            get => _model.AdminNotes;
            set => _model.AdminNotes = value;
        }

        public List<QualifierDto> ChannelQualifiers
        {
            get
            {
                return _model.ChannelQualifiers;
            }
            set
            {
                _model.ChannelQualifiers = value;
            }
        }

        public List<QualifierDto> ApplicationQualifiers
        {
            get
            {
                return _model.ApplicationQualifiers;
            }

            set
            {
                _model.ApplicationQualifiers = value;
            }
        }
        /// <summary>
        /// Starts false and is never set inside this class; whatever sets it owns its meaning.
        /// </summary>
        public bool SubmittalChanged { get; set; } = false;
        public List<ChecklistActionItemDto> ApprovalChecklist
        {
            get
            {
                return _model.ApprovalChecklist;
            }
            set
            {
                _model.ApprovalChecklist = value;
            }
        }

        public List<string> Documents
        {
            get
            {
                return _model.Documents;
            }
            set
            {
                _model.Documents = value;
            }
        }


        #endregion

        #region Commands

        public bool EvaluateSubmittal(string expression)
        {
            // Passes the expression together with the wrapped DTO and returns the result
            // unchanged, so it sees any edits made through this view model.
            return SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(expression, _model);
        }
        #endregion

        #region Property Handlers
        private void LoadSubmittalPropertyValueVMs()
        {
            var properties = new List<SubmittalPropertyValueViewModel>();
            // Copies SubmittalPropertyId, DataType and Value for each entry, in list order, and
            // then replaces the whole VM list rather than appending to it.
            CurrentSubmittalPropertyValues.ForEach(x => {
                properties.Add(new SubmittalPropertyValueViewModel()
                {
                    SubmittalPropertyId = x.SubmittalPropertyId,
                    DataType = x.DataType,
                    Value = x.Value
                });
            });
            CurrentSubmittalPropertyValueVMs = properties;
        }
        #endregion
}
}
