/*
 * A component holding message text; FormDto skips it when it lists inputs.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class MessageFormComponentDto : FormComponentDto
    {
        public string Message { get; set; }
    }
}
