/*
 * Defines a virtual input by id, name and data type, mapped to incentive templates both directly
 * and per option value.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class VirtualIncentiveInputDto
    {
        public string DataType { get; set; }
        public List<VirtualInputOptionDto> InputOptionMappings { get; set; }
        public List<VirtualIncentiveInputRecordDto> InputMap { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
