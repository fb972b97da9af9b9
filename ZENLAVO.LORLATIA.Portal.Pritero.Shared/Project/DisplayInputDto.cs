/*
 * One displayable input: guid, names, source, index, a managed flag and a list of managed options
 * that starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DisplayInputDto
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public DisplayInputSource DisplayInputSource { get; set; }
        public bool IsManaged { get; set; }
        public int Index { get; set; }
        public List<string> ManagedOptions { get; set; }
    }
}
