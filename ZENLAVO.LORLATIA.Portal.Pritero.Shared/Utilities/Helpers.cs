using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities
{
    public static class Helpers
    {
        /// <summary>
        /// The member's [Description] text, or its name when it has none; empty for null.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        /// <summary>
        /// The last tick of the date's day (23:59:59.9999999).
        /// </summary>
        public static DateTime EndOfDay(this DateTime date)
        {
            return date.Date.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// Extension form of GetEnumDescription.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            return GetEnumDescription(value);
        }

        /// <summary>
        /// The position of the first item equal to the given one, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var index = 0;
            foreach (var current in items)
            {
                if (EqualityComparer<T>.Default.Equals(current, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
