
/*
 * Name and value pair for a validation message, shown unless Display is false.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ValidationMessagePropertyDto
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool Display { get; set; } = true;
    }
}
