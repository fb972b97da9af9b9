/*
 * Base of the input components; FormDto collects an item for each instance, subclasses included,
 * such as number, string, enum and multi-select inputs. Its flags default false.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class InputFormComponentDto : FormComponentDto
    {
        public ComponentPurposeDto ComponentPurpose { get; set; }
        public string HelpContentHTML { get; set; }
        public bool ShowHelpContent { get; set; }
        public string Description { get; set; }
        public bool UseDefaultValue { get; set; }
        public bool Required { get; set; }
    }
}
