/*
 * One drop-down choice; BooleanQualifierDto builds a Yes/true entry and a No/false entry.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class BooleanDropDownDataDto
    {
        public string Text { get; set; }
        public bool Value { get; set; }
    }
}
