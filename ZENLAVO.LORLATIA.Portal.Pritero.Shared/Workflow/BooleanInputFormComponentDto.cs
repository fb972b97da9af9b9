/*
 * Boolean input component that adds only a default value, false unless set.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class BooleanInputFormComponentDto : InputFormComponentDto
    {
        public bool DefaultValue { get; set; }
    }
}
