/*
 * Loads a channel's document list when the page starts and downloads a chosen document through a
 * JavaScript helper. Initialization first checks the required role for non-guest users, then fills
 * the observable collection while IsLoading is set. A download fetches the full document by id,
 * then passes a file name, a MIME string and the data to the browser.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.JSInterop;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User {
    public partial class Downloads
    {
        #region Properties

        [Parameter] public string ChannelID { get; set; }

        [Inject] private IJSRuntime JsInterop { get; set; }
        #endregion

        #region cascading parameters
        /// <summary>
        /// Supplies the Id used for both the role check and the document query; it must be set
        /// before initialization runs.
        /// </summary>
        [CascadingParameter(Name = "Channel")] public UserChannelDto Channel { get; set; }

        [CascadingParameter(Name = "AuthorizationResourceContext")] public AuthorizationResourceContext AuthorizationResourceContext { get; set; }

        [CascadingParameter(Name = "Firm")] public AuthenticateResponseChannelFirmSummary Firm { get; set; }
        #endregion

        #region private property
        [Inject] private ApiClientService APIClient { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IAuthService AuthService { get; set; }
        protected ObservableCollection<ChannelDocumentDto> AllChannelDocument { get; set; } = new ObservableCollection<ChannelDocumentDto>();
        List<string> categories = new List<string>();
        private bool IsLoading { get; set; }
        #endregion

        #region init

        protected override async Task OnInitializedAsync()
        {
            // The cast throws InvalidCastException if the registered provider is not
            // CustomAuthStateProvider. Guests skip the role check entirely.
            if (!ChannelAuthorization.IsGuest((await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync()).User))
            {
                UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.RoleUploadManager);
            }
            IsLoading = true;
            var documents = await APIClient.GetChannelDocument(Channel.Id);
            // Items are appended without clearing, so the collection holds one copy per fetched
            // document because initialization runs once per component instance.
            documents.ForEach(x => AllChannelDocument.Add(x));
            IsLoading = false;
        }
        #endregion

        #region internal method
        public void GoBack()
        {
            JsInterop.InvokeVoidAsync("history.back");
        }
        /// <summary>
        /// The list entry supplies only the id and display name; the file contents and extension
        /// come from a second call.
        /// </summary>
        private async Task OnDocumentDownloadClick(ChannelDocumentDto currentDocument)
        {
            var publicDocDesc = await APIClient.GetDocument(currentDocument.Id);
            // The name joins DocumentName and FileExtension with a dot, so "Report" and "pdf" give
            // "Report.pdf".
            await JsInterop.InvokeVoidAsync("jsOpenFileNewTab", currentDocument.DocumentName + "." + publicDocDesc.FileExtension, "application/pctet-stream", publicDocDesc.Data);
        }
        #endregion
    }
}
