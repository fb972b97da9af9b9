/*
 * Pairs a value of any type with an expression and a numeric mapping id.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class ManagedValueMappingDto
    {
        public object Value { get; set; }
        public string Expression { get; set; }
        public int ValueMappingId { get; set; }
    }
}
