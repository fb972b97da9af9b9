/*
 * Settings for a date-time input: optional minimum and maximum bounds, flags that use the current
 * date as a bound, a control style and a default value.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow
{
    public class DateTimeInputFormComponentDto : InputFormComponentDto
    {
        public bool DateInputMinIsCurrentDate { get; set; } = false;
        public bool DateInputMaxIsCurrentDate { get; set; } = false;
        public bool HasMin { get; set; } = false;
        public bool HasMax { get; set; } = false;
        public DateTimeControlStyleDto DateTimeControlStyle { get; set; }
        /// <summary>
        /// These three default to the UTC time at which the object is constructed, not to a fixed
        /// date.
        /// </summary>
        public DateTime DefaultValue { get; set; } = DateTime.UtcNow;
        public DateTime DateInputMin { get; set; } = DateTime.UtcNow;
        public DateTime DateInputMax { get; set; } = DateTime.UtcNow;
    }
}
