/*
 * Renders one form field: a label, a red asterisk when Required is set, and a clickable question
 * icon when EvalInput asks for help, followed by ChildContent in an inner wrapper div.
 * BuildRenderTree picks one of four layouts from those two flags, and AddLabel and AddHelpIcon
 * emit their elements from a base sequence number passed in. Clicking the icon sends the label and
 * help HTML to the parent through ShowHelpContentHTMLModal.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public class FormField : ComponentBase
    {
        /// <summary>
        /// Every label's "for" points at this one fixed id, whatever field it labels.
        /// </summary>
        private const string LabelFor = "l-utility-type";
        private const string LabelClass = "k-label k-form-label";

        [Parameter] public string Label { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public bool Required { get; set; }
        [Parameter] public EvaluationInputDto EvalInput { get; set; }
        [Parameter] public EventCallback<ValueTuple<string,string>> ShowHelpContentHTMLModal { get; set; }

        /// <summary>
        /// Each branch passes its own base sequence so a given position keeps a stable number; for
        /// example AddLabel at 2 uses 2 to 5, the asterisk 6 and the icon 7 to 10.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-form-field");

            // A null EvalInput counts as no help, so the icon is never rendered without an
            // EvalInput to read.
            bool showHelp = EvalInput != null && EvalInput.ShowHelpContent;
            if (showHelp)
            {
                if (Required)
                {
                    AddLabel(builder, 2, false);
                    // The non-breaking space separates the asterisk from the help icon that
                    // follows.
                    builder.AddMarkupContent(6, "<label style=\"color: #B30000;\" title=\"Required\">*&nbsp;</label>");
                    AddHelpIcon(builder, 7);
                }
                else
                {
                    // A trailing space stands in for the asterisk gap, so this label uses five
                    // slots, 11 to 15.
                    AddLabel(builder, 11, true);
                    AddHelpIcon(builder, 16);
                }
            }
            else if (Required)
            {
                AddLabel(builder, 20, false);
                builder.AddMarkupContent(24, "<label style=\"color: #B30000;\" title=\"Required\">*</label>");
            }
            else
            {
                AddLabel(builder, 25, false);
            }

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "k-form-field-wrap");
            builder.AddContent(31, ChildContent);
            builder.CloseElement();

            builder.CloseElement();
        }

        private void AddLabel(RenderTreeBuilder builder, int sequence, bool trailingSpace)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "for", LabelFor);
            builder.AddAttribute(sequence + 2, "class", LabelClass);
            builder.AddContent(sequence + 3, Label);
            if (trailingSpace)
            {
                // This is the only use of sequence + 4, the fifth slot that callers passing true
                // must leave free.
                builder.AddContent(sequence + 4, " \u00A0");
            }
            builder.CloseElement();
        }

        private void AddHelpIcon(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", "k-icon k-i-question");
            builder.AddAttribute(sequence + 2, "style", "cursor: pointer");
            builder.AddAttribute(sequence + 3, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this,
                    (MouseEventArgs e) => ShowHelpContentClick(Label, EvalInput.HelpContentHTML)));
            builder.CloseElement();
        }

        /// <summary>
        /// As async void, callers cannot await the parent's handler or catch its exceptions.
        /// </summary>
        public async void ShowHelpContentClick(string label, string helpContentHTML)
        {
            await ShowHelpContentHTMLModal.InvokeAsync((label, helpContentHTML));
        }
    }
}
