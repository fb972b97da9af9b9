/*
 * Shows a modal window with a ten-row text area prefilled from Content, and hands the edited text
 * to the parent when Save is pressed. Every change and every keystroke in the text area runs
 * InputChanged, which writes the current text back into Content, so SaveClicked passes Finished
 * the latest text. Save leaves IsVisible untouched, leaving it to the parent to hide the dialog.
 * The window's Close action instead hides the window locally and invokes CloseWindow if the parent
 * supplied one.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    public class GenericInputDialog : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
        {
            __builder3.AddMarkupContent(0, "<style>\r\n  .responsive-window {\r\n    width: 100%;\r\n    max-width: 1000px;\r\n  }\r\n</style>\r\n\r\n");
            __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikWindow>(1);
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
                // The text area has no two-way binding. Content is written as its body, and the
                // handlers below copy edits back into Content.
                __builder4.OpenElement(13, "textarea");
                __builder4.AddAttribute(14, "rows", "10");
                __builder4.AddAttribute(15, "style", "width: 100%; border-top-width: 1.1px;");
                // Both onchange and oninput call InputChanged. Content is therefore updated on
                // each keystroke and again when the field reports a committed change.
                __builder4.AddAttribute(16, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, InputChanged));
                __builder4.AddAttribute(17, "oninput", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, InputChanged));
                __builder4.AddContent(18, Content);
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(19, "\r\n\r\n    ");
                __builder4.OpenElement(20, "div");
                __builder4.AddAttribute(21, "class", "row form-group");
                __builder4.OpenElement(22, "div");
                __builder4.AddAttribute(23, "class", "col-12");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(24);
                // Save reports Content through Finished but changes neither IsVisible nor
                // CloseWindow.
                __builder4.AddAttribute(25, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveClicked)));
                __builder4.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.AddContent(27, "Save");
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(28, "WindowActions", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<Telerik.Blazor.Components.WindowAction>(29);
                __builder4.AddAttribute(30, "Name", "Close");
                // The title-bar Close action is the only caller of CloseClicked.
                __builder4.AddAttribute(31, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseClicked)));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Seeds the text area, then holds the user's edits; Finished receives this value.
        /// </summary>
        [Parameter]
        public string Content { get; set; }

        [Parameter]
        public EventCallback<string> Finished { get; set; }

        /// <summary>
        /// Optional callback. It is invoked only from the Close action and is skipped when the
        /// parent has not set it.
        /// </summary>
        [Parameter]
        public EventCallback CloseWindow { get; set; }

        /// <summary>
        /// Converts the event's value to a string and stores it in Content, replacing the previous
        /// text as a whole.
        /// </summary>
        private void InputChanged(Microsoft.AspNetCore.Components.ChangeEventArgs args)
        {
            Content = args.Value.ToString();
        }

        /// <summary>
        /// Hands Content to the parent as it stands. If the user never edited the text, this is the
        /// same value the parent passed in.
        /// </summary>
        private Task SaveClicked()
        {
            return Finished.InvokeAsync(Content);
        }

        /// <summary>
        /// Hides the window locally first. It then invokes CloseWindow with a null argument, but
        /// only when a delegate is attached; otherwise it returns a completed task, so the caller
        /// still gets something to await.
        /// </summary>
        private Task CloseClicked()
        {
            IsVisible = false;

            if (CloseWindow.HasDelegate)
            {
                return CloseWindow.InvokeAsync(null);
            }

            return Task.CompletedTask;
        }
    }
}
