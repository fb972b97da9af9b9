/*
 * Holds a list of visible qualifiers; OpportunityDto keeps these by string key.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class QualifierConfigurationsDto
    {
        public List<QualifierDto> VisibleQualifiers { get; set; }
    }
}
