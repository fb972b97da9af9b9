/*
 * Firm selector input with one flag, off by default, that maps the selected firm to the submittal.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class FirmSelectorInputFormComponentDto : InputFormComponentDto
    {
        public bool MapSelectedFirmToSubmittal { get; set; } = false;
    }
}
