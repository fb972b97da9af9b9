/*
 * Ties an expression string to a list of option strings, which is null until set, and to an
 * integer index.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ExpressionOptionSubsetDto
    {
        public string Expression { get; set; }
        public List<string> OptionSubset { get; set; }
        public int Index { get; set; }
    }
}
