/*
 * Builds, by hand with RenderTreeBuilder, the body and title-bar action of a publish-channel
 * confirmation dialog and the title of an add-or-edit mapping modal, plus setters that flip each
 * dialog's visibility flag. The rendered output reads shared component state
 * (PublishChannelMessage, IsPublishing, PublishChannelConfirmationErrorMessage, IsAddMapping), so
 * it changes whenever that state changes and the component re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class OpportunityConfiguration
    {
        private void SetPublishChannelConfirmationDialogVisible(bool value)
        {
            IsPublishChannelConfirmationDialogVisible = value;
        }

        /// <summary>
        /// Sequence numbers are fixed literals per source position so Blazor's diff can match
        /// frames across renders; they must not be computed or reused for different positions.
        /// </summary>
        private void RenderPublishChannelConfirmationContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row form-group");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            builder.AddContent(4, PublishChannelMessage);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(5, "\r\n");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row form-group");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-12");

            builder.OpenComponent<TelerikButton>(10);
            // Using this component as the EventCallback receiver makes Blazor re-render it after
            // the flag is cleared, which hides the dialog.
            builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsPublishChannelConfirmationDialogVisible = false));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancel")));
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\r\n");

            builder.OpenComponent<TelerikButton>(14);
            builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(PublishChannelConfirmed)));
            // Disabling the button while IsPublishing is true blocks a second click from starting
            // another publish before the first completes.
            builder.AddAttribute(16, "Enabled", !IsPublishing);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
            {
                // The two branches use distinct sequence numbers (0–2 versus 3), so switching
                // between the spinner and the plain label is diffed as different content.
                if (IsPublishing)
                {
                    content.AddMarkupContent(0, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align:middle\"></div>\r\n");
                    content.AddMarkupContent(1, "<span>&nbsp;</span>\r\n");
                    content.AddMarkupContent(2, "<span>Publishing...</span>");
                    return;
                }
                content.AddMarkupContent(3, "<span>Publish</span>");
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            // The error row is emitted only for a non-null, non-empty message, so clearing the
            // message removes the row entirely.
            if (!string.IsNullOrEmpty(PublishChannelConfirmationErrorMessage))
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "row form-group");
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "col-12");
                builder.OpenElement(22, "label");
                builder.AddAttribute(23, "style", "color:red");
                builder.AddContent(24, PublishChannelConfirmationErrorMessage);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        private void RenderPublishChannelConfirmationActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(0);
            builder.AddAttribute(1, "Name", "Close");
            // Closing from the title bar clears the same flag as Cancel, so both paths leave the
            // dialog in the same state.
            builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsPublishChannelConfirmationDialogVisible = false));
            builder.CloseComponent();
        }

        private void SetAddOrEditMappingModalVisible(bool value)
        {
            IsAddOrEditMappingModalVisible = value;
        }

        private void RenderAddOrEditMappingTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "strong");
            // Renders "Add New Mapping" when IsAddMapping is true, otherwise "Edit Mapping".
            builder.AddContent(1, IsAddMapping ? "Add New" : "Edit");
            builder.AddContent(2, " Mapping");
            builder.CloseElement();
        }
    }
}
