/*
 * Shows a modal window for editing a contact record, built in C# render-tree code rather than
 * markup. BuildRenderTree opens a TelerikWindow whose content and actions come from
 * BuildWindowContent and BuildWindowActions. The content wraps an EditForm over ContactModel, and
 * each input's ValueChanged callback writes straight into that model, so edits land in the
 * caller's object as they are typed. The dialog reports how it closed through Finished: true after
 * a valid submit, false from the Close action, with IsVisible set to false first in both cases.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Primitives;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    public class ContactInfoDialog : ComponentBase
    {

        [Parameter]
        public EventCallback<bool> Finished { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool IsVisible { get; set; }

        [Parameter]
        public FirmContactInfoViewModel ContactModel { get; set; }

        [Parameter]
        public string SaveErrorMessage { get; set;  }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikWindow>(0);
            builder.AddAttribute(1, "Width", "80%");
            builder.AddAttribute(2, "Modal", true);
            builder.AddAttribute(3, "Visible", IsVisible);
            // Copies the window's own visibility changes back into IsVisible so the next render
            // passes the window the value it reported.
            builder.AddAttribute(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { IsVisible = value; }));
            // The title is added as plain content, so Title is shown as text and not parsed as
            // markup.
            builder.AddAttribute(5, "WindowTitle", (RenderFragment)(title => title.AddContent(0, Title)));
            builder.AddAttribute(6, "WindowContent", (RenderFragment)BuildWindowContent);
            builder.AddAttribute(7, "WindowActions", (RenderFragment)BuildWindowActions);
            builder.CloseComponent();
        }

        private void BuildWindowContent(RenderTreeBuilder builder)
        {
            // The error banner is rendered only when SaveErrorMessage is non-empty. The form keeps
            // its fixed sequence number 4 whether or not the banner is present, which lets the
            // diff match the form across renders.
            if (!string.IsNullOrEmpty(SaveErrorMessage))
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "form-group");
                builder.AddAttribute(2, "style", "color: red;");
                builder.AddContent(3, SaveErrorMessage);
                builder.CloseElement();
            }

            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", ContactModel);
            // The EditForm invokes this callback only after validation of ContactModel succeeds;
            // invalid input leaves the dialog open.
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(OnValidSubmit)));
            // The EditContext argument is ignored; the lambda just returns BuildFormFields as the
            // fragment, so the fields bind to ContactModel directly.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
            builder.CloseComponent();
        }

        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Placed inside the EditForm so the data-annotation attributes on ContactModel drive
            // validation, with messages shown by the ValidationSummary below.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "k-validation-summary k-messagebox k-messagebox-error p-0");
            builder.AddAttribute(3, "role", "alert");
            builder.OpenComponent<ValidationSummary>(4);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "k-form-field");

            AddLabel(builder, 7, "Name");
            // Each field passes a setter for ValueChanged and a lambda naming the same property
            // for ValueExpression, which lets the input identify its field in the EditContext for
            // validation.
            AddTextBox(builder, 8, "ContactName", ContactModel.Name, value => ContactModel.Name = value, () => ContactModel.Name);

            AddLabel(builder, 9, "Title");
            AddTextBox(builder, 10, "ContactTitle", ContactModel.Title, value => ContactModel.Title = value, () => ContactModel.Title);

            AddLabel(builder, 11, "Address");
            AddTextBox(builder, 12, "ContactAddress", ContactModel.Address, value => ContactModel.Address = value, () => ContactModel.Address);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-4");
            AddLabel(builder, 17, "City");
            AddTextBox(builder, 18, "ContactCity", ContactModel.City, value => ContactModel.City = value, () => ContactModel.City);
            builder.CloseElement();

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-4");
            AddLabel(builder, 21, "State");
            AddTextBox(builder, 22, "ContactState", ContactModel.State, value => ContactModel.State = value, () => ContactModel.State);
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "col-4");
            AddLabel(builder, 25, "Zip");
            // A null mask means no Mask attribute is added at all; the Zip box uses only its
            // placeholder.
            AddMaskedTextBox(builder, 26, null, "Zip", ContactModel.Zip, value => ContactModel.Zip = value, () => ContactModel.Zip);
            builder.CloseElement();

            builder.CloseElement();

            AddLabel(builder, 27, "Phone Number");
            // In a Telerik mask, 0 marks a required digit, so this accepts ten digits after the
            // fixed +1 prefix.
            AddMaskedTextBox(builder, 28, "+1-000-000-0000", "Phone Number", ContactModel.PhoneNumber, value => ContactModel.PhoneNumber = value, () => ContactModel.PhoneNumber);

            AddLabel(builder, 29, "Email Address");
            AddTextBox(builder, 30, "ContactEmailAddress", ContactModel.EmailAddress, value => ContactModel.EmailAddress = value, () => ContactModel.EmailAddress);

            builder.CloseElement();

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "k-form-field");
            builder.AddAttribute(33, "style", "margin-top:5px;");
            builder.OpenComponent<TelerikButton>(34);
            builder.AddAttribute(35, "Class", "k-button-primary");
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Save")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildWindowActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(0);
            builder.AddAttribute(1, "Name", "Close");
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(CloseWithoutSaving)));
            builder.CloseComponent();
        }

        private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            // Text is inserted as raw markup without encoding, so only fixed label strings are
            // passed here.
            builder.AddMarkupContent(sequence, "<span>" + text + "</span>");
        }

        private void AddTextBox(RenderTreeBuilder builder, int sequence, string id, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // The region gives this helper its own sequence space, so the inner numbers 0 to 5
            // cannot clash with the caller's, and the caller's sequence alone positions the box.
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikTextBox>(0);
            builder.AddAttribute(1, "Id", id);
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddMaskedTextBox(RenderTreeBuilder builder, int sequence, string mask, string placeholder, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikMaskedTextBox>(0);
            // The attribute is left out rather than set to null, so the component's own default
            // applies when no mask is given.
            if (mask != null)
            {
                builder.AddAttribute(1, "Mask", mask);
            }
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Placeholder", placeholder);
            // A null prompt character leaves unfilled mask positions blank instead of showing a
            // placeholder symbol.
            builder.AddAttribute(4, "PromptPlaceholder", (char?)null);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private Task OnValidSubmit()
        {
            // Sets the local flag before notifying the parent, so any re-render triggered by the
            // callback already treats the window as closed.
            IsVisible = false;
            return Finished.InvokeAsync(true);
        }
        /// <summary>
        /// Closes with a false result. Edits already typed stay in ContactModel, since the bindings
        /// wrote them as they changed; the false value is what separates this outcome from a
        /// submit.
        /// </summary>
        private Task CloseWithoutSaving()
        {
            IsVisible = false;
            return Finished.InvokeAsync(false);
        }


    }
}
