/*
 * A step action adding one string, FirmInputSelector, to StepActionDto's fields.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class SetSubmittalFirmOwnerStepActionDto : StepActionDto
    {
        public string FirmInputSelector { get; set; }
    }
}
