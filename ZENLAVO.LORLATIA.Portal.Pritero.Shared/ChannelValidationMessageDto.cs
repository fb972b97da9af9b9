/*
 * Holds one validation message with a severity, related properties and details text; Properties
 * starts empty, Details null.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelValidationMessageDto
    {
        public MessageSeverityTypeDto Severity { get; set; }
        public List<ValidationMessagePropertyDto> Properties { get; set; } = new List<ValidationMessagePropertyDto>();
        public string Details { get; set; }
    }
}
