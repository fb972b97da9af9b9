/*
 * Groups, for one option value, its records pairing incentive template ids with options.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class VirtualInputOptionDto
    {
        public string Option { get; set; }
        public List<VirtualInputOptionRecordDto> OptionMap { get; set; }
    }
}
