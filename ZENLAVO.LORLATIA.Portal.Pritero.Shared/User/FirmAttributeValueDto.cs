/*
 * One attribute with its value: name, description, declared data type and optional flag, with
 * Value kept as a string whatever DataType says.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class FirmAttributeValueDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public FirmAttributeDataTypeDto DataType { get; set; }
        public bool Optional { get; set; }
        public string Value { get; set; }
    }
}
