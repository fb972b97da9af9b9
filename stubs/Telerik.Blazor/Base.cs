// Stand-in for Telerik UI for Blazor, written from this project's callers.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.FontIcons;
using Telerik.SvgIcons;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// Base of every stand-in component: attributes it does not declare are kept here instead of
    /// failing the render.
    /// </summary>
    public abstract class TelerikComponentBase : ComponentBase
    {
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>
        /// Inline look of a modal layer and of a window above it, so they work without a theme.
        /// </summary>
        internal const string OverlayStyle = "position: fixed; inset: 0; background: rgba(0, 0, 0, 0.4); z-index: 10000;";

        internal const string WindowStyle = "position: fixed; top: 50%; left: 50%; transform: translate(-50%, -50%); z-index: 10001; background: #fff; border: 1px solid #ccc; max-height: 95vh; max-width: 95vw; overflow: auto;";

        internal static string Css(params string[] parts) => string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));

        /// <summary>
        /// A CSS declaration, or null when the value is empty. Bare numbers are pixels.
        /// </summary>
        internal static string Style(string property, string value)
            => string.IsNullOrWhiteSpace(value) ? null : $"{property}: {(value.All(char.IsDigit) ? value + "px" : value)};";

        /// <summary>
        /// The theme's name for an icon value: a font icon, an SVG icon or a plain string.
        /// </summary>
        internal static string IconName(object icon) => icon switch
        {
            null => null,
            FontIcon font when Enum.IsDefined(font) => Kebab(font.ToString()),
            FontIcon font => ((int)font).ToString(CultureInfo.InvariantCulture),
            ISvgIcon svg => svg.Name,
            _ => icon.ToString()
        };

        internal static void RenderIcon(RenderTreeBuilder builder, int sequence, object icon, string extraClass = null)
        {
            var name = IconName(icon);
            if (name == null)
            {
                return;
            }

            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", Css(icon is ISvgIcon ? "k-svg-icon k-svg-i-" + name : "k-icon k-font-icon k-i-" + name, extraClass));
            builder.AddAttribute(sequence + 2, "aria-hidden", "true");
            builder.CloseElement();
        }

        private static string Kebab(string name)
        {
            var text = new System.Text.StringBuilder();
            foreach (var c in name.Replace('_', '-'))
            {
                if (char.IsUpper(c) && text.Length > 0 && text[^1] != '-')
                {
                    text.Append('-');
                }

                text.Append(char.ToLowerInvariant(c));
            }

            return text.ToString();
        }

        /// <summary>
        /// Reads a property path ("A.B") from an item; a null path returns the item itself.
        /// </summary>
        internal static object ReadField(object item, string field)
        {
            if (string.IsNullOrEmpty(field))
            {
                return item;
            }

            foreach (var part in field.Split('.'))
            {
                if (item == null)
                {
                    return null;
                }

                var property = item.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    item = property.GetValue(item);
                    continue;
                }

                var member = item.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance);
                item = member?.GetValue(item);
            }

            return item;
        }

        internal static string FormatValue(object value) => value switch
        {
            null => string.Empty,
            IFormattable formattable => formattable.ToString(null, CultureInfo.CurrentCulture),
            _ => value.ToString()
        };

        /// <summary>
        /// Converts a field value to the bound value type (nullable and enum types included).
        /// </summary>
        internal static T ConvertTo<T>(object value)
        {
            if (value is T typed)
            {
                return typed;
            }

            if (value == null || (value is string s && s.Length == 0 && typeof(T) != typeof(string)))
            {
                return default;
            }

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
            {
                return (T)(value is string name ? Enum.Parse(target, name) : Enum.ToObject(target, value));
            }

            if (target == typeof(string))
            {
                return (T)(object)FormatValue(value);
            }

            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Renders a fragment given by its parent. It renders again whenever the parent does, after
    /// the parent's child components have taken their new parameters.
    /// </summary>
    internal sealed class RenderHost : ComponentBase
    {
        [Parameter] public RenderFragment Content { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Content);
    }

    /// <summary>
    /// A component that registers itself with the parent of type <typeparamref name="TParent"/>
    /// found in a cascading value, and renders nothing of its own.
    /// </summary>
    public abstract class TelerikChildComponent<TParent> : TelerikComponentBase, IDisposable where TParent : class, ITelerikParent
    {
        [CascadingParameter] internal TParent Parent { get; set; }

        protected override void OnParametersSet() => Parent?.AddChild(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }

        public void Dispose() => Parent?.RemoveChild(this);
    }

    /// <summary>
    /// A parent that keeps the child components registered with it. Children call
    /// <see cref="AddChild"/> each time they take parameters.
    /// </summary>
    public interface ITelerikParent
    {
        void AddChild(object child);

        void RemoveChild(object child);
    }

    /// <summary>
    /// Keeps registered children in order and re-renders the owner when one comes or goes.
    /// Between <see cref="BeginRound"/> and <see cref="EndRound"/> it also notes the order in
    /// which children take parameters (document order), so children that appear later still
    /// take their place in the markup.
    /// </summary>
    internal sealed class ChildList
    {
        private readonly Action _changed;
        private List<object> _children = new();
        private List<object> _round;

        public ChildList(Action changed)
        {
            _changed = changed;
        }

        public List<T> Of<T>() => _children.OfType<T>().ToList();

        public void BeginRound() => _round = new List<object>();

        /// <summary>
        /// Applies the noted order. A round in which no child has taken parameters yet stays open.
        /// </summary>
        public void EndRound()
        {
            if (_round?.Count > 0)
            {
                _children = _round.Concat(_children.Except(_round)).ToList();
                _round = null;
            }
        }

        public void Add(object child)
        {
            if (_round != null && !_round.Contains(child))
            {
                _round.Add(child);
            }

            if (!_children.Contains(child))
            {
                _children.Add(child);
                _changed();
            }
        }

        public void Remove(object child)
        {
            _round?.Remove(child);
            if (_children.Remove(child))
            {
                _changed();
            }
        }
    }

    /// <summary>
    /// Wraps the page in the root element and offers the dialog service to all descendants.
    /// </summary>
    public class TelerikRootComponent : TelerikComponentBase
    {
        private readonly DialogFactory _dialogs = new();

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-animation-container-relative telerik-blazor");
            builder.OpenComponent<CascadingValue<DialogFactory>>(2);
            builder.AddAttribute(3, "Value", _dialogs);
            builder.AddAttribute(4, "IsFixed", true);
            builder.AddAttribute(5, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Cascaded by <see cref="TelerikRootComponent"/>. The code only receives it.
    /// </summary>
    public class DialogFactory
    {
    }
}

namespace Telerik.Blazor.Components.Common
{
    /// <summary>
    /// Base class the project's own components may derive from.
    /// </summary>
    public class BaseComponent : ComponentBase
    {
    }
}
