/*
 * Nullable decimal value; GetValueObject returns it boxed, or null when no number is set.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class NumberQualifierDto : QualifierDto
    {
        public decimal? Value { get; set; }

        public override object GetValueObject()
        {
            return Value;
        }
    }
}
