/*
 * A process step carrying a form, the core application forms it links to, the applications it
 * covers and access scopes for guests and firms, on top of ProcessStepDto's id, order and title.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class FormStepDto : ProcessStepDto
    {
        public bool LinkToCoreApplicationForms { get; set; }
        public List<string> Applications { get; set; }
        public List<LinkedCoreApplicationFormDto> LinkedCoreApplicationForms { get; set; }
        public bool AssignCollectOnlyCoreApplicationInputs { get; set; }
        public List<string> CollectOnlyInputCoreApplicationList { get; set; }
        public FormDto Form { get; set; }
        /// <summary>
        /// Both scopes default to Hidden, the first InputAccessDto member, until set.
        /// </summary>
        public InputAccessDto GuestAccessScope { get; set; }
        public InputAccessDto FirmAccessScope { get; set; }
    }
}
