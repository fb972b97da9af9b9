/*
 * Renders a collapsible step card: a header with title, subtitle, selected-item badges, status
 * badges and Edit/Delete buttons, and a body inside an animation container that holds the caller's
 * content and a Next button. IsOpen records whether the card is expanded. Open and Close flip it
 * and show or hide the animation container through a reference captured during rendering, and
 * Close also raises Finished. Next either closes the card or only raises Finished, Edit reopens it
 * after calling the parent's callback, and DefaultClosed lets the parent close or reopen it. The
 * render tree is built by hand in nested fragment methods.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
public class OpenCard : ComponentBase
{
    /// <summary>
    /// Appended after the card on every render through AddMarkupContent, so it is emitted as raw
    /// markup rather than encoded text; it defines the title, header padding and success badge
    /// classes used below.
    /// </summary>
    private const string CardStyles =
        "<style>\r\n  .cardTitle {\r\n    width: 100%;\r\n  }\r\n\r\n  .floatRight {\r\n    float: right;\r\n  }\r\n\r\n" +
        "  .card-header-padding {\r\n    padding: .5rem .5rem;\r\n  }\r\n\r\n" +
        "  .l-notification-card-badge-success {\r\n    background-color: #488529;\r\n  }\r\n</style>";

    [Inject]
    private IJSRuntime JsInterop { get; set; }

    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public string HelpText { get; set; }
    [Parameter]
    public string SubTitle { get; set; } = string.Empty;
    /// <summary>
    /// Pipe-separated list that becomes one badge per segment while the card is collapsed. For
    /// example "A|B" yields two badges, and the default empty string still yields one empty badge,
    /// because Split returns a single element for it.
    /// </summary>
    [Parameter]
    public string SelectedItems { get; set; } = string.Empty;
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public string StatusString { get; set; } = string.Empty;
    [Parameter]
    public bool NextButtonVisible { get; set; } = true;
    [Parameter]
    public bool IsNextButtonEnabled { get; set; }
    [Parameter]
    public bool CloseOnNextClick { get; set; } = true;
    [Parameter]
    public bool OpenOnFirstRender { get; set; } = true;
    [Parameter]
    public EventCallback Finished { get; set; }
    [Parameter]
    public bool HasDeleteButton { get; set; }
    [Parameter]
    public bool HideEdit { get; set; }
    [Parameter]
    public bool ShowInvalidBadge { get; set; }
    [Parameter]
    public bool ShowValidBadge { get; set; }
    [Parameter]
    public bool ShowStatusBadge { get; set; }
    [Parameter]
    public bool IsLoadingNext { get; set; }

    private bool _defaultClosed = false;
    [Parameter]
    public bool DefaultClosed
    {
        get
        {
            return _defaultClosed;
        }
        // Runs on every parameter assignment, but acts only when the value changes, so a parent
        // re-render that passes the same value leaves the card as it is. False reopens the card.
        // True closes it only if open, and closing also raises Finished. Open and Close are
        // started here without being awaited.
        set
        {
            if (_defaultClosed == value)
            {
                return;
            }

            _defaultClosed = value;

            if (value is true)
            {
                if (IsOpen is true)
                {
                    Close();
                }
            }
            else
            {
                Open();
            }
        }
    }

    [Parameter]
    public EventCallback OnDeleteClick { get; set; }
    [Parameter]
    public EventCallback OnEditClick { get; set; }
    [Parameter]
    public string CardBodyId { get; set; }
    /// <summary>
    /// Starts true, so the body and Next button count as shown before Open is ever called; the
    /// header reads it to show selected-item badges and the Edit button only when it is false.
    /// </summary>
    public bool IsOpen { get; private set; } = true;

    /// <summary>
    /// Set by the reference capture in RenderCardContent, so it is null until the first render has
    /// run; Open and Close use null-conditional calls and before then only change IsOpen.
    /// </summary>
    private TelerikAnimationContainer AnimationContainerRef { get; set; }

    private bool EditClicked { get; set; } = false;

    /// <summary>
    /// Acts on the first render only, and only when OpenOnFirstRender is set; by this point the
    /// container reference has been captured, so ShowAsync reaches the animation container.
    /// </summary>
    protected override void OnAfterRender(bool isFirstRender)
    {
        if (isFirstRender is true && OpenOnFirstRender == true)
        {
            Open();
        }
    }

    /// <summary>
    /// Sets IsLoadingNext so the header shows a spinner. Depending on CloseOnNextClick it then
    /// either collapses the card, which raises Finished inside Close, or raises Finished directly
    /// and leaves the card open. It clears the flag when that completes.
    /// </summary>
    private async void OnNextClicked()
    {
        IsLoadingNext = true;
        EditClicked = false;

        if (CloseOnNextClick is true)
        {
            await Close();
        }
        else
        {
            await OnFinished();
        }
        IsLoadingNext = false;
        // Because this handler is async void, the event callback that invoked it finishes at the
        // first await, so the render it triggers happens while the spinner is still set; this
        // explicit call renders the cleared flag and the new IsOpen.
        StateHasChanged();
    }

    /// <summary>
    /// The Edit button exists only while the card is collapsed. The parent's OnEditClick runs
    /// first, if bound, and the card reopens afterwards.
    /// </summary>
    private async void OnEditClicked()
    {
        EditClicked = true;

        if (OnEditClick.HasDelegate is true)
        {
            await OnEditClick.InvokeAsync();
        }

        Open();
    }

    /// <summary>
    /// Only updates IsOpen and asks the container to show; it raises no event and does not request
    /// a render itself.
    /// </summary>
    private async Task Open()
    {
        IsOpen = true;
        AnimationContainerRef?.ShowAsync();
    }

    /// <summary>
    /// Marks the card collapsed, hides the container and then raises Finished, so both closing
    /// paths, Next with CloseOnNextClick and DefaultClosed changing to true, notify the parent.
    /// </summary>
    private async Task Close()
    {
        IsOpen = false;
        AnimationContainerRef?.HideAsync();
        await OnFinished();
    }
    /// <summary>
    /// Only forwards to OnDeleteClick when the parent bound one; the card's open state is left as
    /// it is.
    /// </summary>
    private async void Delete()
    {
        if (OnDeleteClick.HasDelegate is true)
        {
            await OnDeleteClick.InvokeAsync();
        }
    }

    /// <summary>
    /// Raised only when the parent bound a delegate; awaiting it makes Close and the Next handler
    /// wait for the parent's handler to finish.
    /// </summary>
    private async Task OnFinished()
    {
        if (Finished.HasDelegate is true)
        {
            await Finished.InvokeAsync();
        }
    }

    /// <summary>
    /// Root structure: a flex-center div holding a full-width TelerikCard whose content comes from
    /// RenderCardContent, followed by the style block. The sequence numbers are fixed literals, so
    /// the renderer can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex-center");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "Width", "100%");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderCardContent);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(90, "\r\n\r\n");
        builder.AddMarkupContent(91, CardStyles);
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        // The header sits outside the animation container, so it stays visible in both states;
        // only the body below is zoomed in and out.
        builder.OpenComponent<CardHeader>(5);
        builder.AddAttribute(6, "Class", "card-header-padding k-hbox justify-content-between");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderHeader);
        builder.CloseComponent();
        builder.AddMarkupContent(70, "\r\n\r\n    ");

        builder.OpenComponent<TelerikAnimationContainer>(71);
        builder.AddAttribute(72, "AnimationDuration", 300);
        builder.AddAttribute(73, "AnimationType", AnimationType.ZoomOut);
        builder.AddAttribute(74, "ParentInlineStyle", "display: block; position: relative;z-index: 50;");
        builder.AddAttribute(75, "ChildContent", (RenderFragment)RenderAnimatedBody);
        // Stores the container instance so Open and Close can call ShowAsync and HideAsync on it.
        builder.AddComponentReferenceCapture(89, container => AnimationContainerRef = (TelerikAnimationContainer)container);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardTitle>(8);
        builder.AddAttribute(9, "Class", "cardTitle");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderTitle);
        builder.CloseComponent();
    }

    private void RenderTitle(RenderTreeBuilder builder)
    {
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "row");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-12");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "style", "float:left;");
        builder.OpenElement(17, "div");
        builder.OpenElement(18, "strong");
        builder.AddContent(19, Title);
        builder.CloseElement();
        builder.CloseElement();
        // With the default empty SubTitle this second line is not rendered.
        if (!string.IsNullOrEmpty(SubTitle))
        {
            builder.OpenElement(20, "div");
            builder.AddContent(21, SubTitle);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(22, "\r\n            ");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "style", "float: left;");
        // While collapsed, the header summarises the card with a badge for each SelectedItems
        // segment, each followed by a non-breaking-space spacer.
        if (IsOpen is false)
        {
            builder.AddMarkupContent(25, "&nbsp;&nbsp;\r\n");
            foreach (var item in SelectedItems.Split("|", StringSplitOptions.None))
            {
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", "badge l-notification-card-badge");
                builder.AddContent(28, item);
                builder.CloseElement();
                builder.AddMarkupContent(29, "<span>&nbsp;</span>");
            }
        }
        // Spinner shown while IsLoadingNext is true, whether the Next handler set it or the parent
        // passed it in.
        if (IsLoadingNext is true)
        {
            builder.AddMarkupContent(30, "<span>&nbsp;</span><span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></span>");
        }
        // The Invalid, Valid and status badges are checked independently, so any combination of
        // them can appear side by side, each padded with spacer spans.
        if (ShowInvalidBadge is true)
        {
            builder.AddMarkupContent(31, "<span>&nbsp;</span>");
            builder.OpenElement(32, "span");
            builder.AddAttribute(33, "class", "badge l-notification-card-badge-error");
            builder.AddAttribute(34, "style", "color:white");
            builder.OpenComponent<TelerikFontIcon>(35);
            builder.AddAttribute(36, "Icon", (FontIcon?)FontIcon.XCircle);
            builder.CloseComponent();
            builder.AddContent(37, "\u00A0Invalid");
            builder.CloseElement();
            builder.AddMarkupContent(38, "<span>&nbsp;</span>");
        }
        if (ShowValidBadge is true)
        {
            builder.AddMarkupContent(39, "<span>&nbsp;</span>");
            builder.OpenElement(40, "span");
            builder.AddAttribute(41, "class", "badge l-notification-card-badge-success");
            builder.AddAttribute(42, "style", "color:white");
            builder.OpenComponent<TelerikFontIcon>(43);
            builder.AddAttribute(44, "Icon", (FontIcon?)FontIcon.CheckCircle);
            builder.CloseComponent();
            builder.AddContent(45, "\u00A0Valid");
            builder.CloseElement();
            builder.AddMarkupContent(46, "<span>&nbsp;</span>");
        }
        // Shows StatusString after a leading non-breaking space; the text is added as content, so
        // it is encoded rather than treated as markup.
        if (ShowStatusBadge is true)
        {
            builder.AddMarkupContent(47, "<span>&nbsp;</span>");
            builder.OpenElement(48, "span");
            builder.AddAttribute(49, "class", "badge bg-warning");
            builder.AddAttribute(50, "style", "color:white");
            builder.AddContent(51, "\u00A0");
            builder.AddContent(52, StatusString);
            builder.CloseElement();
            builder.AddMarkupContent(53, "<span>&nbsp;</span>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(54, "\r\n            ");

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "style", "float:right;");
        builder.OpenElement(57, "div");
        // Edit needs the card collapsed and HideEdit unset, while Delete depends only on
        // HasDeleteButton and therefore appears in both states.
        if (IsOpen is false && HideEdit is false)
        {
            builder.OpenComponent<TelerikButton>(58);
            builder.AddAttribute(59, "Class", "k-flat");
            builder.AddAttribute(60, "Icon", (object)FontIcon.Pencil);
            builder.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEditClicked));
            builder.AddAttribute(62, "ChildContent", (RenderFragment)(content => content.AddContent(63, "Edit")));
            builder.CloseComponent();
        }
        if (HasDeleteButton is true)
        {
            builder.OpenComponent<TelerikButton>(64);
            builder.AddAttribute(65, "Class", "k-flat");
            builder.AddAttribute(66, "Icon", (object)FontIcon.Trash);
            builder.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(content => content.AddContent(69, "Delete")));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderAnimatedBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardBody>(76);
        // The parent's ChildContent goes inside CardBody, which is inside the animation container,
        // so it hides and shows together with the Next button.
        builder.AddAttribute(77, "ChildContent", (RenderFragment)(content => content.AddContent(78, ChildContent)));
        builder.CloseComponent();
        builder.AddMarkupContent(79, "\r\n      ");

        builder.OpenComponent<CardActions>(80);
        builder.AddAttribute(81, "Layout", CardActionsLayout.Center);
        builder.AddAttribute(82, "ChildContent", (RenderFragment)RenderActions);
        builder.CloseComponent();
    }

    private void RenderActions(RenderTreeBuilder builder)
    {
        // NextButtonVisible controls whether the button exists at all, while IsNextButtonEnabled
        // only controls whether it can be clicked.
        if (NextButtonVisible is true)
        {
            builder.OpenComponent<TelerikButton>(83);
            builder.AddAttribute(84, "Class", "k-button-primary");
            builder.AddAttribute(85, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNextClicked));
            builder.AddAttribute(86, "Enabled", (object)IsNextButtonEnabled);
            builder.AddAttribute(87, "ChildContent", (RenderFragment)(content => content.AddContent(88, "Next")));
            builder.CloseComponent();
        }
    }
}
