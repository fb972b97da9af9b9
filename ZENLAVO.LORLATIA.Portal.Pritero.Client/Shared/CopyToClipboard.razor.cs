/*
 * Copies Text to the browser clipboard by calling the JavaScript function clipboardCopy.copyText,
 * then shows a short success notification. The notification appears only after the JavaScript call
 * completes, so an error thrown by that call skips it.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0414
#pragma warning disable 8019
#pragma warning disable 8669

#pragma warning restore 1591

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
        using System = global::System;
        using Microsoft.AspNetCore.Components;

#line hidden
        using global::System.Collections.Generic;
        using global::System.Linq;
        using global::System.Threading.Tasks;
        using Microsoft.AspNetCore.Components.Authorization;
        using Microsoft.AspNetCore.Components.Forms;
        using Microsoft.AspNetCore.Components.Routing;
        using Microsoft.AspNetCore.Components.Web;
        using Microsoft.AspNetCore.Components.Web.Virtualization;
        using Microsoft.AspNetCore.Components.WebAssembly.Http;
        using Microsoft.JSInterop;
        using Telerik.Blazor;
        using Telerik.Blazor.Components;
        using Telerik.Blazor.Components.Button;
        using Telerik.DataSource;
        using Telerik.DataSource.Extensions;
        using Telerik.SvgIcons;
        using Telerik.Blazor.Components.TextBox;

#line default
#line hidden
#nullable disable
    public partial class CopyToClipboard : ComponentBase
    {
        #region Properties
        /// <summary>
        /// Passed to JavaScript exactly as given, with no check for null or empty text.
        /// </summary>
        [Parameter] public string Text { get; set; }
        [Inject] private IJSRuntime JsInterop { get; set; }

        private TelerikNotification ClipboardNotification { get; set; } = new TelerikNotification();
        #endregion Properties

        #region Methods
        public async Task CopyTextToClipboard()
        {
            await JsInterop.InvokeVoidAsync("clipboardCopy.copyText", Text);
            // CloseAfter is in milliseconds, so the message hides itself after one second; with
            // Closable off, the user has no close button.
            ClipboardNotification.Show(new NotificationModel
            {
                Text = "Copied to clipboard",
                ThemeColor = "success",
                Closable = false,
                CloseAfter = 1000,
            });
        }
        #endregion Methods

    }
}
#pragma warning restore 1591
