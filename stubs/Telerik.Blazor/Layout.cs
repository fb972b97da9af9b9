// Stand-in for Telerik UI for Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components.Common.Trees.Models;
using Telerik.Blazor.Components.PanelBar.Models;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// A plain element with a class and content, the shape of all card parts.
    /// </summary>
    public abstract class TelerikBlockBase : TelerikComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        protected void RenderBlock(RenderTreeBuilder builder, string element, string cssClass, string style = null)
        {
            builder.OpenElement(0, element);
            builder.AddAttribute(1, "class", Css(cssClass, Class));
            builder.AddAttribute(2, "style", style);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }

    public class TelerikCard : TelerikBlockBase
    {
        [Parameter] public string Width { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderBlock(builder, "div", "k-card", Style("width", Width));
    }

    public class CardHeader : TelerikBlockBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderBlock(builder, "div", "k-card-header");
    }

    public class CardBody : TelerikBlockBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderBlock(builder, "div", "k-card-body");
    }

    public class CardTitle : TelerikBlockBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderBlock(builder, "h5", "k-card-title");
    }

    /// <summary>
    /// Card title written under another tag name in one markup file.
    /// </summary>
    public class TelerikCardTitle : TelerikBlockBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderBlock(builder, "h5", "k-card-title");
    }

    public class CardSubTitle : TelerikBlockBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderBlock(builder, "h6", "k-card-subtitle");
    }

    public class CardActions : TelerikBlockBase
    {
        [Parameter] public CardActionsLayout Layout { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => RenderBlock(builder, "div", "k-card-actions k-card-actions-" + Layout.ToString().ToLowerInvariant());
    }

    public class CardSeparator : TelerikComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "hr");
            builder.AddAttribute(1, "class", "k-card-separator");
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Tab headers for its <see cref="TabStripTab"/> children and the content of the active one.
    /// Bound through <see cref="ActiveTabIndex"/> or kept internally.
    /// </summary>
    public class TelerikTabStrip : TelerikComponentBase, ITelerikParent
    {
        private readonly ChildList _tabs;
        private int? _active;
        private bool _bound;

        public TelerikTabStrip()
        {
            _tabs = new ChildList(StateHasChanged);
        }

        [Parameter] public int ActiveTabIndex { get; set; }

        [Parameter] public EventCallback<int> ActiveTabIndexChanged { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        /// <summary>
        /// Raised with a tab's index when the tab is closed; no tab here offers closing.
        /// </summary>
        [Parameter] public EventCallback<int> OnTabClosed { get; set; }

        [Parameter] public TabPosition TabPosition { get; set; }

        public void AddChild(object child) => _tabs.Add(child);

        public void RemoveChild(object child) => _tabs.Remove(child);

        public override Task SetParametersAsync(ParameterView parameters)
        {
            _bound = parameters.TryGetValue<int>(nameof(ActiveTabIndex), out _);
            return base.SetParametersAsync(parameters);
        }

        private async Task SelectAsync(List<TabStripTab> tabs, int index)
        {
            _active = ActiveTabIndex = index;
            await ActiveTabIndexChanged.InvokeAsync(index);
            await tabs[index].SelectedChanged.InvokeAsync(true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            _tabs.BeginRound();
            builder.OpenComponent<CascadingValue<TelerikTabStrip>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, ChildContent);
                content.OpenComponent<RenderHost>(1);
                content.AddAttribute(2, "Content", (RenderFragment)RenderTabs);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderTabs(RenderTreeBuilder builder)
        {
            _tabs.EndRound();
            var tabs = _tabs.Of<TabStripTab>();
            var active = _bound ? ActiveTabIndex : _active ?? Math.Max(0, tabs.FindIndex(t => t.Selected));
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-tabstrip", "k-tabstrip-" + TabPosition.ToString().ToLowerInvariant(), Class));
            builder.OpenElement(2, "ul");
            builder.AddAttribute(3, "class", "k-tabstrip-items");
            builder.AddAttribute(4, "role", "tablist");
            for (var i = 0; i < tabs.Count; i++)
            {
                var index = i;
                builder.OpenElement(5, "li");
                builder.AddAttribute(6, "class", Css("k-item", i == active ? "k-active" : null, tabs[i].Disabled ? "k-disabled" : null));
                builder.AddAttribute(7, "role", "tab");
                builder.AddAttribute(8, "aria-selected", i == active ? "true" : "false");
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "type", "button");
                builder.AddAttribute(11, "class", "k-link");
                builder.AddAttribute(12, "disabled", tabs[i].Disabled);
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => SelectAsync(tabs, index)));
                builder.AddContent(14, tabs[i].Title);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            if (active >= 0 && active < tabs.Count)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", Css("k-content k-active", tabs[active].Class));
                builder.AddAttribute(17, "role", "tabpanel");
                builder.AddContent(18, tabs[active].ChildContent);
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    public class TabStripTab : TelerikChildComponent<TelerikTabStrip>
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public bool Disabled { get; set; }

        [Parameter] public bool Selected { get; set; }

        [Parameter] public EventCallback<bool> SelectedChanged { get; set; }

        [Parameter] public string Title { get; set; }
    }

    public class WizardStepChangeEventArgs
    {
        /// <summary>
        /// The index of the step being moved to.
        /// </summary>
        public int TargetIndex { get; set; }
    }

    public class WizardStep : TelerikChildComponent<TelerikWizard>
    {
        [Parameter] public RenderFragment Content { get; set; }

        [Parameter] public bool Disabled { get; set; }

        [Parameter] public string Label { get; set; }

        /// <summary>
        /// Raised on the current step when the wizard is about to move to another step.
        /// </summary>
        [Parameter] public EventCallback<WizardStepChangeEventArgs> OnChange { get; set; }
    }

    public class WizardStepperSettings : TelerikChildComponent<TelerikWizard>
    {
        /// <summary>
        /// When true, the stepper only moves to the next or previous step.
        /// </summary>
        [Parameter] public bool Linear { get; set; } = true;
    }

    /// <summary>
    /// A stepper over its steps, the current step's content and the buttons. The current index
    /// is bound through <see cref="Value"/> or <see cref="ActiveStepIndex"/>.
    /// </summary>
    public class TelerikWizard : TelerikComponentBase, ITelerikParent
    {
        private readonly ChildList _children;
        private bool _usesActiveStepIndex;

        public TelerikWizard()
        {
            _children = new ChildList(StateHasChanged);
        }

        [Parameter] public int ActiveStepIndex { get; set; }

        [Parameter] public EventCallback<int> ActiveStepIndexChanged { get; set; }

        [Parameter] public EventCallback<WizardStepChangeEventArgs> OnStepChange { get; set; }

        [Parameter] public int Value { get; set; }

        [Parameter] public EventCallback<int> ValueChanged { get; set; }

        /// <summary>
        /// Replaces the Previous and Next buttons; the context is the current index.
        /// </summary>
        [Parameter] public RenderFragment<int> WizardButtons { get; set; }

        [Parameter] public RenderFragment WizardSettings { get; set; }

        [Parameter] public RenderFragment WizardSteps { get; set; }

        private int Current => _usesActiveStepIndex ? ActiveStepIndex : Value;

        public void AddChild(object child) => _children.Add(child);

        public void RemoveChild(object child) => _children.Remove(child);

        public override Task SetParametersAsync(ParameterView parameters)
        {
            _usesActiveStepIndex = parameters.TryGetValue<int>(nameof(ActiveStepIndex), out _);
            return base.SetParametersAsync(parameters);
        }

        private async Task GoToAsync(List<WizardStep> steps, int target)
        {
            var current = Current;
            var linear = _children.Of<WizardStepperSettings>().FirstOrDefault()?.Linear ?? true;
            if (target < 0 || target >= steps.Count || target == current || steps[target].Disabled || (linear && Math.Abs(target - current) > 1))
            {
                return;
            }

            // These args carry only TargetIndex in this stub, so a step or wizard handler cannot
            // stop the move. Telerik's wizard step change args also have IsCancelled, which a
            // handler sets to keep the current step.
            var args = new WizardStepChangeEventArgs { TargetIndex = target };
            if (current >= 0 && current < steps.Count)
            {
                await steps[current].OnChange.InvokeAsync(args);
            }

            await OnStepChange.InvokeAsync(args);
            Value = ActiveStepIndex = target;
            await ValueChanged.InvokeAsync(target);
            await ActiveStepIndexChanged.InvokeAsync(target);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            _children.BeginRound();
            builder.OpenComponent<CascadingValue<TelerikWizard>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, WizardSettings);
                content.AddContent(1, WizardSteps);
                content.OpenComponent<RenderHost>(2);
                content.AddAttribute(3, "Content", (RenderFragment)RenderWizard);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderWizard(RenderTreeBuilder builder)
        {
            _children.EndRound();
            var steps = _children.Of<WizardStep>();
            var current = Current;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-wizard");
            builder.OpenElement(2, "ol");
            builder.AddAttribute(3, "class", "k-stepper k-step-list");
            for (var i = 0; i < steps.Count; i++)
            {
                var index = i;
                builder.OpenElement(4, "li");
                builder.AddAttribute(5, "class", Css("k-step", i == current ? "k-step-current" : null, i < current ? "k-step-done" : null, steps[i].Disabled ? "k-step-disabled" : null));
                builder.AddAttribute(6, "aria-current", i == current ? "step" : null);
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "type", "button");
                builder.AddAttribute(9, "class", "k-step-link");
                builder.AddAttribute(10, "disabled", steps[i].Disabled);
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create(this, () => GoToAsync(steps, index)));
                builder.OpenElement(12, "span");
                builder.AddAttribute(13, "class", "k-step-indicator");
                builder.AddContent(14, i + 1);
                builder.CloseElement();
                builder.OpenElement(15, "span");
                builder.AddAttribute(16, "class", "k-step-label");
                builder.AddContent(17, steps[i].Label);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "k-wizard-content");
            if (current >= 0 && current < steps.Count)
            {
                builder.AddContent(20, steps[current].Content);
            }

            builder.CloseElement();
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "k-wizard-buttons k-actions");
            if (WizardButtons != null)
            {
                builder.AddContent(23, WizardButtons(current));
            }
            else
            {
                WizardButton(builder, 24, "Previous", current > 0, () => GoToAsync(steps, current - 1));
                WizardButton(builder, 31, "Next", current < steps.Count - 1, () => GoToAsync(steps, current + 1));
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void WizardButton(RenderTreeBuilder builder, int sequence, string text, bool shown, Func<Task> onClick)
        {
            if (!shown)
            {
                return;
            }

            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "type", "button");
            builder.AddAttribute(sequence + 2, "class", "k-button k-button-solid-base");
            builder.AddAttribute(sequence + 3, "onclick", EventCallback.Factory.Create(this, onClick));
            builder.AddContent(sequence + 4, text);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Lays its panes out in a row (or a column when vertical).
    /// </summary>
    public class TelerikSplitter : TelerikComponentBase
    {
        [Parameter] public string Height { get; set; }

        [Parameter] public SplitterOrientation Orientation { get; set; }

        [Parameter] public RenderFragment SplitterPanes { get; set; }

        [Parameter] public string Width { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-splitter k-splitter-" + Orientation.ToString().ToLowerInvariant());
            builder.AddAttribute(2, "style", Css("display: flex;", Orientation == SplitterOrientation.Vertical ? "flex-direction: column;" : null, Style("width", Width), Style("height", Height)));
            // No split bars are rendered between the panes in this stub, so the panes cannot be
            // resized or collapsed by the user. Telerik's splitter draws a draggable bar between
            // neighbouring panes.
            builder.AddContent(3, SplitterPanes);
            builder.CloseElement();
        }
    }

    public class SplitterPane : TelerikComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Max { get; set; }

        [Parameter] public string Min { get; set; }

        [Parameter] public string Size { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-pane");
            builder.AddAttribute(2, "style", Css(Size == null || Size == "auto" ? "flex: 1 1 auto;" : "flex: 0 0 " + Size + ";", Style("min-width", Min), Style("max-width", Max)));
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }

    public class PanelBarItemRenderEventArgs
    {
        public object Item { get; set; }

        /// <summary>
        /// CSS class the handler sets for the item.
        /// </summary>
        public string Class { get; set; }
    }

    /// <summary>
    /// How a panel bar shows its items: the template for an expanded item's content.
    /// </summary>
    public class PanelBarBinding : TelerikChildComponent<TelerikPanelBar>
    {
        /// <summary>
        /// Content of an expanded item; the context is the item.
        /// </summary>
        [Parameter] public RenderFragment<object> ContentTemplate { get; set; }

        [Parameter] public string ItemsField { get; set; }
    }

    /// <summary>
    /// Expandable items: a header per item (its Text) and, while expanded, the binding's content
    /// template or else the texts of its Items.
    /// </summary>
    public class TelerikPanelBar : TelerikComponentBase, ITelerikParent
    {
        private readonly ChildList _bindings;
        private List<object> _expanded = new();
        private IEnumerable<object> _expandedSource;

        public TelerikPanelBar()
        {
            _bindings = new ChildList(StateHasChanged);
        }

        [Parameter] public IEnumerable<object> Data { get; set; }

        [Parameter] public IEnumerable<object> ExpandedItems { get; set; }

        [Parameter] public Action<PanelBarItemRenderEventArgs> OnItemRender { get; set; }

        [Parameter] public RenderFragment PanelBarBindings { get; set; }

        public void AddChild(object child) => _bindings.Add(child);

        public void RemoveChild(object child) => _bindings.Remove(child);

        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(ExpandedItems, _expandedSource))
            {
                _expandedSource = ExpandedItems;
                _expanded = (ExpandedItems ?? Enumerable.Empty<object>()).ToList();
            }
        }

        private void Toggle(object item)
        {
            if (!_expanded.Remove(item))
            {
                _expanded.Add(item);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<TelerikPanelBar>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, PanelBarBindings);
                content.OpenComponent<RenderHost>(1);
                content.AddAttribute(2, "Content", (RenderFragment)RenderItems);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderItems(RenderTreeBuilder builder)
        {
            // Only the first binding is used here, and it applies at every depth. Header text
            // always comes from a member named Text. Telerik's panel bar picks a binding per Level
            // and lets each binding name its text field through TextField.
            var binding = _bindings.Of<PanelBarBinding>().FirstOrDefault();
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "k-panelbar");
            builder.AddAttribute(2, "role", "tree");
            foreach (var item in Data ?? Enumerable.Empty<object>())
            {
                var render = new PanelBarItemRenderEventArgs { Item = item };
                OnItemRender?.Invoke(render);
                // Expanding or collapsing an item only changes the private list in this stub; no
                // ExpandedItemsChanged callback is raised. Telerik's panel bar reports the new
                // expanded items through that event for two-way binding.
                var expanded = _expanded.Contains(item);
                builder.OpenElement(3, "li");
                builder.AddAttribute(4, "class", Css("k-panelbar-header k-item", expanded ? "k-expanded" : null, render.Class));
                builder.AddAttribute(5, "role", "treeitem");
                builder.AddAttribute(6, "aria-expanded", expanded ? "true" : "false");
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "type", "button");
                builder.AddAttribute(9, "class", "k-link k-header");
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, () => Toggle(item)));
                builder.AddContent(11, FormatValue(ReadField(item, "Text")));
                builder.CloseElement();
                if (expanded)
                {
                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, "class", "k-panelbar-content");
                    if (binding?.ContentTemplate != null)
                    {
                        builder.AddContent(14, binding.ContentTemplate(item));
                    }
                    else if (ReadField(item, binding?.ItemsField ?? "Items") is System.Collections.IEnumerable children)
                    {
                        foreach (var child in children)
                        {
                            builder.OpenElement(15, "div");
                            builder.AddAttribute(16, "class", "k-panelbar-item");
                            builder.AddContent(17, FormatValue(ReadField(child, "Text")));
                            builder.CloseElement();
                        }
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// A menu of <see cref="Data"/> items (their Text, Url and Items). An item with a Url is a
    /// link; an item with Items opens its sub-menu; every click raises <see cref="OnClick"/>.
    /// </summary>
    public class TelerikMenu<TItem> : TelerikComponentBase
    {
        private readonly HashSet<object> _open = new();

        [Parameter] public IEnumerable<TItem> Data { get; set; }

        [Parameter] public EventCallback<TItem> OnClick { get; set; }

        [Parameter] public string TextField { get; set; }

        private async Task ClickAsync(TItem item, bool hasChildren)
        {
            if (hasChildren && !_open.Remove(item))
            {
                _open.Add(item);
            }
            else if (!hasChildren)
            {
                _open.Clear();
            }

            await OnClick.InvokeAsync(item);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderList(builder, Data, "k-menu k-menu-horizontal");

        private void RenderList(RenderTreeBuilder builder, IEnumerable<TItem> items, string cssClass)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "role", "menubar");
            foreach (var item in items ?? Enumerable.Empty<TItem>())
            {
                // Children and links are read only from members named Items and Url in this stub.
                // Telerik's menu also accepts ItemsField and UrlField to name them.
                var children = (ReadField(item, "Items") as IEnumerable<TItem>)?.ToList();
                var hasChildren = children?.Count > 0;
                var url = ReadField(item, "Url") as string;
                builder.OpenElement(3, "li");
                builder.AddAttribute(4, "class", "k-item k-menu-item");
                builder.AddAttribute(5, "role", "menuitem");
                builder.OpenElement(6, string.IsNullOrEmpty(url) ? "span" : "a");
                builder.AddAttribute(7, "class", "k-link k-menu-link");
                builder.AddAttribute(8, "href", string.IsNullOrEmpty(url) ? null : url);
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create(this, () => ClickAsync(item, hasChildren)));
                builder.AddContent(10, FormatValue(ReadField(item, TextField ?? "Text")));
                builder.CloseElement();
                // A sub-menu opens and closes here only on click. Telerik's menu opens sub-menus
                // on mouse enter by default, as chosen through its ShowOn setting.
                if (hasChildren && _open.Contains(item))
                {
                    builder.OpenRegion(11);
                    RenderList(builder, children, "k-menu-group");
                    builder.CloseRegion();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    /// <summary>
    /// A side drawer showing <see cref="Template"/> over its items while expanded.
    /// </summary>
    public class TelerikDrawer<TItem> : TelerikComponentBase
    {
        [Parameter] public IEnumerable<TItem> Data { get; set; }

        [Parameter] public bool Expanded { get; set; }

        [Parameter] public EventCallback<bool> ExpandedChanged { get; set; }

        [Parameter] public bool MiniMode { get; set; }

        [Parameter] public DrawerMode Mode { get; set; }

        [Parameter] public RenderFragment<IEnumerable<TItem>> Template { get; set; }

        public async Task ToggleAsync()
        {
            Expanded = !Expanded;
            await ExpandedChanged.InvokeAsync(Expanded);
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-drawer-container", "k-drawer-" + Mode.ToString().ToLowerInvariant(), Expanded ? "k-drawer-expanded" : null));
            if (Expanded && Mode == DrawerMode.Overlay)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "k-overlay");
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, ToggleAsync));
                builder.CloseElement();
            }

            if (Expanded || MiniMode)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "k-drawer k-drawer-start");
                // Without a Template, this stub renders nothing for the items. Telerik's drawer
                // lists each item's text (and icon) by default.
                builder.AddContent(7, Template?.Invoke(Data ?? Enumerable.Empty<TItem>()));
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}

namespace Telerik.Blazor.Components.PanelBar.Models
{
    public class PanelBarItem
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public bool HasChildren { get; set; }

        public IEnumerable<TreeItem> Items { get; set; }
    }
}

namespace Telerik.Blazor.Components.Common.Trees.Models
{
    public class TreeItem
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
