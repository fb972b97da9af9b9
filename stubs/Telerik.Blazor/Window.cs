// Stand-in for Telerik UI for Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// Shows its title, actions and content while <see cref="Visible"/> is true.
    /// </summary>
    public class TelerikWindow : TelerikComponentBase
    {
        private bool _maximized;
        private bool _minimized;

        [Parameter] public bool Centered { get; set; }

        /// <summary>
        /// Content placed directly between the tags (for example title and action tags).
        /// </summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        /// <summary>
        /// Draggable is accepted but never read in this stub, so the window stays where it is
        /// placed. Telerik's window can be dragged by its title bar while this is true.
        /// </summary>
        [Parameter] public bool Draggable { get; set; } = true;

        [Parameter] public string Height { get; set; }

        [Parameter] public string MaxHeight { get; set; }

        [Parameter] public string MaxWidth { get; set; }

        [Parameter] public string MinWidth { get; set; }

        [Parameter] public bool Modal { get; set; }

        [Parameter] public bool Visible { get; set; }

        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }

        [Parameter] public string Width { get; set; }

        [Parameter] public RenderFragment WindowActions { get; set; }

        [Parameter] public RenderFragment WindowContent { get; set; }

        [Parameter] public RenderFragment WindowTitle { get; set; }

        /// <summary>
        /// Runs a built-in action by name: Close hides the window, Minimize and Fullscreen toggle
        /// its size.
        /// </summary>
        internal async Task RunActionAsync(string name)
        {
            switch (name)
            {
                case "Close":
                    Visible = false;
                    _maximized = _minimized = false;
                    await VisibleChanged.InvokeAsync(false);
                    break;
                case "Minimize":
                    _minimized = !_minimized;
                    break;
                case "Fullscreen":
                case "Maximize":
                    _maximized = !_maximized;
                    break;
            }

            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible)
            {
                return;
            }

            if (Modal)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "k-overlay");
                builder.AddAttribute(2, "style", OverlayStyle);
                builder.CloseElement();
            }

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", Css("k-window", Centered ? "k-centered" : null, _maximized ? "k-window-maximized" : null, _minimized ? "k-window-minimized" : null, Class));
            builder.AddAttribute(5, "role", "dialog");
            builder.AddAttribute(6, "style", Css(WindowStyle, _maximized ? "width: 100%; height: 100%;" : Css(Style("width", Width), Style("height", Height), Style("min-width", MinWidth), Style("max-width", MaxWidth), Style("max-height", MaxHeight))));
            builder.OpenComponent<CascadingValue<TelerikWindow>>(7);
            builder.AddAttribute(8, "Value", this);
            builder.AddAttribute(9, "IsFixed", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(window =>
            {
                window.OpenElement(0, "div");
                window.AddAttribute(1, "class", "k-window-titlebar");
                window.OpenElement(2, "span");
                window.AddAttribute(3, "class", "k-window-title");
                window.AddContent(4, WindowTitle);
                window.CloseElement();
                window.OpenElement(5, "div");
                window.AddAttribute(6, "class", "k-window-actions");
                window.AddContent(7, WindowActions);
                window.CloseElement();
                window.CloseElement();
                if (!_minimized)
                {
                    window.OpenElement(8, "div");
                    window.AddAttribute(9, "class", "k-window-content");
                    window.AddContent(10, WindowContent);
                    window.AddContent(11, ChildContent);
                    window.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A title-bar button. With an <see cref="OnClick"/> handler only the handler runs;
    /// otherwise a built-in <see cref="Name"/> (Close, Minimize, Fullscreen) acts on the window.
    /// </summary>
    public class WindowAction : TelerikComponentBase
    {
        [CascadingParameter] private TelerikWindow Window { get; set; }

        [Parameter] public object Icon { get; set; }

        [Parameter] public string Name { get; set; }

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        private async Task ClickAsync(MouseEventArgs args)
        {
            if (OnClick.HasDelegate)
            {
                await OnClick.InvokeAsync(args);
            }
            else if (Window != null)
            {
                await Window.RunActionAsync(Name);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "k-button k-button-flat k-window-action");
            builder.AddAttribute(3, "title", Name);
            builder.AddAttribute(4, "aria-label", Name);
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
            if (Icon != null)
            {
                RenderIcon(builder, 6, Icon);
            }
            else
            {
                // With no Icon, this stub shows plain text glyphs for the built-in actions.
                // Telerik renders icons for them instead.
                builder.AddContent(9, Name switch { "Close" => "×", "Minimize" => "–", "Fullscreen" or "Maximize" => "□", _ => Name });
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// Title written as a tag inside the window.
    /// </summary>
    public class TelerikWindowTitle : TelerikComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-window-title");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Actions written as a tag inside the window.
    /// </summary>
    public class TelerikWindowActions : TelerikComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-window-actions");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A modal dialog with a title, content and buttons, shown while <see cref="Visible"/> is true.
    /// </summary>
    public class TelerikDialog : TelerikComponentBase
    {
        [Parameter] public string Class { get; set; }

        [Parameter] public RenderFragment DialogButtons { get; set; }

        [Parameter] public RenderFragment DialogContent { get; set; }

        [Parameter] public string Height { get; set; }

        [Parameter] public string Title { get; set; }

        [Parameter] public bool Visible { get; set; }

        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }

        [Parameter] public string Width { get; set; }

        private async Task CloseAsync()
        {
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-overlay");
            builder.AddAttribute(2, "style", OverlayStyle);
            builder.CloseElement();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", Css("k-dialog k-window", Class));
            builder.AddAttribute(5, "role", "dialog");
            builder.AddAttribute(6, "style", Css(WindowStyle, Style("width", Width), Style("height", Height)));
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "k-window-titlebar k-dialog-titlebar");
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "k-window-title k-dialog-title");
            builder.AddContent(11, Title);
            builder.CloseElement();
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "class", "k-button k-button-flat k-window-action");
            builder.AddAttribute(15, "title", "Close");
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create(this, CloseAsync));
            builder.AddContent(17, "×");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "k-window-content k-dialog-content");
            builder.AddContent(20, DialogContent);
            builder.CloseElement();
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "k-dialog-actions k-actions");
            builder.AddContent(23, DialogButtons);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// What <see cref="TelerikNotification.Show(NotificationModel)"/> displays.
    /// </summary>
    public class NotificationModel
    {
        public string Text { get; set; }

        public string ThemeColor { get; set; }

        public bool Closable { get; set; } = true;

        /// <summary>
        /// Milliseconds before the notification hides itself; 0 keeps it until closed.
        /// </summary>
        public int CloseAfter { get; set; } = 5000;

        /// <summary>
        /// The text, so a template that renders the model itself shows it.
        /// </summary>
        public override string ToString() => Text;
    }

    /// <summary>
    /// Stacks the notifications passed to <see cref="Show(NotificationModel)"/>.
    /// </summary>
    public class TelerikNotification : TelerikComponentBase
    {
        private readonly List<NotificationModel> _shown = new();
        private bool _attached;

        /// <summary>
        /// AnimationDuration and AutoDisplayNext are never read in this stub, so notifications
        /// appear and disappear at once. Telerik animates their entry.
        /// </summary>
        [Parameter] public int AnimationDuration { get; set; }

        [Parameter] public bool AutoDisplayNext { get; set; } = true;

        [Parameter] public string Class { get; set; }

        [Parameter] public NotificationHorizontalPosition HorizontalPosition { get; set; }

        [Parameter] public bool ShowClose { get; set; } = true;

        [Parameter] public RenderFragment<NotificationModel> Template { get; set; }

        [Parameter] public NotificationVerticalPosition VerticalPosition { get; set; }

        [Parameter] public bool Visible { get; set; } = true;

        [Parameter] public string Width { get; set; }

        public void Show(NotificationModel model)
        {
            _shown.Add(model);
            if (model.CloseAfter > 0)
            {
                _ = HideLaterAsync(model);
            }

            Refresh();
        }

        private async Task HideLaterAsync(NotificationModel model)
        {
            await Task.Delay(model.CloseAfter);
            if (!_attached)
            {
                _shown.Remove(model);
                return;
            }

            try
            {
                await InvokeAsync(() => Hide(model));
            }
            catch (ObjectDisposedException)
            {
                // The page went away before the notification timed out.
            }
        }

        private void Hide(NotificationModel model)
        {
            _shown.Remove(model);
            Refresh();
        }

        /// <summary>
        /// A notification made with <c>new</c> and never rendered just keeps its list.
        /// </summary>
        private void Refresh()
        {
            if (_attached)
            {
                StateHasChanged();
            }
        }

        protected override void OnInitialized() => _attached = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-notification-group", "k-pos-" + HorizontalPosition.ToString().ToLowerInvariant(), "k-pos-" + VerticalPosition.ToString().ToLowerInvariant(), Class));
            builder.AddAttribute(2, "style", Css("position: fixed; z-index: 10002;", VerticalPosition == NotificationVerticalPosition.Top ? "top: 1rem;" : "bottom: 1rem;",
                HorizontalPosition == NotificationHorizontalPosition.Center ? "left: 50%; transform: translateX(-50%);" : "right: 1rem;", Style("width", Width)));
            foreach (var model in _shown.ToList())
            {
                builder.OpenElement(3, "div");
                builder.SetKey(model);
                builder.AddAttribute(4, "class", Css("k-notification", model.ThemeColor == null ? null : "k-notification-" + model.ThemeColor));
                builder.AddAttribute(5, "role", "alert");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "k-notification-content");
                if (Template != null)
                {
                    builder.AddContent(8, Template(model));
                }
                else
                {
                    builder.AddContent(9, model.Text);
                }

                builder.CloseElement();
                if (model.Closable && ShowClose)
                {
                    builder.OpenElement(10, "button");
                    builder.AddAttribute(11, "type", "button");
                    builder.AddAttribute(12, "class", "k-notification-actions");
                    builder.AddAttribute(13, "title", "Close");
                    builder.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () => Hide(model)));
                    builder.AddContent(15, "×");
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// Context of a tooltip template: the target's title.
    /// </summary>
    public class TooltipTemplateContext
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// The targets carry their text in their own <c>title</c> attribute, which the browser shows on
    /// hover; this stand-in adds no markup of its own.
    /// </summary>
    public class TelerikTooltip : TelerikComponentBase
    {
        [Parameter] public string Class { get; set; }

        [Parameter] public TooltipPosition Position { get; set; }

        [Parameter] public TooltipShowEvent ShowOn { get; set; }

        [Parameter] public string TargetSelector { get; set; }

        [Parameter] public RenderFragment<TooltipTemplateContext> Template { get; set; }
    }

    /// <summary>
    /// Shows its content after <see cref="ShowAsync"/> and hides it after <see cref="HideAsync"/>.
    /// It starts hidden.
    /// </summary>
    public class TelerikAnimationContainer : TelerikComponentBase
    {
        private bool _shown;

        /// <summary>
        /// AnimationDuration and AnimationType are never read in this stub, so ShowAsync and
        /// HideAsync switch the content at once. Telerik's container plays the chosen animation.
        /// </summary>
        [Parameter] public int AnimationDuration { get; set; }

        [Parameter] public AnimationType AnimationType { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string ParentInlineStyle { get; set; }

        public Task ShowAsync() => SetShownAsync(true);

        public Task HideAsync() => SetShownAsync(false);

        private Task SetShownAsync(bool shown)
        {
            _shown = shown;
            StateHasChanged();
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-animation-container");
            builder.AddAttribute(2, "style", ParentInlineStyle);
            if (_shown)
            {
                builder.AddContent(3, ChildContent);
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// Media queries need the browser; the stand-in never reports a match, so callers keep their
    /// default (false) layout.
    /// </summary>
    public class TelerikMediaQuery : TelerikComponentBase
    {
        [Parameter] public string Media { get; set; }

        [Parameter] public EventCallback<bool> OnChange { get; set; }
    }
}
