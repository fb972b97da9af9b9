/*
 * Builds a document checklist by hand in BuildRenderTree: a header, a body of one row per document
 * input, six modal windows and a style block. The body is built from ProcessSteps in checklist
 * order, and each step goes to a renderer by its runtime type: application selection, editable
 * form or measure builder. The three renderers work out the required, uploaded, context,
 * description and file values for each document. They pass these to RenderDocumentRow, which lays
 * out a five-column row with status, upload and remove controls. Row clicks call the Show dialog
 * methods with the component or qualifier and the record, and each window's visibility flag is
 * written back through its VisibleChanged callback.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class DocumentChecklistStepComponent : ComponentBase
    {
        /// <summary>
        /// Indents each row of an uploaded multi-document list 25px, against 10px for missing rows,
        /// so the uploaded files read as entries under the document.
        /// </summary>
        private const string UploadedRowStyle = "margin-bottom: 5px; margin-right: 0; padding-top: 5px; padding-left: 25px;";
        /// <summary>
        /// Used for missing multi-document rows and for single-document rows of an application
        /// step. It has no bottom margin.
        /// </summary>
        private const string MissingRowStyle = "margin-bottom: 0; margin-right: 0; margin-left: 0; padding-top: 5px; padding-left: 10px;";
        /// <summary>
        /// Differs from MissingRowStyle only by a 5px bottom margin. Form and measure
        /// single-document rows use it.
        /// </summary>
        private const string SingleDocumentRowStyle = "margin-bottom: 5px; margin-right: 0; margin-left: 0; padding-top: 5px; padding-left: 10px;";

        /// <summary>
        /// The xl column widths 2, 3, 3 and 2 match the first four columns that RenderDocumentRow
        /// emits, so the labels line up with the data. The fifth, button column has no label.
        /// </summary>
        private const string ChecklistHeaderMarkup =
            "<div style=\"background-color: #f8f9fa; border: 1px solid #dee2e6; margin-right: 10px; padding-top: 5px;\">" +
            "<div class=\"row form-group\" style=\"margin-bottom: 0; margin-right: 0; padding-top: 5px; padding-left: 25px;\">" +
            "<div class=\"col-sm-12 col-md-6 col-xl-2\"><label><strong>Required</strong></label></div>" +
            "<div class=\"col-sm-12 col-md-6 col-xl-3\"><label><strong>Context</strong></label></div>" +
            "<div class=\"col-sm-12 col-md-6 col-xl-3\"><label><strong>Description</strong></label></div>" +
            "<div class=\"col-sm-12 col-md-6 col-xl-2\"><label><strong>File Name</strong></label></div>" +
            "</div></div>";

        /// <summary>
        /// Shown in place of all rows when Process.DocumentInputsFound is false.
        /// </summary>
        private const string NoDocumentsMarkup =
            "<div class=\"text-center\" style=\"margin-bottom: 5px; margin-right: 0; padding-top: 5px; padding-left: 25px;\">" +
            "<span><strong>No Document Uploads Found</strong></span></div>";

        /// <summary>
        /// Defines the three status icon color classes used by RenderDocumentStatus and the
        /// remove-file-button spacing used by RenderDocumentRow.
        /// </summary>
        private const string ChecklistStyleMarkup =
            "<style>\n" +
            "  #file-upload {\n    width: 40px;\n    height: 30px;\n    opacity: 0;\n    cursor: pointer;\n    margin-top: 5px;\n  }\n\n" +
            "  .inputfile-wrapper {\n    opacity: 0;\n    height: calc(1.4285714286em + 8px + 2px);\n    width: calc(1.4285714286em + 8px + 2px);\n" +
            "    overflow: hidden;\n    position: absolute;\n    cursor: pointer;\n    z-index: 3;\n  }\n\n" +
            "  .remove-file-button {\n    margin-left: 10px;\n  }\n\n" +
            "  .error-icon-status {\n    color: #B30000;\n  }\n\n" +
            "  .successful-icon-status {\n    color: #448529;\n  }\n\n" +
            "  .warning-icon-status {\n    color: #FFBF00;\n  }\n\n" +
            "  .upload-button {\n    margin-right: 20px;\n    margin-bottom: 20px;\n    position: absolute;\n    z-index: 1;\n  }\n\n" +
            "  .upload-container:hover {\n    background-color: #e5e4e2;\n    cursor: pointer;\n  }\n\n" +
            "  .upload-container {\n    cursor: pointer;\n  }\n" +
            "</style>";

        /// <summary>
        /// Sequence numbers are fixed constants. Every row, status cell and window opens its own
        /// region, so the numbering inside restarts at 0. The loops can then reuse one sequence
        /// number per kind of row without the diff confusing the elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Added at sequence 0, outside the bordered body div that follows. The body's
            // border-top: none makes it join the header's box.
            builder.AddMarkupContent(0, ChecklistHeaderMarkup);

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "style", "background-color: #f8f9fa; border: 1px solid #dee2e6; border-top: none; margin-right: 10px; padding-top: 5px;");
            // This flag alone decides between the placeholder and the rows. When it is false, no
            // step is enumerated even if ProcessSteps holds some.
            if (!Process.DocumentInputsFound)
            {
                builder.AddMarkupContent(3, NoDocumentsMarkup);
            }
            else
            {
                // A step of any other type, or a FormStepViewModel whose CanEditForm is false,
                // passes the filter but adds nothing.
                foreach (var step in ProcessSteps.Where(s => IsChecklistStep(s)).OrderBy(s => GetStepOrder(s)))
                {
                    if (step is SelectApplicationStepViewModel applicationProcess)
                    {
                        RenderApplicationDocuments(builder, applicationProcess);
                    }
                    else if (step is FormStepViewModel formProcess && formProcess.CanEditForm)
                    {
                        RenderFormDocuments(builder, formProcess);
                    }
                    else if (step is MeasureBuilderStepViewModel measureProcess)
                    {
                        RenderMeasureDocuments(builder, measureProcess);
                    }
                }
            }
            builder.CloseElement();

            // All six windows are rendered on every pass whatever their visibility, each in its
            // own region numbered 40 to 45. The lambda stores the new value so a window closed
            // from its own controls clears the flag.
            RenderWindow(builder, 40, IsApplicationDocumentUploadDialogVisible,
                value => IsApplicationDocumentUploadDialogVisible = value,
                ApplicationDocumentUploadTitle, ApplicationDocumentUploadContent, ApplicationDocumentUploadActions);

            RenderWindow(builder, 41, IsApplicationDocumentRemovalDialogVisible,
                value => IsApplicationDocumentRemovalDialogVisible = value,
                ApplicationDocumentRemovalTitle, ApplicationDocumentRemovalContent, ApplicationDocumentRemovalActions);

            RenderWindow(builder, 42, IsRemoveFormDocumentDialogVisible,
                value => IsRemoveFormDocumentDialogVisible = value,
                RemoveFormDocumentTitle, RemoveFormDocumentContent, RemoveFormDocumentActions);

            RenderWindow(builder, 43, IsDocumentUploadVisible,
                value => IsDocumentUploadVisible = value,
                DocumentUploadTitle, DocumentUploadContent, DocumentUploadActions);

            RenderWindow(builder, 44, IsMeasureDocumentUploadVisible,
                value => IsMeasureDocumentUploadVisible = value,
                MeasureDocumentUploadTitle, MeasureDocumentUploadContent, MeasureDocumentUploadActions);

            RenderWindow(builder, 45, IsRemoveMeasureDocumentDialogVisible,
                value => IsRemoveMeasureDocumentDialogVisible = value,
                RemoveMeasureDocumentTitle, RemoveMeasureDocumentContent, RemoveMeasureDocumentActions);

            // Numbered 50, after the windows, so it stays clear of the window range.
            builder.AddMarkupContent(50, ChecklistStyleMarkup);
        }

        /// <summary>
        /// Works in two passes. First come the step's document form components, then the
        /// application's checklist qualifiers, which only produce rows when they hold multiple
        /// documents. Icon size is "xxl" throughout.
        /// </summary>
        private void RenderApplicationDocuments(RenderTreeBuilder builder, SelectApplicationStepViewModel applicationProcess)
        {
            foreach (var component in applicationProcess.DocumentComponents)
            {
                // The type pattern also rejects a null model, so such components produce no row.
                if (component._model is not DocumentInputFormComponentDto documentInput)
                    continue;

                if (component.Qualifier is MultiDocumentQualifierDto multiDocument)
                {
                    var documents = multiDocument.Documents;
                    // A null list and an empty list both fall through to the single missing row
                    // below.
                    if (documents != null && documents.Count > 0)
                    {
                        int index = 0;
                        foreach (var record in documents)
                        {
                            // The counter is prefix-incremented, so numbering starts at 1. For
                            // Description "Invoice", MaxNumberOfDocuments 3 and two records, the
                            // rows read "Invoice 1 of 3" and "Invoice 2 of 3". A lone record shows
                            // the plain description.
                            string description = documents.Count == 1
                                ? documentInput.Description ?? ""
                                : $"{documentInput.Description} {++index} of {documentInput.MaxNumberOfDocuments}";

                            // Every record row uses sequence 10, and the region keeps them apart.
                            // Upload opens the dialog for the whole component, while Remove is
                            // bound to this record.
                            RenderDocumentRow(builder, 10, "row form-group", UploadedRowStyle,
                                documentInput.Required, true, "xxl",
                                applicationProcess.DisplayTitle, description, record.FileName,
                                _ => ShowApplicationDocumentUploadDialog(component),
                                _ => ShowApplicationDocumentRemovalDialog(component, record), true);
                        }
                    }
                    else
                    {
                        // In this branch the list is null or empty, so the middle term is true and
                        // the error depends on the validation message and component.Required. The
                        // status column reads documentInput.Required instead.
                        bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                            && !(documents?.Any() ?? false)
                            && component.Required;

                        // With a null remove handler and removeEnabled false, the trash button is
                        // disabled and has no OnClick.
                        RenderDocumentRow(builder, 11, GetRowClass(showError), MissingRowStyle,
                            documentInput.Required, false, "xxl",
                            applicationProcess.DisplayTitle, documentInput.Description ?? "", null,
                            _ => ShowApplicationDocumentUploadDialog(component), null, false);
                    }
                }
                else if (component.Qualifier is DocumentQualifierDto document)
                {
                    // Flags the row only after validation has set a message, the file name is
                    // empty and the component is required.
                    bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                        && string.IsNullOrEmpty(document.FileName)
                        && component.Required;

                    // For a single-document qualifier, the context column shows the selected
                    // application's name rather than the step title. The uploaded state comes from
                    // HasValidValue, while Remove is enabled by a non-empty FileName. These two
                    // can disagree. The document to remove is the qualifier's value.
                    RenderDocumentRow(builder, 12, GetRowClass(showError), MissingRowStyle,
                        documentInput.Required, document.HasValidValue(null), "xxl",
                        applicationProcess.SelectedQualifiedApplication.Name, component.Description, document.FileName,
                        _ => ShowApplicationDocumentUploadDialog(component),
                        _ => ShowApplicationDocumentRemovalDialog(component, new MultiDocumentRecordDto { Id = document.Value, FileName = document.FileName }),
                        !string.IsNullOrEmpty(document.FileName));
                }
            }

            // Single-document qualifiers pass this filter but are skipped just below. Only
            // multi-document ones get rows in this pass.
            foreach (var qualifier in applicationProcess.ApplicationQualifiersOrderedByVisibility.Where(q => IsChecklistQualifier(q)))
            {
                if (qualifier is not MultiDocumentQualifierDto multiDocument)
                    continue;

                var documents = multiDocument.Documents;
                // When no application input matches, required becomes false and the count suffix
                // has no maximum. For FriendlyName "Permit" with two records the rows read "Permit
                // 1 of " and "Permit 2 of ".
                var applicationInput = applicationProcess.ApplicationDetails.ApplicationInputs
                    .FirstOrDefault(i => IsApplicationInputForQualifier(i, qualifier));
                bool required = applicationInput?.IsRequired ?? false;

                if (documents != null && documents.Count > 0)
                {
                    int index = 0;
                    foreach (var record in documents)
                    {
                        string description = documents.Count == 1
                            ? qualifier.FriendlyName ?? ""
                            : $"{qualifier.FriendlyName} {++index} of {applicationInput?.MaxNumberOfDocuments}";

                        // Upload and remove take the qualifier here, not a form component, so the
                        // same dialog methods are called with a different argument type.
                        RenderDocumentRow(builder, 13, "row form-group", UploadedRowStyle,
                            required, true, "xxl",
                            applicationProcess.DisplayTitle, description, record.FileName,
                            _ => ShowApplicationDocumentUploadDialog(qualifier),
                            _ => ShowApplicationDocumentRemovalDialog(qualifier, record), true);
                    }
                }
                else
                {
                    // The last two terms equal the required local, so an unmatched input never
                    // flags the row.
                    bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                        && !(documents?.Any() ?? false)
                        && applicationInput != null && applicationInput.IsRequired;

                    RenderDocumentRow(builder, 14, GetRowClass(showError), MissingRowStyle,
                        required, false, "xxl",
                        applicationProcess.DisplayTitle, qualifier.FriendlyName ?? "", null,
                        _ => ShowApplicationDocumentUploadDialog(qualifier), null, false);
                }
            }
        }

        /// <summary>
        /// Follows the first pass of RenderApplicationDocuments, with the form upload and remove
        /// dialogs and an "xl" icon size. There is no qualifier pass.
        /// </summary>
        private void RenderFormDocuments(RenderTreeBuilder builder, FormStepViewModel formProcess)
        {
            foreach (var component in formProcess.DocumentComponents)
            {
                if (component._model is not DocumentInputFormComponentDto documentInput)
                    continue;

                if (component.Qualifier is MultiDocumentQualifierDto multiDocument)
                {
                    var documents = multiDocument.Documents;
                    if (documents != null && documents.Count > 0)
                    {
                        int index = 0;
                        foreach (var record in documents)
                        {
                            string description = documents.Count == 1
                                ? documentInput.Description ?? ""
                                : $"{documentInput.Description} {++index} of {documentInput.MaxNumberOfDocuments}";

                            RenderDocumentRow(builder, 20, "row form-group", UploadedRowStyle,
                                documentInput.Required, true, "xl",
                                formProcess.DisplayTitle, description, record.FileName,
                                _ => ShowDocumentUploadDialog(component),
                                _ => ShowRemoveFormDocumentDialog(component, record), true);
                        }
                    }
                    else
                    {
                        // Unlike the application check, a null list gives null == 0, which is
                        // false. Only an empty, non-null list can flag this row.
                        bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                            && documents?.Count == 0
                            && component.Required;

                        RenderDocumentRow(builder, 21, GetRowClass(showError), MissingRowStyle,
                            documentInput.Required, false, "xl",
                            formProcess.DisplayTitle, documentInput.Description ?? "", null,
                            _ => ShowDocumentUploadDialog(component), null, false);
                    }
                }
                else if (component.Qualifier is DocumentQualifierDto document)
                {
                    bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                        && string.IsNullOrEmpty(document.FileName)
                        && component.Required;
                    // HasValidValue decides the uploaded state, while Remove is still enabled by a
                    // non-empty FileName.
                    bool uploaded = document.HasValidValue(null);

                    // Once uploaded, the status reads documentInput.Required and the icon size
                    // rises to "xxl". Before that it reads component.Required at "xl".
                    RenderDocumentRow(builder, 22, GetRowClass(showError), SingleDocumentRowStyle,
                        uploaded ? documentInput.Required : component.Required, uploaded, uploaded ? "xxl" : "xl",
                        formProcess.DisplayTitle, component.Description, document.FileName,
                        _ => ShowDocumentUploadDialog(component),
                        _ => ShowRemoveFormDocumentDialog(component, new MultiDocumentRecordDto { Id = document.Value, FileName = document.FileName }),
                        !string.IsNullOrEmpty(document.FileName));
                }
            }
        }

        /// <summary>
        /// Each selected measure must match an opportunity, because First throws
        /// InvalidOperationException when none does. The opportunity's document display inputs for
        /// the measure are then rendered in display order.
        /// </summary>
        private void RenderMeasureDocuments(RenderTreeBuilder builder, MeasureBuilderStepViewModel measureProcess)
        {
            foreach (var measure in measureProcess.SelectedMeasures)
            {
                var opportunity = measureProcess.QualifiedOpportunities.First(o => IsOpportunityForMeasure(o, measure));

                foreach (var displayInput in opportunity.DisplayInputs
                    .Where(d => IsDocumentInputForMeasure(d, measure))
                    .OrderBy(d => GetDisplayInputOrder(d)))
                {
                    // Reset for each display input. One of the two source branches fills them, and
                    // any other source leaves the qualifier null.
                    QualifierViewModel qualifierVm = null;
                    QualifierDto qualifier = null;
                    EvaluationInputDto evaluationInput = null;
                    ApplicationInputDto incentiveInput = null;
                    bool required = false;

                    // An evaluation input counts only when the measure holds a matching qualifier.
                    // The opportunity input lookup uses First, so it throws if there is no match.
                    if (displayInput.DisplayInputSource == DisplayInputSource.Evaluation
                        && measure.Qualifiers.Any(q => IsQualifierForDisplayInput(q, displayInput)))
                    {
                        evaluationInput = opportunity.ProjectOpportunityInputs.First(i => IsEvaluationInputForDisplayInput(i, displayInput));
                        required = evaluationInput.Required;
                        qualifierVm = measure.Qualifiers.FirstOrDefault(q => IsQualifierForDisplayInput(q, displayInput));
                        qualifier = qualifierVm?._model;
                    }
                    else if (displayInput.DisplayInputSource == DisplayInputSource.Incentive)
                    {
                        // The qualifier can be null here and is still wrapped in a new view model.
                        // Visibility is checked only after the incentive input has been looked up.
                        qualifier = measure.IncentiveQualifier.Qualifiers.FirstOrDefault(q => IsIncentiveQualifierForDisplayInput(q, displayInput));
                        qualifierVm = new QualifierViewModel(qualifier, null);
                        // Searches the first application step in ProcessSteps for the measure's
                        // incentive template. Any missing link in the null-conditional chain
                        // yields null, and required then becomes false.
                        incentiveInput = ProcessSteps.OfType<SelectApplicationStepViewModel>().FirstOrDefault()?
                            .ApplicationDetails.IncentiveTemplates.FirstOrDefault(t => IsIncentiveTemplateForMeasure(t, measure))?
                            .IncentiveInputs.FirstOrDefault(i => IsIncentiveInputForQualifier(i, qualifier));
                        required = incentiveInput?.IsRequired ?? false;
                    }

                    // Skips inputs with no qualifier, including other DisplayInputSource values,
                    // and inputs whose qualifier is not visible.
                    if (!(qualifier?.IsVisible ?? false))
                        continue;

                    if (qualifier is MultiDocumentQualifierDto multiDocument)
                    {
                        var documents = multiDocument.Documents;
                        if (documents != null && documents.Count > 0)
                        {
                            int index = 0;
                            foreach (var record in documents)
                            {
                                // With several records and neither input set, description stays
                                // null and the column renders empty.
                                string description = null;
                                if (documents.Count == 1)
                                    description = qualifierVm.FriendlyName ?? "";
                                else if (evaluationInput != null)
                                    description = $"{qualifierVm.FriendlyName} {++index} of {evaluationInput.MaxNumberOfDocuments}";
                                else if (incentiveInput != null)
                                    description = $"{qualifierVm.FriendlyName} {++index} of {incentiveInput.MaxNumberOfDocuments}";

                                // For measures the context column shows the product opportunity
                                // code, not a step title.
                                RenderDocumentRow(builder, 30, "row form-group", UploadedRowStyle,
                                    required, true, "xl",
                                    measure.ProductOpportunityCode, description, record.FileName,
                                    _ => ShowMeasureDocumentUploadDialog(measure, qualifier),
                                    _ => ShowRemoveMeasureDocumentDialog(measure, qualifier, record), true);
                            }
                        }
                        else
                        {
                            // A null list does not flag the row here, as in the form check.
                            bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                                && documents?.Count == 0
                                && required;

                            RenderDocumentRow(builder, 31, GetRowClass(showError), MissingRowStyle,
                                required, false, "xl",
                                measure.ProductOpportunityCode, qualifierVm.FriendlyName ?? "", null,
                                _ => ShowMeasureDocumentUploadDialog(measure, qualifier), null, false);
                        }
                    }
                    else if (qualifier is DocumentQualifierDto documentQualifier)
                    {
                        bool showError = !string.IsNullOrEmpty(Process.ValidationErrorMessage)
                            && string.IsNullOrEmpty(documentQualifier.FileName)
                            && required;

                        // Uploaded is judged by a non-empty Value, while Remove is enabled by
                        // FileName. The remove call passes no record, unlike the multi-document
                        // rows.
                        RenderDocumentRow(builder, 32, GetRowClass(showError), SingleDocumentRowStyle,
                            required, !string.IsNullOrEmpty(documentQualifier.Value), "xl",
                            measure.ProductOpportunityCode, qualifierVm.FriendlyName, documentQualifier.FileName,
                            _ => ShowMeasureDocumentUploadDialog(measure, qualifier),
                            _ => ShowRemoveMeasureDocumentDialog(measure, qualifier),
                            !string.IsNullOrEmpty(documentQualifier.FileName));
                    }
                }
            }
        }

        /// <summary>
        /// For true it returns "row form-group alert-danger pb-1". For false it returns "row
        /// form-group " with a trailing space.
        /// </summary>
        private static string GetRowClass(bool showError)
        {
            return "row form-group " + (showError ? "alert-danger pb-1" : "");
        }

        /// <summary>
        /// The columns are status, context, description, file name and the upload and remove
        /// buttons. The sequence argument only numbers the outer region, so callers can repeat it
        /// inside loops.
        /// </summary>
        private void RenderDocumentRow(RenderTreeBuilder builder, int sequence, string rowClass, string rowStyle,
            bool required, bool uploaded, string requiredIconSize,
            string context, string description, string fileName,
            Action<MouseEventArgs> onUpload, Action<MouseEventArgs> onRemove, bool removeEnabled)
        {
            // The region keeps inner sequence numbers 0 to 29 fixed for every row.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", rowClass);
            builder.AddAttribute(2, "style", rowStyle);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-sm-12 col-md-6 col-xl-2");
            // The status cell opens its own nested region at sequence 5.
            RenderDocumentStatus(builder, 5, required, uploaded, requiredIconSize);
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-sm-12 col-md-6 col-xl-3");
            builder.AddContent(8, context);
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-sm-12 col-md-6 col-xl-3");
            builder.OpenElement(11, "span");
            builder.AddContent(12, description);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-sm-12 col-md-6 col-xl-2");
            // A null or empty file name shows an italic placeholder in place of a span.
            if (string.IsNullOrEmpty(fileName))
            {
                builder.AddMarkupContent(15, "<em>No file chosen</em>");
            }
            else
            {
                builder.OpenElement(16, "span");
                builder.AddContent(17, fileName);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-sm-12 col-md-12 col-xl-2");

            builder.OpenComponent<TelerikButton>(20);
            // With this component as receiver, the callback re-renders it after the handler runs.
            builder.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onUpload));
            builder.AddAttribute(22, "Icon", FontIcon.Upload);
            builder.CloseComponent();

            // A literal space keeps the two buttons from touching.
            builder.AddContent(23, " ");

            builder.OpenComponent<TelerikButton>(24);
            builder.AddAttribute(25, "Class", "remove-file-button");
            builder.AddAttribute(26, "Icon", FontIcon.Trash);
            builder.AddAttribute(27, "Title", "Remove");
            // OnClick is attached only when a handler is given. Missing rows pass null and rely on
            // Enabled false as well.
            if (onRemove != null)
            {
                builder.AddAttribute(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onRemove));
            }
            builder.AddAttribute(29, "Enabled", removeEnabled);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uploaded gives a green check; not uploaded and required gives a red X; not uploaded and
        /// optional gives an amber exclamation. The tooltip text follows the same matrix.
        /// </summary>
        private static void RenderDocumentStatus(RenderTreeBuilder builder, int sequence, bool required, bool uploaded, string requiredIconSize)
        {
            string title;
            if (uploaded)
                title = required ? "Required document has been uploaded." : "Optional document has been uploaded.";
            else
                title = required
                    ? "Required document has not been uploaded. Required in order to proceed to next steps."
                    : "Optional document has not been uploaded. Not required and may proceed to next steps.";

            FontIcon icon = uploaded ? FontIcon.CheckCircle : required ? FontIcon.XCircle : FontIcon.ExclamationCircle;
            string iconClass = uploaded ? "successful-icon-status" : required ? "error-icon-status" : "warning-icon-status";

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddContent(1, required ? "Required " : "Optional ");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "title", title);
            builder.OpenComponent<TelerikFontIcon>(4);
            builder.AddAttribute(5, "Icon", icon);
            builder.AddAttribute(6, "Class", iconClass);
            // The caller's size applies only to required documents, and optional ones are always
            // "xl".
            builder.AddAttribute(7, "Size", required ? requiredIconSize : "xl");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// All six dialogs share a 40% width and modal mode. Only the visibility, its setter and
        /// the three fragments vary.
        /// </summary>
        private void RenderWindow(RenderTreeBuilder builder, int sequence, bool visible, Action<bool> visibleChanged,
            RenderFragment title, RenderFragment content, RenderFragment actions)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikWindow>(0);
            builder.AddAttribute(1, "Width", "40%");
            builder.AddAttribute(2, "Modal", true);
            builder.AddAttribute(3, "Visible", visible);
            // Pairing Visible with VisibleChanged gives the window two-way binding. Without the
            // callback, closing the window would leave the flag true and it would reopen on the
            // next render.
            builder.AddAttribute(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visibleChanged));
            builder.AddAttribute(5, "WindowTitle", title);
            builder.AddAttribute(6, "WindowContent", content);
            builder.AddAttribute(7, "WindowActions", actions);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
