/*
 * Pairs a named expression text with a status string and an integer Index, which defaults to 0.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SubmittalStatusExpressionDto
    {
        public string Name { get; set; }
        public string Expression { get; set; }
        public string Status { get; set; }
        public int Index { get; set; }
    }
}
