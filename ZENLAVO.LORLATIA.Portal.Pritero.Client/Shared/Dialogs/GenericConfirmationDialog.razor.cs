/*
 * Renders a modal yes/no dialog and reports the user's choice to the parent through the Finished
 * callback. The render method builds a window whose Visible flag follows IsVisible and shows Title
 * and Content. The deny button and the window's Close action call OnButton_Click with false, and
 * the confirm button calls it with true. OnButton_Click hides the dialog locally and then invokes
 * Finished with that value, so the parent receives true only from the confirm button. While
 * ProcessingMessage is non-empty, the confirm button is disabled and shows a spinner with that
 * message instead of the Confirm text.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    public class GenericConfirmationDialog : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
        {
            // The style block is emitted ahead of the window so that the responsive-window class,
            // given to the window below, caps its width at 1000px while still allowing 100% of
            // narrower containers.
            __builder3.AddMarkupContent(0, "<style>\r\n  .responsive-window {\r\n    width: 100%;\r\n    max-width: 1000px;\r\n  }\r\n</style>\r\n\r\n");
            __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikWindow>(1);
            // Modal is fixed to true, so the page behind stays blocked while the window is shown.
            // Visible is fed only from IsVisible, with no change callback.
            __builder3.AddAttribute(2, "Modal", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder3.AddAttribute(3, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsVisible));
            __builder3.AddAttribute(4, "Class", "responsive-window");
            __builder3.AddAttribute(5, "WindowTitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(6, "strong");
                __builder4.AddContent(7, Title);
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(8, "WindowContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(9, "div");
                __builder4.AddAttribute(10, "class", "row form-group");
                __builder4.OpenElement(11, "div");
                __builder4.AddAttribute(12, "class", "col-12");
                __builder4.AddContent(13, Content);
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(14, "\r\n    ");
                __builder4.OpenElement(15, "div");
                __builder4.AddAttribute(16, "class", "row form-group");
                __builder4.OpenElement(17, "div");
                __builder4.AddAttribute(18, "class", "col-12");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(19);
                // The deny button reports false. The Close action in WindowActions does the same,
                // so closing the window from its title bar counts as a refusal.
                __builder4.AddAttribute(20, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(false))));
                __builder4.AddAttribute(21, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.AddContent(22, Deny);
                }
                ));
                __builder4.CloseComponent();
                __builder4.AddMarkupContent(23, "\r\n        ");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(24);
                __builder4.AddAttribute(25, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(true))));
                // Enabled is the inverse of having a processing message. With ProcessingMessage
                // set to Saving, the button is disabled and reads Saving...; with null or empty,
                // it is enabled and shows Confirm.
                __builder4.AddAttribute(26, "Enabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(String.IsNullOrEmpty(ProcessingMessage)));
                __builder4.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    // The same IsNullOrEmpty test chooses the button body, so the disabled state
                    // and the spinner always switch together.
                    if (!String.IsNullOrEmpty(ProcessingMessage))
                    {
                        __builder5.AddMarkupContent(28, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
                        __builder5.AddMarkupContent(29, "<span>&nbsp;</span>\r\n            ");
                        __builder5.OpenElement(30, "span");
                        __builder5.AddContent(31, ProcessingMessage);
                        // The ellipsis is added as separate content, so a message that already
                        // ends in dots shows them twice.
                        __builder5.AddContent(32, "...");
                        __builder5.CloseElement();
                    }
                    else
                    {
                        __builder5.OpenElement(33, "span");
                        __builder5.AddContent(34, Confirm);
                        __builder5.CloseElement();
                    }
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(35, "WindowActions", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<Telerik.Blazor.Components.WindowAction>(36);
                __builder4.AddAttribute(37, "Name", "Close");
                __builder4.AddAttribute(38, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(false))));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }

        /// <summary>
        /// Receives true for confirm, and false for deny or the Close action. It is invoked after
        /// IsVisible has already been set to false.
        /// </summary>
        [Parameter]
        public EventCallback<bool> Finished { get; set; }

        /// <summary>
        /// The parent sets this to non-empty while its own work runs. It disables the confirm
        /// button and replaces the button label with a spinner and this text.
        /// </summary>
        [Parameter]
        public string ProcessingMessage { get; set; }

        /// <summary>
        /// Sets IsVisible to false before invoking Finished, so the next render hides the window
        /// even before the parent reacts. The returned task completes when the parent's handler
        /// does. Since IsVisible is a parameter, a parent render that passes true again reopens the
        /// window.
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
        /// Content, Deny and Confirm have defaults that are used when the parent omits them. Title
        /// has no default, so the header stays empty unless the parent sets it.
        /// </summary>
        [Parameter]
        public string Content { get; set; } = "Are you sure?";

        [Parameter]
        public string Deny { get; set; } = "Cancel";

        [Parameter]
        public string Confirm { get; set; } = "Ok";
    }
}
