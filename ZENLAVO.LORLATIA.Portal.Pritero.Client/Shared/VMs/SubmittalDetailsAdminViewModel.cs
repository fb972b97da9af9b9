/*
 * Adapts the admin detail DTO of a submittal for editing on the client. As in the dashboard view
 * model, the constructor stores the DTO and builds CurrentSubmittalPropertyValueVMs once from
 * CurrentSubmittalPropertyValues. The other properties, Status included, pass reads and writes
 * straight to _model. UpdateSubmittalPropertyValue writes a new value into the matching DTO entry
 * but does not touch the view-model list, so after an update the two can differ until the list is
 * reassigned.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class SubmittalDetailsAdminViewModel
    {
        /// <summary>
        /// Backing DTO for every pass-through property. It is public, so it can be swapped; the
        /// properties then follow the new object, but CurrentSubmittalPropertyValueVMs still holds
        /// items built from the old one.
        /// </summary>
        public SubmittalDetailsAdminDto _model;

        /// <summary>
        /// Starts empty and is replaced in the constructor; its items are new objects, so changing
        /// them leaves the DTO entries as they were.
        /// </summary>
        public List<SubmittalPropertyValueViewModel> CurrentSubmittalPropertyValueVMs { get; set; } = new List<SubmittalPropertyValueViewModel>();

        public SubmittalDetailsAdminViewModel(SubmittalDetailsAdminDto model)
        {
            _model = model;
            // Must follow the assignment of _model, since the loader reads the values through it;
            // a null list throws here.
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
        public string GuestId { get { return _model.GuestId; } set { _model.GuestId = value; } }
        public string ApplicationId { get { return _model.ApplicationId; } set { _model.ApplicationId = value; } }
        public string ApplicationDescription { get { return _model.ApplicationDescription; } set { _model.ApplicationDescription = value; } }
        public int ApplicationVersion { get { return _model.ApplicationVersion; } set { _model.ApplicationVersion = value; } }
        public string ZipCode { get { return _model.ZipCode; } set { _model.ZipCode = value; } }
        public List<UtilityTypeDto> UtilityTypes { get { return _model.UtilityTypes; } set { _model.UtilityTypes = value; } }
        public DateTime CreatedDate { get { return _model.CreatedDate; } set { _model.CreatedDate = value; } }
        public DateTime SubmittedDate { get { return _model.SubmittedDate; } set { _model.SubmittedDate = value; } }
        public List<MeasureDto> Measures { get { return _model.Measures; } set { _model.Measures = value; } }
        public decimal TotalValue { get { return _model.TotalValue; } set { _model.TotalValue = value; } }
        public string AccountNumber { get { return _model.AccountNumber; } set { _model.AccountNumber = value; } }
        /// <summary>
        /// Writable here, unlike the read-only Status of the dashboard view model.
        /// </summary>
        public string Status { get { return _model.Status; } set { _model.Status = value; } }
        public List<SubmittalPropertyValueDto> CurrentSubmittalPropertyValues { get { return _model.CurrentSubmittalPropertyValues; } set { _model.CurrentSubmittalPropertyValues = value; } }
        public List<SubmittalPropertyValueHistoryDto> SubmittalPropertyValueHistory { get { return _model.SubmittalPropertyValueHistory; } set { _model.SubmittalPropertyValueHistory = value; } }
        public List<QualifierDto> ApplicationQualifiers { get { return _model.ApplicationQualifiers; } set { _model.ApplicationQualifiers = value; } }
        public List<QualifierDto> ChannelQualifiers { get { return _model.ChannelQualifiers; } set { _model.ChannelQualifiers = value; } }
        public EvaluationResultDto EvaluationResult { get { return _model.EvaluationResult; } set { _model.EvaluationResult = value; } }
        public List<ChecklistActionItemDto> ApprovalChecklist { get { return _model.ApprovalChecklist; } set { _model.ApprovalChecklist = value; } }
        public List<ConversationNoteDto> AdminNotes { get { return _model.AdminNotes; } set { _model.AdminNotes = value; } }
        public List<string> Documents { get { return _model.Documents; } set { _model.Documents = value; } }
        public List<AdditionalAccountPropertyDto> AdditionalAccountProperties { get { return _model.AdditionalAccountProperties; } set { _model.AdditionalAccountProperties = value; } }
        public string ApplicantSignature { get { return _model.ApplicantSignature; } set { _model.ApplicantSignature = value; } }
        public string UtilityAccountTypeDescription { get { return _model.UtilityAccountTypeDescription; } set { _model.UtilityAccountTypeDescription = value; } }
        public string CurrentWorkflowProcess { get { return _model.CurrentWorkflowProcess; } set { _model.CurrentWorkflowProcess = value; } }
        public List<FormResultDto> FormResults { get { return _model.FormResults; } set { _model.FormResults = value; } }

        /// <summary>
        /// Builds one view model per DTO entry, keeping the order and copying id, data type and
        /// value. For entries with ids P1 and P2, the result holds two items with P1 first.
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

            // Replaces the whole list rather than appending to it, so any earlier contents are
            // dropped and entries are not duplicated.
            CurrentSubmittalPropertyValueVMs = properties;
        }

        /// <summary>
        /// Matches by exact, case-sensitive string equality and changes only the first match. With
        /// entries a, b, a, updating a alters the first entry and leaves the third. An unknown id
        /// changes nothing and reports nothing to the caller.
        /// </summary>
        public void UpdateSubmittalPropertyValue(string submittalPropertyId, object value)
        {
            // Searches the DTO list, not CurrentSubmittalPropertyValueVMs, so only the DTO side
            // sees the change; a null list throws here.
            SubmittalPropertyValueDto submittalPropertyValue = CurrentSubmittalPropertyValues.FirstOrDefault(x => x.SubmittalPropertyId == submittalPropertyId);

            if (submittalPropertyValue != null)
            {
                // Stores the object exactly as given, with no conversion or check against the
                // entry's DataType.
                submittalPropertyValue.Value = value;
            }
        }
    }
}
