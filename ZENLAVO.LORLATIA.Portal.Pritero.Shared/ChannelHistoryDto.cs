/*
 * Records one published channel version: its number, publish time and publisher, a ChannelDto, the
 * validation response and edit records. Only EditRecords starts initialised, so Channel and
 * ValidationResponse are null until set.
 */
using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelHistoryDto
    {
        public string Id { get; set; }        
        public string ChannelId { get; set; }
        public int Version { get; set; }
        public DateTime PublishedTimestamp { get; set; }
        public string PublishedBy { get; set; }
        public ChannelDto Channel { get; set; }
        public ChannelPublishValidationResponseDto ValidationResponse { get; set; }
        public List<EditRecordDto> EditRecords { get; set; } = new List<EditRecordDto>();
    }
}
