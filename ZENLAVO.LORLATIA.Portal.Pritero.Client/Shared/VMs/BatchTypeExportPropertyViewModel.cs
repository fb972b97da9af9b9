/*
 * Wraps a batch type export property for editing in place. It adds an inclusion flag and a column
 * header held only on the wrapper, and derives a display name from the property name.
 */
using System.Text.RegularExpressions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using BatchTypeExportPropertyScopeDto = ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.BatchTypeExportPropertyScopeDto;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class BatchTypeExportPropertyViewModel
    {
        public BatchTypeExportPropertyDto _model;
        /// <summary>
        /// Starts true, so every wrapped property counts as included until a view clears it.
        /// </summary>
        public bool IsIncluded { get; set; } = true;

        public BatchTypeExportPropertyViewModel(BatchTypeExportPropertyDto model)
        {
            _model = model;
        }

        public string PropertyName
        {
            get => _model.PropertyName;
            set => _model.PropertyName = value;
        }


        public BatchTypeExportPropertyScopeDto Scope
        {
            get => _model.Scope;
            set => _model.Scope = value;
        }

        public string ApplicationId
        {
            get => _model.ApplicationId;
            set => _model.ApplicationId = value;
        }

        public string OpportunityGuid
        {
            get => _model.OpportunityGuid;
            set => _model.OpportunityGuid = value;
        }

        /// <summary>
        /// Splits before each capital that is not the first character and is followed by a
        /// non-capital, then joins the pieces with spaces. "SubmittalPropertyId" becomes "Submittal
        /// Property Id", and "HTTPStatus" becomes "HTTP Status" because the capitals inside "HTTP"
        /// are followed by capitals. A capital at the very end gets no split, and a null
        /// PropertyName makes Regex.Split throw.
        /// </summary>
        public string FriendlyName { get => string.Join(" ", Regex.Split(PropertyName, @"(?<!^)(?=[A-Z](?![A-Z]|$))")); }

        public string ColumnHeaderName { get; set; }
    }
}
