/*
 * Pairs an expression with Applications, a string list that starts null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class QualifierMappingDto
    {
        public string Expression { get; set; }
        public List<string> Applications { get; set; }
    }
}
