// Stand-in for Telerik UI for Blazor, written from this project's callers.
namespace Telerik.Blazor
{
    public enum AnimationType { SlideDown, SlideVertical, RevealVertical, ZoomOut }

    public enum AvatarType { Text }

    public enum ButtonType { Submit, Button }

    public enum CardActionsLayout { Center }

    public enum ChartLegendOrientation { Horizontal }

    public enum ChartLegendPosition { Right, Bottom }

    public enum ChartSeriesLabelsPosition { OutsideEnd }

    public enum ChartSeriesType { Column, Donut }

    public enum CodeEditorFormatType { None }

    public enum CodeEditorLanguage { Json, PlainText }

    public enum DropDownScrollMode { Scrollable }

    public enum GridEditMode { Popup }

    public enum GridFilterMode { None, FilterRow, FilterMenu }

    public enum GridScrollMode { Scrollable, Virtual }

    public enum GridSelectAllMode { All }

    public enum GridSelectionMode { Multiple }

    public enum NotificationHorizontalPosition { Center, Right }

    public enum NotificationVerticalPosition { Top, Bottom }

    /// <summary>
    /// Only imported with <c>using static</c>; no member is used.
    /// </summary>
    public enum PagerMode { }

    public enum SortMode { Single, Multiple }

    public enum SplitterOrientation { Vertical }

    public enum TabPosition { Top }

    public enum TooltipPosition { Right }

    public enum TooltipShowEvent { Hover, Click }

    /// <summary>
    /// The string values the theme understands for the appearance parameters.
    /// </summary>
    public static class ThemeConstants
    {
        public const string Primary = "primary";

        public static class Button
        {
            public static class ThemeColor
            {
                public const string Base = "base";
                public const string Primary = "primary";
                public const string Secondary = "secondary";
                public const string Error = "error";
            }

            public static class Size
            {
                public const string Small = "sm";
                public const string Medium = "md";
            }

            public static class Shape
            {
                public const string Rectangle = "rectangle";
            }

            public static class FillMode
            {
                public const string Solid = "solid";
            }

            public static class Style
            {
                public const string Outline = "outline";
            }
        }

        public static class ListView
        {
            public static class Size
            {
                public const string Small = "sm";
            }
        }

        public static class SvgIcon
        {
            public static class Size
            {
                public const string Small = "sm";
            }
        }
    }
}

namespace Telerik.Blazor.Components
{
    public enum DrawerMode { Overlay }
}

namespace Telerik.FontIcons
{
    /// <summary>
    /// Font icon names. The code also casts plain numbers to this type; those render as
    /// <c>k-i-{number}</c>.
    /// </summary>
    public enum FontIcon
    {
        /// <summary>
        /// Members run from 1 upward, so a default value of 0 is not defined. IconName then renders
        /// it as the number "0" instead of a kebab-case name.
        /// </summary>
        ArrowChevronDown = 1, ArrowChevronRight, ArrowChevronUp, ArrowDown, ArrowLeft, ArrowRight, ArrowUp,
        Calculator, Cancel, CheckCircle, ChevronDown, ChevronRight, Close, Copy, Delete, Download, Edit,
        ExclamationCircle, Eye, File, FileExcel, FilePdf, Gear, InfoCircle, Link, Menu, MoreVertical, Pencil,
        PencilOutline, Plus, PlusCircleOutline, PlusOutline, Pointer, QuestionCircle, Refresh, Save, Search,
        SpreadsheetInsertCells, Toolbar_add, Trash, Upload, UploadSingleFile, Warning, X, XCircle
    }
}

namespace Telerik.SvgIcons
{
    /// <summary>
    /// The interface here holds only a name. Telerik's icons also carry the SVG content and view
    /// box that its icon component draws, while this stub renders only an empty span with a class.
    /// </summary>
    public interface ISvgIcon
    {
        string Name { get; }
    }

    public static class SvgIcon
    {
        public static ISvgIcon Plus { get; } = new NamedSvgIcon("plus");

        public static ISvgIcon Save { get; } = new NamedSvgIcon("save");

        public static ISvgIcon ExclamationCircle { get; } = new NamedSvgIcon("exclamation-circle");

        private sealed class NamedSvgIcon : ISvgIcon
        {
            public NamedSvgIcon(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}
