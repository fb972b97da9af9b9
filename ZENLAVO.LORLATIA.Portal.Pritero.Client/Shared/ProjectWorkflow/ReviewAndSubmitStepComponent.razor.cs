/*
 * Renders a project workflow's review-and-submit step with a hand-built render tree. Before
 * submission it shows a card summarizing each entry in ProcessSteps, except document checklist
 * steps, in execution order, followed by the terms-and-conditions and signature section. After
 * submission it shows only the completed message. A modal window holding a signature pad is
 * emitted on every render, and IsSignaturePadVisible controls whether it shows. The signature path
 * runs from ShowSignaturePad, through OnSignatureChange, which keeps a draft in Signature, to
 * SaveSignature, which copies the draft into Process.Signature and hides the window.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Mobsites.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public class ReviewAndSubmitStepComponent : ComponentBase
    {
        /// <summary>
        /// Added through AddMarkupContent rather than AddContent, so the em tag renders as emphasis
        /// instead of as encoded text.
        /// </summary>
        private const string NotProvidedMarkup = "<em>Not Provided</em>";
        private const string DateFormat = "MM/dd/yyyy";
        /// <summary>
        /// RenderFormComponents starts at depth 1 and recurses into group or message components
        /// only while depth is below this limit. Groups at depths 1 to 3 show their children, but a
        /// group reached at depth 4 is dropped entirely, title included.
        /// </summary>
        private const int MaxFormComponentDepth = 4;

        /// <summary>
        /// Emitted at the end of BuildRenderTree so that classes used below, such as card-z-index
        /// and terms-and-conditions-textarea, get their styles.
        /// </summary>
        private const string StyleMarkup =
            "<style>\n" +
            "  .card-body {\n    background-color: #FFF;\n  }\n\n" +
            "  .card-header-color {\n    background-color: #FFF;\n  }\n\n" +
            "  .card-z-index {\n    z-index: 0;\n  }\n\n" +
            "  .l-projectsummary-section {\n    margin: 0 0 5px 0;\n  }\n\n" +
            "  .terms-and-conditions-textarea {\n    background-color: #eee;\n    overflow: hidden;\n    height: fit-content;\n    max-height: 300px;\n    border: 1px solid #000;\n    overflow-y: auto;\n    padding: 0 15px 0;\n  }\n\n" +
            "  .terms-and-conditions-checkbox {\n    outline: 1px solid #000;\n    align-self: center;\n  }\n" +
            "</style>";

        /// <summary>
        /// Only ProjectBuildStyle.TermsAndConditions is read from this parameter, and only when
        /// terms are required.
        /// </summary>
        [Parameter]
        public UserChannelDto Channel { get; set; }
        /// <summary>
        /// Holds the submission state, the terms and signature requirement flags, the committed
        /// signature and the agreement checkbox value that this component binds to.
        /// </summary>
        [Parameter]
        public ReviewAndSubmitStepViewModel Process { get; set; }
        [Parameter]
        public SubmittalDto SubmittalDto { get; set; }
        [Parameter]
        public List<ProcessStepViewModel> ProcessSteps { get; set; }
        [Parameter]
        public bool ScaleToMobile { get; set; }
        /// <summary>
        /// Shown by ShowSignaturePad and hidden by Cancel, Save or the window's own VisibleChanged
        /// callback.
        /// </summary>
        private bool IsSignaturePadVisible { get; set; }
        /// <summary>
        /// Set by the component reference capture when the window content renders, so it stays null
        /// until the pad has been rendered at least once.
        /// </summary>
        private SignaturePad signaturePad;

        /// <summary>
        /// Each change reads the whole drawing back as a data URL into the draft. Process is not
        /// touched until Save is clicked.
        /// </summary>
        private async Task OnSignatureChange(ChangeEventArgs eventArgs)
        {
            Signature = await signaturePad.ToDataURL();
        }

        /// <summary>
        /// Commits the draft. Cancel only hides the window and leaves the draft in place, so a
        /// later Save with no new strokes commits that earlier draft.
        /// </summary>
        private void SaveSignature()
        {
            Process.Signature = Signature;
            IsSignaturePadVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Draft signature data URL; it starts empty.
        /// </summary>
        private string Signature { get; set; } = string.Empty;
        private string ReviewAndSubmitError { get; set; } = string.Empty;

        /// <summary>
        /// Sequence numbers are literals that must stay unique and unchanging within each builder
        /// so Blazor's diff can match frames between renders. For that reason the two branches
        /// below use disjoint numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Process.IsSubmitted)
            {
                builder.OpenComponent<TelerikCard>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderSummaryCard);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(2, "h4");
                builder.AddAttribute(3, "class", "col-12 text-center");
                builder.AddContent(4, Process.CompletedMessage);
                builder.CloseElement();
            }

            // The window is emitted in both states, and only its Visible attribute changes. The
            // empty WindowActions fragment means this component supplies no window action buttons.
            builder.OpenComponent<TelerikWindow>(5);
            builder.AddAttribute(6, "Modal", true);
            builder.AddAttribute(7, "Class", "l-projectsummary-modal");
            builder.AddAttribute(8, "Visible", IsSignaturePadVisible);
            builder.AddAttribute(9, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsSignaturePadVisible = value));
            builder.AddAttribute(10, "WindowContent", (RenderFragment)RenderSignatureWindowContent);
            builder.AddAttribute(11, "WindowActions", (RenderFragment)(actionsBuilder => { }));
            builder.CloseComponent();

            builder.AddMarkupContent(12, StyleMarkup);
        }

        /// <summary>
        /// Each nested fragment gets its own builder, which is why its sequence numbers restart at
        /// 0.
        /// </summary>
        private void RenderSummaryCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<CardTitle>(0);
                headerBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
                {
                    titleBuilder.OpenElement(0, "h3");
                    titleBuilder.AddAttribute(1, "style", "margin-bottom: 0;");
                    titleBuilder.AddContent(2, Process.DisplayTitle);
                    titleBuilder.CloseElement();
                }));
                headerBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CardBody>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderSteps);
            builder.CloseComponent();
        }

        private void RenderSteps(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            // The review step itself stays in the list, so the terms section renders in that
            // step's position in execution order.
            var steps = ProcessSteps
                .OrderBy(x => x.ExecutionOrder)
                .Where(x => !(x is DocumentChecklistStepViewModel))
                .ToList();

            foreach (var step in steps)
            {
                var reviewStep = step as ReviewAndSubmitStepViewModel;
                // A separator precedes every step except a review step whose own flags require
                // neither terms nor a signature. The check reads the step's flags, not Process's.
                if (reviewStep == null || reviewStep.RequireTermsAndConditions || reviewStep.RequireSignature)
                {
                    builder.AddMarkupContent(1, "<hr style=\"margin-top: 5px;\">");
                }

                // Eligibility steps show a heading and two plain-text rows; an empty value shows a
                // blank cell, not Not Provided.
                if (step is CustomerEligibilityStepViewModel eligibilityStep)
                {
                    builder.OpenElement(2, "h4");
                    builder.AddContent(3, eligibilityStep.DisplayTitle);
                    builder.CloseElement();
                    RenderRow(builder, "Account Type", TextValue(eligibilityStep.UtilityAccountDescription));
                    RenderRow(builder, "Account Number", TextValue(eligibilityStep.AccountNumber));
                }
                else if (step is SelectApplicationStepViewModel appStepVM)
                {
                    RenderApplicationStep(builder, appStepVM);
                }
                else if (step is MeasureBuilderStepViewModel measureStep)
                {
                    // One card per selected measure. The card-z-index class sets z-index 0 on each
                    // card.
                    builder.AddMarkupContent(4, "<h4 style=\"margin-bottom: 15px;\">Measures</h4>");
                    foreach (var measure in measureStep.SelectedMeasures)
                    {
                        builder.OpenComponent<TelerikCard>(5);
                        builder.AddAttribute(6, "Class", "card-z-index");
                        // The foreach variable is fresh for each iteration, so each card's lambda
                        // renders its own measure even though it runs after the loop.
                        builder.AddAttribute(7, "ChildContent", (RenderFragment)(cardBuilder => RenderMeasureCard(cardBuilder, measure)));
                        builder.CloseComponent();
                    }
                }
                else if (step is FormStepViewModel formStep)
                {
                    // A hidden form step contributes only the separator that was already added
                    // above.
                    if (formStep.IsVisible)
                    {
                        // The heading prefers FormTitle and falls back to DisplayTitle. When both
                        // are empty there is no heading.
                        if (!string.IsNullOrEmpty(formStep.FormTitle))
                        {
                            builder.OpenElement(8, "h4");
                            builder.AddContent(9, formStep.FormTitle);
                            builder.CloseElement();
                        }
                        else if (!string.IsNullOrEmpty(formStep.DisplayTitle))
                        {
                            builder.OpenElement(10, "h4");
                            builder.AddContent(11, formStep.DisplayTitle);
                            builder.CloseElement();
                        }
                        // Form steps pass formatDates true, so date qualifiers show as formatted
                        // dates instead of raw input text.
                        RenderFormComponents(builder, formStep.FormComponents, 1, true);
                    }
                }
                else if (step is ReviewAndSubmitStepViewModel)
                {
                    RenderTermsAndConditions(builder);
                }
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Renders the selected application's name, then its top-level form components with raw
        /// input values (nested groups still format dates, because the recursion passes true), then
        /// its visible qualifiers.
        /// </summary>
        private void RenderApplicationStep(RenderTreeBuilder builder, SelectApplicationStepViewModel appStepVM)
        {
            builder.OpenElement(0, "h4");
            builder.AddContent(1, appStepVM.SelectedQualifiedApplication.Name);
            builder.CloseElement();

            RenderFormComponents(builder, appStepVM.FormComponents, 1, false);

            // Visible qualifiers come first, then all are sorted by the Index of the same-named
            // input in SelectedQualifiedApplication. Single throws unless exactly one input has
            // that name, so each qualifier name must match one input exactly.
            var qualifiers = appStepVM.ApplicationQualifiersOrderedByVisibility
                .OrderByDescending(x => x.IsVisible)
                .ThenBy(x => appStepVM.SelectedQualifiedApplication.ApplicationInputs.Single(y => y.Name == x.Name).Index)
                .ToList();

            foreach (var qualifier in qualifiers)
            {
                // This lookup uses ApplicationDetails, a different collection from the sort. It
                // runs before the visibility check, so hidden qualifiers also need exactly one
                // matching input there.
                var applicationInput = appStepVM.ApplicationDetails.ApplicationInputs.Single(x => x.Name == qualifier.Name);
                if (!qualifier.IsVisible)
                {
                    continue;
                }

                // A row is shown when the step displays core inputs, or when the input is used for
                // incentive logic. For example, with the flag off and NotUsedForIncentiveLogic
                // true, the qualifier is skipped.
                if (appStepVM.DisplayCoreApplicationInputsWithPortalInputs || !applicationInput.NotUsedForIncentiveLogic)
                {
                    RenderRow(builder, qualifier.FriendlyName, QualifierValue(qualifier));
                }
            }
        }

        /// <summary>
        /// Only visible components are rendered, ordered by Index. Leaf components become
        /// label/value rows. Group and message components become an h5 title, and their child
        /// Components are then rendered one level deeper.
        /// </summary>
        private void RenderFormComponents(RenderTreeBuilder builder, IEnumerable<FormComponentViewModel> components, int depth, bool formatDates)
        {
            foreach (var component in components.Where(x => x.IsVisible).OrderBy(y => y.Index))
            {
                if (!(component._model is GroupFormComponentDto) && !(component._model is MessageFormComponentDto))
                {
                    // The value comes from FormComponentValue, which falls back to Not Provided
                    // when the input is empty.
                    RenderRow(builder, component.Description, FormComponentValue(component, formatDates));
                }
                else if (depth < MaxFormComponentDepth)
                {
                    builder.OpenElement(0, "h5");
                    builder.AddContent(1, component.Title);
                    builder.CloseElement();
                    RenderFormComponents(builder, component.Components, depth + 1, true);
                }
            }
        }

        /// <summary>
        /// The default split is an 8-column label and a 4-column right-aligned value. The measure
        /// body overrides this with 4 and 8.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, string description, RenderFragment value)
        {
            RenderRow(builder, description, value, "col-8", "col-4 text-right");
        }

        /// <summary>
        /// Each call emits the same structure, so every row can reuse sequence numbers 0 to 10.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, string description, RenderFragment value, string labelClass, string valueClass)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row form-group");
            builder.AddAttribute(2, "style", "margin-bottom: 0;");

            builder.OpenElement(3, "div");
            // In mobile mode both cells become col-12, so the value stacks under its label.
            builder.AddAttribute(4, "class", ScaleToMobile ? "col-12" : labelClass);
            builder.OpenElement(5, "label");
            builder.AddContent(6, description);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", ScaleToMobile ? "col-12" : valueClass);
            builder.OpenElement(9, "label");
            // Passing a RenderFragment to AddContent runs that fragment inside the label element.
            builder.AddContent(10, value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Text is HTML-encoded. A null or empty string gives an empty cell, not the Not Provided
        /// marker.
        /// </summary>
        private static RenderFragment TextValue(string text) => valueBuilder =>
        {
            valueBuilder.AddContent(0, text);
        };

        /// <summary>
        /// Empty InputValue renders Not Provided. Otherwise, when formatDates is set and the
        /// qualifier is a date that has a value, the date comes from the qualifier, not from
        /// InputValue. In every other case InputValue is shown as typed.
        /// </summary>
        private static RenderFragment FormComponentValue(FormComponentViewModel component, bool formatDates) => valueBuilder =>
        {
            if (string.IsNullOrEmpty(component.InputValue))
            {
                valueBuilder.AddMarkupContent(0, NotProvidedMarkup);
            }
            else if (formatDates && component.Qualifier is DateQualifierDto dateQualifier && dateQualifier.Value.HasValue)
            {
                // With a custom format, the slashes in DateFormat are replaced by the current
                // culture's date separator, so output can differ by culture.
                valueBuilder.AddContent(1, dateQualifier.Value.Value.ToString(DateFormat));
            }
            else
            {
                valueBuilder.AddContent(2, component.InputValue);
            }
        };

        /// <summary>
        /// Rendering starts from the string form of the qualifier's value object. A null qualifier,
        /// a null value or empty text returns Not Provided early, so the branches below never see a
        /// null qualifier.
        /// </summary>
        private static RenderFragment QualifierValue(QualifierDto qualifier) => valueBuilder =>
        {
            if (string.IsNullOrEmpty(qualifier?.GetValueObject()?.ToString()))
            {
                valueBuilder.AddMarkupContent(0, NotProvidedMarkup);
                return;
            }

            // A document is shown by its FileName, but only when its Value is non-empty.
            if (qualifier is DocumentQualifierDto documentQualifier)
            {
                if (!string.IsNullOrEmpty(documentQualifier.Value))
                {
                    valueBuilder.OpenElement(1, "span");
                    valueBuilder.AddContent(2, documentQualifier.FileName);
                    valueBuilder.CloseElement();
                }
                else
                {
                    valueBuilder.AddMarkupContent(3, NotProvidedMarkup);
                }
            }
            else if (qualifier is DateQualifierDto dateQualifier && dateQualifier.Value.HasValue)
            {
                valueBuilder.AddContent(4, dateQualifier.Value.Value.ToString(DateFormat));
            }
            else if (qualifier is MultiDocumentQualifierDto multiDocumentQualifier)
            {
                if (multiDocumentQualifier.Documents != null && multiDocumentQualifier.Documents.Any())
                {
                    valueBuilder.AddContent(5, string.Join(", ", multiDocumentQualifier.Documents.Select(x => x.FileName).ToList()));
                }
                else
                {
                    valueBuilder.AddMarkupContent(6, NotProvidedMarkup);
                }
            }
            else
            {
                // Any other qualifier type, or a date without a value, falls back to the value
                // object's ToString.
                valueBuilder.AddContent(7, qualifier.GetValueObject().ToString());
            }
        };

        /// <summary>
        /// Only the header sits inside the div with the pointer cursor; the body is a sibling card
        /// component.
        /// </summary>
        private void RenderMeasureCard(RenderTreeBuilder builder, MeasureViewModel measure)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100 h-100");
            builder.AddAttribute(2, "style", "cursor: pointer");
            builder.OpenComponent<CardHeader>(3);
            builder.AddAttribute(4, "Class", "justify-content-between card-header-padding card-header-color");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder => RenderMeasureHeader(headerBuilder, measure)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<CardBody>(6);
            builder.AddAttribute(7, "Class", "card-body");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(bodyBuilder => RenderMeasureBody(bodyBuilder, measure)));
            builder.CloseComponent();
        }

        private void RenderMeasureHeader(RenderTreeBuilder builder, MeasureViewModel measure)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row justify-content-between");
            builder.AddAttribute(2, "style", "margin-bottom: -10px; margin-left: 0;");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex align-self-center");
            builder.OpenElement(5, "div");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "color: #424242;");
            builder.OpenElement(8, "h4");
            builder.OpenElement(9, "strong");
            builder.AddContent(10, measure.CardTitle);
            builder.CloseElement();
            // The non-breaking space keeps the title and the badge from touching.
            builder.AddMarkupContent(11, "&nbsp;\n");
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "badge badge-display options-badge-display");
            builder.AddAttribute(14, "style", "background-color: #4c8c2b; color: #FFFFFF;");
            // The first $ marks an interpolated string and the second is a literal dollar sign.
            // The format after the colon is " 0.00", and its leading space is literal, so 12.5
            // renders as "$ 12.50".
            builder.AddContent(15, $"${measure.ProcessedTotalIncentiveValue: 0.00}");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderMeasureBody(RenderTreeBuilder builder, MeasureViewModel measure)
        {
            // Here the format is "0.00" with no space, so a base value of 12.5 renders as
            // "$12.50". Quantity uses its default ToString.
            RenderRow(builder, "Base Incentive Value", TextValue($"${measure.BaseIncentiveValue:0.00}"), "col-4", "col-8 text-right");
            RenderRow(builder, "Quantity", TextValue($"{measure.Quantity}"), "col-4", "col-8 text-right");
            RenderRow(builder, "Total Incentive Value", TextValue($"${measure.ProcessedTotalIncentiveValue:0.00}"), "col-4", "col-8 text-right");

            // Unlike QualifierValue, MeasureQualifierValue does no up-front emptiness check. A
            // plain qualifier with a null value therefore renders an empty span rather than Not
            // Provided.
            foreach (QualifierViewModel qualifier in measure.Qualifiers)
            {
                RenderRow(builder, qualifier.FriendlyName, MeasureQualifierValue(qualifier), "col-4", "col-8 text-right");
            }

            // Only constraints that were applied are listed, each as a highlighted, right-aligned
            // label showing its Details.
            foreach (ConstraintEvaluationResultDto result in measure.ConstraintEvaluationResults)
            {
                if (!result.ConstraintApplied)
                {
                    continue;
                }

                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "row form-group");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col-12 text-right");
                builder.OpenElement(4, "label");
                builder.AddAttribute(5, "style", "background-color: #D5A6BD; padding: 5px;");
                builder.AddContent(6, result.Details);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Works on the view model's _model. The type checks run in the order document,
        /// multi-document, date, and a date without a value falls through to the general case.
        /// </summary>
        private static RenderFragment MeasureQualifierValue(QualifierViewModel qualifier) => valueBuilder =>
        {
            if (qualifier._model is DocumentQualifierDto documentQualifier)
            {
                if (!string.IsNullOrEmpty(documentQualifier.Value))
                {
                    valueBuilder.OpenElement(0, "span");
                    valueBuilder.AddContent(1, documentQualifier.FileName);
                    valueBuilder.CloseElement();
                }
                else
                {
                    valueBuilder.AddMarkupContent(2, NotProvidedMarkup);
                }
            }
            else if (qualifier._model is MultiDocumentQualifierDto multiDocumentQualifier)
            {
                if (multiDocumentQualifier.Documents != null && multiDocumentQualifier.Documents.Count > 0)
                {
                    valueBuilder.OpenElement(3, "span");
                    valueBuilder.AddContent(4, string.Join(", ", multiDocumentQualifier.Documents.Select(x => x.FileName)) ?? "");
                    valueBuilder.CloseElement();
                }
                else
                {
                    valueBuilder.AddMarkupContent(5, NotProvidedMarkup);
                }
            }
            else if (qualifier._model is DateQualifierDto dateQualifier && dateQualifier.Value.HasValue)
            {
                valueBuilder.OpenElement(6, "span");
                valueBuilder.AddContent(7, dateQualifier.Value.Value.ToString(DateFormat));
                valueBuilder.CloseElement();
            }
            else
            {
                valueBuilder.OpenElement(8, "span");
                valueBuilder.AddContent(9, qualifier._model.GetValueObject()?.ToString());
                valueBuilder.CloseElement();
            }
        };

        /// <summary>
        /// Reads Process's flags. When neither terms nor a signature is required, nothing is
        /// rendered, not even the heading.
        /// </summary>
        private void RenderTermsAndConditions(RenderTreeBuilder builder)
        {
            if (!Process.RequireTermsAndConditions && !Process.RequireSignature)
            {
                return;
            }

            builder.AddMarkupContent(0, "<h4 style=\"margin-top: 15px;\">Terms and Conditions</h4>");

            if (Process.RequireTermsAndConditions)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "col-12");
                builder.AddAttribute(3, "style", "padding: 0;");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "terms-and-conditions-textarea");
                // The cast to MarkupString makes the channel's terms text render as HTML instead
                // of encoded text.
                builder.AddContent(6, (MarkupString)Channel.ProjectBuildStyle.TermsAndConditions);
                builder.CloseElement();

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "row mx-0 my-3 mx-sm-3 form-group align-middle flex-nowrap");
                // Value, ValueChanged and ValueExpression together are what a two-way binding
                // produces. ValueExpression identifies the bound property to the checkbox.
                builder.OpenComponent<TelerikCheckBox<bool>>(9);
                builder.AddAttribute(10, "Id", "acceptCheckBox");
                builder.AddAttribute(11, "Class", "terms-and-conditions-checkbox");
                builder.AddAttribute(12, "Value", Process.TermsAndConditionsAgreement);
                builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Process.TermsAndConditionsAgreement = value));
                builder.AddAttribute(14, "ValueExpression", (Expression<Func<bool>>)(() => Process.TermsAndConditionsAgreement));
                builder.CloseComponent();
                builder.AddMarkupContent(15, "<label for=\"acceptCheckBox\" class=\"mx-2 mb-0\"><strong>I have read, and I accept, these terms and conditions</strong></label>");
                builder.CloseElement();

                // When both are required, the button and the signature sit in a row inside the
                // terms container. The signature-only branch below renders them directly, with
                // different margin classes.
                if (Process.RequireSignature)
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "row");
                    RenderSignAgreementButton(builder, "align-self-center mx-3 mb-2");
                    RenderSignature(builder, "crop-container d-flex mx-3");
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else if (Process.RequireSignature)
            {
                RenderSignAgreementButton(builder, "align-self-center mb-2");
                RenderSignature(builder, "crop-container d-flex");
            }
        }

        /// <summary>
        /// Because the callback is created with this component as receiver, the component
        /// re-renders after the click, and that re-render passes Visible true to the window.
        /// </summary>
        private void RenderSignAgreementButton(RenderTreeBuilder builder, string containerClass)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", containerClass);
            builder.OpenComponent<TelerikButton>(2);
            builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowSignaturePad));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, "Sign Agreement")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows only the committed Process.Signature, a data URL, in an embed 140 pixels tall. The
        /// unsaved draft is not shown here.
        /// </summary>
        private void RenderSignature(RenderTreeBuilder builder, string containerClass)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", containerClass);
            if (!string.IsNullOrEmpty(Process.Signature))
            {
                builder.OpenElement(2, "embed");
                builder.AddAttribute(3, "src", Process.Signature);
                builder.AddAttribute(4, "height", "140");
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(5, "<label class=\"align-self-center\">Not yet signed.</label>");
            }
            builder.CloseElement();
        }

        private void ShowSignaturePad(MouseEventArgs e)
        {
            IsSignaturePadVisible = true;
        }

        /// <summary>
        /// The reference capture below is what gives OnSignatureChange a pad to call ToDataURL on.
        /// </summary>
        private void RenderSignatureWindowContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.OpenComponent<SignaturePad>(2);
            builder.AddAttribute(3, "OnSignatureChange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSignatureChange));
            builder.AddAttribute(4, "Class", "w-100 mx-auto");
            builder.AddComponentReferenceCapture(5, value => signaturePad = (SignaturePad)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row col-12");

            builder.OpenComponent<TelerikButton>(8);
            // Cancel only hides the window and changes neither the draft nor Process.Signature.
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => IsSignaturePadVisible = false));
            builder.AddAttribute(10, "Class", "mr-2");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, "Cancel")));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(12);
            builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSignature));
            builder.AddAttribute(14, "Class", "mr-2");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, "Save")));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
