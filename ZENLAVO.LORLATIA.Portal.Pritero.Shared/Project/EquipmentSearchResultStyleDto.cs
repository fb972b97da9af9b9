/*
 * Styles one equipment search result field: system type, names, index, and whether it appears in
 * the header.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EquipmentSearchResultStyleDto
    {
        public bool IncludeInHeader { get; set; }
        public string SystemType { get; set; }
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public int Index { get; set; }
    }
}
