/*
 * Start and end timestamps; nothing here checks that the start comes before the end.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class DateRangeDto
    {
        public DateTime EndTimestamp { get; set; }
        public DateTime StartTimestamp { get; set; }
    }
}
