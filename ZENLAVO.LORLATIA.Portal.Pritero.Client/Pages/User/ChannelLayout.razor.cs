/*
 * Renders a channel-scoped page layout by building the render tree by hand. Once the channel is
 * loaded, it wraps the header, main body and footer in the Telerik root component. Otherwise it
 * shows either an "unavailable" message or a loading spinner. The values it reads
 * (IsChannelLoaded, ChannelDisabledOrInactive, ChannelFailedToLoad, Channel, ChannelID, MainStyle,
 * Body) are inherited from ChannelLayoutBase. BuildChannelContent supplies the root component's
 * child content and cascades the channel to the page body.
 */
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// This layout is itself nested inside TelerikLayout, so its output renders within that outer
    /// layout.
    /// </summary>
    [Layout(typeof(TelerikLayout))]
    public class ChannelLayout : ChannelLayoutBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // These three branches are exclusive and checked in order, so a loaded channel always
            // wins over the disabled flag.
            if (IsChannelLoaded)
            {
                // Sequence numbers are fixed constants per call site; Blazor's diffing relies on
                // them staying stable across renders.
                builder.OpenComponent<TelerikRootComponent>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildChannelContent);
                builder.CloseComponent();
            }
            else if (ChannelDisabledOrInactive)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "row justify-content-center align-self-center");
                builder.AddMarkupContent(24, "\r\n    Channel '");
                builder.AddContent(25, ChannelID);
                builder.AddMarkupContent(26, "' not available.\r\n  ");
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(27, "<br>\r\n  ");
                builder.AddMarkupContent(28, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n    <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
            }

            // This check stands apart from the branches above, so the "not found" message can
            // render alongside the spinner or the disabled message.
            if (ChannelFailedToLoad)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "row justify-content-center align-self-center");
                builder.AddMarkupContent(31, "\r\n    Channel '");
                builder.AddContent(32, ChannelID);
                builder.AddMarkupContent(33, "' not found. Please verify the URL and try again.\r\n  ");
                builder.CloseElement();
            }
        }

        void BuildChannelContent(RenderTreeBuilder content)
        {
            content.OpenElement(2, "div");
            content.AddAttribute(3, "id", "l-header");
            // Header is dereferenced without null checks, so Channel and GlobalStyle must be set
            // whenever IsChannelLoaded is true. The MarkupString cast emits the header as raw HTML
            // rather than encoded text.
            content.AddContent(4, (MarkupString)Channel.GlobalStyle.Header);
            content.AddMarkupContent(5, "\r\n      ");
            // The null-conditional access means a missing Styling yields an empty style element
            // instead of an exception.
            content.AddContent(6, (MarkupString)("<style type='text/css' media='screen'>" + Channel?.GlobalStyle?.Styling + "</style>"));
            content.AddMarkupContent(7, "\r\n      <div class=\"l-page-menu-bar\"></div>");
            content.CloseElement();
            content.AddMarkupContent(8, "\r\n    <div id=\"main-header-spacer\"></div>\r\n    ");

            content.OpenElement(9, "div");
            content.AddAttribute(10, "id", "l-main");
            content.AddAttribute(11, "style", MainStyle);
            content.OpenComponent<CascadingValue<ChannelStyleDto>>(12);
            content.AddAttribute(13, "Name", "Channel");
            content.AddAttribute(14, "Value", Channel);
            // IsFixed makes descendants read Channel once, so later replacing the Channel
            // reference does not update the body.
            content.AddAttribute(15, "IsFixed", true);
            // Body renders inside the cascading value, so pages can receive the channel through a
            // cascading parameter named "Channel".
            content.AddAttribute(16, "ChildContent", (RenderFragment)(body => body.AddContent(17, Body)));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(18, "\r\n    ");

            content.OpenElement(19, "div");
            content.AddAttribute(20, "id", "l-footer");
            // The footer, like the header, is inserted as raw markup.
            content.AddContent(21, (MarkupString)Channel.GlobalStyle.Footer);
            content.CloseElement();
        }
    }
}
