/*
 * A named qualifier with a description, failure text and the expression it checks.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DescriptiveQualifierDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string FailureText { get; set; }
        public string QualifiedExpression { get; set; }
    }
}
