/*
 * Lets the user pick one string from a filterable combo box in a modal window and returns the pick
 * to the parent through Finished. The combo box is fed from Options and is two-way bound to the
 * private SelectedValue, which starts as an empty string. OnButton_Click sends SelectedValue to
 * Finished for Ok, and an empty string for Cancel or the Close action. As a result, the parent
 * gets an empty string both for a cancel and for an Ok with nothing picked. This dialog never
 * changes IsVisible itself, so visibility is left entirely to the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    public class GenericSelectionDialog : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
        {
            __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikWindow>(0);
            __builder3.AddAttribute(1, "Modal", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder3.AddAttribute(2, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsVisible));
            // The width is set as a fixed 1000px value on the window itself, not through a CSS
            // class with a maximum width as in the other dialogs.
            __builder3.AddAttribute(3, "Width", "1000px");
            __builder3.AddAttribute(4, "WindowTitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(5, "strong");
                __builder4.AddContent(6, Title);
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(7, "WindowContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenElement(8, "div");
                __builder4.AddAttribute(9, "class", "row form-group");
                __builder4.OpenElement(10, "div");
                __builder4.AddAttribute(11, "class", "col-12");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikComboBox<string, string>>(12);
                // Options is passed as the data source, so an empty list leaves nothing to choose.
                // Filterable lets the user narrow the list by typing.
                __builder4.AddAttribute(13, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IEnumerable<string>>(Options));
                __builder4.AddAttribute(14, "Filterable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder4.AddAttribute(15, "Width", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("100%"));
                __builder4.AddAttribute(16, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(SelectedValue));
                // ValueChanged writes each chosen item back into SelectedValue, which completes
                // the two-way binding. ValueExpression names the same property so the combo box
                // can identify the bound field.
                __builder4.AddAttribute(17, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedValue = __value, SelectedValue))));
                __builder4.AddAttribute(18, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Expression<Func<System.String>>>(() => SelectedValue));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
                __builder4.AddMarkupContent(19, "\r\n        ");
                __builder4.OpenElement(20, "div");
                __builder4.AddAttribute(21, "class", "row form-group");
                __builder4.OpenElement(22, "div");
                __builder4.AddAttribute(23, "class", "col-12");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(24);
                // Cancel passes false, as the Close action does, which makes OnButton_Click report
                // an empty string.
                __builder4.AddAttribute(25, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(false))));
                __builder4.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.AddContent(27, "Cancel");
                }
                ));
                __builder4.CloseComponent();
                __builder4.AddMarkupContent(28, "\r\n                ");
                __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(29);
                // Ok passes true, which reports whatever SelectedValue holds at that moment. That
                // may still be the initial empty string.
                __builder4.AddAttribute(30, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(true))));
                __builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.AddContent(32, "Ok");
                }
                ));
                __builder4.CloseComponent();
                __builder4.CloseElement();
                __builder4.CloseElement();
            }
            ));
            __builder3.AddAttribute(33, "WindowActions", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<Telerik.Blazor.Components.WindowAction>(34);
                __builder4.AddAttribute(35, "Name", "Close");
                __builder4.AddAttribute(36, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnButton_Click(false))));
                __builder4.CloseComponent();
            }
            ));
            __builder3.CloseComponent();
        }

        [Parameter]
        public EventCallback<string> Finished { get; set; }

        /// <summary>
        /// Chooses the value to report: true sends SelectedValue, false sends string.Empty. For
        /// example, picking B and pressing Ok yields B, while picking B and then pressing Cancel
        /// yields an empty string. The window stays open until the parent sets IsVisible to false.
        /// </summary>
        public Task OnButton_Click(bool value)
        {
            if (value)
            {
                return Finished.InvokeAsync(SelectedValue);
            }
            else
            {
                return Finished.InvokeAsync(string.Empty);
            }
        }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Holds the current choice between renders. It is not a parameter, so the parent cannot
        /// preset it. It is never reset, so it keeps its value across reopenings of the same
        /// component instance.
        /// </summary>
        string SelectedValue { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to an empty list, so the combo box gets a non-null source unless the parent
        /// explicitly passes null.
        /// </summary>
        [Parameter]
        public List<string> Options { get; set; } = new List<string>();
    }
}
