using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// The application form's miscellaneous-documents input, whose size limits apply to
    /// application documents.
    /// </summary>
    public class FormComponentMiscellaneousDocumentsViewModel : FormComponentViewModel
    {
        public FormComponentMiscellaneousDocumentsViewModel(FormComponentDto model) : base(model)
        {
        }
    }
}
