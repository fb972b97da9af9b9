using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities
{
    public static class StaticIntellisenseItems
    {
        /// <summary>
        /// "[Today]" and "[Now]", each holding its DateTime in ObjectReference. Built on every read,
        /// so the dates are current.
        /// </summary>
        public static List<IntellisenseItem> StaticDateTimeIntellisenseItems => new List<IntellisenseItem>
        {
            new IntellisenseItem { Name = "Today", ObjectReference = DateTime.Today },
            new IntellisenseItem { Name = "Now", ObjectReference = DateTime.Now }
        };
    }
}
