/*
 * Holds one named submittal property value. The expression evaluator matches it by
 * SubmittalPropertyId or FriendlyName and reads Value through ToString.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalPropertyValueDto
    {
        public string SubmittalPropertyId { get; set; }
        public EvaluationInputTypeDto DataType { get; set; }
        public object Value { get; set; }
        public string FriendlyName { get; set; }
    }
}
