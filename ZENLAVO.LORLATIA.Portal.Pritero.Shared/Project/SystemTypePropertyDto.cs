/*
 * Defines one property by name and type text, with Options null until assigned.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class SystemTypePropertyDto
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public List<string> Options { get; set; }
    }
}
