using System.Collections.Generic;
using System.Linq;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class LinkedCoreApplicationFormDto
    {
        public string ApplicationId { get; set; }
        public string CoreFormId { get; set; }
        public List<string> ComponentIds { get; set; } = new List<string>();

        /// <summary>
        /// True when ComponentIds holds exactly the given ids, in any order.
        /// </summary>
        public bool HasComponent(string[] componentIds)
        {
            return componentIds != null && ComponentIds != null
                && ComponentIds.OrderBy(x => x).SequenceEqual(componentIds.OrderBy(x => x));
        }
    }
}
