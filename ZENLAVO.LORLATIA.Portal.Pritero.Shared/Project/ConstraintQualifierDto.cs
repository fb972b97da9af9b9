/*
 * Gives one qualifier its own id and description for use within a constraint.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ConstraintQualifierDto
    {
        public QualifierDto Qualifier { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
    }
}
