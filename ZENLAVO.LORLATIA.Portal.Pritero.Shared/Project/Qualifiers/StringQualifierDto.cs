/*
 * Text qualifier whose GetValueObject returns the string unchanged, or null when it is unset.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class StringQualifierDto : QualifierDto
    {
        public string Value { get; set; }

        public override object GetValueObject()
        {
            return Value;
        }
    }
}
