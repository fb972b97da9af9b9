/*
 * Describes one table column; Width is held as text, and IsVisible defaults to true.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ColumnDto
    {
        public string Header { get; set; }
        public string Field { get; set; }
        public int Index { get; set; }

        public string Width { get; set; }

        public bool IsVisible { get; set; } = true;
    }
}
