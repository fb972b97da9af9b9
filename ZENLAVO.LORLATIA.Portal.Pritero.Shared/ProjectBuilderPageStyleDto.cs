/*
 * Configures the project builder page: equipment search behavior, input collection, the test mode
 * prompt, terms and signature display, and the guest logout redirect.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ProjectBuilderPageStyleDto
    {
        public bool CollectCoreAppInputsWithPortalInputs { get; set; }
        public bool SearchOnlyQualifiedEquipment { get; set; }
        public ProjectBuilderStaticStyleDto StaticStyle { get; set; }
        public bool AutoSearchEquipmentOnChange { get; set; }
        public bool ShowFilterOnOpportunitySelectionDropDown { get; set; }
        public bool ShowTestModePrompt { get; set; }
        public bool ShowTermsAndConditions { get; set; }
        public bool ShowSignaturePad { get; set; }
        public string TermsAndConditions { get; set; }
        /// <summary>
        /// Pairs with CustomGuestLogoutURL. Every flag here defaults to false and every string to
        /// null.
        /// </summary>
        public bool CustomGuestLogoutURLEnabled { get; set; }
        public string CustomGuestLogoutURL { get; set; }
    }
}
