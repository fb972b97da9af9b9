/*
 * Ties a channel ID and timestamp to a list of validation messages, which starts empty rather than
 * null.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelPublishValidationResponseDto
    {
        public string ChannelId { get; set; }
        public DateTime Timestamp { get; set; }
        public List<ChannelValidationMessageDto> ValidationMessages { get; set; } = new List<ChannelValidationMessageDto>();
    }
}
