/*
 * Builds the render tree for an admin page that shows one submittal within a channel. The page has
 * a header with the submittal's name, number, status selector and Save/Cancel buttons, and a
 * two-column body. The left column holds an equipment-properties card, the submittal card and one
 * card per measure. The right column holds a documents grid and an inline viewer for the selected
 * document. After the page body, a fixed set of modal windows and yes/no dialogs is emitted on
 * every render, whatever the loading state. Their visibility is read from component flags and
 * written back through VisibleChanged callbacks.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Primitives;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.FileSelect;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

[Route("/{ChannelID}/{SubmittalID}")]
[Layout(typeof(UserLayout))]
public partial class UserAdminSubmittalDetails
{
    /// <summary>
    /// Writes the whole page into the builder. Each call site uses a constant literal sequence
    /// number, and Blazor's diffing relies on those numbers to match nodes between renders, so they
    /// must stay fixed and must never be computed. Inside loops, each iteration reuses the same
    /// numbers.
    /// </summary>
    private void RenderSubmittalDetails(RenderTreeBuilder builder)
    {
        // While IsLoading is true, only the spinner markup in the else branch is produced for the
        // page body, but the modal windows further down are still emitted.
        if (!IsLoading)
        {
            // A null AdminSubmittalDetailContext after loading means either the context was not
            // found or the user may not view it, and both cases show the same red message instead
            // of the page.
            if (AdminSubmittalDetailContext == null)
            {
                builder.AddMarkupContent(9, "<span style=\"color: red;\">Unable to locate channel context for submittal or you do not have permission to view it.</span>");
            }
            else
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col-12");
                builder.AddAttribute(12, "style", "height: 100%");

                // The header row is split into columns of 3, 5 and 4 grid units, which together
                // fill the 12-column row.
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "row");
                builder.AddAttribute(15, "id", "submittal-details-header");

                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "col-md-3");
                builder.OpenElement(18, "label");
                builder.AddAttribute(19, "class", "d-block mb-0");
                builder.OpenElement(20, "strong");
                builder.AddContent(21, SelectedSubmittal.Name);
                builder.CloseElement();
                builder.CloseElement();
                // The label's "for" points at the combo box id "submittalStatus" set below. When
                // the status is Draft, no element carries that id.
                builder.OpenElement(23, "label");
                builder.AddAttribute(24, "class", "d-block mb-0");
                builder.AddAttribute(25, "for", "submittalStatus");
                builder.AddContent(26, SelectedSubmittal.Number);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "col-md-5 row mx-0 pt-1 justify-content-between");
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "style", "width:auto;");
                builder.AddAttribute(32, "class", "mb-1");
                // A Draft submittal shows its status as plain text and cannot change it here. Any
                // other status gets a combo box restricted to ChannelSubmittalStates.
                if (SelectedSubmittal.Status == "Draft")
                {
                    builder.AddMarkupContent(33, "<label>Draft</label>");
                }
                else
                {
                    // Value, ValueChanged and ValueExpression together form a two-way binding:
                    // ValueChanged writes the pick straight into SelectedSubmittal.Status.
                    // AllowCustom=false limits input to the list, and ClearButton=false removes
                    // the clear control. OnChange is wired separately, to OnStatusChange.
                    builder.OpenComponent<TelerikComboBox<string, string>>(34);
                    builder.AddAttribute(35, "Id", "submittalStatus");
                    builder.AddAttribute(36, "Data", ChannelSubmittalStates);
                    builder.AddAttribute(37, "AllowCustom", false);
                    builder.AddAttribute(38, "ClearButton", false);
                    builder.AddAttribute(39, "Width", "100%");
                    builder.AddAttribute(40, "OnChange", EventCallback.Factory.Create<object>(this, OnStatusChange));
                    builder.AddAttribute(41, "Value", SelectedSubmittal.Status);
                    builder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedSubmittal.Status = value));
                    builder.AddAttribute(43, "ValueExpression", (Expression<Func<string>>)(() => SelectedSubmittal.Status));
                    builder.AddAttribute(44, "ChildContent", new RenderFragment(RenderStatusComboBoxSettings));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                // Sits beside the status selector and calls ViewPropertyHistory. Its inner content
                // comes from RenderPropertyHistoryButtonContent.
                builder.OpenComponent<TelerikButton>(48);
                builder.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ViewPropertyHistory));
                builder.AddAttribute(50, "Class", "align-self-start mb-1");
                builder.AddAttribute(51, "ChildContent", new RenderFragment(RenderPropertyHistoryButtonContent));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "col-md-4 align-self-center");
                builder.OpenElement(56, "span");
                builder.AddAttribute(57, "class", "float-right");
                // With a null or empty status, a static disabled button without a handler is
                // rendered, so Save and Close cannot fire.
                if (string.IsNullOrEmpty(SelectedSubmittal.Status))
                {
                    builder.AddMarkupContent(58, "<button class=\"btn btn-primary mr-2\" disabled>Save and Close</button>");
                }
                else
                {
                    builder.OpenElement(59, "button");
                    builder.AddAttribute(60, "class", "btn btn-primary mr-2");
                    builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSubmittalDetails));
                    builder.AddContent(62, "Save and Close");
                    builder.CloseElement();
                }
                // Cancel is always enabled and goes through ConfirmCancel. The matching
                // confirmation is the "Closing Submittal" YesNoDialog below, driven by
                // ShowConfirmCancelModal.
                builder.OpenElement(63, "button");
                builder.AddAttribute(64, "class", "btn btn-primary");
                builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmCancel));
                builder.AddContent(66, "Cancel");
                builder.CloseElement();
                // These three closes end, in order, the span, the col-md-4 column and the header
                // row. The outer col-12 div stays open until the end of the body.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // A fixed 100px spacer separates the header from the body.
                builder.AddMarkupContent(67, "<div id=\"details-body-spacer\" style=\"height: 100px;\"></div>");

                // The body row has two col-md-6 columns: cards on the left, documents on the
                // right.
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "row submittal-details-body");

                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "col-md-6 mb-2");
                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "style", "height: 100%; min-height: 400px; width: 100%; overflow-y: auto; ");
                // Every card in the left column depends on SelectedSubmittal, so when it is null
                // the column stays an empty scroll container.
                if (SelectedSubmittal != null)
                {
                    // The equipment-properties card appears only while EquipmentPropertiesVisible
                    // is true, and it is placed above the submittal card.
                    if (EquipmentPropertiesVisible)
                    {
                        builder.OpenElement(74, "div");
                        builder.AddAttribute(75, "id", "equipment-properties-card");
                        builder.OpenComponent<TelerikCard>(76);
                        builder.AddAttribute(77, "Width", "100%");
                        builder.AddAttribute(78, "ChildContent", new RenderFragment(RenderEquipmentPropertiesCard));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    // The submittal card's open state comes from SubmittalCardOpen. Its Open
                    // callback, OpenCard, is the same one every measure card uses, each passing a
                    // string.
                    builder.OpenComponent<SubmittalCard>(124);
                    builder.AddAttribute(125, "Open", EventCallback.Factory.Create<string>(this, OpenCard));
                    builder.AddAttribute(126, "SubmittalDetailsAdmin", SelectedSubmittal);
                    builder.AddAttribute(127, "IsOpen", SubmittalCardOpen);
                    builder.AddAttribute(128, "IsDashboard", false);
                    builder.AddAttribute(129, "ChildContent", new RenderFragment(RenderSubmittalCardContent));
                    builder.CloseComponent();

                    // For each measure, a matching project opportunity and incentive template are
                    // looked up with FirstOrDefault, so either may be null. The incentive is null
                    // only when no opportunity matched. Once an opportunity is found, Single
                    // requires exactly one matching incentive in it and throws
                    // InvalidOperationException for zero or several.
                    foreach (var measure in MeasureVMs)
                    {
                        var opportunity = AdminSubmittalDetailContext.Application.ProjectOpportunities
                            .FirstOrDefault(o => IsOpportunityForMeasure(o, measure));
                        var incentive = opportunity?.Incentives.Single(i => IsIncentiveForMeasure(i, measure));
                        var incentiveTemplate = CoreApplicationDetails.IncentiveTemplates
                            .FirstOrDefault(t => IsTemplateForMeasure(t, measure));

                        // The same sequence numbers (734 to 740) are reused on every iteration,
                        // which is how Blazor expects loops to be written. Each card's open state
                        // comes from measure.IsVisible.
                        builder.OpenComponent<MeasureCard>(734);
                        builder.AddAttribute(735, "Open", EventCallback.Factory.Create<string>(this, OpenCard));
                        builder.AddAttribute(736, "Measure", measure);
                        builder.AddAttribute(737, "IsOpen", measure.IsVisible);
                        builder.AddAttribute(738, "IsAdminDetailsPage", true);
                        // IncludedStateChange uses the parameterless EventCallback factory
                        // overload, so HandleIncludedStateChange receives no argument from the
                        // card.
                        builder.AddAttribute(739, "IncludedStateChange", EventCallback.Factory.Create(this, HandleIncludedStateChange));
                        // The lambda captures the loop variables. A C# foreach variable is scoped
                        // to each iteration, so each card renders its own measure, opportunity,
                        // incentive and template, any of the last three possibly null.
                        builder.AddAttribute(740, "ChildContent", (RenderFragment)(content => RenderMeasureCardContent(content, measure, opportunity, incentive, incentiveTemplate)));
                        builder.CloseComponent();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                // The right column starts with a Documents heading and a plus button that calls
                // OnAddDocumentClick.
                builder.OpenElement(1461, "div");
                builder.AddAttribute(1462, "class", "col-md-6 mb-2");
                builder.OpenElement(1463, "div");
                builder.AddAttribute(1464, "class", "row mx-0");
                builder.AddMarkupContent(1465, "<h6 class=\"pt-1\">Documents</h6>");
                builder.OpenElement(1466, "button");
                builder.AddAttribute(1467, "class", "ml-2 btn btn-outline p-0");
                builder.AddAttribute(1468, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddDocumentClick));
                builder.AddAttribute(1469, "title", "Add Document");
                builder.AddMarkupContent(1470, "<span class=\"oi oi-plus\"></span>");
                builder.CloseElement();
                builder.CloseElement();

                // The documents grid has a fixed 100px height and a class that hides headers, and
                // its columns come from RenderDocumentGridColumns.
                builder.OpenComponent<TelerikGrid<DocumentDto>>(1472);
                builder.AddAttribute(1473, "Data", Documents);
                builder.AddAttribute(1474, "Resizable", true);
                builder.AddAttribute(1475, "Class", "no-headers-grid");
                builder.AddAttribute(1476, "Height", "100px");
                builder.AddAttribute(1477, "GridColumns", new RenderFragment(RenderDocumentGridColumns));
                builder.CloseComponent();

                builder.OpenElement(1527, "div");
                builder.AddAttribute(1528, "style", "height: calc(100% - 129px); width: 100%; min-height: 400px; ");
                // The viewer area has three states once a document is selected: a spinner while
                // LoadingDocument is true, then either DocumentErrorMessage if it is non-empty or
                // the embedded content.
                if (SelectedDocumentToView != null)
                {
                    builder.AddMarkupContent(1529, "<br>");
                    if (!LoadingDocument)
                    {
                        if (!string.IsNullOrEmpty(DocumentErrorMessage))
                        {
                            builder.OpenElement(1530, "div");
                            builder.AddAttribute(1531, "class", "justify-content-center align-self-center");
                            builder.AddContent(1532, DocumentErrorMessage);
                            builder.CloseElement();
                        }
                        else
                        {
                            builder.OpenElement(1533, "div");
                            builder.AddAttribute(1534, "style", "height: calc(100% - 17px); width: 100%; min-height: 800px; overflow-y: auto ");
                            // The extension is lower-cased and compared without a leading dot. For
                            // example, "PDF" becomes "pdf" and gets an embed typed
                            // application/pdf. "JPG" becomes "jpg" and gets an untyped embed. Any
                            // extension not listed leaves the scroll container empty.
                            switch (SelectedDocumentToView.FileExtension.ToLower())
                            {
                                case "pdf":
                                    builder.OpenElement(1535, "embed");
                                    builder.AddAttribute(1536, "src", DocumentUrl);
                                    builder.AddAttribute(1537, "type", "application/pdf");
                                    builder.AddAttribute(1538, "style", "height: 98%; width: 100%;");
                                    builder.CloseElement();
                                    break;
                                case "png":
                                case "jpg":
                                case "gif":
                                case "jpeg":
                                case "heic":
                                case "heif":
                                    // Image formats share one untyped embed that only sets the
                                    // width, letting the content keep its own height.
                                    builder.OpenElement(1539, "embed");
                                    builder.AddAttribute(1540, "src", DocumentUrl);
                                    builder.AddAttribute(1541, "style", "width: 100%;");
                                    builder.CloseElement();
                                    break;
                            }
                            builder.CloseElement();
                        }
                    }
                    else
                    {
                        builder.OpenElement(1542, "div");
                        builder.AddAttribute(1543, "class", "row justify-content-center align-self-center");
                        builder.AddMarkupContent(1544, "<div class=\"spinner-border\" role=\"status\"></div>");
                        builder.OpenElement(1545, "div");
                        builder.AddAttribute(1546, "class", "justify-content-center align-self-center");
                        builder.AddContent(1547, "\u00A0\u00A0Loading ");
                        builder.AddContent(1548, SelectedDocumentToView.Name);
                        builder.AddContent(1549, "...");
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else
        {
            // This is the page-level loading spinner shown while IsLoading is true, in place of
            // the entire header and body.
            builder.AddMarkupContent(1550, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n          <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
        }

        // From here on, every window is emitted on each render and shown only when its flag is
        // true. Each VisibleChanged lambda writes the new value back, so closing a window from its
        // own controls clears the flag. This first window, at 40% width, hosts the document
        // editor.
        builder.OpenComponent<TelerikWindow>(1551);
        builder.AddAttribute(1552, "Width", "40%");
        builder.AddAttribute(1553, "Modal", true);
        builder.AddAttribute(1554, "Visible", ShowDocumentEditorDialog);
        builder.AddAttribute(1555, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowDocumentEditorDialog = value));
        builder.AddAttribute(1556, "WindowTitle", new RenderFragment(RenderDocumentEditorTitle));
        builder.AddAttribute(1559, "WindowContent", new RenderFragment(RenderDocumentEditorContent));
        builder.AddAttribute(1609, "WindowActions", new RenderFragment(RenderDocumentEditorActions));
        builder.CloseComponent();

        // Uploads are split across three windows by target: general documents here, measure
        // documents next and application documents after that. The first two are 60% wide.
        builder.OpenComponent<TelerikWindow>(1613);
        builder.AddAttribute(1614, "Width", "60%");
        builder.AddAttribute(1615, "Modal", true);
        builder.AddAttribute(1616, "Visible", ShowUploadDialog);
        builder.AddAttribute(1617, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowUploadDialog = value));
        builder.AddAttribute(1618, "WindowTitle", new RenderFragment(RenderUploadTitle));
        builder.AddAttribute(1620, "WindowContent", new RenderFragment(RenderUploadContent));
        builder.AddAttribute(1651, "WindowActions", new RenderFragment(RenderUploadActions));
        builder.CloseComponent();

        builder.OpenComponent<TelerikWindow>(1656);
        builder.AddAttribute(1657, "Width", "60%");
        builder.AddAttribute(1658, "Modal", true);
        builder.AddAttribute(1659, "Visible", ShowMeasureUploadDialog);
        builder.AddAttribute(1660, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowMeasureUploadDialog = value));
        builder.AddAttribute(1661, "WindowTitle", new RenderFragment(RenderMeasureUploadTitle));
        builder.AddAttribute(1663, "WindowContent", new RenderFragment(RenderMeasureUploadContent));
        builder.AddAttribute(1695, "WindowActions", new RenderFragment(RenderMeasureUploadActions));
        builder.CloseComponent();

        // The measure-document removal window has its own flag, ShowMeasureDocumentRemovalDialog.
        // That flag is separate from ShowDeleteDocumentModal, which drives the "Delete Document"
        // dialog further down.
        builder.OpenComponent<TelerikWindow>(1700);
        builder.AddAttribute(1701, "Width", "40%");
        builder.AddAttribute(1702, "Modal", true);
        builder.AddAttribute(1703, "Visible", ShowMeasureDocumentRemovalDialog);
        builder.AddAttribute(1704, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowMeasureDocumentRemovalDialog = value));
        builder.AddAttribute(1705, "WindowTitle", new RenderFragment(RenderMeasureDocumentRemovalTitle));
        builder.AddAttribute(1707, "WindowContent", new RenderFragment(RenderMeasureDocumentRemovalContent));
        builder.AddAttribute(1732, "WindowActions", new RenderFragment(RenderMeasureDocumentRemovalActions));
        builder.CloseComponent();

        // The application upload and application-document removal windows follow the same pattern,
        // each with its own visibility flag and its own title, content and action fragments.
        builder.OpenComponent<TelerikWindow>(1737);
        builder.AddAttribute(1738, "Width", "40%");
        builder.AddAttribute(1739, "Modal", true);
        builder.AddAttribute(1740, "Visible", ShowApplicationUploadDialog);
        builder.AddAttribute(1741, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowApplicationUploadDialog = value));
        builder.AddAttribute(1742, "WindowTitle", new RenderFragment(RenderApplicationUploadTitle));
        builder.AddAttribute(1744, "WindowContent", new RenderFragment(RenderApplicationUploadContent));
        builder.AddAttribute(1779, "WindowActions", new RenderFragment(RenderApplicationUploadActions));
        builder.CloseComponent();

        builder.OpenComponent<TelerikWindow>(1784);
        builder.AddAttribute(1785, "Width", "40%");
        builder.AddAttribute(1786, "Modal", true);
        builder.AddAttribute(1787, "Visible", ShowApplicationDocumentRemovalDialog);
        builder.AddAttribute(1788, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowApplicationDocumentRemovalDialog = value));
        builder.AddAttribute(1789, "WindowTitle", new RenderFragment(RenderApplicationDocumentRemovalTitle));
        builder.AddAttribute(1791, "WindowContent", new RenderFragment(RenderApplicationDocumentRemovalContent));
        builder.AddAttribute(1816, "WindowActions", new RenderFragment(RenderApplicationDocumentRemovalActions));
        builder.CloseComponent();

        // The property-history window is sized through the "property-history-window" CSS class
        // rather than a Width parameter.
        builder.OpenComponent<TelerikWindow>(1821);
        builder.AddAttribute(1822, "Class", "property-history-window");
        builder.AddAttribute(1823, "Modal", true);
        builder.AddAttribute(1824, "Visible", IsPropertyHistoryModalVisible);
        builder.AddAttribute(1825, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsPropertyHistoryModalVisible = value));
        builder.AddAttribute(1826, "WindowTitle", new RenderFragment(RenderPropertyHistoryTitle));
        builder.AddAttribute(1830, "WindowContent", new RenderFragment(RenderPropertyHistoryContent));
        builder.AddAttribute(1897, "WindowActions", new RenderFragment(RenderPropertyHistoryActions));
        builder.CloseComponent();

        // The terms-and-conditions signature window is shown only while
        // IsTermsAndConditionsSignatureVisible is true.
        builder.OpenComponent<TelerikWindow>(1902);
        builder.AddAttribute(1903, "Width", "40%");
        builder.AddAttribute(1904, "Modal", true);
        builder.AddAttribute(1905, "Visible", IsTermsAndConditionsSignatureVisible);
        builder.AddAttribute(1906, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsTermsAndConditionsSignatureVisible = value));
        builder.AddAttribute(1907, "WindowTitle", new RenderFragment(RenderTermsAndConditionsTitle));
        builder.AddAttribute(1909, "WindowContent", new RenderFragment(RenderTermsAndConditionsContent));
        builder.AddAttribute(1922, "WindowActions", new RenderFragment(RenderTermsAndConditionsActions));
        builder.CloseComponent();

        // ConfirmCancelHandler receives the dialog's bool result, and the Confirm and Deny labels
        // set the text of its two choices.
        builder.OpenComponent<YesNoDialog>(1924);
        builder.AddAttribute(1925, "Title", "Closing Submittal");
        builder.AddAttribute(1926, "IsVisible", ShowConfirmCancelModal);
        builder.AddAttribute(1927, "Finished", EventCallback.Factory.Create<bool>(this, ConfirmCancelHandler));
        builder.AddAttribute(1928, "Content", "You have unsaved submittal changes. Close without saving?");
        builder.AddAttribute(1929, "Confirm", "Close Without Saving");
        builder.AddAttribute(1930, "Deny", "Do Not Close");
        builder.CloseComponent();

        builder.OpenComponent<YesNoDialog>(1932);
        builder.AddAttribute(1933, "Title", "Delete Document");
        builder.AddAttribute(1934, "IsVisible", ShowDeleteDocumentModal);
        builder.AddAttribute(1935, "Finished", EventCallback.Factory.Create<bool>(this, DeleteDocumentHandler));
        // The message is rebuilt on each render. With no document selected, the null-conditional
        // yields null, which concatenates as an empty string, giving "Are you sure you want to
        // delete ?".
        builder.AddAttribute(1936, "Content", "Are you sure you want to delete " + SelectedDocumentToDelete?.Name + "?");
        builder.CloseComponent();

        // A SuccessDialog is reused here to report a failed download, and
        // OnDocumentDownloadErrorFinished is called when it closes. It shows DocumentErrorMessage,
        // the same field the inline viewer displays, so both places show the same text.
        builder.OpenComponent<SuccessDialog>(1938);
        builder.AddAttribute(1939, "Title", "Document Download Failed");
        builder.AddAttribute(1940, "IsVisible", IsDocumentDownloadErrorModalVisible);
        builder.AddAttribute(1941, "Finished", EventCallback.Factory.Create<bool>(this, OnDocumentDownloadErrorFinished));
        builder.AddAttribute(1942, "Content", DocumentErrorMessage);
        builder.CloseComponent();

        // The equipment-posting and search-criterion windows are emitted only while
        // SelectedSubmittal is non-null.
        if (SelectedSubmittal != null)
        {
            builder.OpenComponent<TelerikWindow>(1943);
            builder.AddAttribute(1944, "Visible", IsPostEquipmentWindowVisible);
            builder.AddAttribute(1945, "Centered", true);
            builder.AddAttribute(1946, "Modal", true);
            // Unlike the windows above, the post-equipment window sends visibility changes to
            // PostEquipmentVisibleChangedHandler instead of assigning a field directly. It is
            // centered, 90% wide and not draggable.
            builder.AddAttribute(1947, "VisibleChanged", EventCallback.Factory.Create<bool>(this, PostEquipmentVisibleChangedHandler));
            builder.AddAttribute(1948, "Width", "90%");
            builder.AddAttribute(1949, "Draggable", false);
            builder.AddAttribute(1950, "Class", "mh-100 postEquipment-search-window");
            builder.AddAttribute(1951, "WindowTitle", new RenderFragment(RenderPostEquipmentTitle));
            builder.AddAttribute(1953, "WindowContent", new RenderFragment(RenderPostEquipmentContent));
            builder.CloseComponent();

            // The add-criterion window has no VisibleChanged binding, so it opens and closes only
            // when component code sets IsAddSearchCriterionWindowVisible.
            builder.OpenComponent<TelerikWindow>(2129);
            builder.AddAttribute(2130, "Visible", IsAddSearchCriterionWindowVisible);
            builder.AddAttribute(2131, "Draggable", false);
            builder.AddAttribute(2132, "Modal", true);
            builder.AddAttribute(2133, "Class", "add-criterion-window");
            builder.AddAttribute(2134, "WindowTitle", new RenderFragment(RenderAddSearchCriterionTitle));
            builder.AddAttribute(2137, "WindowContent", new RenderFragment(RenderAddSearchCriterionContent));
            builder.CloseComponent();
        }
    }
}
