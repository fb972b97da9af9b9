/*
 * Holds an application id, its description and its integer versions, with the versions list
 * starting empty rather than null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class AvailableApplicationViewModel
    {
        public string ApplicationId { get; set; }

        public string Description { get; set; }

        public List<int> Versions { get; set; } = new List<int>();
    }
}
