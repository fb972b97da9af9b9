/*
 * One named property whose value is an untyped object.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EquipmentRecordPropertyDto
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
