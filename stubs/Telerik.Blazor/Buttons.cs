// Stand-in for Telerik UI for Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.FontIcons;
using Telerik.SvgIcons;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// Telerik's Button also renders a Reset type. This stub's ButtonType has only Submit and
    /// Button, so any value other than Submit renders as "button".
    /// </summary>
    public class TelerikButton : TelerikComponentBase
    {
        [Parameter] public ButtonType ButtonType { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public string FillMode { get; set; }

        /// <summary>
        /// A <see cref="FontIcon"/>, an <see cref="ISvgIcon"/> or an icon name.
        /// </summary>
        [Parameter] public object Icon { get; set; }

        [Parameter] public string Id { get; set; }

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        [Parameter] public string Shape { get; set; }

        [Parameter] public string Size { get; set; }

        [Parameter] public string ThemeColor { get; set; }

        [Parameter] public string Title { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", ButtonType == ButtonType.Submit ? "submit" : "button");
            builder.AddAttribute(2, "id", Id);
            builder.AddAttribute(3, "title", Title);
            builder.AddAttribute(4, "class", Css("k-button", Size == null ? null : "k-button-" + Size, "k-button-" + (FillMode ?? "solid") + "-" + (ThemeColor ?? "base"),
                Shape == null ? null : "k-rounded-" + Shape, ChildContent == null && Icon != null ? "k-icon-button" : null, Enabled ? null : "k-disabled", Class));
            builder.AddAttribute(5, "disabled", !Enabled);
            builder.AddAttribute(6, "onclick", OnClick);
            RenderIcon(builder, 7, Icon, "k-button-icon");
            if (ChildContent != null)
            {
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "k-button-text");
                builder.AddContent(12, ChildContent);
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    public class TelerikFontIcon : TelerikComponentBase
    {
        [Parameter] public string Class { get; set; }

        [Parameter] public FontIcon? Icon { get; set; }

        [Parameter] public string Size { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderIcon(builder, 0, Icon, Css(Size == null ? null : "k-icon-" + Size, Class));
    }

    public class TelerikSvgIcon : TelerikComponentBase
    {
        [Parameter] public ISvgIcon Icon { get; set; }

        [Parameter] public string Size { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderIcon(builder, 0, Icon, Size == null ? null : "k-icon-" + Size);
    }

    /// <summary>
    /// Older icon tag, still used by one markup file.
    /// </summary>
    public class TelerikIcon : TelerikComponentBase
    {
        [Parameter] public string Class { get; set; }

        [Parameter] public object Icon { get; set; }

        [Parameter] public string Size { get; set; }

        [Parameter] public string ThemeColor { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderIcon(builder, 0, Icon, Css(ThemeColor == null ? null : "k-color-" + ThemeColor, Class));
    }

    public class TelerikAvatar : TelerikComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public string ThemeColor { get; set; }

        /// <summary>
        /// Type is never read, and the content always renders as text. Telerik's avatar can also
        /// show an image or an icon, depending on this value.
        /// </summary>
        [Parameter] public AvatarType Type { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", Css("k-avatar k-avatar-solid", ThemeColor == null ? null : "k-avatar-solid-" + ThemeColor, Class));
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "k-avatar-text");
            builder.AddContent(4, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
