/*
 * Defines a virtual product property by id and name, with its map of template property records.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class VirtualProductPropertyDto
    {
        public List<VirtualProductPropertyRecordDto> PropertyMap { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
