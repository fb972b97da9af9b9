/*
 * Describes an attribute by name, description, data type and optional flag, but unlike
 * FirmAttributeValueDto it holds no Value.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class FirmAttributeDto
    {
        public string Description { get; set; }
        public string Name { get; set; }
        public FirmAttributeDataTypeDto DataType { get; set; }
        public bool Optional { get; set; }
    }
}
