/*
 * Supplies the pieces the checklist's render code uses to open, title, fill and close its document
 * windows, along with the row predicates that pick steps, qualifiers and inputs. Each opener
 * stores the selection in component fields (SelectedQualifierVM, SelectedComponent, FocusedFormId,
 * FileToRemove, RecordToRemove, SelectedMeasureGuid) and then sets a visibility flag. The window
 * content reads those fields when it is used, so an opener must run before its window is
 * confirmed. The predicates match inputs to qualifiers mostly by Name, and match incentive
 * qualifiers by mapping guid.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

/// <summary>
/// The window pieces, dialog openers and row predicates that the checklist's render code calls.
/// </summary>
public partial class DocumentChecklistStepComponent
{
    /// <summary>
    /// Every read of a title property builds a new fragment that writes the fixed text as plain
    /// content.
    /// </summary>
    private static RenderFragment Title(string text) => builder => builder.AddContent(0, text);

    private RenderFragment ApplicationDocumentUploadTitle => Title("Upload Documents");
    private RenderFragment ApplicationDocumentRemovalTitle => Title("Remove Document");
    private RenderFragment RemoveFormDocumentTitle => Title("Remove Document");
    private RenderFragment DocumentUploadTitle => Title("Upload Documents");
    private RenderFragment MeasureDocumentUploadTitle => Title("Upload Documents");
    private RenderFragment RemoveMeasureDocumentTitle => Title("Remove Document");

    private void MeasureDocumentUploadActions(RenderTreeBuilder builder) => CloseAction(builder, () => IsMeasureDocumentUploadVisible = false);

    private void RemoveMeasureDocumentActions(RenderTreeBuilder builder) => CloseAction(builder, () => IsRemoveMeasureDocumentDialogVisible = false);

    /// <summary>
    /// Renders a Telerik window action named "Close" whose click runs the given delegate, which
    /// clears one visibility flag; creating the callback with this as receiver makes the component
    /// re-render after the click.
    /// </summary>
    private void CloseAction(RenderTreeBuilder builder, Action close)
    {
        builder.OpenComponent<WindowAction>(0);
        builder.AddAttribute(1, "Name", "Close");
        builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, close));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers are fixed literals for each position in the tree, so the diff stays stable
    /// between renders; the nested button content reuses later numbers inside its own fragment.
    /// </summary>
    private void RemoveMeasureDocumentContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row form-group");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12");
        // A null FileNameToRemove becomes an empty string in the concatenation, giving "document
        // ''".
        builder.AddContent(4, "Are you sure you want to remove document '" + FileNameToRemove + "'?");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row form-group");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-12");
        builder.OpenComponent<TelerikButton>(9);
        builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsRemoveMeasureDocumentDialogVisible = false));
        builder.AddAttribute(11, "Enabled", !IsUpdatingDocument);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddContent(13, "Cancel")));
        builder.CloseComponent();
        builder.OpenComponent<TelerikButton>(14);
        // The lambda reads SelectedQualifierVM, FileToRemove and SelectedMeasureGuid at click
        // time, not at render time, so these fields must still hold the opener's values when
        // Confirm is pressed.
        builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MeasureRemoveDocumentHandler(SelectedQualifierVM, FileToRemove, SelectedMeasureGuid)));
        builder.AddAttribute(16, "Enabled", !IsUpdatingDocument);
        // Both buttons are disabled while IsUpdatingDocument is true, which blocks a second
        // confirm or a cancel during the update; the label shows progress for the same period.
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, IsUpdatingDocument ? "Confirming..." : "Confirm")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void ShowApplicationDocumentUploadDialog(FormComponentViewModel component) => ShowApplicationDocumentUploadDialog(component.Qualifier);

    private void ShowApplicationDocumentUploadDialog(QualifierDto qualifier)
    {
        // A fresh view model is built over the bare qualifier with a null second argument, which
        // drops any earlier selection.
        SelectedQualifierVM = new QualifierViewModel(qualifier, null);
        // Clears the last failure so the new dialog does not open showing an old error.
        DocumentErrorMessage = string.Empty;
        IsApplicationDocumentUploadDialogVisible = true;
    }

    private void ShowApplicationDocumentRemovalDialog(FormComponentViewModel component, MultiDocumentRecordDto record) => ShowApplicationDocumentRemovalDialog(component.Qualifier, record);

    private void ShowApplicationDocumentRemovalDialog(QualifierDto qualifier, MultiDocumentRecordDto record)
    {
        SelectedQualifierVM = new QualifierViewModel(qualifier, null);
        // Only the record's Id is kept for the application path, whereas the form path keeps the
        // whole record in RecordToRemove.
        FileToRemove = record.Id;
        IsApplicationDocumentRemovalDialogVisible = true;
    }

    /// <summary>
    /// The form whose document list holds the component is the one the upload or removal is sent for.
    /// </summary>
    private void SelectFormComponent(FormComponentViewModel component)
    {
        SelectedComponent = component;
        // First throws InvalidOperationException when no form step lists the component. For
        // example, if form step B's DocumentComponents holds the component, FocusedFormId becomes
        // B's FormId.
        FocusedFormId = ProcessSteps.OfType<FormStepViewModel>().First(x => x.DocumentComponents.Contains(component)).FormId;
    }

    private void ShowDocumentUploadDialog(FormComponentViewModel component)
    {
        SelectFormComponent(component);
        // The error is cleared on the component itself, because form uploads report their errors
        // per component.
        component.ComponentErrorMessage = string.Empty;
        IsDocumentUploadVisible = true;
    }

    private void ShowRemoveFormDocumentDialog(FormComponentViewModel component, MultiDocumentRecordDto record)
    {
        SelectFormComponent(component);
        RecordToRemove = record;
        IsRemoveFormDocumentDialogVisible = true;
    }

    /// <summary>
    /// The measure's own qualifier view model when the qualifier is one of its evaluation inputs;
    /// otherwise a view model over the incentive qualifier.
    /// </summary>
    private static QualifierViewModel MeasureQualifierVM(MeasureViewModel measure, QualifierDto qualifier) =>
        measure.Qualifiers.FirstOrDefault(x => x._model == qualifier) ?? new QualifierViewModel(qualifier, null);

    /// <summary>
    /// The limits come from the incentive template's input for an incentive qualifier, else from
    /// the evaluation input (one document, 100 MB when neither is known).
    /// </summary>
    private void ShowMeasureDocumentUploadDialog(MeasureViewModel measure, QualifierDto qualifier)
    {
        // Walks from the first application-selection step to the template whose Id matches the
        // measure's incentive qualifier, and then to the input named like the qualifier; a missing
        // step, template list or match leaves incentiveInput null.
        var incentiveInput = ProcessSteps.OfType<SelectApplicationStepViewModel>().FirstOrDefault()?.ApplicationDetails.IncentiveTemplates?
            .FirstOrDefault(t => IsIncentiveTemplateForMeasure(t, measure))?.IncentiveInputs.FirstOrDefault(i => IsIncentiveInputForQualifier(i, qualifier));
        SelectedQualifierVM = MeasureQualifierVM(measure, qualifier);
        // MeasureQualifierVM can return the measure's own view model, so clearing the error and
        // replacing the requirement here changes that shared instance.
        SelectedQualifierVM.ErrorMessage = string.Empty;
        // Example: with no incentive input and an evaluation input allowing 3 documents, the
        // limits are 3 documents and 100 MB; with neither source they are 1 and 100. The size
        // limit never comes from the evaluation input.
        SelectedQualifierVM.QualifierRequirement = new DocumentQualifierRequirementDto
        {
            MaxNumberOfDocuments = incentiveInput?.MaxNumberOfDocuments ?? SelectedQualifierVM.EvaluationInput?.MaxNumberOfDocuments ?? 1,
            MaxFileSizeMB = incentiveInput?.MaxFileSizeMB ?? 100
        };
        SelectedMeasureGuid = measure.Guid;
        IsMeasureDocumentUploadVisible = true;
    }

    private void ShowRemoveMeasureDocumentDialog(MeasureViewModel measure, QualifierDto qualifier, MultiDocumentRecordDto record) =>
        RemoveDocumentFromMeasureOnClick(measure, MeasureQualifierVM(measure, qualifier), record);

    private void ShowRemoveMeasureDocumentDialog(MeasureViewModel measure, QualifierDto qualifier)
    {
        // The cast throws InvalidCastException unless the qualifier is a single-document
        // qualifier; its Value serves as the record Id in the synthesized record.
        var document = (DocumentQualifierDto)qualifier;
        ShowRemoveMeasureDocumentDialog(measure, qualifier, new MultiDocumentRecordDto { Id = document.Value, FileName = document.FileName });
    }

    /// <summary>
    /// The steps whose documents the checklist lists: those shown and already validated, as the
    /// step data is loaded from.
    /// </summary>
    private static bool IsChecklistStep(ProcessStepViewModel step) => step.IsVisible && step.IsValid;

    /// <summary>
    /// Ordering keys for the render code: steps are sorted by execution order, and display inputs
    /// by Index.
    /// </summary>
    private static int GetStepOrder(ProcessStepViewModel step) => step.ExecutionOrder;

    private static bool IsChecklistQualifier(QualifierDto qualifier) => qualifier.IsVisible;

    private static bool IsApplicationInputForQualifier(ApplicationInputDto input, QualifierDto qualifier) => input.Name == qualifier.Name;

    private static bool IsOpportunityForMeasure(OpportunityViewModel opportunity, MeasureViewModel measure) => opportunity.Guid == measure.ProductOpportunityGuid;

    /// <summary>
    /// Both the single-document and multi-document qualifier kinds count as documents.
    /// </summary>
    private static bool IsDocument(QualifierDto qualifier) => qualifier is DocumentQualifierDto || qualifier is MultiDocumentQualifierDto;

    /// <summary>
    /// A display input of the measure's opportunity that is answered by a document: an evaluation
    /// input matched by name, or an incentive input matched by its mapping id.
    /// </summary>
    private static bool IsDocumentInputForMeasure(DisplayInputDto displayInput, MeasureViewModel measure) =>
        displayInput.DisplayInputSource == DisplayInputSource.Evaluation
            ? measure.Qualifiers.Any(x => IsQualifierForDisplayInput(x, displayInput) && IsDocument(x._model))
            : displayInput.DisplayInputSource == DisplayInputSource.Incentive
              && (measure.IncentiveQualifier?.Qualifiers?.Any(x => IsIncentiveQualifierForDisplayInput(x, displayInput) && IsDocument(x)) ?? false);

    private static int GetDisplayInputOrder(DisplayInputDto displayInput) => displayInput.Index;

    private static bool IsQualifierForDisplayInput(QualifierViewModel qualifier, DisplayInputDto displayInput) => qualifier.Name == displayInput.Name;

    private static bool IsEvaluationInputForDisplayInput(EvaluationInputDto input, DisplayInputDto displayInput) => input.Name == displayInput.Name;

    /// <summary>
    /// Incentive qualifiers are matched by InputMappingId against the display input's Guid, not by
    /// name as evaluation qualifiers are.
    /// </summary>
    private static bool IsIncentiveQualifierForDisplayInput(QualifierDto qualifier, DisplayInputDto displayInput) => qualifier.InputMappingId == displayInput.Guid;

    private static bool IsIncentiveTemplateForMeasure(IncentiveTemplateDto template, MeasureViewModel measure) => template.Id == measure.IncentiveQualifier?.Id;

    /// <summary>
    /// A null qualifier yields a null name, so it matches only inputs whose Name is also null.
    /// </summary>
    private static bool IsIncentiveInputForQualifier(ApplicationInputDto input, QualifierDto qualifier) => input.Name == qualifier?.Name;
}
