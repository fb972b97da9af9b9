/*
 * Builds the render trees for three dialogs on the submittal details page by hand: the
 * confirmation to remove an application document, the searchable and paged property history list,
 * and the applicant's terms-and-conditions signature. Small handlers next to them flip the
 * visibility flags and paging state that those dialogs read. The markup and the handlers share the
 * partial class's fields (SelectedQualifier, DocumentToRemove, IsUpdatingDocument,
 * SearchedPropertyHistories, PropertyHistoryPage and PropertyHistoryPageSize). Every callback is
 * created with this as its receiver, so after a handler changes a field the component re-renders
 * and the dialogs pick up the new state.
 */
using System.Linq;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class UserAdminSubmittalDetails : ComponentBase
    {
        /// <summary>
        /// Emits two rows: the prompt naming the document, then the Cancel and Confirm buttons. The
        /// integer first argument of each builder call is a sequence number that Blazor uses to
        /// match frames between renders, so each one must stay constant and unique within the
        /// method.
        /// </summary>
        private void RenderApplicationDocumentRemovalContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(1792, "div");
            builder.AddAttribute(1793, "class", "row form-group");
            builder.OpenElement(1794, "div");
            builder.AddAttribute(1795, "class", "col-12");
            // Only the two document qualifier types produce a prompt; for any other
            // SelectedQualifier the col-12 div renders empty.
            if (SelectedQualifier is DocumentQualifierDto documentQualifier)
            {
                builder.AddContent(1796, "Are you sure you want to remove document '" + documentQualifier.FileName + "'?");
            }
            else if (SelectedQualifier is MultiDocumentQualifierDto multiDocumentQualifier)
            {
                // If no document in the list has Id equal to DocumentToRemove, the
                // null-conditional yields null. String concatenation turns that null into an empty
                // string, so the prompt reads with empty quotes instead of throwing.
                builder.AddContent(1797, "Are you sure you want to remove document '" + multiDocumentQualifier.Documents.FirstOrDefault(x => x.Id == DocumentToRemove)?.FileName + "'?");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1798, "\r\n          ");
            builder.OpenElement(1799, "div");
            builder.AddAttribute(1800, "class", "row form-group");
            builder.OpenElement(1801, "div");
            builder.AddAttribute(1802, "class", "col-12");
            builder.OpenComponent<TelerikButton>(1803);
            // Cancel only hides the dialog; SelectedQualifier and DocumentToRemove keep their
            // values.
            builder.AddAttribute(1804, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowApplicationDocumentRemovalDialog = false));
            // Both buttons are disabled while IsUpdatingDocument is true, so the user cannot start
            // a second removal or dismiss the dialog mid-request.
            builder.AddAttribute(1805, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(1806, "ChildContent", (RenderFragment)(cancelBuilder => cancelBuilder.AddContent(1807, "Cancel")));
            builder.CloseComponent();
            builder.AddMarkupContent(1808, "\r\n              ");
            builder.OpenComponent<TelerikButton>(1809);
            // The lambda reads SelectedQualifier and DocumentToRemove when the click happens, not
            // when this markup was rendered.
            builder.AddAttribute(1810, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await ApplicationRemoveDocumentHandler(SelectedQualifier, DocumentToRemove)));
            builder.AddAttribute(1811, "Enabled", !IsUpdatingDocument);
            builder.AddAttribute(1812, "ChildContent", (RenderFragment)(confirmBuilder =>
            {
                // While the removal runs, the button shows a spinner and "Confirming..."; the
                // early return keeps the plain Confirm label from being added as well.
                if (IsUpdatingDocument)
                {
                    confirmBuilder.AddMarkupContent(1813, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n                  ");
                    confirmBuilder.AddMarkupContent(1814, "<span>Confirming...</span>");
                    return;
                }
                confirmBuilder.AddMarkupContent(1815, "<span>Confirm</span>");
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The window's title-bar Close action does the same as the Cancel button.
        /// </summary>
        private void RenderApplicationDocumentRemovalActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(1817);
            builder.AddAttribute(1818, "Name", "Close");
            builder.AddAttribute(1819, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowApplicationDocumentRemovalDialog = false));
            builder.CloseComponent();
        }

        /// <summary>
        /// Only stores the flag; the dialog is shown or hidden on the component's next render.
        /// </summary>
        private void SetPropertyHistoryModalVisible(bool value)
        {
            IsPropertyHistoryModalVisible = value;
        }

        /// <summary>
        /// Written as three content frames, e.g. submittal Number 42 gives "Property History (42)".
        /// </summary>
        private void RenderPropertyHistoryTitle(RenderTreeBuilder builder)
        {
            builder.AddContent(1827, "Property History (");
            builder.AddContent(1828, SelectedSubmittal.Number);
            builder.AddContent(1829, ")");
        }

        private void RenderPropertyHistoryContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(1831, "div");
            builder.AddAttribute(1832, "class", "form-group row mx-0 justify-content-between");
            builder.OpenComponent<TelerikTextBox>(1833);
            // The box displays PropertyHistorySearchTerm but does not write it back itself; edits
            // go through ValueChanged to UpdatePropertyHistorySearch.
            builder.AddAttribute(1834, "Value", PropertyHistorySearchTerm);
            builder.AddAttribute(1835, "PlaceHolder", "Search by property name...");
            builder.AddAttribute(1836, "Width", "250px");
            builder.AddAttribute(1837, "ValueChanged", EventCallback.Factory.Create<string>(this, OnPropertyHistorySearchChanged));
            builder.AddAttribute(1838, "Class", "mr-2 mb-1");
            builder.AddAttribute(1839, "Title", "Property History");
            builder.CloseComponent();
            builder.AddMarkupContent(1840, "\r\n            ");
            builder.OpenComponent<TelerikButton>(1841);
            builder.AddAttribute(1842, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePropertyHistoryModal));
            builder.AddAttribute(1843, "Class", "align-self-start");
            builder.AddAttribute(1844, "ChildContent", PropertyHistoryCloseButtonContent);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1846, "\r\n\r\n          ");
            // The column header row is static markup and appears even when there is nothing to
            // list.
            builder.AddMarkupContent(1847, "<div id=\"property-histories-header-row\" class=\"row px-3 pb-1\"><div class=\"col-sm-3\"><strong>Property</strong></div>\r\n            <div class=\"col-sm-3\"><strong>Value</strong></div>\r\n            <div class=\"col-sm-3\"><strong>Created By</strong></div>\r\n            <div class=\"col-sm-3\"><strong>Time</strong></div></div>");
            // A null or empty list skips the cards, leaving just the header and pagers.
            if (SearchedPropertyHistories != null && SearchedPropertyHistories.Count > 0)
            {
                // PropertyHistoryPage is 1-based. For example, page 3 with page size 10 gives
                // Skip(20).Take(10), which is items 21–30. On the last page Take simply returns
                // whatever is left.
                foreach (SubmittalPropertyValueHistoryDto history in SearchedPropertyHistories.Skip((PropertyHistoryPage - 1) * PropertyHistoryPageSize).Take(PropertyHistoryPageSize).ToList())
                {
                    // Every card reuses sequence number 1848, so Blazor matches the cards between
                    // renders by their position in the loop.
                    builder.OpenComponent<TelerikCard>(1848);
                    builder.AddAttribute(1849, "ChildContent", PropertyHistoryCardContent(history));
                    builder.CloseComponent();
                }
            }
            // Three pagers share Total, PageSize and Page and differ only in ButtonCount and
            // element id (large, medium, small). Because each one writes the same
            // PropertyHistoryPage field, paging with one moves the others on the next render.
            builder.OpenElement(1869, "div");
            builder.AddAttribute(1870, "id", "large-pager");
            builder.OpenComponent<TelerikPager>(1871);
            builder.AddAttribute(1872, "Total", SearchedPropertyHistories.Count);
            builder.AddAttribute(1873, "PageSize", PropertyHistoryPageSize);
            builder.AddAttribute(1874, "Class", "w-100");
            builder.AddAttribute(1875, "Page", PropertyHistoryPage);
            builder.AddAttribute(1876, "PageChanged", EventCallback.Factory.Create<int>(this, OnLargePagerPageChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1877, "\r\n          ");
            builder.OpenElement(1878, "div");
            builder.AddAttribute(1879, "id", "medium-pager");
            builder.OpenComponent<TelerikPager>(1880);
            builder.AddAttribute(1881, "Total", SearchedPropertyHistories.Count);
            builder.AddAttribute(1882, "PageSize", PropertyHistoryPageSize);
            // Five page buttons here; the small pager below shows one.
            builder.AddAttribute(1883, "ButtonCount", 5);
            builder.AddAttribute(1884, "Class", "w-100");
            builder.AddAttribute(1885, "Page", PropertyHistoryPage);
            builder.AddAttribute(1886, "PageChanged", EventCallback.Factory.Create<int>(this, OnMediumPagerPageChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(1887, "\r\n          ");
            builder.OpenElement(1888, "div");
            builder.AddAttribute(1889, "id", "small-pager");
            builder.OpenComponent<TelerikPager>(1890);
            builder.AddAttribute(1891, "Total", SearchedPropertyHistories.Count);
            builder.AddAttribute(1892, "PageSize", PropertyHistoryPageSize);
            builder.AddAttribute(1893, "ButtonCount", 1);
            builder.AddAttribute(1894, "Class", "w-100");
            builder.AddAttribute(1895, "Page", PropertyHistoryPage);
            builder.AddAttribute(1896, "PageChanged", EventCallback.Factory.Create<int>(this, OnSmallPagerPageChanged));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Passes the new text straight to UpdatePropertyHistorySearch, which controls how
        /// SearchedPropertyHistories is filtered.
        /// </summary>
        private void OnPropertyHistorySearchChanged(string val)
        {
            UpdatePropertyHistorySearch(val);
        }

        private void ClosePropertyHistoryModal(MouseEventArgs args)
        {
            IsPropertyHistoryModalVisible = false;
        }

        /// <summary>
        /// The three pager handlers are identical; each one sets the shared page number the card
        /// slice is computed from.
        /// </summary>
        private void OnLargePagerPageChanged(int value)
        {
            PropertyHistoryPage = value;
        }

        private void OnMediumPagerPageChanged(int value)
        {
            PropertyHistoryPage = value;
        }

        private void OnSmallPagerPageChanged(int value)
        {
            PropertyHistoryPage = value;
        }

        /// <summary>
        /// Title-bar Close for the property history window; it clears the same flag as the
        /// in-content Close button.
        /// </summary>
        private void RenderPropertyHistoryActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WindowAction>(1898);
            builder.AddAttribute(1899, "Name", "Close");
            builder.AddAttribute(1900, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => IsPropertyHistoryModalVisible = false));
            builder.CloseComponent();
        }

        private void SetTermsAndConditionsSignatureVisible(bool value)
        {
            IsTermsAndConditionsSignatureVisible = value;
        }

        /// <summary>
        /// Shows SelectedSubmittal.ApplicantSignature through an embed element at full width,
        /// followed by a Close button.
        /// </summary>
        private void RenderTermsAndConditionsContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(1910, "div");
            builder.AddAttribute(1911, "class", "container p-0");
            builder.OpenElement(1912, "div");
            builder.AddAttribute(1913, "class", "form-group");
            builder.OpenElement(1914, "embed");
            builder.AddAttribute(1915, "src", SelectedSubmittal.ApplicantSignature);
            builder.AddAttribute(1916, "style", "width: 100%");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(1917, "\r\n            ");
            builder.OpenComponent<TelerikButton>(1918);
            // Close only clears IsTermsAndConditionsSignatureVisible; the embedded source is left
            // unchanged.
            builder.AddAttribute(1919, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => IsTermsAndConditionsSignatureVisible = false));
            builder.AddAttribute(1920, "ChildContent", (RenderFragment)(closeBuilder => closeBuilder.AddContent(1921, "Close")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The visible argument is never read. Every call clears DocumentErrorMessage and hides the
        /// modal, so any visibility change the window reports through this callback ends with the
        /// dialog closed and no message left.
        /// </summary>
        private void OnDocumentDownloadErrorModalVisibleChanged(bool visible)
        {
            DocumentErrorMessage = string.Empty;
            IsDocumentDownloadErrorModalVisible = false;
        }
    }
}
