/*
 * Base for the shown constraint types: id, description, resource type, affected incentive outputs
 * and inputs. Both lists start null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ConstraintBaseDto
    {
        public string Description { get; set; }
        public string Id { get; set; }
        public string ResourceTypeId { get; set; }
        public List<IncentiveOutputDto> IncentiveTemplateOutputNames { get; set; }
        public List<ApplicationInputDto> Inputs { get; set; }
    }
}
