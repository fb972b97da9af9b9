/*
 * Pairs a property name with an untyped value.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SystemPropertyValueDto
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
