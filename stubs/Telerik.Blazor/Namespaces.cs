// Stand-in for Telerik UI for Blazor, written from this project's callers.
// The code imports these namespaces but uses no type from them. A namespace only exists when it
// holds a public type, so each one gets an empty marker.
namespace Telerik.Blazor.Components.Button { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Chat { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Common.DropDownList.Models { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Common.Grid { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Editor { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.EditorInternal { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.FileSelect { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Grid { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Grid.Commands { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.ListView { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Notification { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Pager { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.ProgressBar { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.TabStrip { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.TextBox { public static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Upload { public static class NamespaceMarker { } }
