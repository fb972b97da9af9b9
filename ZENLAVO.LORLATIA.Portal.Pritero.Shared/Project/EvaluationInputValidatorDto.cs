/*
 * Holds a name and a regular-expression string; nothing here compiles or tests the pattern.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EvaluationInputValidatorDto
    {
        public string Name { get; set; }
        public string RegularExpression { get; set; }
    }
}
