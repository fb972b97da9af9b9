// Stand-in for Telerik UI for Blazor, written from this project's callers.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// Renders a Blazor EditForm over the model with slots for validation, items and buttons, and
    /// turns each field change into an OnUpdate callback. FormItem and TelerikValidationMessage
    /// wrap plain Blazor markup in Telerik class names.
    /// </summary>
    public class FormUpdateEventArgs
    {
        /// <summary>
        /// The object whose field changed.
        /// </summary>
        public object Model { get; set; }
    }

    /// <summary>
    /// An edit form over <see cref="Model"/>: validation, items, then buttons. A submit button
    /// validates and raises <see cref="OnValidSubmit"/> or <see cref="OnInvalidSubmit"/>; each
    /// field change raises <see cref="OnUpdate"/>.
    /// </summary>
    public class TelerikForm : TelerikComponentBase, IDisposable
    {
        private EditContext _editContext;

        [Parameter] public RenderFragment FormButtons { get; set; }

        [Parameter] public RenderFragment FormItems { get; set; }

        [Parameter] public RenderFragment FormValidation { get; set; }

        [Parameter] public object Model { get; set; }

        [Parameter] public EventCallback<EditContext> OnInvalidSubmit { get; set; }

        [Parameter] public EventCallback<FormUpdateEventArgs> OnUpdate { get; set; }

        [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }

        protected override void OnParametersSet()
        {
            if (_editContext?.Model != Model)
            {
                Dispose();
                _editContext = new EditContext(Model);
                _editContext.OnFieldChanged += FieldChanged;
            }
        }

        private void FieldChanged(object sender, FieldChangedEventArgs e)
            => _ = InvokeAsync(() => OnUpdate.InvokeAsync(new FormUpdateEventArgs { Model = e.FieldIdentifier.Model }));

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", _editContext);
            builder.AddAttribute(2, "class", "k-form");
            builder.AddAttribute(3, "OnValidSubmit", OnValidSubmit);
            builder.AddAttribute(4, "OnInvalidSubmit", OnInvalidSubmit);
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.AddContent(0, FormValidation);
                // Without FormButtons no button is rendered, and without FormItems the layout
                // stays empty. Telerik's form instead adds a Submit button and generates editors
                // for the model's fields.
                form.OpenElement(1, "div");
                form.AddAttribute(2, "class", "k-form-layout");
                form.AddContent(3, FormItems);
                form.CloseElement();
                form.OpenElement(4, "div");
                form.AddAttribute(5, "class", "k-form-buttons");
                form.AddContent(6, FormButtons);
                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        public void Dispose()
        {
            if (_editContext != null)
            {
                _editContext.OnFieldChanged -= FieldChanged;
            }
        }
    }

    /// <summary>
    /// One field of a form, rendered through its template.
    /// </summary>
    public class FormItem : TelerikComponentBase
    {
        [Parameter] public string Field { get; set; }

        [Parameter] public RenderFragment Template { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-form-field");
            builder.AddAttribute(2, "data-field", Field);
            builder.AddContent(3, Template);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// The validation messages of the field <see cref="For"/> names.
    /// </summary>
    public class TelerikValidationMessage<TValue> : TelerikComponentBase
    {
        [Parameter] public Expression<Func<TValue>> For { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "For", For);
            builder.AddAttribute(2, "class", "k-form-error k-invalid-msg");
            builder.CloseComponent();
        }
    }
}
