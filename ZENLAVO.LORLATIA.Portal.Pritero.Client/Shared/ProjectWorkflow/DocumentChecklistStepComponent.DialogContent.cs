/*
 * Builds, by hand with RenderTreeBuilder, the body and title-bar actions of five dialogs for the
 * document checklist step: application document upload, application document removal, form
 * document removal, general document upload and measure document upload. Each "Content" method
 * emits a dropzone with an InputFile or a confirmation prompt, plus buttons, and hands the user's
 * choice to upload or removal handlers. Each "Actions" method adds a Close window action that only
 * clears the matching visibility flag. All dialogs share IsUpdatingDocument, which disables their
 * buttons and swaps button labels for a spinner while an update runs. The removal and upload
 * handlers read selection state such as SelectedQualifierVM, FileToRemove, RecordToRemove,
 * SelectedComponent, FocusedFormId and SelectedMeasureGuid, so that state must be set before the
 * dialog is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using BlazorInputFile;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using System.Linq;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class DocumentChecklistStepComponent : ComponentBase
    {
        /// <summary>
        /// Shared inline spinner placed before the "Uploading..." or "Confirming..." label of every
        /// busy button; it is raw markup, so it is inserted as-is rather than encoded as text.
        /// </summary>
        private const string SpinnerMarkup = "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ";

        /// <summary>
        /// Upload dialog body for a document qualifier of the selected application: a dropzone
        /// whose InputFile accepts one or many files, the Done button, and an optional error line.
        /// </summary>
        private void ApplicationDocumentUploadContent(RenderTreeBuilder builder)
        {
            // Sequence numbers given to the builder must stay fixed for each call site, because
            // Blazor's diffing uses them to match frames between renders; every OpenElement or
            // OpenComponent must be paired with a later Close call in nesting order.
            builder.OpenElement(565, "div");
            builder.AddAttribute(566, "class", "col-12 p-0");
            builder.OpenElement(567, "div");
            // DropClass is read on every render, so the dropzone's CSS reflects whatever value it
            // holds at that moment, alongside the fixed dropzone and rounded classes.
            builder.AddAttribute(568, "class", $"dropzone {DropClass} rounded");

            // Finds the first process step that is a SelectApplicationStepViewModel; if there is
            // none, applicationStep is null and the chain below yields false.
            var applicationStep = ProcessSteps.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
            // The null-conditional chain makes the comparison lifted: any missing link, or no
            // input whose Name equals the selected qualifier's Name, gives null > 1, which is
            // false. For example, MaxNumberOfDocuments 3 gives true, while 1 gives false and a
            // single-file picker.
            bool allowsMultipleDocuments = applicationStep?.ApplicationDetails?.ApplicationInputs?
                .FirstOrDefault(x => x.Name == SelectedQualifierVM.Name)?.MaxNumberOfDocuments > 1;

            // The two branches use different sequence numbers (569 and 574), so switching between
            // them replaces the InputFile instead of patching its attributes.
            if (allowsMultipleDocuments)
            {
                builder.OpenComponent<InputFile>(569);
                // Handing the component as receiver makes Blazor re-render this component after
                // the callback finishes, which picks up changes made by the file handler.
                builder.AddAttribute(570, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, files => { HandleApplicationDocumentFileSelected(files); }));
                builder.AddAttribute(571, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
                builder.AddAttribute(572, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
                // Only this branch sets the multiple attribute, letting the browser picker return
                // several files at once.
                builder.AddAttribute(573, "multiple", true);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<InputFile>(574);
                builder.AddAttribute(575, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, files => { HandleApplicationDocumentFileSelected(files); }));
                builder.AddAttribute(576, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
                builder.AddAttribute(577, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(578, "        Drag and drop or click to Upload file(s).\r\n      ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(579, "\r\n    ");

            builder.OpenElement(580, "div");
            builder.AddAttribute(581, "class", "row form-group mt-2");
            builder.OpenElement(582, "div");
            builder.AddAttribute(583, "class", "col-2");
            builder.OpenComponent<TelerikButton>(584);
            // Done only hides the dialog; uploads are started by the OnChange callback, not by
            // this button.
            builder.AddAttribute(585, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsApplicationDocumentUploadDialogVisible = false; }));
            // The button is disabled while IsUpdatingDocument is set, so the dialog cannot be
            // dismissed mid-upload from here.
            builder.AddAttribute(586, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(587, "ChildContent", new RenderFragment(content =>
            {
                if (IsUpdatingDocument)
                {
                    content.AddMarkupContent(588, SpinnerMarkup);
                    content.AddMarkupContent(589, "<span>Uploading...</span>");
                }
                else
                {
                    content.AddMarkupContent(590, "<span>Done</span>");
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The error row is rendered only when DocumentErrorMessage has text; null and empty
            // both skip it.
            if (!string.IsNullOrEmpty(DocumentErrorMessage))
            {
                builder.OpenElement(591, "div");
                builder.AddAttribute(592, "class", " row form-group col-12 mt-2");
                builder.OpenComponent<InputValidationError>(593);
                builder.AddAttribute(594, "Icon", FontIcon.ExclamationCircle);
                builder.AddAttribute(595, "ErrorMessage", DocumentErrorMessage);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Title-bar Close action for the application upload dialog; it has the same effect as the
        /// Done button but is never disabled by IsUpdatingDocument.
        /// </summary>
        private void ApplicationDocumentUploadActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(597);
            builder.AddAttribute(598, "Name", "Close");
            builder.AddAttribute(599, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsApplicationDocumentUploadDialogVisible = false; }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Removal confirmation for an application document: it names the file being removed, then
        /// offers Cancel and Confirm.
        /// </summary>
        private void ApplicationDocumentRemovalContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(609, "div");
            builder.AddAttribute(610, "class", "row form-group");
            builder.OpenElement(611, "div");
            builder.AddAttribute(612, "class", "col-12");
            // A single-document qualifier shows its own FileName directly, without using
            // FileToRemove.
            if (SelectedQualifierVM._model is DocumentQualifierDto document)
            {
                builder.AddContent(613, "Are you sure you want to remove document '" + document.FileName + "'?");
            }
            else if (SelectedQualifierVM._model is MultiDocumentQualifierDto multiDocument)
            {
                // For a multi-document qualifier, the file is found by matching Id to
                // FileToRemove; if nothing matches, record is null and the prompt shows empty
                // quotes. If _model is neither type, the prompt div stays empty.
                var record = multiDocument.Documents.FirstOrDefault(x => x.Id == FileToRemove);
                builder.AddContent(614, "Are you sure you want to remove document '" + record?.FileName + "'?");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(615, "\r\n    ");

            builder.OpenElement(616, "div");
            builder.AddAttribute(617, "class", "row form-group");
            builder.OpenElement(618, "div");
            builder.AddAttribute(619, "class", "col-12");
            builder.OpenComponent<TelerikButton>(620);
            // Cancel closes the dialog without touching the document or FileToRemove.
            builder.AddAttribute(621, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsApplicationDocumentRemovalDialogVisible = false; }));
            builder.AddAttribute(622, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(623, "ChildContent", new RenderFragment(content => content.AddContent(624, "Cancel")));
            builder.CloseComponent();
            builder.AddMarkupContent(625, "\r\n        ");
            builder.OpenComponent<TelerikButton>(626);
            // The lambda reads SelectedQualifierVM._model and FileToRemove when the click fires,
            // not when the button was rendered, so those members must still hold the target at
            // that moment; with this as receiver, the component re-renders when the awaited
            // removal completes.
            builder.AddAttribute(627, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await RemoveApplicationDocumentHandler(SelectedQualifierVM._model, FileToRemove)));
            builder.AddAttribute(628, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(629, "ChildContent", new RenderFragment(content =>
            {
                if (IsUpdatingDocument)
                {
                    content.AddMarkupContent(630, SpinnerMarkup);
                    content.AddMarkupContent(631, "<span>Confirming...</span>");
                }
                else
                {
                    content.AddMarkupContent(632, "<span>Confirm</span>");
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Close action for the application removal dialog; it only clears the visibility flag and
        /// stays enabled during an update.
        /// </summary>
        private void ApplicationDocumentRemovalActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(634);
            builder.AddAttribute(635, "Name", "Close");
            builder.AddAttribute(636, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsApplicationDocumentRemovalDialogVisible = false; }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Removal confirmation for a document attached to a form component; the file is taken from
        /// RecordToRemove rather than from the selected qualifier.
        /// </summary>
        private void RemoveFormDocumentContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(646, "div");
            builder.AddAttribute(647, "class", "row form-group");
            builder.OpenElement(648, "div");
            builder.AddAttribute(649, "class", "col-12");
            // A null RecordToRemove gives an empty name, since string concatenation treats null as
            // empty text.
            builder.AddContent(650, "Are you sure you want to remove document '" + RecordToRemove?.FileName + "'?");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(651, "\r\n    ");

            builder.OpenElement(652, "div");
            builder.AddAttribute(653, "class", "row form-group");
            builder.OpenElement(654, "div");
            builder.AddAttribute(655, "class", "col-12");
            builder.OpenComponent<TelerikButton>(656);
            builder.AddAttribute(657, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsRemoveFormDocumentDialogVisible = false; }));
            builder.AddAttribute(658, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(659, "ChildContent", new RenderFragment(content => content.AddContent(660, "Cancel")));
            builder.CloseComponent();
            builder.AddMarkupContent(661, "\r\n        ");
            builder.OpenComponent<TelerikButton>(662);
            // RecordToRemove, SelectedComponent and FocusedFormId are read at click time and
            // passed together, so all three must describe the same form document.
            builder.AddAttribute(663, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await FormRemoveDocument(RecordToRemove, SelectedComponent, FocusedFormId)));
            builder.AddAttribute(664, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(665, "ChildContent", new RenderFragment(content =>
            {
                if (IsUpdatingDocument)
                {
                    content.AddMarkupContent(666, SpinnerMarkup);
                    content.AddMarkupContent(667, "<span>Confirming...</span>");
                }
                else
                {
                    content.AddMarkupContent(668, "<span>Confirm</span>");
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Close action for the form removal dialog; it clears only
        /// IsRemoveFormDocumentDialogVisible.
        /// </summary>
        private void RemoveFormDocumentActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(670);
            builder.AddAttribute(671, "Name", "Close");
            builder.AddAttribute(672, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsRemoveFormDocumentDialogVisible = false; }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Upload dialog body for a form component; unlike the application upload, its picker
        /// always allows several files.
        /// </summary>
        private void DocumentUploadContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(682, "div");
            builder.AddAttribute(683, "class", "col-12 p-0");
            builder.OpenElement(684, "div");
            builder.AddAttribute(685, "class", $"dropzone {DropClass} rounded");
            builder.OpenComponent<InputFile>(686);
            builder.AddAttribute(687, "multiple", true);
            builder.AddAttribute(688, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
            builder.AddAttribute(689, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
            // Each selection is passed straight to OnDocumentUploadHandler with the current
            // SelectedComponent and FocusedFormId, so the upload starts on file choice and the
            // Done button below only closes the dialog.
            builder.AddAttribute(690, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, async e => await OnDocumentUploadHandler(e, SelectedComponent, FocusedFormId)));
            builder.CloseComponent();
            builder.AddMarkupContent(691, "\r\n        Drag and drop or click to Upload file(s).\r\n      ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(692, "\r\n    ");

            builder.OpenElement(693, "div");
            builder.AddAttribute(694, "class", "row form-group mt-2");
            builder.OpenElement(695, "div");
            builder.AddAttribute(696, "class", "col-12");
            builder.OpenComponent<TelerikButton>(697);
            builder.AddAttribute(698, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsDocumentUploadVisible = false; }));
            builder.AddAttribute(699, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(700, "ChildContent", new RenderFragment(content =>
            {
                if (IsUpdatingDocument)
                {
                    content.AddMarkupContent(701, SpinnerMarkup);
                    content.AddMarkupContent(702, "<span>Uploading...</span>");
                }
                else
                {
                    content.AddMarkupContent(703, "<span>Done</span>");
                }
            }));
            builder.CloseComponent();
            // The non-breaking space separates the Done button from the error shown beside it in
            // the same column.
            builder.AddMarkupContent(704, "&nbsp;\r\n");
            // The component's own error text is shown, not DocumentErrorMessage, and only when it
            // is non-empty.
            if (!string.IsNullOrEmpty(SelectedComponent.ComponentErrorMessage))
            {
                builder.OpenComponent<InputValidationError>(705);
                builder.AddAttribute(706, "Icon", FontIcon.ExclamationCircle);
                builder.AddAttribute(707, "ErrorMessage", SelectedComponent.ComponentErrorMessage);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Close action for the form upload dialog; it only sets IsDocumentUploadVisible to false.
        /// </summary>
        private void DocumentUploadActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(709);
            builder.AddAttribute(710, "Name", "Close");
            builder.AddAttribute(711, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsDocumentUploadVisible = false; }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Upload dialog body for a measure; it has the same layout as the form upload, but files
        /// are routed to a measure instead of a form component.
        /// </summary>
        private void MeasureDocumentUploadContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(721, "div");
            builder.AddAttribute(722, "class", "col-12 p-0");
            builder.OpenElement(723, "div");
            builder.AddAttribute(724, "class", $"dropzone {DropClass} rounded");
            builder.OpenComponent<InputFile>(725);
            builder.AddAttribute(726, "multiple", true);
            builder.AddAttribute(727, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
            builder.AddAttribute(728, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
            // The selected files go to MeasureDocumentUploadHandler with the selected qualifier
            // and SelectedMeasureGuid, both read when the files are chosen.
            builder.AddAttribute(729, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, async e => await MeasureDocumentUploadHandler(e, SelectedQualifierVM, SelectedMeasureGuid)));
            builder.CloseComponent();
            builder.AddMarkupContent(730, "\r\n        Drag and drop or click to Upload file(s).\r\n      ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(731, "\r\n    ");

            builder.OpenElement(732, "div");
            builder.AddAttribute(733, "class", "row form-group mt-2");
            builder.OpenElement(734, "div");
            builder.AddAttribute(735, "class", "col-12");
            builder.OpenComponent<TelerikButton>(736);
            builder.AddAttribute(737, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsMeasureDocumentUploadVisible = false; }));
            // As in the other dialogs, Done stays disabled and shows the spinner while
            // IsUpdatingDocument is true.
            builder.AddAttribute(738, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(739, "ChildContent", new RenderFragment(content =>
            {
                if (IsUpdatingDocument)
                {
                    content.AddMarkupContent(740, SpinnerMarkup);
                    content.AddMarkupContent(741, "<span>Uploading...</span>");
                }
                else
                {
                    content.AddMarkupContent(742, "<span>Done</span>");
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(743, "\r\n        &nbsp;\r\n");
            // Errors for this dialog come from the selected qualifier's ErrorMessage and appear
            // only when it has text.
            if (!string.IsNullOrEmpty(SelectedQualifierVM.ErrorMessage))
            {
                builder.OpenComponent<InputValidationError>(744);
                builder.AddAttribute(745, "Icon", FontIcon.ExclamationCircle);
                builder.AddAttribute(746, "ErrorMessage", SelectedQualifierVM.ErrorMessage);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
