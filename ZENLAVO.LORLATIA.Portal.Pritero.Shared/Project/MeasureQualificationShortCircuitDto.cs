/*
 * A named, described expression string; nothing here parses or evaluates the expression.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class MeasureQualificationShortCircuitDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Expression { get; set; }
    }
}
