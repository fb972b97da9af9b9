namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class AdditionalCriterion
    {
        public string PropertyName { get; set; }
        public string Operator { get; set; }
        public decimal? Value { get; set; }
    }
}
