using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    /// <summary>
    /// A form component kind that the document checklist counts when it wraps a document input.
    /// </summary>
    public class FormComponentTripleViewModel : FormComponentViewModel
    {
        public FormComponentTripleViewModel(FormComponentDto model) : base(model)
        {
        }
    }
}
