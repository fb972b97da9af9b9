// Stand-in for Telerik UI for Blazor, written from this project's callers.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// Value binding shared by the inputs: <c>Value</c>, <c>ValueChanged</c> and
    /// <c>ValueExpression</c>; a change also tells an enclosing form which field changed.
    /// </summary>
    public abstract class TelerikInputBase<TValue> : TelerikComponentBase
    {
        [CascadingParameter] private EditContext EditContext { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public string Id { get; set; }

        [Parameter] public TValue Value { get; set; }

        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }

        [Parameter] public string Width { get; set; }

        /// <summary>
        /// Takes a new value; returns false when it equals the current one.
        /// </summary>
        protected async Task<bool> SetValueAsync(TValue value)
        {
            if (EqualityComparer<TValue>.Default.Equals(value, Value))
            {
                return false;
            }

            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (EditContext != null && ValueExpression != null)
            {
                try
                {
                    EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
                }
                catch (ArgumentException)
                {
                    // An expression that names no field (a method call, an indexer) has nothing to validate.
                }
            }

            return true;
        }

        protected string WidthStyle => Style("width", Width);
    }

    public class TelerikTextBox : TelerikInputBase<string>
    {
        [Parameter] public EventCallback OnBlur { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        /// <summary>
        /// Hides the typed characters.
        /// </summary>
        [Parameter] public bool Password { get; set; }

        [Parameter] public string Placeholder { get; set; }

        [Parameter] public RenderFragment TextBoxPrefix { get; set; }

        [Parameter] public RenderFragment TextBoxSuffix { get; set; }

        [Parameter] public string Title { get; set; }

        [Parameter] public string Tooltip { get; set; }

        private async Task ChangeAsync(ChangeEventArgs e)
        {
            await SetValueAsync(e.Value?.ToString());
            await OnChange.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", Css("k-textbox k-input", Enabled ? null : "k-disabled", Class));
            builder.AddAttribute(2, "style", WidthStyle);
            builder.AddContent(3, TextBoxPrefix);
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", Password ? "password" : "text");
            builder.AddAttribute(6, "class", "k-input-inner");
            builder.AddAttribute(7, "id", Id);
            builder.AddAttribute(8, "title", Title ?? Tooltip);
            builder.AddAttribute(9, "placeholder", Placeholder);
            builder.AddAttribute(10, "disabled", !Enabled);
            builder.AddAttribute(11, "value", Value);
            builder.AddAttribute(12, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeAsync));
            builder.AddAttribute(14, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => OnBlur.InvokeAsync()));
            builder.CloseElement();
            builder.AddContent(15, TextBoxSuffix);
            builder.CloseElement();
        }
    }

    public class TelerikTextArea : TelerikInputBase<string>
    {
        [Parameter] public bool AutoSize { get; set; }

        [Parameter] public string Placeholder { get; set; }

        [Parameter] public int Rows { get; set; } = 3;

        [Parameter] public string Title { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "textarea");
            builder.AddAttribute(1, "class", Css("k-textarea k-input-inner", AutoSize ? "k-resize-vertical" : null, Class));
            builder.AddAttribute(2, "style", WidthStyle);
            builder.AddAttribute(3, "id", Id);
            builder.AddAttribute(4, "rows", Rows);
            builder.AddAttribute(5, "title", Title);
            builder.AddAttribute(6, "placeholder", Placeholder);
            builder.AddAttribute(7, "disabled", !Enabled);
            builder.AddAttribute(8, "value", Value);
            builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A number input for <typeparamref name="T"/> (int, decimal, nullable decimal, …). The typed
    /// value is kept within <see cref="Min"/> and <see cref="Max"/> and rounded to
    /// <see cref="Decimals"/> places.
    /// </summary>
    public class TelerikNumericTextBox<T> : TelerikInputBase<T>
    {
        private bool _hasMin;
        private bool _hasMax;

        [Parameter] public bool Arrows { get; set; } = true;

        [Parameter] public int? Decimals { get; set; }

        [Parameter] public T Max { get; set; }

        [Parameter] public T Min { get; set; }

        [Parameter] public EventCallback OnBlur { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        public override Task SetParametersAsync(ParameterView parameters)
        {
            _hasMin = parameters.TryGetValue<T>(nameof(Min), out _);
            _hasMax = parameters.TryGetValue<T>(nameof(Max), out _);
            return base.SetParametersAsync(parameters);
        }

        private async Task ChangeAsync(ChangeEventArgs e)
        {
            if (!BindConverter.TryConvertTo<T>(e.Value?.ToString(), CultureInfo.InvariantCulture, out var value))
            {
                StateHasChanged();
                return;
            }

            if (value is decimal number && Decimals.HasValue)
            {
                value = (T)(object)Math.Round(number, Decimals.Value);
            }
            else if (value is double real && Decimals.HasValue)
            {
                value = (T)(object)Math.Round(real, Decimals.Value);
            }

            if (value != null && _hasMin && Min != null && Comparer<T>.Default.Compare(value, Min) < 0)
            {
                value = Min;
            }

            if (value != null && _hasMax && Max != null && Comparer<T>.Default.Compare(value, Max) > 0)
            {
                value = Max;
            }

            await SetValueAsync(value);
            await OnChange.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "number");
            builder.AddAttribute(2, "class", Css("k-numerictextbox k-input k-input-inner", Arrows ? null : "k-no-spin", Enabled ? null : "k-disabled", Class));
            builder.AddAttribute(3, "style", WidthStyle);
            builder.AddAttribute(4, "id", Id);
            builder.AddAttribute(5, "disabled", !Enabled);
            builder.AddAttribute(6, "step", Decimals.HasValue ? Math.Pow(10, -Decimals.Value).ToString(CultureInfo.InvariantCulture) : "any");
            builder.AddAttribute(7, "min", _hasMin ? BindConverter.FormatValue(Min, CultureInfo.InvariantCulture) : null);
            builder.AddAttribute(8, "max", _hasMax ? BindConverter.FormatValue(Max, CultureInfo.InvariantCulture) : null);
            builder.AddAttribute(9, "value", BindConverter.FormatValue(Value, CultureInfo.InvariantCulture));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeAsync));
            builder.AddAttribute(11, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => OnBlur.InvokeAsync()));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Text input that fits the typed characters into <see cref="Mask"/> (0 and 9 digits, L and ?
    /// letters, A and a letters or digits, &amp; and C any character, anything else a literal).
    /// The value holds the typed characters without the literals.
    /// </summary>
    public class TelerikMaskedTextBox : TelerikInputBase<string>
    {
        [Parameter] public string Mask { get; set; }

        [Parameter] public string Placeholder { get; set; }

        [Parameter] public char? PromptPlaceholder { get; set; } = '_';

        /// <summary>
        /// Each slot in this stub must take a non-space character of its kind. Under Telerik's mask
        /// rules, 9, ?, C and a also accept a space, and # also accepts + or -. The stub's &amp;
        /// and C both refuse a space, while Telerik's C allows one.
        /// </summary>
        private static Func<char, bool> Slot(char maskChar) => maskChar switch
        {
            '0' or '9' or '#' => char.IsDigit,
            'L' or '?' => char.IsLetter,
            'A' or 'a' => char.IsLetterOrDigit,
            '&' or 'C' => c => !char.IsWhiteSpace(c),
            _ => null
        };

        private string Raw(string typed)
        {
            if (string.IsNullOrEmpty(Mask) || typed == null)
            {
                return typed;
            }

            var slots = Mask.Select(Slot).Where(s => s != null).ToList();
            var raw = new System.Text.StringBuilder();
            foreach (var c in typed)
            {
                if (raw.Length < slots.Count && slots[raw.Length](c))
                {
                    raw.Append(c);
                }
            }

            return raw.ToString();
        }

        private string Display(string raw)
        {
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(raw))
            {
                return raw;
            }

            var text = new System.Text.StringBuilder();
            var next = 0;
            foreach (var m in Mask)
            {
                if (Slot(m) == null)
                {
                    text.Append(m);
                }
                else if (next < raw.Length)
                {
                    text.Append(raw[next++]);
                }
                else if (PromptPlaceholder.HasValue)
                {
                    text.Append(PromptPlaceholder.Value);
                }
                else
                {
                    break;
                }
            }

            return text.ToString().TrimEnd();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", Css("k-maskedtextbox k-input k-input-inner", Class));
            builder.AddAttribute(3, "style", WidthStyle);
            builder.AddAttribute(4, "id", Id);
            builder.AddAttribute(5, "disabled", !Enabled);
            builder.AddAttribute(6, "placeholder", Placeholder ?? Mask);
            builder.AddAttribute(7, "value", Display(Value));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                await SetValueAsync(Raw(e.Value?.ToString()));
                StateHasChanged();
            }));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A check box bound to a bool value.
    /// </summary>
    public class TelerikCheckBox<T> : TelerikInputBase<T>
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Label { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        private async Task ChangeAsync(ChangeEventArgs e)
        {
            await SetValueAsync(ConvertTo<T>(e.Value is bool b ? b : bool.TryParse(e.Value?.ToString(), out var parsed) && parsed));
            await OnChange.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "checkbox");
            builder.AddAttribute(2, "class", Css("k-checkbox", Class));
            builder.AddAttribute(3, "id", Id);
            builder.AddAttribute(4, "disabled", !Enabled);
            builder.AddAttribute(5, "checked", Value is true);
            builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeAsync));
            if (OnClick.HasDelegate)
            {
                builder.AddAttribute(7, "onclick", OnClick);
            }

            builder.CloseElement();
            if (Label != null || ChildContent != null)
            {
                builder.OpenElement(8, "label");
                builder.AddAttribute(9, "class", "k-checkbox-label");
                builder.AddAttribute(10, "for", Id);
                builder.AddContent(11, Label);
                builder.AddContent(12, ChildContent);
                builder.CloseElement();
            }
        }
    }

    /// <summary>
    /// An on/off switch bound to a bool value, labelled with the current state.
    /// </summary>
    public class TelerikSwitch<TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public string OffLabel { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        [Parameter] public string OnLabel { get; set; }

        [Parameter] public int TabIndex { get; set; }

        [Parameter] public string ThemeColor { get; set; }

        private async Task ChangeAsync(ChangeEventArgs e)
        {
            await SetValueAsync(ConvertTo<TValue>(e.Value is bool b ? b : Value is not true));
            await OnChange.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var on = Value is true;
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", Css("k-switch", on ? "k-switch-on" : "k-switch-off", ThemeColor == null ? null : "k-switch-" + ThemeColor, Class));
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "role", "switch");
            builder.AddAttribute(5, "class", "k-switch-input");
            builder.AddAttribute(6, "id", Id);
            builder.AddAttribute(7, "tabindex", TabIndex == 0 ? null : TabIndex);
            builder.AddAttribute(8, "disabled", !Enabled);
            builder.AddAttribute(9, "checked", on);
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeAsync));
            builder.CloseElement();
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "k-switch-label");
            builder.AddContent(13, on ? OnLabel : OffLabel);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A date input for DateTime or DateTime?.
    /// </summary>
    public class TelerikDatePicker<T> : TelerikInputBase<T>
    {
        /// <summary>
        /// Format is never read here. The native date input shows the date in the browser's own
        /// format, whereas Telerik's DatePicker displays and parses the date through Format.
        /// </summary>
        [Parameter] public string Format { get; set; }

        [Parameter] public DateTime Max { get; set; }

        [Parameter] public DateTime Min { get; set; }

        [Parameter] public EventCallback OnBlur { get; set; }

        [Parameter] public string UniqueID { get; set; }

        internal static string DateText(object value) => value is DateTime date ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;

        internal static string Limit(DateTime date) => date == default || date == DateTime.MinValue || date == DateTime.MaxValue ? null : DateText(date);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "date");
            builder.AddAttribute(2, "class", Css("k-datepicker k-input k-input-inner", Class));
            builder.AddAttribute(3, "style", WidthStyle);
            builder.AddAttribute(4, "id", Id);
            builder.AddAttribute(6, "disabled", !Enabled);
            builder.AddAttribute(7, "min", Limit(Min));
            builder.AddAttribute(8, "max", Limit(Max));
            builder.AddAttribute(9, "value", DateText(Value));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                if (BindConverter.TryConvertTo<T>(e.Value?.ToString(), CultureInfo.InvariantCulture, out var value))
                {
                    await SetValueAsync(value);
                }
            }));
            builder.AddAttribute(11, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => OnBlur.InvokeAsync()));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// This stub's event args are empty. Telerik's DateRangePicker passes args that carry the
    /// StartValue and EndValue of the range, so a handler that reads them has nothing to read here.
    /// </summary>
    public class DateRangePickerChangeEventArgs
    {
    }

    /// <summary>
    /// Two date inputs for a range. Bound either through StartValue/EndValue or through
    /// RangeStart/RangeEnd; a change raises both kinds of callbacks and then OnChange.
    /// </summary>
    public class TelerikDateRangePicker<T> : TelerikComponentBase
    {
        [Parameter] public string Class { get; set; }

        [Parameter] public string EndId { get; set; }

        [Parameter] public T EndValue { get; set; }

        [Parameter] public EventCallback<T> EndValueChanged { get; set; }

        [Parameter] public Expression<Func<T>> EndValueExpression { get; set; }

        /// <summary>
        /// Format is ignored, as in the date picker stub: the two native date inputs use the
        /// browser's date format rather than the one Telerik would apply.
        /// </summary>
        [Parameter] public string Format { get; set; }

        [Parameter] public DateTime Max { get; set; }

        [Parameter] public DateTime Min { get; set; }

        [Parameter] public EventCallback<DateRangePickerChangeEventArgs> OnChange { get; set; }

        [Parameter] public T RangeEnd { get; set; }

        [Parameter] public EventCallback<T> RangeEndChanged { get; set; }

        [Parameter] public Expression<Func<T>> RangeEndExpression { get; set; }

        [Parameter] public T RangeStart { get; set; }

        [Parameter] public EventCallback<T> RangeStartChanged { get; set; }

        [Parameter] public Expression<Func<T>> RangeStartExpression { get; set; }

        [Parameter] public string StartId { get; set; }

        [Parameter] public T StartValue { get; set; }

        [Parameter] public EventCallback<T> StartValueChanged { get; set; }

        [Parameter] public Expression<Func<T>> StartValueExpression { get; set; }

        private bool UsesRange => RangeStartChanged.HasDelegate || RangeEndChanged.HasDelegate;

        private async Task ChangeAsync(bool start, ChangeEventArgs e)
        {
            if (!BindConverter.TryConvertTo<T>(e.Value?.ToString(), CultureInfo.InvariantCulture, out var value))
            {
                return;
            }

            if (start)
            {
                StartValue = RangeStart = value;
                await StartValueChanged.InvokeAsync(value);
                await RangeStartChanged.InvokeAsync(value);
            }
            else
            {
                EndValue = RangeEnd = value;
                await EndValueChanged.InvokeAsync(value);
                await RangeEndChanged.InvokeAsync(value);
            }

            await OnChange.InvokeAsync(new DateRangePickerChangeEventArgs());
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", Css("k-daterangepicker", Class));
            DateInput(builder, 2, true, StartId, UsesRange ? RangeStart : StartValue, "Start");
            builder.AddContent(12, " – ");
            DateInput(builder, 13, false, EndId, UsesRange ? RangeEnd : EndValue, "End");
            builder.CloseElement();
        }

        private void DateInput(RenderTreeBuilder builder, int sequence, bool start, string id, T value, string label)
        {
            builder.OpenElement(sequence, "input");
            builder.AddAttribute(sequence + 1, "type", "date");
            builder.AddAttribute(sequence + 2, "class", "k-dateinput k-input k-input-inner");
            builder.AddAttribute(sequence + 3, "id", id);
            builder.AddAttribute(sequence + 4, "aria-label", label);
            builder.AddAttribute(sequence + 5, "min", TelerikDatePicker<T>.Limit(Min));
            builder.AddAttribute(sequence + 6, "max", TelerikDatePicker<T>.Limit(Max));
            builder.AddAttribute(sequence + 7, "value", TelerikDatePicker<T>.DateText(value));
            builder.AddAttribute(sequence + 8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ChangeAsync(start, e)));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Reads item text and values for the list inputs. Without a field name, an item that has a
    /// Text (Value) property uses it and any other item stands for itself; a text item always does.
    /// </summary>
    internal static class ListFields
    {
        public static object Read(object item, string field, string defaultField)
        {
            if (item is string || field == null && item?.GetType().GetProperty(defaultField) == null)
            {
                return item;
            }

            return TelerikComponentBase.ReadField(item, field ?? defaultField);
        }

        public static string Text(object item, string textField) => TelerikComponentBase.FormatValue(Read(item, textField, "Text"));

        public static object Value(object item, string valueField) => Read(item, valueField, "Value");

        public static bool SameValue(object a, object b)
            => Equals(a, b) || (a != null && b != null && TelerikComponentBase.FormatValue(a) == TelerikComponentBase.FormatValue(b));
    }

    /// <summary>
    /// A native select over <c>Data</c> for the drop-down list and combo box.
    /// </summary>
    public abstract class TelerikSelectBase<TItem, TValue> : TelerikInputBase<TValue>
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        /// <summary>
        /// Filterable is never read. The native select always lists every item, whereas Telerik's
        /// drop-down list and combo box filter their items as the user types.
        /// </summary>
        [Parameter] public bool Filterable { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        [Parameter] public string TextField { get; set; }

        [Parameter] public string ValueField { get; set; }

        private async Task ChangeAsync(List<TItem> items, ChangeEventArgs e)
        {
            var index = int.TryParse(e.Value?.ToString(), out var i) && i >= 0 && i < items.Count ? i : -1;
            await SetValueAsync(index < 0 ? default : ConvertTo<TValue>(ListFields.Value(items[index], ValueField)));
            await OnChange.InvokeAsync(Value);
        }

        protected void RenderSelect(RenderTreeBuilder builder, string cssClass, string emptyText, RenderFragment<TItem> itemTemplate,
            RenderFragment valueTemplate, EventCallback onBlur, int tabIndex, params RenderFragment[] settings)
        {
            var items = (Data ?? Enumerable.Empty<TItem>()).ToList();
            var selected = items.FindIndex(item => ListFields.SameValue(ListFields.Value(item, ValueField), Value));
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", Css(cssClass, Enabled ? null : "k-disabled", Class));
            builder.AddAttribute(2, "style", WidthStyle);
            if (valueTemplate != null)
            {
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "k-input-value-text");
                builder.AddContent(5, valueTemplate);
                builder.CloseElement();
            }

            builder.OpenElement(6, "select");
            builder.AddAttribute(7, "class", "k-input-inner");
            builder.AddAttribute(8, "id", Id);
            builder.AddAttribute(9, "tabindex", tabIndex == 0 ? null : tabIndex);
            builder.AddAttribute(10, "disabled", !Enabled);
            builder.AddAttribute(11, "value", selected.ToString(CultureInfo.InvariantCulture));
            builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ChangeAsync(items, e)));
            if (onBlur.HasDelegate)
            {
                builder.AddAttribute(13, "onblur", onBlur);
            }

            if (emptyText != null || selected < 0)
            {
                builder.OpenElement(14, "option");
                builder.AddAttribute(15, "value", "-1");
                builder.AddAttribute(16, "selected", selected < 0);
                builder.AddContent(17, emptyText);
                builder.CloseElement();
            }

            for (var i = 0; i < items.Count; i++)
            {
                builder.OpenElement(18, "option");
                builder.AddAttribute(19, "value", i.ToString(CultureInfo.InvariantCulture));
                builder.AddAttribute(20, "selected", i == selected);
                if (itemTemplate != null)
                {
                    builder.AddContent(21, itemTemplate(items[i]));
                }
                else
                {
                    builder.AddContent(22, ListFields.Text(items[i], TextField));
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddContent(23, ChildContent);
            foreach (var fragment in settings)
            {
                builder.AddContent(24, fragment);
            }

            builder.CloseElement();
        }

        protected TItem SelectedItem()
        {
            foreach (var item in Data ?? Enumerable.Empty<TItem>())
            {
                if (ListFields.SameValue(ListFields.Value(item, ValueField), Value))
                {
                    return item;
                }
            }

            return default;
        }
    }

    public class TelerikDropDownList<TItem, TValue> : TelerikSelectBase<TItem, TValue>
    {
        [Parameter] public string DefaultText { get; set; }

        [Parameter] public RenderFragment DropDownListSettings { get; set; }

        /// <summary>
        /// Item content in the list; the context is the item.
        /// </summary>
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }

        [Parameter] public EventCallback OnBlur { get; set; }

        [Parameter] public RenderFragment PopupSettings { get; set; }

        /// <summary>
        /// ScrollMode is ignored, and every item in Data is rendered as an option at once. Telerik
        /// can instead virtualize the popup list and render only the rows in view.
        /// </summary>
        [Parameter] public DropDownScrollMode ScrollMode { get; set; }

        /// <summary>
        /// Shown beside the list for the selected item.
        /// </summary>
        [Parameter] public RenderFragment<TItem> ValueTemplate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var selected = SelectedItem();
            RenderSelect(builder, "k-dropdownlist k-picker", DefaultText, ItemTemplate,
                ValueTemplate != null && selected != null ? ValueTemplate(selected) : null, OnBlur, 0, DropDownListSettings, PopupSettings);
        }
    }

    public class TelerikComboBox<TItem, TValue> : TelerikSelectBase<TItem, TValue>
    {
        /// <summary>
        /// AllowCustom is never read. The native select offers only the items in Data, whereas
        /// Telerik's combo box with AllowCustom lets the user type a value that is not in the list.
        /// </summary>
        [Parameter] public bool AllowCustom { get; set; }

        [Parameter] public bool ClearButton { get; set; } = true;

        [Parameter] public RenderFragment ComboBoxSettings { get; set; }

        [Parameter] public string Placeholder { get; set; }

        [Parameter] public int TabIndex { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderSelect(builder, "k-combobox k-input", Placeholder ?? (ClearButton ? string.Empty : null), null, null, default, TabIndex, ComboBoxSettings);
    }

    /// <summary>
    /// A check box per item; the value is the list of checked item values.
    /// </summary>
    public class TelerikMultiSelect<TItem, TValue> : TelerikInputBase<List<TValue>>
    {
        private readonly string _name = "ms" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// AllowCustom, AutoClose, ClearButton and Filterable are all unused by this stub, which
        /// renders a fixed list of check boxes. Telerik's multi-select shows the chosen values as
        /// tags in an input with a filtering drop-down list.
        /// </summary>
        [Parameter] public bool AllowCustom { get; set; }

        [Parameter] public bool AutoClose { get; set; } = true;

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public bool ClearButton { get; set; } = true;

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        [Parameter] public bool Filterable { get; set; }

        [Parameter] public RenderFragment MultiSelectSettings { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        [Parameter] public string Placeholder { get; set; }

        [Parameter] public string TextField { get; set; }

        [Parameter] public string ValueField { get; set; }

        private async Task ToggleAsync(TValue value, bool selected)
        {
            var values = (Value ?? new List<TValue>()).Where(v => !ListFields.SameValue(v, value)).ToList();
            if (selected)
            {
                values.Add(value);
            }

            await SetValueAsync(values);
            await OnChange.InvokeAsync(values);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var values = Value ?? new List<TValue>();
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-multiselect k-input", Enabled ? null : "k-disabled", Class));
            builder.AddAttribute(2, "style", WidthStyle);
            builder.AddAttribute(3, "id", Id);
            builder.AddAttribute(4, "role", "listbox");
            builder.AddAttribute(5, "aria-multiselectable", "true");
            if (values.Count == 0 && Placeholder != null)
            {
                builder.OpenElement(6, "span");
                builder.AddAttribute(7, "class", "k-input-placeholder");
                builder.AddContent(8, Placeholder);
                builder.CloseElement();
            }

            var index = 0;
            foreach (var item in Data ?? Enumerable.Empty<TItem>())
            {
                var value = ConvertTo<TValue>(ListFields.Value(item, ValueField));
                builder.OpenElement(9, "label");
                builder.AddAttribute(10, "class", "k-list-item");
                builder.OpenElement(11, "input");
                builder.AddAttribute(12, "type", "checkbox");
                builder.AddAttribute(13, "class", "k-checkbox");
                builder.AddAttribute(14, "name", _name);
                builder.AddAttribute(15, "value", index++);
                builder.AddAttribute(16, "disabled", !Enabled);
                builder.AddAttribute(17, "checked", values.Any(v => ListFields.SameValue(v, value)));
                builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleAsync(value, e.Value is true)));
                builder.CloseElement();
                builder.AddContent(19, ListFields.Text(item, TextField));
                builder.CloseElement();
            }

            builder.AddContent(20, ChildContent);
            builder.AddContent(21, MultiSelectSettings);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A text input that suggests the <c>Data</c> strings.
    /// </summary>
    public class TelerikAutoComplete<TItem> : TelerikInputBase<string>
    {
        private readonly string _listId = "ac" + Guid.NewGuid().ToString("N");

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        [Parameter] public EventCallback<object> OnChange { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", Css("k-autocomplete k-input", Class));
            builder.AddAttribute(2, "style", WidthStyle);
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "class", "k-input-inner");
            builder.AddAttribute(5, "id", Id);
            builder.AddAttribute(6, "list", _listId);
            builder.AddAttribute(7, "disabled", !Enabled);
            builder.AddAttribute(8, "value", Value);
            builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                await SetValueAsync(e.Value?.ToString());
                await OnChange.InvokeAsync(Value);
            }));
            builder.CloseElement();
            builder.OpenElement(11, "datalist");
            builder.AddAttribute(12, "id", _listId);
            foreach (var item in Data ?? Enumerable.Empty<TItem>())
            {
                builder.OpenElement(13, "option");
                builder.AddAttribute(14, "value", FormatValue(item));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A radio button per item.
    /// </summary>
    public class TelerikRadioGroup<TItem, TValue> : TelerikInputBase<TValue>
    {
        private readonly string _name = "rg" + Guid.NewGuid().ToString("N");

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        [Parameter] public string TextField { get; set; }

        [Parameter] public string ValueField { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", Css("k-radio-list", Class));
            builder.AddAttribute(2, "id", Id);
            builder.AddAttribute(3, "role", "radiogroup");
            foreach (var item in Data ?? Enumerable.Empty<TItem>())
            {
                var value = ConvertTo<TValue>(ListFields.Value(item, ValueField));
                builder.OpenElement(4, "li");
                builder.AddAttribute(5, "class", "k-radio-list-item");
                builder.OpenElement(6, "label");
                builder.OpenElement(7, "input");
                builder.AddAttribute(8, "type", "radio");
                builder.AddAttribute(9, "class", "k-radio");
                builder.AddAttribute(10, "name", _name);
                builder.AddAttribute(11, "disabled", !Enabled);
                builder.AddAttribute(12, "checked", ListFields.SameValue(value, Value));
                builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => SetValueAsync(value)));
                builder.CloseElement();
                builder.AddContent(14, ListFields.Text(item, TextField));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// A plain text area standing in for the code editor tag of one markup file.
    /// </summary>
    public class TelerikCodeEditor : TelerikInputBase<string>
    {
        [Parameter] public CodeEditorLanguage EditorLanguage { get; set; }

        [Parameter] public bool Encoded { get; set; }

        [Parameter] public CodeEditorFormatType FormatType { get; set; }

        [Parameter] public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }

        [Parameter] public string Placeholder { get; set; }

        [Parameter] public object Tools { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "textarea");
            builder.AddAttribute(1, "class", Css("k-textarea k-input-inner k-code-editor", "k-code-" + EditorLanguage.ToString().ToLowerInvariant(), Class));
            builder.AddAttribute(2, "placeholder", Placeholder);
            builder.AddAttribute(3, "disabled", !Enabled);
            builder.AddAttribute(4, "value", Value);
            builder.AddAttribute(5, "onkeydown", OnKeyDown);
            builder.AddAttribute(6, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A plain text input standing in for the input tag of one markup file.
    /// </summary>
    public class TelerikInput : TelerikInputBase<string>
    {
        [Parameter] public string Tooltip { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "class", Css("k-input k-input-inner", Class));
            builder.AddAttribute(2, "title", Tooltip);
            builder.AddAttribute(3, "disabled", !Enabled);
            builder.AddAttribute(4, "value", Value);
            builder.AddAttribute(5, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString())));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// The three popup settings classes here render nothing, so their Height and MaxHeight have no
    /// effect. In Telerik, these settings size the drop-down popup of the component that contains
    /// them.
    /// </summary>
    public class DropDownListPopupSettings : TelerikComponentBase
    {
        [Parameter] public string Height { get; set; }

        [Parameter] public string MaxHeight { get; set; }
    }

    public class ComboBoxPopupSettings : TelerikComponentBase
    {
        [Parameter] public string Height { get; set; }

        [Parameter] public string MaxHeight { get; set; }
    }

    public class MultiSelectPopupSettings : TelerikComponentBase
    {
        [Parameter] public string Height { get; set; }

        [Parameter] public string MaxHeight { get; set; }
    }
}
