/*
 * Defines a required output by id and name, with a visibility flag, an integer precision and a
 * unit of measure that is flagged as a suffix or not.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class RequiredOutputDto
    {
        public string Name { get; set; }
        public bool VisibleToUsers { get; set; }
        public int Precision { get; set; }
        public string UnitOfMeasure { get; set; }
        public bool IsUnitOfMeasureSuffix { get; set; }
        public string Id { get; set; }
    }
}
