#nullable enable

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Telerik.Blazor.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
    using System.Collections.ObjectModel;
    using System.Text.RegularExpressions;
    using Microsoft.JSInterop;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Claims;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
    using Microsoft.AspNetCore.WebUtilities;
    using Microsoft.Extensions.Primitives;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
    using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
    using System.Web;

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1202:Elements should be ordered by access", Justification = "Needs to be in precedence order")]
    /// <summary>
    /// The user layout base.
    /// </summary>
    public class UserLayoutBase : LayoutComponentBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether is menu drawer expanded.
        /// </summary>
        public bool IsMenuDrawerExpanded;
        /// <summary>
        /// Gets or sets the client.
        /// </summary>
        [Inject] public ApiClientService APIClient { get; set; } = default!;
        /// <summary>
        /// Gets or sets the js runtime.
        /// </summary>
        [Inject] public IJSRuntime JSRuntime { get; set; } = default!;
        /// <summary>
        /// Gets or sets the navigation manager.
        /// </summary>
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;
        /// <summary>
        /// Gets or sets the auth service.
        /// </summary>
        [Inject] public IAuthService AuthService { get; set; } = default!;
        /// <summary>
        /// Gets or sets the authentication state provider.
        /// </summary>
        [Inject] public AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;
        /// <summary>
        /// Gets or sets the unauthorized url.
        /// </summary>
        protected string? UnauthorizedUrl { get; set; } = "";
        /// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        public string? ChannelID { get; set; }
        /// <summary>
        /// Gets or sets the channel alias.
        /// </summary>
        public string ChannelPlaceholder { get; set; } = string.Empty;
        /// <summary>
        /// Gets a value indicating whether main style.
        /// </summary>
        public string MainStyle =>
            $"padding-top: {Channel.GlobalStyle.HeaderHeight}px; " +
            $"padding-bottom: {Channel.GlobalStyle.FooterHeight}px";
        /// <summary>
        /// Gets or sets the firm id.
        /// </summary>
        protected string? FirmID { get; set; }
        /// <summary>
        /// Gets or sets the firm.
        /// </summary>
        public AuthenticateResponseChannelFirmSummary Firm { get; set; } = default!;
        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        public UserChannelDto Channel { get; set; } = default!;
        /// <summary>
        /// Gets or sets a value indicating whether is channel failed to load.
        /// </summary>
        protected bool ChannelFailedToLoad { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether channel disabled or inactive.
        /// </summary>
        protected bool ChannelDisabledOrInactive { get; set; }
        /// <summary>
        /// Gets or sets the menu data.
        /// </summary>
        public ObservableCollection<MenuModel> MenuData { get; set; } = new();
        /// <summary>
        /// Gets or sets the user access.
        /// </summary>
        public ObservableCollection<MenuModel> UserAccess { get; set; } = new();
        /// <summary>
        /// Gets or sets the available firms.
        /// </summary>
        public ObservableCollection<AuthenticateResponseChannelFirmSummary> AvailableFirms { get; set; } = new();
        /// <summary>
        /// Gets or sets the available channels.
        /// </summary>
        public ObservableCollection<AuthenticateResponseChannelUserSummary> AvailableChannels { get; set; } = new();
        /// <summary>
        /// Gets or sets the current available firms.
        /// </summary>
        public ObservableCollection<AuthenticateResponseChannelFirmSummary> CurrentAvailableFirms { get; set; } = new();
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets a value indicating whether user roles.
        /// </summary>
        public static List<string> UserRoles { get; set; } = new();
        /// <summary>
        /// Gets or sets a value indicating whether channel alias.
        /// </summary>
        public static string ChannelAlias { get; set; } = string.Empty;
        /// <summary>
        /// Gets a value indicating whether is channel loaded.
        /// </summary>
        protected bool IsChannelLoaded { get; set; }
        /// <summary>
        /// Gets a value indicating whether is user loaded.
        /// </summary>
        protected bool IsUserLoaded { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether is guest.
        /// </summary>
        public bool IsGuest { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether workflow enabled.
        /// </summary>
        protected static bool WorkflowEnabled { get; set; } = false;
        /// <summary>
        /// Gets or sets a value indicating whether user signed eula.
        /// </summary>
        protected static bool UserSignedEULA { get; set; }
        /// <summary>
        /// Gets or sets the authorization resource context.
        /// </summary>
        protected AuthorizationResourceContext AuthorizationResourceContext { get; set; } = default!;
        /// <summary>
        /// Gets or sets the menu drawer ref.
        /// </summary>
        public TelerikDrawer<MenuModel>? MenuDrawerRef { get; set; }
        /// <summary>
        /// Gets or sets the selected channel.
        /// </summary>
        public string? SelectedChannel { get; set; }
        /// <summary>
        /// Gets or sets the selected firm.
        /// </summary>
        public string? SelectedFirm { get; set; }
        /// <summary>
        /// Gets or sets the current channel.
        /// </summary>
        public string? CurrentChannel { get; set; }
        /// <summary>
        /// Gets or sets the current firm.
        /// </summary>
        public string? CurrentFirm { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether is profile window visible.
        /// </summary>
        public bool IsProfileWindowVisible { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether a firm (true) or a channel (false) is being switched.
        /// </summary>
        public bool SwitchFirmOrChannel { get; set; }
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string? UserName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether is small.
        /// </summary>
        public bool IsSmall { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether is large.
        /// </summary>
        public bool IsLarge { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether is submitting.
        /// </summary>
        public bool IsSubmitting { get; set; }

        /// <summary>
        /// The on initialized async.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Try to get the ChannelID route segment from the main layout
            object? channelId = null;
            // Layouts get no route parameters, so the channel segment is read from the RouteView
            // that is wrapped in Body. If Body is not a RouteView, ChannelID stays null.
            if ((this.Body.Target as RouteView)?.RouteData.RouteValues?.TryGetValue("ChannelID", out channelId) ?? false)
            {
                this.ChannelID = channelId?.ToString();
                // The API client sends this context ID with its calls, so it is set before any
                // channel-scoped request.
                this.APIClient.ChannelContextId = this.ChannelID;
            }

            // If ChannelID is *still* null or empty, do not proceed, error state will show reload button.
            if (string.IsNullOrEmpty(this.ChannelID))
            {
                // Probably going to a bad page
                this.ChannelFailedToLoad = true;
                return;
            }

            StringValues returnUrl;
            try
            {
                // Determine if our ChannelID is really a ChannelAlias and resolve it to the channelid
                if (!Regex.IsMatch(this.ChannelID, "^[0-9a-fA-F]{24}$"))
                {
                    var channelFromAlias = await this.APIClient.GetChannelIdFromAlias(this.ChannelID!);
                    // If the alias lookup returns nothing, ChannelID keeps the raw alias text for
                    // the token refresh that follows.
                    if (!string.IsNullOrEmpty(channelFromAlias))
                    {
                        // Save the current ChannelAlias for later use
                        ChannelAlias = this.ChannelID;
                        // Use the ID in the Client context
                        this.ChannelID = channelFromAlias;
                        this.APIClient.ChannelContextId = this.ChannelID;
                    }
                }

                // Refresh the token with the new Channel ID to ensure ChannelId is populated in all subsequent API calls
                await this.AuthService.RefreshToken(this.ChannelID);
            }
            catch
            {
                // A failed alias lookup or token refresh ends the session. NavigateTo with
                // forceLoad reloads the app, but the code below still runs until that reload
                // happens.
                await this.AuthService.Logout();
                this.NavigationManager.NavigateTo(this.ChannelID + "/Login", true);
            }

            // The alias is preferred for URLs, so links keep the friendly form the user arrived
            // with.
            this.ChannelPlaceholder = !string.IsNullOrEmpty(ChannelAlias) ? ChannelAlias : this.ChannelID;

            // The cast means the registered provider must be CustomAuthStateProvider, or this
            // throws InvalidCastException.
            var authState = await ((CustomAuthStateProvider)this.AuthenticationStateProvider).GetAuthenticationStateAsync();
            if (!authState.User.Identity!.IsAuthenticated)  // if user is not authenticated, navigate to login page
            {
                // The full current URI is URL-encoded into returnUrl so that the login page can
                // bring the user back here.
                this.NavigationManager.NavigateTo(
                    this.ChannelPlaceholder + "/Login?returnUrl=" + System.Web.HttpUtility.UrlEncode(this.NavigationManager.Uri),
                    true);
            }

            // Need to determine if there is a returnUrl given (from token refresh earlier this would be set to avoid sending users to ChannelId page)
            QueryHelpers.ParseQuery(this.NavigationManager.ToAbsoluteUri(this.NavigationManager.Uri).Query).TryGetValue("returnUrl", out returnUrl);
            if (!string.IsNullOrEmpty(returnUrl))
            {
                var returnTarget = Uri.UnescapeDataString(returnUrl!);
                // Only targets that resolve under the app's base address are followed, so a
                // returnUrl cannot send the user to another site.
                if (this.IsLocalUrl(returnTarget))
                {
                    this.NavigationManager.NavigateTo(returnTarget, true);
                }
            }

            // Get our current Channel object to store style properties, which we'll apply to DOM
            try
            {
                // A successful load can replace the placeholder with the channel's own alias. This
                // covers users who arrived with a raw ID.
                this.Channel = await this.APIClient.GetUserChannel(this.ChannelID);
                if (!string.IsNullOrEmpty(this.Channel.ChannelAlias))
                {
                    // Save this for later
                    this.ChannelPlaceholder = this.Channel.ChannelAlias;
                }
            }
            catch (Exception ee)
            {
                // A failed fetch is only logged. The null check below then turns it into the
                // channel-failed state.
                Console.WriteLine(ee);
            }

            if (this.Channel is null) // Probably going to a bad page
            {
                this.ChannelFailedToLoad = true;
                return;
            }

            // An ActiveVersion of 0 is treated the same as a disabled channel, and the layout
            // stops before any user data loads.
            if (!this.Channel.Enabled || this.Channel.ActiveVersion == 0)
            {
                this.ChannelDisabledOrInactive = true;
                return;
            }

            // IsChannelLoaded is set before the user data is built, so the layout can show the
            // channel styling while the menus load.
            IsChannelLoaded = true;

            // This is static, so CheckUserHasRequiredRole can choose the project builder route
            // without an instance.
            WorkflowEnabled = this.Channel.WorkflowV2Enabled;

            // onLoad is true, so BuildAuthorizedData skips its own token refresh; the refresh at
            // the top of this method already ran.
            await this.BuildAuthorizedData(authState, true);

            IsUserLoaded = true;
        }

        /// <summary>
        /// Determines whether the url resolves to a location within the application's base address.
        /// </summary>
        /// <param name="url">The url.</param>
        private bool IsLocalUrl(string url)
        {
            var baseUri = new Uri(this.NavigationManager.BaseUri);
            return Uri.TryCreate(baseUri, url, out var target)
                && target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The build authorized data async.
        /// </summary>
        /// <param name="authState">The auth state.</param>
        /// <param name="onLoad">Whether page is first loaded</param>
        public async Task BuildAuthorizedData(AuthenticationState authState, bool onLoad)
        {
            // Set flag for guest
            this.IsGuest = 
                authState.User.HasClaim(
                    x => x.Type == ClaimTypes.Role && x.Value == nameof(GlobalUserRoleType.Guest));

            // Load initial data for menus
            this.ChannelID = this.Channel.Id;

            // Calls made after the first load refresh the token for the channel now in use before
            // the channel list is read.
            if (!onLoad)
            {
                // Refresh our token with selected Channel
                try
                {
                    await this.AuthService.RefreshToken(this.ChannelID);
                }
                catch
                {
                    await this.AuthService.Logout();
                    this.NavigationManager.NavigateTo(this.ChannelPlaceholder + "/Login", true);
                    return;
                }
            }

            // Get all related channel IDs
            var availableChannelAndFirmList = await this.AuthService.GetUserChannels();

            // if user do not have any channels and firms
            if (availableChannelAndFirmList is null || availableChannelAndFirmList.Count == 0)
            {
                // An empty channel list may come from a token that has no channel claims yet, so
                // the token is refreshed once and the list is fetched again.
                try
                {
                    // Refresh Token
                    await this.AuthService.RefreshToken(this.Channel.Id);

                    // Fetch available channels and firms again
                    availableChannelAndFirmList = await this.AuthService.GetUserChannels();
                }
                catch
                {
                    await this.AuthService.Logout();
                    this.NavigationManager.NavigateTo(this.ChannelPlaceholder + "/Login", true);
                }
                finally
                {
                    // if there are no channels and firms available for the user
                    if (availableChannelAndFirmList is null || availableChannelAndFirmList.Count == 0)
                    {
                        // The finally block runs even after the catch, so a user with no channels
                        // can get Logout and a login redirect twice. The method continues after
                        // this block.
                        await this.AuthService.Logout();
                        this.NavigationManager.NavigateTo(this.ChannelPlaceholder + "/Login", true);
                    }
                }
            }

            // loop through the list and filter list with firms count greater than zero
            this.AvailableChannels = this.IsGuest
                ? new ObservableCollection<AuthenticateResponseChannelUserSummary>(availableChannelAndFirmList)
                : new ObservableCollection<AuthenticateResponseChannelUserSummary>(
                    availableChannelAndFirmList.Where(x => x.Firms.Count > 0));

            // SingleOrDefault throws if the same channel ID appears twice. The "!" does not
            // prevent null, and the null case is handled below.
            var selectedChannel = this.AvailableChannels.SingleOrDefault(x => x.ChannelId == this.ChannelID)!;

            // determine the current firm
            var latestSelectedFirm = await this.AuthService.GetLatestSelectedFirm();

            // if the firm count is greater than 0
            if (selectedChannel?.Firms.Count > 0)
            {
                this.AvailableFirms = new ObservableCollection<AuthenticateResponseChannelFirmSummary>(selectedChannel.Firms);

                // determine the latest selected firm
                if (!string.IsNullOrEmpty(latestSelectedFirm) && this.AvailableFirms.FirstOrDefault(x => x.ChannelFirmId == latestSelectedFirm) is not null)
                {
                    // the latest firm has been selected
                    this.FirmID = latestSelectedFirm;
                }
                else
                {
                    // If the default firm exists in the available firms list
                    if (selectedChannel.Firms.Any(x => x.ChannelFirmId == selectedChannel.DefaultChannelFirmId))
                    {
                        this.FirmID = selectedChannel.DefaultChannelFirmId;
                    }
                    // User lowest firm (ordered by most senior authorization level)
                    else
                    {
                        // Firms[0] is taken as the lowest firm. This relies on the list arriving
                        // already sorted by authorization level.
                        this.FirmID = selectedChannel.Firms[0].ChannelFirmId;
                    }
                }

                this.SelectedChannel = selectedChannel.ChannelId;
            }
            else if (selectedChannel is null)
            {
                // if user is not assigned to any firm and channel
                List<MenuModel> childrenItems = new();

                // Switch Channel is offered only when other channels exist to switch to.
                if (this.AvailableChannels is not null && this.AvailableChannels!.Count > 0)
                {
                    childrenItems.Add(new MenuModel { Text = "Switch Channel", Url = string.Empty, Icon = "gear" });
                }

                childrenItems.Add(new MenuModel
                {
                    Text = "Log Out",
                    Url = this.IsGuest ? $"{this.ChannelPlaceholder}/Logout?ReturnUrl=/{this.ChannelPlaceholder}/GuestLogin" : $"{this.ChannelPlaceholder}/Logout",
                    });

                this.UserAccess.Add(
                    new MenuModel
                    {
                        Text = authState.User.Identity.Name, Items = childrenItems, 
                        Icon = "user",
                        Url = string.Empty,
                        
                    });

                this.UserName = authState.User.Identity.Name;
                this.ErrorMessage = "You are not authorized to access this channel. Please contact your Firm manager to request access.";

                return;
            }

            if (onLoad)
            {
                // UseFirmId is read only on first load. Pages use it to pass the firm back through
                // a forced reload.
                QueryHelpers.ParseQuery(this.NavigationManager.ToAbsoluteUri(this.NavigationManager.Uri).Query).TryGetValue("UseFirmId", out var useFirmId);
                // If used navigated back from a firm-specific page, set that as our starting firm
                if (!string.IsNullOrEmpty(useFirmId))
                {
                    // An unknown UseFirmId falls back to the channel default firm. If neither is
                    // found, Firm stays null and is picked on the next line.
                    this.Firm = this.AvailableFirms.ToList().SingleOrDefault(x => x.ChannelFirmId == useFirmId) ?? this.AvailableFirms.ToList().SingleOrDefault(x => x.ChannelFirmId == selectedChannel.DefaultChannelFirmId);
                }
            }

            // get the final selected firm
            this.Firm ??= !string.IsNullOrEmpty(this.FirmID) ? this.AvailableFirms.FirstOrDefault(x => x.ChannelFirmId == this.FirmID) : this.AvailableFirms.FirstOrDefault(x => x.ChannelFirmId == selectedChannel.DefaultChannelFirmId);
            this.SelectedFirm = this.Firm?.ChannelFirmId;
            // FirmID is brought in line with the firm finally chosen, so the resource context and
            // latest-firm store use the same value.
            this.FirmID = this.SelectedFirm;

            List<MenuModel> userChildrenItems = new();

            // Switch Firm appears only when there is a firm other than the selected one.
            if (this.AvailableFirms is not null && this.AvailableFirms.Where(x => x.ChannelFirmId != this.SelectedFirm).ToList().Count > 0)
            {
                userChildrenItems.Add(new MenuModel { Text = "Switch Firm", Url = string.Empty, Icon = "select-box" });
            }

            if (this.AvailableChannels is not null && this.AvailableChannels.Where(x => x.ChannelId != selectedChannel.ChannelId).ToList().Count > 0)
            {
                userChildrenItems.Add(new MenuModel { Text = "Switch Channel", Url = string.Empty, Icon = "gear" });
            }

            var selectedFirm = this.AvailableFirms.FirstOrDefault(x => x.ChannelFirmId == this.SelectedFirm);
            if (selectedFirm is not null)
            {
                // Firm Profile is shown only when the user's role in the selected firm is Manager.
                // The check compares the enum name as a string.
                if (selectedFirm.FirmAuthorizationType == FirmMemberTypeDto.Manager.ToString())
                {
                    userChildrenItems.Add(new MenuModel { Text = "Firm Profile", Url = string.Empty, Icon = "track-changes-enable" });
                }
            }

            userChildrenItems.Add(new MenuModel
            {
                Text = "Log Out",
                Url = this.IsGuest ? $"{this.ChannelPlaceholder}/Logout?ReturnUrl=/{this.ChannelPlaceholder}/GuestLogin" : $"{this.ChannelPlaceholder}/Logout",
            });

            // UserAccess is added to, not replaced, so each call adds another user entry.
            this.UserAccess.Add(new MenuModel { Text = authState.User.Identity.Name, Items = userChildrenItems, Icon = "user", Url = string.Empty });
            this.UserName = authState.User.Identity.Name;

            // sets up the user roles
            UserRoles = selectedChannel.ChannelUserRoles;

            // Check @ Firm level if user signed EULA
            UserSignedEULA = await this.AuthService.GetUserEULAAcceptance();

            // Setup resource context
            this.AuthorizationResourceContext = new()
            {
                ChannelId = this.ChannelID,
                FirmId = this.FirmID,
            };

            // set the latest firm
            if (string.IsNullOrEmpty(latestSelectedFirm))
            {
                await this.AuthService.SetLatestSelectedFirm(this.FirmID!);
            }

            // optionFirm is null when FirmID is not one of this channel's firms. In that case the
            // Dashboard item is left out.
            var optionFirm = selectedChannel.Firms.FirstOrDefault(x => x.ChannelFirmId == this.FirmID)!;

            // The menu is replaced on each build, unlike UserAccess.
            this.MenuData = new ObservableCollection<MenuModel>();

            // Guests always get New Project. Everyone else needs the Builder or Owner role.
            if (this.IsGuest || (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Builder)) ||
                                 selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner))))
            {
                // The project builder route depends on the channel's workflow version.
                this.MenuData.Add(new MenuModel { Text = "New Project", 
                    Url = (this.Channel is not null && this.Channel!.WorkflowV2Enabled) ? $"{this.ChannelPlaceholder}/projectbuilderv2" : $"{this.ChannelPlaceholder}/ProjectBuilderCards", 
                    Icon = "pencil" });
            }

            if (!this.IsGuest && optionFirm is not null && (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Builder)) ||
                                 selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner))))
            {
                this.MenuData.Add(new MenuModel { Text = "Dashboard", Url = $"{this.ChannelPlaceholder}/FirmDashboard", Icon = "home" });
            }

            if (!this.IsGuest && (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Builder)) ||
                                  selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner))))
            {
                this.MenuData.Add(new MenuModel { Text = "Submittals", Url = $"{this.ChannelPlaceholder}/Submittals", Icon = "aggregate-fields" });
            }

            // File Import also needs the channel's FileUploadGroupsEnabled flag in its dashboard
            // style.
            if (!this.IsGuest && (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Builder)) ||
                                  selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner))) && this.Channel.DashboardStyle.StaticStyle.FileUploadGroupsEnabled)
            {
                this.MenuData.Add(new MenuModel { Text = "File Import", Url = $"{this.ChannelPlaceholder}/fileuploadgroups", Icon = "import" });
            }

            if (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Builder)) ||
                selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner)))
            {
                // This URL starts with a slash, so it is absolute from the site root. The other
                // menu URLs are relative to the base address.
                this.MenuData.Add(new MenuModel { Text = "Downloads", Url = $"/{this.ChannelPlaceholder}/downloads", Icon = "download" });
            }

            if (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Checker)) ||
                selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner)))
            {
                this.MenuData.Add(new MenuModel { Text = "Manage Submittals", Url = $"{this.ChannelPlaceholder}/SubmittalHistory", Icon = "wrench" });
            }

            if (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Monitor)) ||
                selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner)))
            {
                this.MenuData.Add(new MenuModel { Text = "Manage Batches", Url = $"{this.ChannelPlaceholder}/Batches", Icon = "table-properties" });
            }

            if (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner)))
            {
                this.MenuData.Add(new MenuModel { Text = "Organizations", Url = $"{this.ChannelPlaceholder}/OrganizationManagement", Icon = "user" });
            }

            if (selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Checker)) ||
                selectedChannel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner)))
            {
                // Reports also needs the ShowSubmittalReportPage flag set in the channel's global
                // style.
                if (this.Channel.GlobalStyle.ShowSubmittalReportPage)
                {
                    this.MenuData.Add(new MenuModel { Text = "Reports", Url = $"{this.ChannelPlaceholder}/Reports", Icon = "table" });
                }
            }
        }

        /// <summary>
        /// The check user has required role.
        /// </summary>
        /// <param name="navManager">The nav manager.</param>
        /// <param name="channelId">The channel id.</param>
        /// <param name="requiredRole">The required role.</param>
        public static void CheckUserHasRequiredRole(NavigationManager navManager, string channelId, ChannelUserRoleType requiredRole)
        {
            // If the visitor has the correct role, or is an Owner, allow
            if (UserRoles.Any(x => x == requiredRole.ToString() || x == nameof(ChannelUserRoleType.Owner)))
            {
                return;
            }

            // If the user has a different role, redirect to the pages they are allowed to see
            string channelForRedirect = !string.IsNullOrEmpty(ChannelAlias) ? ChannelAlias : channelId;
            // Redirect priority is Builder, then Monitor, then Checker. A user with none of these
            // roles is not redirected and stays on the page.
            if (UserRoles.Any(x => x == nameof(ChannelUserRoleType.Builder)))
            {
                if (WorkflowEnabled)
                {
                    // NavigateTo with forceLoad false keeps the app loaded, and replace false adds
                    // a new history entry.
                    navManager.NavigateTo(channelForRedirect + "/ProjectBuilderV2", false, false);
                }
                else
                {
                    navManager.NavigateTo(channelForRedirect + "/ProjectBuilderCards", false, false);
                }
            }
            else if (UserRoles.Any(x => x == nameof(ChannelUserRoleType.Monitor)))
            {
                navManager.NavigateTo(channelForRedirect + "/Batches", false, false);
            }
            else if (UserRoles.Any(x => x == nameof(ChannelUserRoleType.Checker)))
            {
                navManager.NavigateTo(channelForRedirect + "/SubmittalHistory", false, false);
            }
        }

        /// <summary>
        /// The on profile click.
        /// </summary>
        /// <param name="item">The item.</param>
        protected void OnProfileClick(MenuModel item)
        {
            // Menu items are matched by their display text, so these strings must stay equal to
            // the Text values set in BuildAuthorizedData.
            if (item.Text == "Switch Firm")
            {
                this.IsProfileWindowVisible = true;
                this.CurrentChannel = this.Channel.Id;

                // on window click, we want to automatically select the current firm for the channel
                var firmList = this.AvailableChannels!.FirstOrDefault(x => x.ChannelId == this.CurrentChannel)!.Firms;
                this.CurrentAvailableFirms = new ObservableCollection<AuthenticateResponseChannelFirmSummary>(firmList);
                // This needs FirmID to be one of the channel's firms. The "!" throws if it is not.
                this.CurrentFirm = this.AvailableChannels!.ToList().Find(x => x.ChannelId == this.CurrentChannel)!.Firms.Where(y => y.ChannelFirmId == this.FirmID).FirstOrDefault()!.ChannelFirmId;
                // True marks a firm switch and false a channel switch. OnSubmitClick branches on
                // this flag.
                this.SwitchFirmOrChannel = true;
            }
            else if (item.Text == "Switch Channel")
            {
                this.IsProfileWindowVisible = true;
                this.CurrentChannel = this.Channel.Id;

                // on window click, we want to automatically select the current firm for the channel
                var firmList = this.AvailableChannels!.FirstOrDefault(x => x.ChannelId == this.CurrentChannel)?.Firms;
                // A channel with no firms leaves CurrentAvailableFirms and CurrentFirm as they
                // were.
                if (firmList?.Count > 0)
                {
                    this.CurrentAvailableFirms = new ObservableCollection<AuthenticateResponseChannelFirmSummary>(firmList);
                    this.CurrentFirm = this.CurrentAvailableFirms.ToList().FirstOrDefault(x => x.ChannelFirmId == this.FirmID)?.ChannelFirmId;
                }
                
                this.SwitchFirmOrChannel = false;
            }
            else if (item.Text == "Firm Profile")
            {
                this.CurrentChannel = this.Channel.Id;
                var firmList = this.AvailableChannels!.FirstOrDefault(x => x.ChannelId == this.CurrentChannel)?.Firms;
                if (firmList != null && firmList.Count > 0)
                {
                    this.CurrentAvailableFirms = new ObservableCollection<AuthenticateResponseChannelFirmSummary>(firmList);
                    this.CurrentFirm = this.CurrentAvailableFirms.FirstOrDefault(x => x.ChannelFirmId == this.FirmID)!.ChannelFirmId;
                }

                // Navigate to  firm management page with channel and firm id
                this.NavigationManager.NavigateTo(this.ChannelPlaceholder + "/firmmanagement?UseFirmId=" + this.CurrentFirm, true);
            }
        }

        /// <summary>
        /// The on channel selection click.
        /// </summary>
        protected void OnChannelSelectionClick()
        {
            // Errors are caught and ignored here, for example a channel with no firms, where
            // First() throws. In that case the firm list is not updated.
            try
            {
                var firmList = this.AvailableChannels!.FirstOrDefault(x => x.ChannelId == this.CurrentChannel)!.Firms;
                this.CurrentAvailableFirms = new ObservableCollection<AuthenticateResponseChannelFirmSummary>(firmList);
                // Picking a new channel preselects its first firm.
                this.CurrentFirm = this.CurrentAvailableFirms.ToList().First().ChannelFirmId;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The on submit click.
        /// </summary>
        protected async void OnSubmitClick()
        {
            if (this.SwitchFirmOrChannel)
            {
                if (this.FirmID != this.CurrentFirm)
                {
                    // Switch Firm
                    await this.AuthService.SetLatestSelectedFirm(this.CurrentFirm!);
                    // NavigateToPage always does a forced reload (forceLoad true), so this
                    // component is rebuilt and BuildAuthorizedData runs again with the stored
                    // latest firm.
                    this.NavigateToPage();
                }
            }
            else
            {
                // This condition reduces to a check that the firm changed. A channel change alone,
                // with the same firm, neither refreshes the token nor navigates.
                if ((this.ChannelID != this.CurrentChannel && this.FirmID != this.CurrentFirm) ||
                    ((this.ChannelID == this.CurrentChannel) && this.FirmID != this.CurrentFirm))
                {
                    // See whether firm is changed or not
                    if (this.FirmID != this.CurrentFirm)
                    {
                        await this.AuthService.SetLatestSelectedFirm(this.CurrentFirm!);
                    }

                    this.IsSubmitting = true;

                    // Switch channel
                    await this.AuthService.RefreshToken(this.ChannelID!);

                    this.NavigateToPage();
                }
            }
        }

        /// <summary>
        /// The navigate to page.
        /// </summary>
        protected void NavigateToPage()
        {
            var currentUrl = this.NavigationManager.ToAbsoluteUri(this.NavigationManager.Uri).AbsolutePath;
            // Interpolating this Regex into the patterns below inserts its pattern text, so each
            // "{regex}" stands for any run of 24 letters or digits. It is not anchored, so it also
            // matches inside longer segments.
            Regex regex = new Regex(@"[a-zA-Z0-9]{24}");

            var channel =
                this.AvailableChannels!.FirstOrDefault(x =>
                    x.ChannelId == this.CurrentChannel);

            var channelToNavigate =
                !string.IsNullOrEmpty(channel.ChannelAlias) ? channel.ChannelAlias : this.CurrentChannel;

            // Owners are routed back to the same kind of page they were on. Other roles are sent
            // from management pages to the firm dashboard.
            if (channel.ChannelUserRoles.Contains(nameof(ChannelUserRoleType.Owner)))
            {
                // If on Project Builder, return there
                if (Regex.IsMatch(currentUrl, $"/{regex}/projectbuilderv2", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo(channelToNavigate + "/projectbuilderv2?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                if (Regex.IsMatch(currentUrl, $"/{regex}/projectbuildercards", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo(channelToNavigate + "/projectbuildercards?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                // A project summary belongs to a single project, which may not exist in the new
                // firm or channel, so the user is sent to the project builder cards instead.
                if (Regex.IsMatch(currentUrl, $"/{regex}/projectsummary/{regex}", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo(channelToNavigate + "/projectbuildercards?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                // If on Submittal History, return there
                if (Regex.IsMatch(currentUrl, $"/{regex}/{regex}", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo(channelToNavigate + "/SubmittalHistory?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                // If on batches page, return there
                if (Regex.IsMatch(currentUrl, $"{regex}/batches/{regex}", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo(channelToNavigate + "/batches?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                // if on submittals page, return there
                if (Regex.IsMatch(currentUrl, $"{regex}/submittals/{regex}", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo(channelToNavigate + "/submittals?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                // if on fileuploadgroups page, return there
                if (Regex.IsMatch(currentUrl, $"/{regex}/fileuploadgroups/{regex}", RegexOptions.IgnoreCase))
                {
                    this.NavigationManager.NavigateTo($"/{channelToNavigate}/fileuploadgroups?UseFirmId=" + this.CurrentFirm, true);
                    return;
                }

                // Takes the first path segment after the leading slash: "/abc/page" gives "abc". A
                // path with no second slash yields its whole first segment.
                var currentChannelId = currentUrl.Substring(1).Split('/')[0];
                if (!Regex.IsMatch(currentChannelId, "^[0-9a-fA-F]{24}$"))
                {
                    currentUrl = currentUrl.Remove(1, currentChannelId.Length).Insert(1, channelToNavigate);
                }
                else
                {
                    // A 24-character hex segment is a channel ID, so exactly 24 characters after
                    // the leading slash are replaced with the target alias or ID. Any other
                    // segment is treated as an alias and replaced at its own length.
                    currentUrl = currentUrl.Remove(1, 24).Insert(1, channelToNavigate);
                }

                // Ends the Owner branch. When no known page matched, the current path is kept and
                // only its channel segment is swapped, with the firm passed in the query string.
                this.NavigationManager.NavigateTo(currentUrl + "?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            // If on Project Builder, return there
            if (Regex.IsMatch(currentUrl, $"/{regex}/projectbuilderv2", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo(channelToNavigate + "/projectbuilderv2?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            if (Regex.IsMatch(currentUrl, $"/{regex}/projectbuildercards", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo(channelToNavigate + "/projectbuildercards?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            if (Regex.IsMatch(currentUrl, $"/{regex}/projectsummary/{regex}", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo(channelToNavigate + "/projectbuildercards?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            // If on Submittal History, go to the firm dashboard
            if (Regex.IsMatch(currentUrl, $"{regex}/SubmittalHistory", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo($"/{channelToNavigate}/firmdashboard?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            // The general two-segment match is checked after SubmittalHistory, so that page keeps
            // its own rule. Any other path with a second 24-character segment lands on the
            // dashboard.
            if (Regex.IsMatch(currentUrl, $"/{regex}/{regex}", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo(channelToNavigate + "/firmdashboard?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            // If on Batches page, go to the firm dashboard; if on Submittals page, return there
            if (Regex.IsMatch(currentUrl, $"{regex}/batches/{regex}", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo($"/{channelToNavigate}/firmdashboard?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            if (Regex.IsMatch(currentUrl, $"{regex}/submittals/{regex}", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo(channelToNavigate + "/submittals?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            if (Regex.IsMatch(currentUrl, $"/{regex}/fileuploadgroups/{regex}", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo("/" + channelToNavigate + "/fileuploadgroups?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            // If on organization management, go to the firm dashboard
            if (Regex.IsMatch(currentUrl, $"/{regex}/OrganizationManagement", RegexOptions.IgnoreCase))
            {
                this.NavigationManager.NavigateTo(channelToNavigate + "/firmdashboard?UseFirmId=" + this.CurrentFirm, true);
                return;
            }

            var channelId = currentUrl.Substring(1).Split('/')[0];
            if (!Regex.IsMatch(channelId, "^[0-9a-fA-F]{24}$"))
            {
                currentUrl = currentUrl.Remove(1, channelId.Length).Insert(1, channelToNavigate);
            }
            else
            {
                currentUrl = currentUrl.Remove(1, 24).Insert(1, channelToNavigate);
            }

            this.NavigationManager.NavigateTo(currentUrl + "?UseFirmId=" + this.CurrentFirm, true);
        }

        /// <summary>
        /// The menu navigation.
        /// </summary>
        /// <param name="url">The url.</param>
        protected async Task MenuNavigation(string url)
        {
            // determine the latest selected firm
            var latestSelectedFirm = await this.AuthService.GetLatestSelectedFirm();

            // The stored latest firm is used only if it belongs to the selected channel. Otherwise
            // the resource context is left alone.
            if (!string.IsNullOrEmpty(latestSelectedFirm))
            {
                var channel = this.AvailableChannels!.FirstOrDefault(x => x.ChannelId == this.SelectedChannel);
                
                // the latest firm has been selected
                if (channel is not null && channel.Firms.FirstOrDefault(y => y.ChannelFirmId == latestSelectedFirm) is not null)
                {
                    this.AuthorizationResourceContext.FirmId = latestSelectedFirm!;
                    this.Firm = channel.Firms.FirstOrDefault(y => y.ChannelFirmId == latestSelectedFirm)!;
                }
            }

            // No forceLoad is passed, so the page changes inside the running app and this layout
            // instance is kept.
            this.NavigationManager.NavigateTo(url);
        }

        /// <summary>
        /// The clear process data.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="submittal">The submittal.</param>
        /// <param name="processStepVMs">The process step v ms.</param>
        /// <param name="workflowId">The workflow id.</param>
        /// <param name="apiClient">The api client.</param>
        public static async Task ClearProcessData(UserChannelDto channel, SubmittalDto submittal, ObservableCollection<ProcessStepViewModel> processStepVMs, string workflowId, ApiClientService apiClient)
        {
            // This expects workflowId to exist in the channel's processes. The "!" does not stop a
            // NullReferenceException later.
            var workflow = channel.ProjectWorkflow.Processes.FirstOrDefault(x => x.Id == workflowId)!;
            // First() throws if no step is focused. The focused step marks the point after which
            // data is reset.
            var currentProcess = processStepVMs.First(x => x.FocusedStep);

            // ToList() takes a snapshot, because the loop removes and adds items in
            // processStepVMs. Only steps after the focused step are reset.
            foreach (var stepVM in processStepVMs.OrderBy(x => x.ExecutionOrder).Where(x => x.ExecutionOrder > currentProcess.ExecutionOrder).ToList())
            {
                switch (stepVM)
                {
                    case CustomerEligibilityStepViewModel customerStepVM:
                        submittal.IsAccountValid = false;
                        submittal.AccountNumber = string.Empty;
                        submittal.UtilityAccountTypeId = string.Empty;
                        submittal.UtilityAccountTypeDescription = string.Empty;
                        submittal.UtilityTypes = new();
                        submittal.InvalidAccountErrorMessage = string.Empty;

                        // The step's view model is rebuilt from its DTO and marked disabled, so
                        // the user has to complete it again. Re-adding puts it at the end of the
                        // collection, so the collection's order is not its execution order.
                        if (workflow.ProcessSteps.FirstOrDefault(x => x.Id == customerStepVM.Id) is not null)
                        {
                            // determine whether process step is the first
                            var isFirst = false;

                            var customerStepDto = workflow.ProcessSteps.FirstOrDefault(x => x.Id == customerStepVM.Id) as CustomerEligibilityStepDto;
                            processStepVMs.Remove(customerStepVM);
                            processStepVMs.Add(new CustomerEligibilityStepViewModel(customerStepDto!)
                            {
                                ChannelId = channel.Id,
                                IsFirst = isFirst,
                                IsStepDisabled = true,
                            });
                        }

                        break;
                    case SelectApplicationStepViewModel appStepVM:
                        submittal.ApplicationId = string.Empty;
                        submittal.ApplicationDescription = string.Empty;
                        submittal.ZipCode = string.Empty;
                        submittal.ApplicationQualifiers = new();
                        appStepVM.ApplicationQualifiers = new();

                        if (workflow.ProcessSteps.FirstOrDefault(x => x.Id == appStepVM.Id) is not null)
                        {
                            // determine whether process step is the first
                            var appStepDto = workflow.ProcessSteps.FirstOrDefault(x => x.Id == appStepVM.Id) as SelectApplicationStepDto;
                            var isFirst = appStepVM.IsFirst;

                            processStepVMs.Remove(appStepVM);
                            processStepVMs.Add(new SelectApplicationStepViewModel(appStepDto!)
                            {
                                ChannelId = channel.Id,
                                IsFirst = isFirst,
                                IsStepDisabled = true,
                            });
                        }

                        break;
                    case FormStepViewModel formStepVM:
                        // appStep is the focused step when that is the application step, otherwise
                        // the application step in the collection, if any.
                        var appStep = currentProcess as SelectApplicationStepViewModel ?? processStepVMs.OfType<SelectApplicationStepViewModel>().FirstOrDefault();
                        var isFormRemoved = false;

                        // remove the non-linked forms from the submittal
                        if (formStepVM.LinkToCoreApplicationForms)
                        {
                            // forms to link to core applications
                            foreach (var link in formStepVM.LinkedCoreApplicationForms)
                            {
                                if (submittal.FormResults != null && submittal.FormResults.FirstOrDefault(y => y.FormId == link.CoreFormId && link.ApplicationId != appStep?.SelectedApplicationId) != null)
                                {
                                    var formResult = submittal.FormResults.FirstOrDefault(y => y.FormId == link.CoreFormId && link.ApplicationId != appStep?.SelectedApplicationId)!;
                                    submittal.FormResults.Remove(formResult);
                                    isFormRemoved = true;
                                    // Only the first stale linked form result is removed before
                                    // leaving the loop.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (submittal.FormResults != null && submittal.FormResults.FirstOrDefault(x => x.FormId == formStepVM?.FormId) is not null)
                            {
                                var formResult = submittal.FormResults.First(x => x.FormId == formStepVM.FormId);
                                submittal.FormResults.Remove(formResult);
                            }
                        }

                        if (workflow.ProcessSteps.FirstOrDefault(x => x.Id == formStepVM.Id) is not null)
                        {
                            var formStepDto = (workflow.ProcessSteps.FirstOrDefault(x => x.Id == formStepVM.Id) as FormStepDto)!;
                            var nextStepVM = new FormStepViewModel(formStepDto)
                            {
                                ChannelId = channel.Id,
                                IsStepDisabled = true,
                                FormId = formStepDto.Form.Id,
                            };

                            // When a form has no application filter, or its filter includes the
                            // submittal's application, it is visible only if the old step had
                            // components.
                            if (formStepDto.Applications == null || !formStepDto.Applications.Any() || formStepDto.Applications.Contains(submittal.ApplicationId))
                            {
                                nextStepVM.IsVisible = formStepVM.FormComponents != null && formStepVM.FormComponents.Any();
                            }
                            else if (formStepDto.Form == null || formStepDto.Form.Components == null || !formStepDto.Form.Components.Any())
                            {
                                nextStepVM.IsVisible = false;
                            }

                            // A removed linked form hides the rebuilt step and marks it invalid,
                            // whatever was decided above.
                            if (isFormRemoved)
                            {
                                nextStepVM.IsVisible = false;
                                nextStepVM.IsValid = false;
                                nextStepVM.IsStepDisabled = true;
                            }

                            processStepVMs.Remove(formStepVM);
                            processStepVMs.Add(nextStepVM);
                        }

                        break;
                    case MeasureBuilderStepViewModel measureBuilderStepVM:
                        if (submittal.Measures != null && submittal.Measures.Count > 0)
                        {
                            submittal.Measures = new List<MeasureDto>();
                        }

                        if (workflow.ProcessSteps.FirstOrDefault(x => x.Id == measureBuilderStepVM.Id) is not null)
                        {
                            var measureBuilderStepDto = workflow.ProcessSteps.FirstOrDefault(x => x.Id == measureBuilderStepVM.Id) as MeasureBuilderStepDto;
                            processStepVMs.Remove(measureBuilderStepVM);
                            processStepVMs.Add(new MeasureBuilderStepViewModel(measureBuilderStepDto!)
                            {
                                ChannelId = channel.Id,
                                IsStepDisabled = true,
                            });
                        }

                        break;
                    case DocumentChecklistStepViewModel documentStepVM:
                        if (workflow.ProcessSteps.FirstOrDefault(x => x.Id == documentStepVM.Id) is not null)
                        {
                            var documentStepDto = workflow.ProcessSteps.FirstOrDefault(x => x.Id == documentStepVM.Id) as DocumentChecklistStepDto;
                            processStepVMs.Remove(documentStepVM);
                            processStepVMs.Add(new DocumentChecklistStepViewModel(documentStepDto!)
                            {
                                ChannelId = channel.Id,
                                IsStepDisabled = true,
                            });
                        }

                        break;
                    case ReviewAndSubmitStepViewModel reviewStepVM:
                        // Review and submit is only disabled. It holds no data of its own to
                        // clear.
                        reviewStepVM.IsStepDisabled = true;
                        break;
                }
            }

            // The server clears its saved data after the local reset, starting from the focused
            // step.
            await apiClient.ClearWorkflowProcessData(new CleanseProcessDataRequest
            {
                ChannelId = channel.Id,
                SubmittalId = submittal.Id,
                WorkflowProcessId = workflow.Id,
                ProcessStepId = currentProcess.Id,
            });

            if (processStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) is SelectApplicationStepViewModel applicationStep)
            {
                // When the application step itself is the focused one, every later step is
                // disabled. This catches steps that the switch above did not rebuild.
                if (applicationStep.ExecutionOrder == currentProcess.ExecutionOrder)
                {
                    processStepVMs.Where(x => x.ExecutionOrder > applicationStep.ExecutionOrder).ToList().ForEach(x => { x.IsStepDisabled = true; });
                }
            }
        }

        /// <summary>
        /// The update eula.
        /// </summary>
        public static void UpdateEula()
        {
            // This is static, so acceptance holds for the session until BuildAuthorizedData reads
            // it again from the server.
            UserSignedEULA = true;
        }
    }
}
