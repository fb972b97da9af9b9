/*
 * Equipment record: a system type and name/value properties. Properties starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EquipmentRecordDto
    {
        public List<EquipmentRecordPropertyDto> Properties { get; set; }
        public string SystemType { get; set; }
    }
}
