using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    /// <summary>
    /// A product-search filter on one system property: its value is a number or text as the
    /// property's type says.
    /// </summary>
    public class AdditionalCriterion
    {
        public string PropertyName { get; set; }
        public string PropertyType { get; set; }
        public string Operator { get; set; }
        public List<string> AvailableOperators { get; set; }
        public List<string> Options { get; set; }
        public object Value { get; set; }
        public string AsString { get => Value as string; set => Value = value; }
        public decimal AsNumber { get => Convert.ToDecimal(Value ?? 0m); set => Value = value; }
    }
}
