// Every function the client calls through IJSRuntime, in its plainest working form.

// Fetches url with the bearer token and saves the answer as fileName.
window.DownloadDocument = async function (token, url, fileName) {
    var response = await fetch(url, { headers: { "Authorization": "bearer " + token } });
    if (!response.ok) {
        throw new Error("Download failed: " + response.status);
    }
    saveBlob(await response.blob(), fileName || "download");
};

// Saves base64 data as fileName with the given MIME type.
window.jsOpenFileNewTab = function (fileName, mimeType, base64Data) {
    // Downloads passes the file's bytes, which arrive as a Uint8Array; Reports passes base64 text.
    if (base64Data instanceof Uint8Array) {
        saveBlob(new Blob([base64Data], { type: mimeType }), fileName);
        return;
    }
    var bytes = atob(base64Data || "");
    var buffer = new Uint8Array(bytes.length);
    for (var i = 0; i < bytes.length; i++) {
        buffer[i] = bytes.charCodeAt(i);
    }
    saveBlob(new Blob([buffer], { type: mimeType }), fileName);
};

function saveBlob(blob, fileName) {
    var link = document.createElement("a");
    link.href = URL.createObjectURL(blob);
    link.download = fileName;
    document.body.appendChild(link);
    link.click();
    link.remove();
    setTimeout(function () { URL.revokeObjectURL(link.href); }, 10000);
}

window.clipboardCopy = {
    copyText: function (text) {
        return navigator.clipboard.writeText(text);
    }
};

window.printInvoke = function () {
    window.print();
};

window.scrollToTop = function () {
    window.scrollTo(0, 0);
};

window.scrollToWindowTop = function () {
    window.scrollTo(0, 0);
};

window.scrollToRecentMessage = function (elementId) {
    var element = document.getElementById(elementId);
    if (element) {
        element.scrollIntoView();
    }
};

// Marks the firm dashboard's clicked filter button as selected; false clears every mark.
window.updateFilterButton = function (shouldRemoveFilter) {
    document.querySelectorAll("#filter-buttons .filter-button").forEach(function (button) {
        button.classList.remove("filter-selected");
    });
    var clicked = document.activeElement && document.activeElement.closest("#filter-buttons .filter-button");
    if (!shouldRemoveFilter && clicked) {
        clicked.classList.add("filter-selected");
    }
};

// The equation textarea carries its suggestion list in data-list (",, "-separated); these keep it
// there and draw no suggestion popup.
window.loadTextAreaAwesomplete = function () {
};

window.loadTextAreaAwesomplete_Updated = function (options) {
    document.querySelectorAll("textarea[data-list]").forEach(function (textArea) {
        textArea.setAttribute("data-list", options || "");
    });
};

window.RemoveAriaLabel = function (className) {
    document.querySelectorAll("." + className).forEach(function (element) {
        element.removeAttribute("aria-label");
    });
};

// The pages call these after rendering to tune ARIA attributes; the markup needs no change here.
window.BatchesAriaAttributes = function () { };
window.CreateUserAriaAttributes = function () { };
window.EULAAriaAttributes = function () { };
window.FileUploadGroupsAriaAttributes = function () { };
window.OrganizationManagementAriaAttributes = function () { };
window.SiteSettingsAriaAttributes = function () { };
window.SubmittalHistoryAriaAttributes = function () { };
