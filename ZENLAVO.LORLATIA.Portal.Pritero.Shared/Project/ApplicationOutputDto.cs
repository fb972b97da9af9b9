/*
 * Names one output and holds its result as an untyped object.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationOutputDto
    {
        public string Name { get; set; }
        public object Result { get; set; }
    }
}
