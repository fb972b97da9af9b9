/*
 * Groups several status names under one display name.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class DashboardStatusGroupDto
    {
        public string Name { get; set; }
        public List<string> StatusNames { get; set; }
    }
}
