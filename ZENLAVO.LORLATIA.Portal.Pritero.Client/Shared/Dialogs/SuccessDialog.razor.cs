/*
 * Shows a modal message window with a title, a text label and a single Ok button, and tells the
 * parent when the window has been dismissed. The Ok button and the window's Close action both call
 * OnButton_Click with true, which hides the window and invokes Finished. The parent therefore
 * receives true on every dismissal. VisibleChanged is also wired back into IsVisible, so a
 * visibility change raised by the window itself updates the local flag.
 */
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;


namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    public class SuccessDialog : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
        {
            __builder3.AddMarkupContent(0, "<style>\r\n  .responsive-window {\r\n    width: 100%;\r\n    max-width: 1000px;\r\n  }\r\n</style>\r\n\r\n");
            __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikWindow>(1);
            __builder3.AddAttribute(2, "Modal", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder3.AddAttribute(3, "Class", "responsive-window");
            __builder3.AddAttribute(4, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsVisible));
            // The two-way binding on Visible lets the window write its own visibility changes into
            // IsVisible. This is the only dialog here that takes that callback.
            __builder3.AddAttribute(5, "VisibleChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsVisible = __value, IsVisible))));
            __builder3.AddAttribute(6, "WindowTitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(7, "strong");
                __builder4.AddContent(8, Title);
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(9, "WindowContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(10, "div");
                __builder4.AddAttribute(11, "class", "row form-group");
                __builder4.OpenElement(12, "div");
                __builder4.AddAttribute(13, "class", "col-12");
                __builder4.OpenElement(14, "label");
                // Content is added as text inside a label, so any markup in it is encoded and
                // displayed literally rather than rendered.
                __builder4.AddContent(15, Content);
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(16, "\r\n    ");
                __builder4.OpenElement(17, "div");
                __builder4.AddAttribute(18, "class", "row form-group");
                __builder4.OpenElement(19, "div");
                __builder4.AddAttribute(20, "class", "col-12");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(21);
                // Ok passes true. No path passes false, so Finished carries no real choice and
                // only signals that the dialog was closed.
                __builder4.AddAttribute(22, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(true))));
                __builder4.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.AddContent(24, "Ok");
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(25, "WindowActions", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<Telerik.Blazor.Components.WindowAction>(26);
                __builder4.AddAttribute(27, "Name", "Close");
                // The Close action also passes true, so it behaves exactly like Ok.
                __builder4.AddAttribute(28, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(true))));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }

        /// <summary>
        /// Invoked once per click of Ok or Close, always with true, after IsVisible has been
        /// cleared.
        /// </summary>
        [Parameter]
        public EventCallback<bool> Finished { get; set; }

        /// <summary>
        /// Clears IsVisible before notifying the parent, so the next render hides the window. A
        /// parent render that passes true again reopens it.
        /// </summary>
        public Task OnButton_Click(bool value)
        {
            IsVisible = false;
            return Finished.InvokeAsync(value);
        }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Plain text for the label. Unlike the confirmation dialog, it has no default, so an
        /// omitted value leaves the label empty.
        /// </summary>
        [Parameter]
        public string Content { get; set; }
    }
}
