/*
 * One style, CheckBoxList, which is value 0 and so the default.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public enum MultiSelectControlStyleDto
    {
        CheckBoxList
    }
}
