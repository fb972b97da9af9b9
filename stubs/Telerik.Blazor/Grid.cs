// Stand-in for Telerik UI for Blazor, written from this project's callers.
using System.Collections;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    public class GridCommandEventArgs
    {
        /// <summary>
        /// The row the command belongs to (the edited copy for Save and Cancel); null in a toolbar.
        /// </summary>
        public object Item { get; set; }
    }

    /// <summary>
    /// This stub carries a single dragged row in Item. Telerik's drop arguments hold the dragged
    /// rows as a collection, together with the drop position and the destination grid.
    /// </summary>
    public class GridRowDropEventArgs<TItem>
    {
        /// <summary>
        /// The dragged row.
        /// </summary>
        public TItem Item { get; set; }

        /// <summary>
        /// The row it was dropped on.
        /// </summary>
        public TItem DestinationItem { get; set; }
    }

    public class GridRowRenderEventArgs
    {
        public object Item { get; set; }

        /// <summary>
        /// CSS class the handler sets for the row.
        /// </summary>
        public string Class { get; set; }
    }

    public class GridRowClickEventArgs
    {
        public object Item { get; set; }
    }

    /// <summary>
    /// What the grid offers to its columns, settings and command buttons.
    /// </summary>
    public interface IGridHost : ITelerikParent
    {
        string DragClueField { set; }

        bool IsEditing(object item);

        Task RunCommandAsync(string command, object item, EventCallback<GridCommandEventArgs> onClick);
    }

    /// <summary>
    /// Common part of the grid's column tags.
    /// </summary>
    public abstract class GridColumnBase : TelerikChildComponent<IGridHost>
    {
        [Parameter] public string Width { get; set; }
    }

    public class GridColumn : GridColumnBase
    {
        [Parameter] public bool Editable { get; set; } = true;

        [Parameter] public string Field { get; set; }

        [Parameter] public bool Filterable { get; set; } = true;

        [Parameter] public string HeaderClass { get; set; }

        [Parameter] public bool Sortable { get; set; } = true;

        /// <summary>
        /// Cell content; the context is the row item.
        /// </summary>
        [Parameter] public RenderFragment<object> Template { get; set; }

        [Parameter] public string Title { get; set; }
    }

    /// <summary>
    /// A column of command buttons; its content is rendered for each row with the row as context.
    /// </summary>
    public class GridCommandColumn : GridColumnBase
    {
        [Parameter] public RenderFragment<object> ChildContent { get; set; }

        [Parameter] public string Title { get; set; }
    }

    /// <summary>
    /// A column of row checkboxes that edit the grid's selected items.
    /// </summary>
    public class GridCheckboxColumn : GridColumnBase
    {
        [Parameter] public bool SelectAll { get; set; }

        [Parameter] public GridSelectAllMode SelectAllMode { get; set; }
    }

    public class GridRowDraggableSettings : TelerikComponentBase
    {
        [CascadingParameter] private IGridHost Grid { get; set; }

        /// <summary>
        /// The field shown as the drag handle's title.
        /// </summary>
        [Parameter] public string DragClueField { get; set; }

        protected override void OnParametersSet()
        {
            if (Grid != null)
            {
                Grid.DragClueField = DragClueField;
            }
        }
    }

    /// <summary>
    /// A button in a command column or grid toolbar. Edit, Save and Cancel are built in; any
    /// command then raises <see cref="OnClick"/> with the row.
    /// </summary>
    public class GridCommandButton : TelerikComponentBase
    {
        internal const string RowKey = "TelerikGridRow";

        [CascadingParameter] private IGridHost Grid { get; set; }

        [CascadingParameter(Name = RowKey)] private object Row { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Command { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public object Icon { get; set; }

        [Parameter] public EventCallback<GridCommandEventArgs> OnClick { get; set; }

        /// <summary>
        /// True: shown only on the row being edited; false: shown only on other rows.
        /// </summary>
        [Parameter] public bool ShowInEdit { get; set; }

        [Parameter] public string Title { get; set; }

        private Task ClickAsync()
            => Grid != null ? Grid.RunCommandAsync(Command, Row, OnClick) : OnClick.InvokeAsync(new GridCommandEventArgs { Item = Row });

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Row != null && Grid != null && Grid.IsEditing(Row) != ShowInEdit)
            {
                return;
            }

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", Css("k-button k-button-solid-base k-grid-command", Command == null ? null : "k-grid-" + Command, Enabled ? null : "k-disabled"));
            builder.AddAttribute(3, "title", Title);
            builder.AddAttribute(4, "disabled", !Enabled);
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, ClickAsync));
            RenderIcon(builder, 6, Icon, "k-button-icon");
            builder.AddContent(9, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A table of <see cref="Data"/> through its columns, with toolbar, filter row, sorting,
    /// paging, checkbox selection, row drag and drop and popup editing.
    /// </summary>
    public class TelerikGrid<TItem> : TelerikComponentBase, IGridHost
    {
        private readonly ChildList _columns;
        private readonly Dictionary<GridColumn, string> _filters = new();
        private List<TItem> _selected = new();
        private int _page = 1;
        private GridColumn _sortColumn;
        private bool _sortDescending;
        private object _editItem;
        private object _editCopy;
        private TItem _dragged;
        private bool _dragging;

        public TelerikGrid()
        {
            _columns = new ChildList(StateHasChanged);
        }

        /// <summary>
        /// AutoGenerateColumns is never read in this stub, so no columns are made from the model's
        /// properties as Telerik does. Groupable, Reorderable, Resizable, RowHeight's virtual
        /// scrolling and ScrollMode are also never read, so there is no group panel, no column
        /// dragging or resizing, and no row virtualization.
        /// </summary>
        [Parameter] public bool AutoGenerateColumns { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        /// <summary>
        /// EditMode is never read in this stub. Editing always opens the popup built by
        /// RenderEditor. In Telerik, Inline edits within the row and Incell edits single cells.
        /// </summary>
        [Parameter] public GridEditMode EditMode { get; set; }

        /// <summary>
        /// Any value other than None gives the same text box row in this stub. It keeps rows whose
        /// formatted field contains the typed text, ignoring case. Telerik's filter row picks
        /// operators and editors by field type, and FilterMenu opens a menu from the header
        /// instead.
        /// </summary>
        [Parameter] public GridFilterMode FilterMode { get; set; }

        [Parameter] public RenderFragment GridColumns { get; set; }

        [Parameter] public RenderFragment GridSettings { get; set; }

        [Parameter] public RenderFragment GridToolBar { get; set; }

        [Parameter] public RenderFragment GridToolBarTemplate { get; set; }

        [Parameter] public bool Groupable { get; set; }

        [Parameter] public string Height { get; set; }

        [Parameter] public RenderFragment NoDataTemplate { get; set; }

        [Parameter] public EventCallback<GridCommandEventArgs> OnCancel { get; set; }

        [Parameter] public EventCallback<GridCommandEventArgs> OnEdit { get; set; }

        [Parameter] public EventCallback<GridRowClickEventArgs> OnRowDoubleClick { get; set; }

        [Parameter] public EventCallback<GridRowDropEventArgs<TItem>> OnRowDrop { get; set; }

        [Parameter] public Action<GridRowRenderEventArgs> OnRowRender { get; set; }

        [Parameter] public EventCallback<GridCommandEventArgs> OnUpdate { get; set; }

        [Parameter] public bool Pageable { get; set; }

        [Parameter] public int PageSize { get; set; } = 10;

        [Parameter] public bool Reorderable { get; set; }

        [Parameter] public bool Resizable { get; set; }

        [Parameter] public bool RowDraggable { get; set; }

        [Parameter] public decimal RowHeight { get; set; }

        [Parameter] public GridScrollMode ScrollMode { get; set; }

        [Parameter] public IEnumerable<TItem> SelectedItems { get; set; }

        [Parameter] public EventCallback<IEnumerable<TItem>> SelectedItemsChanged { get; set; }

        /// <summary>
        /// SelectionMode is never read in this stub. Checkbox columns always allow several rows and
        /// clicking a row selects nothing. In Telerik, None turns selection off and Single keeps at
        /// most one row.
        /// </summary>
        [Parameter] public GridSelectionMode SelectionMode { get; set; }

        [Parameter] public bool Sortable { get; set; }

        /// <summary>
        /// SortMode is never read in this stub, so only one column sorts at a time. In Telerik,
        /// Multiple sorts by several columns.
        /// </summary>
        [Parameter] public SortMode SortMode { get; set; }

        [Parameter] public string Width { get; set; }

        public string DragClueField { private get; set; }

        public void AddChild(object child) => _columns.Add(child);

        public void RemoveChild(object child) => _columns.Remove(child);

        public bool IsEditing(object item) => _editItem != null && Equals(item, _editItem);

        public async Task RunCommandAsync(string command, object item, EventCallback<GridCommandEventArgs> onClick)
        {
            var args = new GridCommandEventArgs { Item = item };
            // Only Edit, Save and Cancel are built in here. Telerik's built-in Add and Delete
            // commands, which raise OnAdd, OnCreate and OnDelete, just reach onClick in this stub.
            // Save also reaches OnUpdate without the data annotation validation that Telerik's
            // edit form runs.
            switch (command)
            {
                case "Edit" when item != null:
                    _editItem = item;
                    // The copy is made with MemberwiseClone, so nested objects and collections
                    // stay shared with the original row. Edits to them reach the data even on
                    // Cancel.
                    _editCopy = CopyOf(item);
                    await OnEdit.InvokeAsync(args);
                    break;
                case "Save" when _editCopy != null:
                    args.Item = _editCopy;
                    _editItem = _editCopy = null;
                    await OnUpdate.InvokeAsync(args);
                    break;
                case "Cancel" when _editCopy != null:
                    args.Item = _editCopy;
                    _editItem = _editCopy = null;
                    await OnCancel.InvokeAsync(args);
                    break;
            }

            await onClick.InvokeAsync(args);
            StateHasChanged();
        }

        protected override void OnParametersSet()
        {
            if (SelectedItems != null)
            {
                _selected = SelectedItems.ToList();
            }
        }

        private static object CopyOf(object item)
        {
            var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return item.GetType().IsValueType || item is string ? item : clone.Invoke(item, null);
        }

        private List<GridColumnBase> Columns => _columns.Of<GridColumnBase>();

        private List<TItem> FilteredRows()
        {
            IEnumerable<TItem> rows = Data ?? Enumerable.Empty<TItem>();
            foreach (var (column, text) in _filters.Where(f => !string.IsNullOrEmpty(f.Value)))
            {
                rows = rows.Where(row => FormatValue(ReadField(row, column.Field)).Contains(text, StringComparison.OrdinalIgnoreCase));
            }

            if (_sortColumn != null)
            {
                var key = (Func<TItem, object>)(row => ReadField(row, _sortColumn.Field));
                rows = _sortDescending ? rows.OrderByDescending(key, FieldComparer) : rows.OrderBy(key, FieldComparer);
            }

            return rows.ToList();
        }

        /// <summary>
        /// Compares field values of one comparable type directly and anything else by its text.
        /// </summary>
        private static readonly IComparer<object> FieldComparer = Comparer<object>.Create((a, b)
            => a is IComparable comparable && b != null && a.GetType() == b.GetType() ? comparable.CompareTo(b)
                : string.Compare(FormatValue(a), FormatValue(b), StringComparison.CurrentCultureIgnoreCase));

        private void SortBy(GridColumn column)
        {
            if (_sortColumn != column)
            {
                _sortColumn = column;
                _sortDescending = false;
            }
            else if (!_sortDescending)
            {
                _sortDescending = true;
            }
            else
            {
                _sortColumn = null;
            }
        }

        private async Task SetSelectionAsync(List<TItem> selection)
        {
            _selected = selection;
            await SelectedItemsChanged.InvokeAsync(selection);
        }

        private Task ToggleRowAsync(TItem row, bool selected)
        {
            var selection = _selected.Where(x => !Equals(x, row)).ToList();
            if (selected)
            {
                selection.Add(row);
            }

            return SetSelectionAsync(selection);
        }

        private async Task DropAsync(TItem destination)
        {
            if (!_dragging)
            {
                return;
            }

            _dragging = false;
            await OnRowDrop.InvokeAsync(new GridRowDropEventArgs<TItem> { Item = _dragged, DestinationItem = destination });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<IGridHost>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, GridColumns);
                content.AddContent(1, GridSettings);
                content.OpenComponent<RenderHost>(2);
                content.AddAttribute(3, "Content", (RenderFragment)RenderGrid);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder builder)
        {
            var columns = Columns;
            var rows = FilteredRows();
            var pageCount = Math.Max(1, (rows.Count + Math.Max(1, PageSize) - 1) / Math.Max(1, PageSize));
            _page = Math.Min(_page, pageCount);
            var shown = Pageable ? rows.Skip((_page - 1) * PageSize).Take(PageSize).ToList() : rows;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-grid", Class));
            builder.AddAttribute(2, "style", Css(Style("width", Width), Style("height", Height), Height == null ? null : "overflow: auto;"));
            var toolbar = GridToolBarTemplate ?? GridToolBar;
            if (toolbar != null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "k-toolbar k-grid-toolbar");
                builder.AddContent(5, toolbar);
                builder.CloseElement();
            }

            builder.OpenElement(6, "table");
            builder.AddAttribute(7, "class", "k-grid-table");
            builder.OpenElement(8, "thead");
            builder.OpenElement(9, "tr");
            if (RowDraggable)
            {
                builder.OpenElement(10, "th");
                builder.AddAttribute(11, "class", "k-drag-cell");
                builder.CloseElement();
            }

            foreach (var column in columns)
            {
                builder.OpenElement(12, "th");
                builder.SetKey(column);
                builder.AddAttribute(13, "style", Style("width", column.Width));
                switch (column)
                {
                    case GridColumn data:
                        var sortable = Sortable && data.Sortable && data.Field != null;
                        builder.AddAttribute(14, "class", Css("k-header", sortable ? "k-sortable" : null, data.HeaderClass));
                        if (sortable)
                        {
                            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, () => SortBy(data)));
                        }

                        builder.AddContent(16, data.Title ?? data.Field);
                        if (data == _sortColumn)
                        {
                            builder.AddContent(17, _sortDescending ? " ▼" : " ▲");
                        }

                        break;
                    case GridCommandColumn command:
                        builder.AddAttribute(18, "class", "k-header");
                        builder.AddContent(19, command.Title);
                        break;
                    case GridCheckboxColumn check:
                        builder.AddAttribute(20, "class", "k-header k-checkbox-column");
                        if (check.SelectAll)
                        {
                            var scope = check.SelectAllMode == GridSelectAllMode.All ? rows : shown;
                            builder.OpenElement(21, "input");
                            builder.AddAttribute(22, "type", "checkbox");
                            builder.AddAttribute(23, "class", "k-checkbox");
                            builder.AddAttribute(24, "aria-label", "Select all rows");
                            builder.AddAttribute(25, "checked", scope.Count > 0 && scope.All(row => _selected.Contains(row)));
                            builder.AddAttribute(26, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                                e => SetSelectionAsync(e.Value is true ? _selected.Union(scope).ToList() : _selected.Except(scope).ToList())));
                            builder.CloseElement();
                        }

                        break;
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            if (FilterMode != GridFilterMode.None)
            {
                builder.OpenElement(30, "tr");
                builder.AddAttribute(31, "class", "k-filter-row");
                if (RowDraggable)
                {
                    builder.OpenElement(32, "td");
                    builder.CloseElement();
                }

                foreach (var column in columns)
                {
                    builder.OpenElement(33, "td");
                    builder.SetKey(column);
                    if (column is GridColumn { Filterable: true, Field: not null } data)
                    {
                        builder.OpenElement(34, "input");
                        builder.AddAttribute(35, "class", "k-input k-textbox");
                        builder.AddAttribute(36, "aria-label", "Filter " + (data.Title ?? data.Field));
                        builder.AddAttribute(37, "value", _filters.GetValueOrDefault(data));
                        builder.AddAttribute(38, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                        {
                            _filters[data] = e.Value?.ToString();
                            _page = 1;
                        }));
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.OpenElement(40, "tbody");
            if (shown.Count == 0)
            {
                builder.OpenElement(41, "tr");
                builder.AddAttribute(42, "class", "k-grid-norecords");
                builder.OpenElement(43, "td");
                builder.AddAttribute(44, "colspan", columns.Count + (RowDraggable ? 1 : 0));
                if (NoDataTemplate != null)
                {
                    builder.AddContent(45, NoDataTemplate);
                }
                else
                {
                    builder.AddContent(46, "No records available.");
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            foreach (var row in shown)
            {
                RenderRow(builder, columns, row);
            }

            builder.CloseElement();
            builder.CloseElement();
            if (Pageable && rows.Count > 0)
            {
                builder.OpenComponent<TelerikPager>(80);
                builder.AddAttribute(81, "Total", rows.Count);
                builder.AddAttribute(82, "PageSize", PageSize);
                builder.AddAttribute(83, "Page", _page);
                builder.AddAttribute(84, "PageChanged", EventCallback.Factory.Create<int>(this, page => _page = page));
                builder.CloseComponent();
            }

            if (_editCopy != null)
            {
                RenderEditor(builder, columns);
            }

            builder.CloseElement();
        }

        private void RenderRow(RenderTreeBuilder builder, List<GridColumnBase> columns, TItem row)
        {
            var render = new GridRowRenderEventArgs { Item = row };
            OnRowRender?.Invoke(render);
            builder.OpenElement(50, "tr");
            builder.AddAttribute(51, "class", Css("k-master-row", _selected.Contains(row) ? "k-selected" : null, render.Class));
            builder.AddAttribute(52, "style", RowHeight > 0 ? $"height: {RowHeight}px;" : null);
            if (OnRowDoubleClick.HasDelegate)
            {
                builder.AddAttribute(53, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRowDoubleClick.InvokeAsync(new GridRowClickEventArgs { Item = row })));
            }

            if (RowDraggable)
            {
                builder.AddAttribute(54, "draggable", "true");
                builder.AddAttribute(55, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () =>
                {
                    _dragged = row;
                    _dragging = true;
                }));
                builder.AddAttribute(56, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, () => { }));
                builder.AddEventPreventDefaultAttribute(57, "ondragover", true);
                builder.AddAttribute(58, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => DropAsync(row)));
                builder.AddEventPreventDefaultAttribute(59, "ondrop", true);
                builder.OpenElement(60, "td");
                builder.AddAttribute(61, "class", "k-drag-cell");
                builder.AddAttribute(62, "title", DragClueField == null ? null : FormatValue(ReadField(row, DragClueField)));
                builder.AddContent(63, "≡");
                builder.CloseElement();
            }

            foreach (var column in columns)
            {
                builder.OpenElement(64, "td");
                builder.SetKey(column);
                switch (column)
                {
                    case GridColumn { Template: not null } data:
                        builder.AddContent(65, data.Template(row));
                        break;
                    case GridColumn data:
                        builder.AddContent(66, FormatValue(ReadField(row, data.Field)));
                        break;
                    case GridCommandColumn command:
                        builder.AddAttribute(67, "class", "k-command-cell");
                        builder.OpenComponent<CascadingValue<object>>(68);
                        builder.AddAttribute(69, "Name", GridCommandButton.RowKey);
                        builder.AddAttribute(70, "Value", row);
                        builder.AddAttribute(71, "ChildContent", command.ChildContent?.Invoke(row));
                        builder.CloseComponent();
                        break;
                    case GridCheckboxColumn:
                        builder.OpenElement(72, "input");
                        builder.AddAttribute(73, "type", "checkbox");
                        builder.AddAttribute(74, "class", "k-checkbox");
                        builder.AddAttribute(75, "aria-label", "Select row");
                        builder.AddAttribute(76, "checked", _selected.Contains(row));
                        builder.AddAttribute(77, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleRowAsync(row, e.Value is true)));
                        builder.CloseElement();
                        break;
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The edit popup: one editor per editable field of the copied row, then Save and Cancel.
        /// </summary>
        private void RenderEditor(RenderTreeBuilder builder, List<GridColumnBase> columns)
        {
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "k-window k-grid-edit-window");
            builder.AddAttribute(92, "style", WindowStyle);
            builder.AddAttribute(93, "role", "dialog");
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "k-window-content k-edit-form-container");
            foreach (var column in columns.OfType<GridColumn>().Where(c => c.Editable && c.Field != null && !c.Field.Contains('.')))
            {
                var property = _editCopy.GetType().GetProperty(column.Field);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }

                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var value = property.GetValue(_editCopy);
                builder.OpenElement(96, "label");
                builder.SetKey(column);
                builder.AddAttribute(97, "class", "k-form-field");
                builder.AddContent(98, column.Title ?? column.Field);
                builder.OpenElement(99, "input");
                builder.AddAttribute(100, "class", type == typeof(bool) ? "k-checkbox" : "k-input k-textbox");
                // This stub uses plain HTML inputs: a checkbox for bool, date for DateTime, number
                // for the listed numeric types and text otherwise. Telerik renders its own typed
                // editors. Text that does not convert throws from Convert.ChangeType or
                // Enum.Parse.
                builder.AddAttribute(101, "type", type == typeof(bool) ? "checkbox" : type == typeof(DateTime) ? "date" : IsNumber(type) ? "number" : "text");
                if (type == typeof(bool))
                {
                    builder.AddAttribute(102, "checked", value is true);
                }
                else
                {
                    builder.AddAttribute(103, "value", value is DateTime date ? date.ToString("yyyy-MM-dd") : FormatValue(value));
                }

                builder.AddAttribute(104, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                {
                    var text = e.Value?.ToString();
                    property.SetValue(_editCopy, e.Value is bool flag ? flag
                        : string.IsNullOrEmpty(text) && type != typeof(string) ? null
                        : type.IsEnum ? Enum.Parse(type, text)
                        : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture));
                }));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "k-edit-buttons k-actions");
            builder.OpenElement(107, "button");
            builder.AddAttribute(108, "type", "button");
            builder.AddAttribute(109, "class", "k-button k-button-solid-primary k-grid-save-command");
            builder.AddAttribute(110, "onclick", EventCallback.Factory.Create(this, () => RunCommandAsync("Save", _editItem, default)));
            builder.AddContent(111, "Save");
            builder.CloseElement();
            builder.OpenElement(112, "button");
            builder.AddAttribute(113, "type", "button");
            builder.AddAttribute(114, "class", "k-button k-button-solid-base k-grid-cancel-command");
            builder.AddAttribute(115, "onclick", EventCallback.Factory.Create(this, () => RunCommandAsync("Cancel", _editItem, default)));
            builder.AddContent(116, "Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private static bool IsNumber(Type type)
            => type == typeof(int) || type == typeof(long) || type == typeof(decimal) || type == typeof(double) || type == typeof(float);
    }

    public class ListViewCommandEventArgs
    {
        /// <summary>
        /// The list item the button belongs to.
        /// </summary>
        public object Item { get; set; }
    }

    /// <summary>
    /// Renders <see cref="Template"/> for each item between the header and footer, with paging.
    /// </summary>
    public class TelerikListView<TItem> : TelerikComponentBase
    {
        private int _page = 1;

        [Parameter] public string Class { get; set; }

        [Parameter] public string ContainerClass { get; set; }

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        [Parameter] public RenderFragment FooterTemplate { get; set; }

        [Parameter] public RenderFragment HeaderTemplate { get; set; }

        [Parameter] public string Height { get; set; }

        [Parameter] public bool Pageable { get; set; }

        [Parameter] public int PageSize { get; set; } = 10;

        [Parameter] public string Size { get; set; }

        [Parameter] public RenderFragment<TItem> Template { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var items = (Data ?? Enumerable.Empty<TItem>()).ToList();
            _page = Math.Max(1, Math.Min(_page, (items.Count + Math.Max(1, PageSize) - 1) / Math.Max(1, PageSize)));
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-listview", Size == null ? null : "k-listview-" + Size, Class));
            builder.AddAttribute(2, "style", Css(Style("height", Height), Height == null ? null : "overflow: auto;"));
            if (HeaderTemplate != null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "k-listview-header");
                builder.AddContent(5, HeaderTemplate);
                builder.CloseElement();
            }

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", Css("k-listview-content", ContainerClass));
            foreach (var item in Pageable ? items.Skip((_page - 1) * PageSize).Take(PageSize) : items)
            {
                builder.OpenComponent<CascadingValue<object>>(8);
                builder.AddAttribute(9, "Name", ListViewCommandButton.ItemKey);
                builder.AddAttribute(10, "Value", item);
                builder.AddAttribute(11, "ChildContent", Template?.Invoke(item));
                builder.CloseComponent();
            }

            builder.CloseElement();
            if (FooterTemplate != null)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "k-listview-footer");
                builder.AddContent(14, FooterTemplate);
                builder.CloseElement();
            }

            if (Pageable && items.Count > 0)
            {
                builder.OpenComponent<TelerikPager>(15);
                builder.AddAttribute(16, "Total", items.Count);
                builder.AddAttribute(17, "PageSize", PageSize);
                builder.AddAttribute(18, "Page", _page);
                builder.AddAttribute(19, "PageChanged", EventCallback.Factory.Create<int>(this, page => _page = page));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// A button inside a list view item; raises <see cref="OnClick"/> with that item.
    /// </summary>
    public class ListViewCommandButton : TelerikComponentBase
    {
        internal const string ItemKey = "TelerikListViewItem";

        [CascadingParameter(Name = ItemKey)] private object Item { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public object Icon { get; set; }

        [Parameter] public EventCallback<ListViewCommandEventArgs> OnClick { get; set; }

        [Parameter] public string Title { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", Css("k-button k-button-solid-base", Enabled ? null : "k-disabled", Class));
            builder.AddAttribute(3, "title", Title);
            builder.AddAttribute(4, "disabled", !Enabled);
            // This stub's button has no Command parameter and only raises OnClick with the
            // cascaded item. Telerik's list view command buttons also have built-in Add, Edit,
            // Save, Cancel and Delete commands with matching list view events.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, () => OnClick.InvokeAsync(new ListViewCommandEventArgs { Item = Item })));
            RenderIcon(builder, 6, Icon, "k-button-icon");
            builder.AddContent(9, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Page buttons for <see cref="Total"/> items in pages of <see cref="PageSize"/>.
    /// </summary>
    public class TelerikPager : TelerikComponentBase
    {
        [Parameter] public int ButtonCount { get; set; } = 10;

        [Parameter] public string Class { get; set; }

        [Parameter] public int Page { get; set; } = 1;

        [Parameter] public EventCallback<int> PageChanged { get; set; }

        [Parameter] public int PageSize { get; set; } = 10;

        [Parameter] public int Total { get; set; }

        private async Task GoToAsync(int page)
        {
            Page = page;
            await PageChanged.InvokeAsync(page);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var size = Math.Max(1, PageSize);
            var pages = Math.Max(1, (Total + size - 1) / size);
            var page = Math.Max(1, Math.Min(Page, pages));
            var count = Math.Max(1, ButtonCount);
            var first = Math.Max(1, Math.Min(page - (count - 1) / 2, pages - count + 1));

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-pager", Class));
            builder.AddAttribute(2, "role", "navigation");
            PageButton(builder, 3, "‹", "Previous page", page - 1, page > 1, false);
            // This stub shows at most ButtonCount numbered buttons around the current page. It has
            // no ellipsis buttons for the pages beyond, no page size list and no page input.
            for (var number = first; number < first + count && number <= pages; number++)
            {
                PageButton(builder, 10, number.ToString(), "Page " + number, number, true, number == page);
            }

            PageButton(builder, 17, "›", "Next page", page + 1, page < pages, false);
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "k-pager-info");
            builder.AddContent(26, Total == 0 ? "No items" : $"{(page - 1) * size + 1} - {Math.Min(page * size, Total)} of {Total} items");
            builder.CloseElement();
            builder.CloseElement();
        }

        private void PageButton(RenderTreeBuilder builder, int sequence, string text, string label, int target, bool enabled, bool selected)
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "type", "button");
            builder.AddAttribute(sequence + 2, "class", Css("k-button k-button-flat", selected ? "k-selected" : null));
            builder.AddAttribute(sequence + 3, "aria-label", label);
            builder.AddAttribute(sequence + 4, "disabled", !enabled);
            builder.AddAttribute(sequence + 5, "onclick", EventCallback.Factory.Create(this, () => GoToAsync(target)));
            builder.AddContent(sequence + 6, text);
            builder.CloseElement();
        }
    }
}
