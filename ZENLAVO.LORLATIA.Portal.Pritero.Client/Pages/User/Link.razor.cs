namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    using System;
    using System.Threading.Tasks;
    using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Web;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
    using System.Text.RegularExpressions;
    using System.Net.Http;

    /// <summary>
    /// Firm link component.
    /// </summary>
    [AllowAnonymous]
    [Layout(typeof(ChannelLayout))]
    [Route("/{ChannelID}/firmlink")]
    public partial class Link : ComponentBase
    {
        /// <summary>
        /// Gets or sets APIClient .
        /// </summary>
        [Inject]
        private ApiClientService APIClient { get; set; }

        /// <summary>
        /// Gets or sets AuthenticationStateProvider .
        /// </summary>
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        /// <summary>
        /// Gets or sets NavigationManager .
        /// </summary>
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Gets or sets channelID .
        /// </summary>
        [Parameter]
        public string ChannelID { get; set; }

        /// <summary>
        /// Gets or sets ErrorMessage .
        /// </summary>
        private string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets LinkedFirmName .
        /// </summary>
        private string LinkedFirmName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets TokenLink .
        /// </summary>
        private string TokenLink { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Username .
        /// </summary>
        private string Username { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets FirmID .
        /// </summary>
        private string FirmId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets Channel.
        /// </summary>
        [CascadingParameter(Name = "Channel")]
        public ChannelStyleDto Channel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the page is loading.
        /// </summary>
        private bool IsLoading { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a firm is being linked.
        /// </summary>
        private bool IsLinkingFirm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is linked.
        /// </summary>
        private bool IsUserLinked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user was linked before.
        /// </summary>
        private bool UserPreviouslyLinked { get; set; }

        /// <summary>
        /// On initialized async event.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        protected override async Task OnInitializedAsync()
        {
            // The markup shows only the loading spinner while this is true, which hides the form
            // until the token check is done.
            this.IsLoading = true;

            await CheckTokenQueryParameter();

            // This runs only after the token check has finished. It does nothing unless that check
            // linked the user, so a page without a token stays on the code entry form.
            NavigateToFirm();
            this.IsLoading = false;
        }

        /// <summary>
        /// Checks for an optional 'token' query parameter in the URL.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task CheckTokenQueryParameter()
        {
            var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);

            try
            {
                // Look for the token parameter.
                if (!string.IsNullOrEmpty(uri.Query))
                {
                    // The pattern matches only when token is the first query parameter, because
                    // Uri.Query starts with '?'. The value runs to the end of the query and is not
                    // URL-decoded.
                    var r = new Regex(@"\?\btoken\b=(.*)$");
                    // m.Value still holds the "?token=" prefix, which is 7 characters, so
                    // "?token=AB12" yields "AB12" after Substring(7).
                    var m = r.Match(uri.Query);

                    // If the token is found in the Uri.
                    if (!string.IsNullOrEmpty(m.Value))
                    {
                        // Proceed to verify token on server.
                        LinkToFirmResponse responseLinking = await APIClient.LinkUserToFirm(new LinkToFirmRequest()
                        {
                            ChannelId = this.Channel.Id,
                            Token = m.Value.Substring(7),
                            TokenType = UserActionTokenTypeDto.FirmLinking,
                        });
                        IsUserLinked = responseLinking.IsSuccessful;
                        if (IsUserLinked)
                        {
                            UserPreviouslyLinked = responseLinking.PreviouslyLinked;
                            LinkedFirmName = responseLinking.FirmName;
                            FirmId = responseLinking.FirmId;
                        }
                    }
                }
            }
            catch (APIResponseException ex)
            {
                IsUserLinked = false;
                // Errors are told apart only by substrings of the description text, so changing
                // the server's wording changes which message appears.
                if (ex.Description.Contains("Not Authorized") || ex.Description.Contains("Forbidden"))
                {
                    ErrorMessage = "You do not have permission to perform this action.";
                    // Returning here skips the StateHasChanged call below. The page still renders
                    // because OnInitializedAsync completes.
                    return;
                }
                else
                {
                    ErrorMessage = "An error occurred while validating code.";
                }
            }
            catch
            {
                // This catches every other failure, such as HTTP or deserialization errors, and
                // leaves the form showing with a generic message.
                IsUserLinked = false;
                ErrorMessage = "An error occurred while validating code.";
                return;
            }

            // Refresh UI.
            StateHasChanged();
        }

        /// <summary>
        /// OnSearchButtonClick event.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task OnSearchButtonClick()
        {
            // This clears the message from any earlier attempt so that only the result of this
            // search is shown.
            ErrorMessage = string.Empty;
            IsLinkingFirm = true;
            try
            {
                     // Proceed to verify token on server.
                        LinkToFirmResponse responseLinking = await APIClient.LinkUserToFirm(new LinkToFirmRequest()
                        {
                            ChannelId = this.Channel.Id,
                            Token = this.TokenLink,
                            TokenType = UserActionTokenTypeDto.FirmLinking,
                        });
                        IsUserLinked = responseLinking.IsSuccessful;
                        if (IsUserLinked)
                        {
                            UserPreviouslyLinked = responseLinking.PreviouslyLinked;
                            LinkedFirmName = responseLinking.FirmName;
                            FirmId = responseLinking.FirmId;
                            IsLinkingFirm = false;
                        }
            }
            catch (APIResponseException ex)
            {
                if (ex.Description.Contains("Token Not Found"))
                {
                    ErrorMessage = "Invalid link code provided.";
                    IsLinkingFirm = false;
                    return;
                }
                else if (ex.Description.Contains("Not Authorized") || ex.Description.Contains("Forbidden"))
                {
                    ErrorMessage = "You do not have permission to perform this action.";
                    IsLinkingFirm = false;
                    return;
                }
                else
                {
                    ErrorMessage = "An error occurred while validating code";
                    IsLinkingFirm = false;
                    return;
                }
            }
            catch
            {
                ErrorMessage = "An error occurred while validating code";
                IsLinkingFirm = false;
                return;
            }

            // Refresh UI.
            StateHasChanged();
            NavigateToFirm();
        }

        /// <summary>
        /// Navigates to firm.
        /// </summary>
        public void NavigateToFirm()
        {
            // If verification is successful, take user back to project builder after delay.
            if (IsUserLinked)
            {
                System.Threading.Timer timer = null;
                // The timer is declared as null first so the callback can capture it and dispose
                // of itself. A due time of 3000 ms with a period of -1 fires once, after the
                // success message has been shown.
                timer = new System.Threading.Timer((object? x) =>
                {
                    // An empty Username sends the user through the login page, with the project
                    // builder as the returnUrl.
                    if (string.IsNullOrEmpty(this.Username))
                    {
                        if (Channel.WorkflowV2Enabled)
                        {
                            // The returnUrl value is not encoded. It survives intact only because
                            // it contains no '&'. Adding another parameter to it would split that
                            // parameter off the login URL.
                            this.NavigationManager.NavigateTo($"{ChannelID}/Login?returnUrl={ChannelID}/projectbuilderv2?UseFirmId={FirmId}", true);
                        }
                        else
                        {
                            this.NavigationManager.NavigateTo($"{ChannelID}/Login?returnUrl={ChannelID}/projectbuildercards?UseFirmId={FirmId}", true);
                        }
                    }
                    else
                    {
                        if (Channel.WorkflowV2Enabled)
                        {
                            // BaseUri ends with '/', so with ChannelID "abc" and FirmId "42" this
                            // yields BaseUri + "abc/projectbuilderv2?UseFirmId=42". Passing true
                            // forces a full page load.
                            this.NavigationManager.NavigateTo(this.NavigationManager.BaseUri + ChannelID + $"/projectbuilderv2?UseFirmId=" + FirmId, true);
                        }
                        else
                        {
                            this.NavigationManager.NavigateTo(this.NavigationManager.BaseUri + ChannelID + $"/projectbuildercards?UseFirmId=" + FirmId, true);
                        }
                    }

                    // This disposes of the one-shot timer after it has navigated, so it cannot
                    // fire again.
                    timer.Dispose();
                },
                null,
                3000,
                -1);
            }
        }
    }
}
