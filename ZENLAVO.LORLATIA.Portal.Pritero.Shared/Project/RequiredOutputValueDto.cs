/*
 * A required output's name, its friendly name and its decimal value.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class RequiredOutputValueDto
    {
        public string Name { get; set; }
        public decimal Value { get; set; }
        public string FriendlyName { get; set; }
    }
}
