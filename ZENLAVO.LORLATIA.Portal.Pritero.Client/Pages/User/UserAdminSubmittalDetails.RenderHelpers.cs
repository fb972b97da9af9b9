/*
 * Render-tree builders that RenderSubmittalDetails places into its cards, grid and windows. The
 * small builders Button, CloseAction and Row emit a Telerik button, a window close action and a
 * two-column label row from a base sequence number plus fixed offsets, so their callers space the
 * base numbers far enough apart. The card contents read SelectedSubmittal, MeasureVMs and Channel,
 * and route edits to handlers in the other part of the class, such as SetPropertyValue,
 * ShowQualifierDocumentDialog and OpenCard. The window fragments set the Show flags and read
 * IsUpdatingDocument, which disables their buttons and changes their labels while a save, upload
 * or removal runs.
 */
using BlazorInputFile;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// The fragments RenderSubmittalDetails places: card contents, the documents grid, and the
    /// titles, contents and actions of its windows. Each starts at the sequence number its slot leaves.
    /// </summary>
    public partial class UserAdminSubmittalDetails
    {
        /// <summary>
        /// Uses sequence to sequence+5 for the component, its three attributes, the child content
        /// and its text. The Cancel button at 1569 therefore takes 1569 to 1574, and the Save
        /// button can start at 1575.
        /// </summary>
        private void Button(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick, bool enabled = true)
        {
            builder.OpenComponent<TelerikButton>(sequence);
            builder.AddAttribute(sequence + 1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(sequence + 2, "Enabled", enabled);
            builder.AddAttribute(sequence + 3, "Class", "mr-2");
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 5, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps a synchronous handler in a completed task, so both overloads build the same
        /// button.
        /// </summary>
        private void Button(RenderTreeBuilder builder, int sequence, string text, Action onClick, bool enabled = true)
            => Button(builder, sequence, text, () => { onClick(); return Task.CompletedTask; }, enabled);

        /// <summary>
        /// Uses sequence to sequence+2. The OnClick callback is created against this component, so
        /// it re-renders after the flag changes.
        /// </summary>
        private void CloseAction(RenderTreeBuilder builder, int sequence, Action close)
        {
            builder.OpenComponent<WindowAction>(sequence);
            builder.AddAttribute(sequence + 1, "Name", "Close");
            builder.AddAttribute(sequence + 2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, close));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence to sequence+7, so rows sit 8 apart, as at 132, 140, 148 and 156 in the
        /// submittal card.
        /// </summary>
        private void Row(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "row");
            builder.OpenElement(sequence + 2, "label");
            builder.AddAttribute(sequence + 3, "class", "col-5");
            builder.AddContent(sequence + 4, label);
            builder.CloseElement();
            builder.OpenElement(sequence + 5, "label");
            builder.AddAttribute(sequence + 6, "class", "col-7");
            builder.AddContent(sequence + 7, value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Lets the status combo box popup size itself to its options instead of using a fixed
        /// height.
        /// </summary>
        private void RenderStatusComboBoxSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ComboBoxPopupSettings>(45);
            builder.AddAttribute(46, "Height", "auto");
            builder.CloseComponent();
        }

        private void RenderPropertyHistoryButtonContent(RenderTreeBuilder builder) => builder.AddContent(52, "Property History");

        /// <summary>
        /// The open measure's equipment: what was there before and the product put in.
        /// </summary>
        private void RenderEquipmentPropertiesCard(RenderTreeBuilder builder)
        {
            // The open measure is the one with IsVisible set. With none open, measure is null and
            // both sections are skipped.
            var measure = MeasureVMs.FirstOrDefault(x => x.IsVisible);
            builder.OpenComponent<CardBody>(79);
            builder.AddAttribute(80, "ChildContent", (RenderFragment)(body =>
            {
                foreach (var (title, equipment) in new[] { ("Pre-Equipment", measure?.PreEquipment), ("Product", measure?.PostEquipment) })
                {
                    // A null or empty property list skips the heading as well as the rows.
                    if (equipment?.Properties?.Count > 0)
                    {
                        body.OpenElement(81, "label");
                        body.OpenElement(82, "strong");
                        body.AddContent(83, title + ":");
                        body.CloseElement();
                        body.CloseElement();
                        foreach (var property in equipment.Properties)
                        {
                            // Every row reuses sequence 84 inside the loop, as Blazor expects for
                            // repeated content at one place in the tree.
                            Row(body, 84, property.Name, property.Value);
                        }
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The submittal's facts, its editable properties, its channel and application inputs, the
        /// signature and the checkers' notes.
        /// </summary>
        private void RenderSubmittalCardContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "form-group");
            // Row takes 8 numbers, so the four fact rows start at 132, 140, 148 and 156, and the
            // heading takes 164.
            Row(builder, 132, "Firm:", SelectedSubmittal.ChannelFirmName);
            Row(builder, 140, "Created By:", SelectedSubmittal.ChannelUserName);
            Row(builder, 148, "Program:", SelectedSubmittal.ApplicationDescription);
            Row(builder, 156, "Account Number:", SelectedSubmittal.AccountNumber);
            builder.AddMarkupContent(164, "<h6 class=\"mt-2\">Submittal Properties</h6>");
            foreach (var property in SelectedSubmittal.CurrentSubmittalPropertyValueVMs)
            {
                // The definition is the channel property whose Name equals the
                // SubmittalPropertyId. Without one, the label falls back to the id and an
                // enumeration gets no options.
                var definition = Channel.SubmittalProperties?.FirstOrDefault(x => x.Name == property.SubmittalPropertyId);
                // The same id ties the label's for attribute to the input's Id attribute, which is
                // added after the switch.
                var id = "property-" + property.SubmittalPropertyId;
                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "class", "row mb-1");
                builder.OpenElement(167, "label");
                builder.AddAttribute(168, "class", "col-5");
                builder.AddAttribute(169, "for", id);
                builder.AddContent(170, definition?.FriendlyName ?? property.SubmittalPropertyId);
                builder.CloseElement();
                builder.OpenElement(171, "div");
                builder.AddAttribute(172, "class", "col-7");
                // Each case opens its component and leaves it open, so the Id at 189 and the
                // CloseComponent below apply to whichever was chosen. Unlisted types get a text
                // box.
                switch (property.DataType)
                {
                    case EvaluationInputTypeDto.Boolean:
                        builder.OpenComponent<TelerikSwitch<bool>>(173);
                        builder.AddAttribute(174, "Value", property.BoolValue);
                        // C# gives foreach a new loop variable on each pass, so each callback
                        // updates its own row's property.
                        builder.AddAttribute(175, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SetPropertyValue(property, value)));
                        break;
                    case EvaluationInputTypeDto.Date:
                        builder.OpenComponent<TelerikDatePicker<DateTime>>(176);
                        builder.AddAttribute(177, "Value", property.DateValue);
                        builder.AddAttribute(178, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => SetPropertyValue(property, value)));
                        break;
                    case EvaluationInputTypeDto.Number:
                        builder.OpenComponent<TelerikNumericTextBox<decimal>>(179);
                        builder.AddAttribute(180, "Value", property.DecimalValue);
                        builder.AddAttribute(181, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => SetPropertyValue(property, value)));
                        break;
                    case EvaluationInputTypeDto.Enumeration:
                        builder.OpenComponent<TelerikDropDownList<string, string>>(182);
                        builder.AddAttribute(183, "Data", definition?.Options);
                        builder.AddAttribute(184, "Value", property.StringValue);
                        builder.AddAttribute(185, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SetPropertyValue(property, value)));
                        break;
                    default:
                        builder.OpenComponent<TelerikTextBox>(186);
                        builder.AddAttribute(187, "Value", property.StringValue);
                        builder.AddAttribute(188, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SetPropertyValue(property, value)));
                        break;
                }
                builder.AddAttribute(189, "Id", id);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.AddMarkupContent(190, "<h6 class=\"mt-2\">Application</h6>");
            // Channel inputs come first, then application inputs. Either list may be null, and
            // hidden inputs are dropped. Each call starts at 191 and RenderQualifier uses up to
            // +23, ending at 214, below the 220 of the signature button.
            foreach (var qualifier in (SelectedSubmittal.ChannelQualifiers ?? new List<QualifierDto>()).Concat(SelectedSubmittal.ApplicationQualifiers ?? new List<QualifierDto>()).Where(x => x.IsVisible))
            {
                RenderQualifier(builder, 191, qualifier, null);
            }
            if (!string.IsNullOrEmpty(SelectedSubmittal.ApplicantSignature))
            {
                // Shown only when the applicant signed. The button only opens the signature
                // window.
                Button(builder, 220, "View Signature", () => SetTermsAndConditionsSignatureVisible(true));
            }
            builder.AddMarkupContent(226, "<h6 class=\"mt-2\">Notes</h6>");
            // The notes component gets the API client and the submittal id, so it can handle the
            // notes itself.
            builder.OpenComponent<ConversationThread>(227);
            builder.AddAttribute(228, "ConversationNotes", SelectedSubmittal.AdminNotes);
            builder.AddAttribute(229, "ApiClient", APIClient);
            builder.AddAttribute(230, "SubmittalId", SelectedSubmittal.Id);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// One input's value; a document input lists its files (download, remove) and takes more.
        /// measureGuid names the measure the input belongs to, null for the application.
        /// </summary>
        private void RenderQualifier(RenderTreeBuilder builder, int sequence, QualifierDto qualifier, string measureGuid)
        {
            // Document inputs become (id, name) pairs, and any other kind gives null and shows its
            // plain value. A single-document input with an empty Value gives an empty list, which
            // still shows the upload button.
            var documents = qualifier switch
            {
                MultiDocumentQualifierDto multi => multi.Documents.Select(x => (x.Id, x.FileName)).ToList(),
                DocumentQualifierDto single => string.IsNullOrEmpty(single.Value) ? new List<(string, string)>() : new List<(string, string)> { (single.Value, single.FileName) },
                _ => null
            };
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "row");
            builder.OpenElement(sequence + 2, "label");
            builder.AddAttribute(sequence + 3, "class", "col-5");
            builder.AddContent(sequence + 4, qualifier.FriendlyName + ":");
            builder.CloseElement();
            builder.OpenElement(sequence + 5, "div");
            builder.AddAttribute(sequence + 6, "class", "col-7");
            if (documents == null)
            {
                builder.AddContent(sequence + 7, qualifier.GetValueObject());
            }
            else
            {
                foreach (var (id, name) in documents)
                {
                    builder.OpenElement(sequence + 8, "div");
                    builder.OpenElement(sequence + 9, "span");
                    builder.AddAttribute(sequence + 10, "class", "btn-link");
                    builder.AddAttribute(sequence + 11, "style", "cursor: pointer;");
                    // id and name are captured per document, so each link downloads its own file.
                    builder.AddAttribute(sequence + 12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadDocument(id, name)));
                    builder.AddContent(sequence + 13, name);
                    builder.CloseElement();
                    builder.OpenElement(sequence + 14, "button");
                    builder.AddAttribute(sequence + 15, "class", "btn btn-outline p-0 ml-2");
                    builder.AddAttribute(sequence + 16, "title", "Remove Document");
                    // Passing the document id opens a removal window, for the measure or for the
                    // application depending on measureGuid.
                    builder.AddAttribute(sequence + 17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowQualifierDocumentDialog(qualifier, measureGuid, id)));
                    builder.AddMarkupContent(sequence + 18, "<span class=\"oi oi-x\"></span>");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.OpenElement(sequence + 19, "button");
                builder.AddAttribute(sequence + 20, "class", "btn btn-outline p-0");
                builder.AddAttribute(sequence + 21, "title", "Upload Document");
                // A null document id makes the same dialog open an upload window instead.
                builder.AddAttribute(sequence + 22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowQualifierDocumentDialog(qualifier, measureGuid, null)));
                builder.AddMarkupContent(sequence + 23, "<span class=\"oi oi-plus\"></span>");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderMeasureCardContent(RenderTreeBuilder builder, SubmittalDetailsMeasureViewModel measure, OpportunityDto opportunity, IncentiveDto incentive, IncentiveTemplateDto incentiveTemplate)
        {
            builder.OpenElement(741, "div");
            builder.AddAttribute(742, "class", "form-group smallFont");
            builder.OpenElement(743, "label");
            // The measure's own description is preferred, and the matched opportunity's
            // description is the fallback.
            builder.AddContent(744, measure.ProductOpportunityDescription ?? opportunity?.Description);
            builder.CloseElement();
            // The template's product type is preferred over the incentive qualifier's.
            Row(builder, 745, "Product Type:", incentiveTemplate?.ProductType ?? measure.IncentiveQualifier?.ProductType);
            Row(builder, 753, "Quantity:", measure.Quantity);
            // Formatted as currency with two decimals in the current culture; 1234.5 becomes
            // $1,234.50 under en-US.
            Row(builder, 761, "Incentive Value:", measure.ProcessedTotalIncentiveValue.ToString("C2"));
            // The measure's own inputs come first, then its incentive's. Starting at 769 with up
            // to +23 ends at 792, below the 800 of the button row.
            foreach (var qualifier in (measure.Qualifiers ?? new List<QualifierDto>()).Concat(measure.IncentiveQualifier?.Qualifiers ?? new List<QualifierDto>()).Where(x => x.IsVisible))
            {
                // Passing the measure's Guid sends uploads and removals to the measure windows and
                // requests.
                RenderQualifier(builder, 769, qualifier, measure.Guid);
            }
            builder.CloseElement();
            builder.OpenElement(800, "div");
            builder.AddAttribute(801, "class", "row col-12 justify-content-between");
            Button(builder, 802, "Close", () => OpenCard(null));
            // The equipment toggle appears only when there is pre-equipment or post-equipment to
            // show.
            if (measure.PreEquipment?.Properties?.Count > 0 || measure.PostEquipment?.Properties?.Count > 0)
            {
                // The label follows the current state and the click flips it. Opening another card
                // resets the state through OpenCard.
                Button(builder, 808, EquipmentPropertiesVisible ? "Hide" : "Equipment Properties", () => EquipmentPropertiesVisible = !EquipmentPropertiesVisible);
            }
            builder.CloseElement();
        }

        private void RenderDocumentGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(1478);
            builder.AddAttribute(1479, "Field", nameof(DocumentDto.Name));
            builder.AddAttribute(1480, "Template", (RenderFragment<object>)(item => cell =>
            {
                // The grid hands each row over as object, so the template casts it back to
                // DocumentDto.
                var document = (DocumentDto)item;
                cell.OpenElement(1481, "span");
                cell.AddAttribute(1482, "class", "btn-link");
                cell.AddAttribute(1483, "style", "cursor: pointer;");
                // The document's notes appear as the link's hover text.
                cell.AddAttribute(1484, "title", document.Notes);
                cell.AddAttribute(1485, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewDocument(document)));
                cell.AddContent(1486, document.Name);
                cell.CloseElement();
            }));
            builder.CloseComponent();
            builder.OpenComponent<GridColumn>(1487);
            builder.AddAttribute(1488, "Width", "120px");
            builder.AddAttribute(1489, "Template", (RenderFragment<object>)(item => cell =>
            {
                var document = (DocumentDto)item;
                // The three buttons come from one tuple list and share one set of sequence
                // numbers. Delete only selects the document and opens the confirmation modal;
                // DeleteDocumentHandler does the removal.
                foreach (var (title, icon, action) in new (string, string, Action)[]
                {
                    ("Edit", "pencil", () => EditDocument(document)),
                    ("Download", "data-transfer-download", () => DownloadDocument(document.Id, document.Name)),
                    ("Delete", "trash", () => { SelectedDocumentToDelete = document; ShowDeleteDocumentModal = true; })
                })
                {
                    cell.OpenElement(1490, "button");
                    cell.AddAttribute(1491, "class", "btn btn-outline p-0 mr-2");
                    cell.AddAttribute(1492, "title", title);
                    cell.AddAttribute(1493, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, action));
                    cell.AddMarkupContent(1494, $"<span class=\"oi oi-{icon}\"></span>");
                    cell.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        private void RenderDocumentEditorTitle(RenderTreeBuilder builder) => builder.AddContent(1557, "Document Properties");

        private void RenderDocumentEditorContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(1560, "div");
            builder.AddAttribute(1561, "class", "form-group");
            builder.OpenElement(1562, "label");
            builder.AddAttribute(1563, "for", "documentNotes");
            // Null-safe, because the window can render before a document is chosen.
            builder.AddContent(1564, SelectedDocumentToEdit?.Name + " notes");
            builder.CloseElement();
            builder.OpenComponent<TelerikTextArea>(1565);
            builder.AddAttribute(1566, "Id", "documentNotes");
            builder.AddAttribute(1567, "Value", EditedDocumentNotes);
            // Typing changes only EditedDocumentNotes. The document takes the notes when
            // SaveDocumentProperties succeeds.
            builder.AddAttribute(1568, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditedDocumentNotes = value));
            builder.CloseComponent();
            builder.CloseElement();
            // Both buttons are disabled while a save runs, and the Save label shows the progress.
            Button(builder, 1569, "Cancel", () => ShowDocumentEditorDialog = false, !IsUpdatingDocument);
            Button(builder, 1575, IsUpdatingDocument ? "Saving..." : "Save", SaveDocumentProperties, !IsUpdatingDocument);
        }

        private void RenderDocumentEditorActions(RenderTreeBuilder builder) => CloseAction(builder, 1610, () => ShowDocumentEditorDialog = false);

        /// <summary>
        /// The drop zone of the three upload windows.
        /// </summary>
        private void RenderFileInput(RenderTreeBuilder builder, int sequence)
        {
            // Uses sequence to sequence+5. Each upload window passes its own base number.
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "dropzone rounded");
            builder.OpenComponent<InputFile>(sequence + 2);
            // Several files can be picked at once, and they go to UploadFiles together.
            builder.AddAttribute(sequence + 3, "multiple", true);
            builder.AddAttribute(sequence + 4, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, UploadFiles));
            builder.CloseComponent();
            // The text shows progress while an upload runs.
            builder.AddContent(sequence + 5, IsUpdatingDocument ? "Uploading..." : "Drag and drop or click to upload file(s).");
            builder.CloseElement();
        }

        private void RenderUploadTitle(RenderTreeBuilder builder) => builder.AddContent(1619, "Upload Documents");

        private void RenderUploadContent(RenderTreeBuilder builder) => RenderFileInput(builder, 1621);

        private void RenderUploadActions(RenderTreeBuilder builder) => CloseAction(builder, 1652, () => ShowUploadDialog = false);

        private void RenderMeasureUploadTitle(RenderTreeBuilder builder) => builder.AddContent(1662, "Upload Measure Document");

        private void RenderMeasureUploadContent(RenderTreeBuilder builder) => RenderFileInput(builder, 1664);

        private void RenderMeasureUploadActions(RenderTreeBuilder builder) => CloseAction(builder, 1696, () => ShowMeasureUploadDialog = false);

        private void RenderMeasureDocumentRemovalTitle(RenderTreeBuilder builder) => builder.AddContent(1706, "Remove Measure Document");

        private void RenderMeasureDocumentRemovalContent(RenderTreeBuilder builder)
        {
            // A multi qualifier names the file by the record matching DocumentToRemove, and a
            // single qualifier by its FileName. Any other input leaves the name empty in the
            // prompt.
            var name = SelectedQualifier is MultiDocumentQualifierDto multi ? multi.Documents.FirstOrDefault(x => x.Id == DocumentToRemove)?.FileName : (SelectedQualifier as DocumentQualifierDto)?.FileName;
            builder.OpenElement(1708, "p");
            builder.AddContent(1709, "Are you sure you want to remove document '" + name + "'?");
            builder.CloseElement();
            Button(builder, 1710, "Cancel", () => ShowMeasureDocumentRemovalDialog = false, !IsUpdatingDocument);
            // Runs the shared removal with the measure endpoint, which also closes this window.
            Button(builder, 1716, IsUpdatingDocument ? "Confirming..." : "Confirm", () => RemoveQualifierDocument(SelectedQualifier, DocumentToRemove, APIClient.RemoveMeasureDocument), !IsUpdatingDocument);
        }

        private void RenderMeasureDocumentRemovalActions(RenderTreeBuilder builder) => CloseAction(builder, 1733, () => ShowMeasureDocumentRemovalDialog = false);

        private void RenderApplicationUploadTitle(RenderTreeBuilder builder) => builder.AddContent(1743, "Upload Application Document");

        private void RenderApplicationUploadContent(RenderTreeBuilder builder) => RenderFileInput(builder, 1745);

        private void RenderApplicationUploadActions(RenderTreeBuilder builder) => CloseAction(builder, 1780, () => ShowApplicationUploadDialog = false);

        private void RenderApplicationDocumentRemovalTitle(RenderTreeBuilder builder) => builder.AddContent(1790, "Remove Application Document");

        private void RenderTermsAndConditionsTitle(RenderTreeBuilder builder) => builder.AddContent(1908, "Terms and Conditions Signature");

        private void RenderTermsAndConditionsActions(RenderTreeBuilder builder) => CloseAction(builder, 1923, () => SetTermsAndConditionsSignatureVisible(false));

        /// <summary>
        /// The title text depends on the channel's project build style.
        /// </summary>
        private void RenderPostEquipmentTitle(RenderTreeBuilder builder) => builder.AddContent(1952, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentLabel"));

        /// <summary>
        /// A criterion of the equipment search: a product property, a comparison and a number.
        /// </summary>
        private void RenderAddSearchCriterionContent(RenderTreeBuilder builder)
        {
            // The property's Name serves as both the shown text and the stored value, so
            // PropertyName receives the name.
            builder.OpenComponent<TelerikDropDownList<VirtualProductPropertyDto, string>>(2138);
            builder.AddAttribute(2139, "Data", PropertyMappings);
            builder.AddAttribute(2140, "TextField", nameof(VirtualProductPropertyDto.Name));
            builder.AddAttribute(2141, "ValueField", nameof(VirtualProductPropertyDto.Name));
            builder.AddAttribute(2142, "Value", NewCriterion.PropertyName);
            builder.AddAttribute(2143, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewCriterion.PropertyName = value));
            builder.CloseComponent();
            builder.OpenComponent<TelerikDropDownList<string, string>>(2144);
            // The comparison choices are fixed and stored as the operator's text.
            builder.AddAttribute(2145, "Data", new List<string> { "=", "<", "<=", ">", ">=" });
            builder.AddAttribute(2146, "Value", NewCriterion.Operator);
            builder.AddAttribute(2147, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewCriterion.Operator = value));
            builder.CloseComponent();
            builder.OpenComponent<TelerikNumericTextBox<decimal>>(2148);
            builder.AddAttribute(2149, "Value", NewCriterion.AsNumber);
            builder.AddAttribute(2150, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => NewCriterion.AsNumber = value));
            builder.CloseComponent();
            // Add stays disabled until both a property and an operator are chosen. The number can
            // be added at its default.
            Button(builder, 2151, "Add", AddSearchCriterion, !string.IsNullOrEmpty(NewCriterion.PropertyName) && !string.IsNullOrEmpty(NewCriterion.Operator));
            // Cancel only hides the window, and the half-filled criterion is replaced the next
            // time the window opens.
            Button(builder, 2157, "Cancel", () => IsAddSearchCriterionWindowVisible = false);
        }
    }
}
