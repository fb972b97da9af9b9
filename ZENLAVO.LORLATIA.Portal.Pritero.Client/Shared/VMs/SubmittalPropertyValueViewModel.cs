/*
 * Holds one submittal property value as an untyped object; the typed accessors convert Value on
 * read and store the typed value back into it on write.
 */
using System;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class SubmittalPropertyValueViewModel
{
    public string SubmittalPropertyId { get; set; }
    public EvaluationInputTypeDto DataType { get; set; }
    public object Value { get; set; }
    /// <summary>
    /// Throws if Value is null. The Convert getters below return false, zero or DateTime.MinValue
    /// for null instead.
    /// </summary>
    public string StringValue { get => Value.ToString(); set => Value = value; }
    public bool BoolValue { get => Convert.ToBoolean(Value); set => Value = value; }
    public decimal DecimalValue { get => Convert.ToDecimal(Value); set => Value = value; }
    public DateTime DateValue { get => Convert.ToDateTime(Value); set => Value = value; }
}
