/*
 * Renders a collapsible card for a file upload event, building the tree by hand with
 * RenderTreeBuilder. A clickable header and an animated details panel sit inside a TelerikCard.
 * Clicking the header raises Open with the group id or null. IsOpen only changes when the parent
 * passes a new value, and OnParametersSet then shows or hides the captured animation container.
 * The details panel is rendered only for errors or a long message, and the header's Error List
 * button raises Download with the event id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

public class FileUploadEventCard : ComponentBase
{
    /// <summary>
    /// Emitted as raw markup ahead of the card on every render, so these rules reach the Telerik
    /// elements and labels this component produces.
    /// </summary>
    private const string CardStyles =
        "<style>\r\n  .card-header-padding {\r\n    padding: 6px 16px;\r\n  }\r\n\r\n  .badge-display {\r\n    font-size: 12px;\r\n    display: inline;\r\n  }\r\n\r\n  .k-animation-container {\r\n    z-index: 0;\r\n  }\r\n\r\n  label {\r\n    cursor: inherit;\r\n  }\r\n\r\n</style>\r\n\r\n\r\n";

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public EventCallback<string> Open { get; set; }

    [Parameter]
    public EventCallback<string> Download { get; set; }

    [Parameter]
    public FileUploadChannelEventViewModel FileUploadEvent { get; set; }

    [Parameter]
    public bool IsOpen { get; set; } = false;
    private TelerikAnimationContainer AnimationContainerRef { get; set; }

    public string ExpandIcon => IsOpen ? "arrow-chevron-down" : "arrow-chevron-right";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers rise from 0 to 52 across all the render methods and stay fixed per
        // source position, which Blazor's diffing relies on; reusing or reordering them can make
        // updates patch the wrong nodes.
        builder.AddMarkupContent(0, CardStyles);
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "flex-center");
        builder.OpenComponent<TelerikCard>(3);
        builder.AddAttribute(4, "Width", "100%");
        builder.AddAttribute(5, "ChildContent", new RenderFragment(RenderCardContent));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderCardContent(RenderTreeBuilder card)
    {
        card.OpenElement(6, "div");
        // The lambda reads FileUploadEvent when the click happens, so the id sent is taken from
        // the parameter value current at that moment.
        card.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
            args => OnClickOpenHandler(args, FileUploadEvent.SubmittalFileUploadGroupId)));
        card.AddAttribute(8, "class", "w-100 h-100");
        card.AddAttribute(9, "style", "cursor: pointer;");
        card.OpenComponent<CardHeader>(10);
        card.AddAttribute(11, "Class", "justify-content-between card-header-padding");
        card.AddAttribute(12, "ChildContent", new RenderFragment(RenderHeaderContent));
        card.CloseComponent();
        card.CloseElement();
        card.AddMarkupContent(35, "\r\n      ");
        card.OpenComponent<TelerikAnimationContainer>(36);
        card.AddAttribute(37, "AnimationDuration", 300);
        card.AddAttribute(38, "AnimationType", AnimationType.ZoomOut);
        card.AddAttribute(39, "ParentInlineStyle", "display: block; position: relative;");
        card.AddAttribute(40, "ChildContent", new RenderFragment(RenderDetails));
        // The reference is assigned only after this render completes, so it is still null during
        // the first OnParametersSet.
        card.AddComponentReferenceCapture(52, reference => AnimationContainerRef = (TelerikAnimationContainer)reference);
        card.CloseComponent();
    }

    private void RenderHeaderContent(RenderTreeBuilder header)
    {
        header.OpenElement(13, "div");
        header.AddAttribute(14, "class", "row justify-content-start");
        header.OpenElement(15, "div");
        header.AddAttribute(16, "class", "align-self-center");
        header.OpenComponent<TelerikButton>(17);
        header.AddAttribute(18, "Class", "k-flat");
        // The chevron points down while open and right while closed, recomputed on each render
        // from IsOpen.
        object icon = IsOpen ? FontIcon.ChevronDown : FontIcon.ChevronRight;
        header.AddAttribute(19, "Icon", icon);
        header.CloseComponent();
        header.CloseElement();
        header.AddMarkupContent(20, "\r\n            ");
        header.OpenElement(21, "div");
        header.AddAttribute(22, "class", "row justify-content-between align-content-center");
        header.AddAttribute(23, "style", "width: calc(100% - 38px);");
        header.OpenElement(24, "div");
        header.AddAttribute(25, "class", "col-10 col-md-11");
        header.AddContent(26, ChildContent);
        header.CloseElement();

        // The download button appears only when the event has at least one error.
        if (FileUploadEvent.Errors.Count > 0)
        {
            header.OpenElement(27, "div");
            header.AddAttribute(28, "class", "col-2 col-md-1 text-right px-0");
            header.OpenElement(29, "button");
            header.AddAttribute(30, "type", "button");
            header.AddAttribute(31, "class", "btn btn-outline-secondary btn-sm");
            header.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                args => OnClickDownloadHandler(args, FileUploadEvent.Id)));
            // Stopping propagation keeps a download click from also reaching the outer div's
            // onclick, which would otherwise raise Open and toggle the card.
            header.AddEventStopPropagationAttribute(33, "onclick", true);
            header.AddMarkupContent(34, "<span class=\"oi oi-cloud-download\"></span> Error List\r\n                  ");
            header.CloseElement();
            header.CloseElement();
        }

        header.CloseElement();
        header.CloseElement();
    }

    private void RenderDetails(RenderTreeBuilder details)
    {
        // A body is rendered only when there is something extra to show: for example, a
        // 25-character message with no errors produces an empty animation container.
        if (FileUploadEvent.Errors?.Count > 0 || FileUploadEvent.Message.Length > 30)
        {
            details.OpenComponent<CardBody>(41);
            details.AddAttribute(42, "ChildContent", new RenderFragment(RenderDetailsBody));
            details.CloseComponent();
        }
    }

    private void RenderDetailsBody(RenderTreeBuilder body)
    {
        // Messages of 30 characters or fewer are left out of the body; a 31-character message is
        // shown here.
        if (FileUploadEvent.Message.Length > 30)
        {
            body.OpenElement(43, "label");
            body.AddMarkupContent(44, "<strong>Message:</strong> ");
            body.AddContent(45, FileUploadEvent.Message);
            body.CloseElement();
        }

        if (FileUploadEvent.Errors?.Count > 0)
        {
            body.AddMarkupContent(46, "<h5>Errors</h5>\r\n            ");
            body.OpenElement(47, "div");
            body.AddAttribute(48, "class", "col-12");
            // Each error gets its own label; all of them share sequence 49 because they come from
            // the same source position inside the loop.
            foreach (string error in FileUploadEvent.Errors)
            {
                body.OpenElement(49, "label");
                body.AddAttribute(50, "class", "mb-2");
                body.AddContent(51, error);
                body.CloseElement();
            }
            body.CloseElement();
        }
    }

    protected override void OnParametersSet()
    {
        // The null-conditional calls skip the animation before the reference is captured. The
        // returned tasks are not awaited, so this returns before the animation ends.
        if (IsOpen)
        {
            AnimationContainerRef?.ShowAsync();
        }
        else
        {
            AnimationContainerRef?.HideAsync();
        }
    }

    private async void OnClickOpenHandler(MouseEventArgs args, string id)
    {
        // Sends the group id when closed and null when open, so a receiver can tell an expand
        // request from a collapse request.
        if (!IsOpen)
        {
            await Open.InvokeAsync(id);
        }
        else
        {
            await Open.InvokeAsync(null);
        }
    }

    private async void OnClickDownloadHandler(MouseEventArgs args, string id)
    {
        // Forwards the event's Id, not the group id used by Open.
        await Download.InvokeAsync(id);
    }
}
