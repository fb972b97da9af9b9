/*
 * Adapts a submittal dashboard DTO for display on the client. The constructor stores the DTO and
 * immediately builds CurrentSubmittalPropertyValueVMs from its CurrentSubmittalPropertyValues. All
 * other properties pass reads and writes straight through to _model. The view-model list is built
 * only at that point, so later edits to the DTO's values, or a new list assigned through the
 * setter, do not reach it unless it is reassigned.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class SubmittalDashboardViewModel
    {
        /// <summary>
        /// Backing DTO that every pass-through property reads and writes; it must be set before any
        /// of them is used, which the constructor ensures.
        /// </summary>
        public SubmittalDashboardDto _model;

        /// <summary>
        /// Initialised empty so it starts non-null, but the constructor replaces it. Its items are
        /// new objects, so assigning to their properties leaves the DTO entries unchanged.
        /// </summary>
        public List<SubmittalPropertyValueViewModel> CurrentSubmittalPropertyValueVMs { get; set; } = new List<SubmittalPropertyValueViewModel>();

        public SubmittalDashboardViewModel(SubmittalDashboardDto model)
        {
            _model = model;
            // Runs after _model is assigned because the loader reads
            // CurrentSubmittalPropertyValues through it; a null model or a null list there throws
            // during construction.
            LoadSubmittalPropertyValueVMs();
        }
        public string Id { get { return _model.Id; } set { _model.Id = value; } }
        public bool Deleted { get { return _model.Deleted; } set { _model.Deleted = value; } }
        public string ChannelId { get { return _model.ChannelId; } set { _model.ChannelId = value; } }
        public string ChannelFirmId { get { return _model.ChannelFirmId; } set { _model.ChannelFirmId = value; } }
        public string ChannelUserId { get { return _model.ChannelUserId; } set { _model.ChannelUserId = value; } }
        public string FileUploadGroupNumber { get { return _model.FileUploadGroupNumber; } set { _model.FileUploadGroupNumber = value; } }
        public string Name { get { return _model.Name; } set { _model.Name = value; } }
        public string Number { get { return _model.Number; } set { _model.Number = value; } }
        public string ChannelFirmName { get { return _model.ChannelFirmName; } set { _model.ChannelFirmName = value; } }
        public string ChannelUserName { get { return _model.ChannelUserName; } set { _model.ChannelUserName = value; } }
        public string ApplicationId { get { return _model.ApplicationId; } set { _model.ApplicationId = value; } }
        public string ApplicationDescription { get { return _model.ApplicationDescription; } set { _model.ApplicationDescription = value; } }
        public string ZipCode { get { return _model.ZipCode; } set { _model.ZipCode = value; } }
        public DateTime CreatedDate { get { return _model.CreatedDate; } set { _model.CreatedDate = value; } }
        public DateTime SubmittedDate { get { return _model.SubmittedDate; } set { _model.SubmittedDate = value; } }
        public decimal TotalValue { get { return _model.TotalValue; } set { _model.TotalValue = value; } }
        public string AccountNumber { get { return _model.AccountNumber; } set { _model.AccountNumber = value; } }
        /// <summary>
        /// Unlike its neighbours, Status has no setter, so through this class it can only be read.
        /// </summary>
        public string Status { get { return _model.Status; } }
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues { get { return _model.CurrentSubmittalPropertyValues; } set { _model.CurrentSubmittalPropertyValues = value; } }
        public List<QualifierDto> ApplicationQualifiers { get { return _model.ApplicationQualifiers; } set { _model.ApplicationQualifiers = value; } }
        public List<QualifierDto> ChannelQualifiers { get { return _model.ChannelQualifiers; } set { _model.ChannelQualifiers = value; } }
        public bool TestMode { get { return _model.TestMode; } set { _model.TestMode = value; } }
        public bool TermsAndConditionsAgreement { get { return _model.TermsAndConditionsAgreement; } set { _model.TermsAndConditionsAgreement = value; } }
        public bool IsApplicationSigned { get { return _model.IsApplicationSigned; } set { _model.IsApplicationSigned = value; } }
        public bool WorkflowProcessValid { get { return _model.WorkflowProcessValid; } set { _model.WorkflowProcessValid = value; } }
        public bool IsEditable { get { return _model.IsEditable; } set { _model.IsEditable = value; } }
        public bool IsRemovable { get { return _model.IsRemovable; } set { _model.IsRemovable = value; } }
        public List<BatchSummaryDto> BatchSummaries { get { return _model.BatchSummaries; } set { _model.BatchSummaries = value; } }

        /// <summary>
        /// Maps each DTO entry, in order, to a new view model carrying its id, data type and value.
        /// For example, three entries give three view models in the same order, and an empty source
        /// list gives an empty result.
        /// </summary>
        private void LoadSubmittalPropertyValueVMs()
        {
            List<SubmittalPropertyValueViewModel> properties = new List<SubmittalPropertyValueViewModel>();
            CurrentSubmittalPropertyValues.ForEach(x =>
            {
                properties.Add(new SubmittalPropertyValueViewModel()
                {
                    SubmittalPropertyId = x.SubmittalPropertyId,
                    DataType = x.DataType,
                    Value = x.Value
                });
            });

            // Assigned after the loop, so the property switches to the complete list in one step
            // rather than growing item by item.
            CurrentSubmittalPropertyValueVMs = properties;
        }
    }
}
