/*
 * A numeric input with a precision, a decimal default and bounds; the decimals default to 0, so a
 * bound's value alone cannot show whether it was set, and HasMin and HasMax carry that.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class NumberInputFormComponentDto : InputFormComponentDto
    {
        public bool HasMin { get; set; }
        public decimal MinValue { get; set; }
        public bool HasMax { get; set; }
        public decimal MaxValue { get; set; }
        public int Precision { get; set; }
        public decimal DefaultValue { get; set; }
        public NumberControlStyleDto NumberControlStyle { get; set; }
    }
}
