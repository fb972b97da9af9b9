/*
 * Base layout for channel pages that works out which channel the current route refers to and loads
 * its style. OnInitializedAsync reads the ChannelID route value and points ApiClientService at it.
 * If the value is not a channel id, it resolves it as an alias, then fetches the channel style. It
 * ends by setting exactly one of three flags (failed, disabled or inactive, loaded), which
 * subclasses can use to choose what to render. MainStyle reads Channel and is only usable once
 * IsChannelLoaded is true.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public class ChannelLayoutBase : LayoutComponentBase
    {
        [Inject]
        public ApiClientService APIClient { get; set; }
        [Inject]
        public IJSRuntime JSRuntime { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public IAuthService AuthService { get; set; }
        [Inject]
        public AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        public string ChannelID { get; set; }

        public ChannelStyleDto Channel { get; set; }

        protected bool ChannelFailedToLoad { get; set; }
        protected bool ChannelDisabledOrInactive { get; set; }
        protected bool IsChannelLoaded { get; set; }

        /// <summary>
        /// Pads the main area by the header and footer heights. For example, HeaderHeight 80 and
        /// FooterHeight 40 give "padding-top: 80px; padding-bottom: 40px". It throws if Channel or
        /// its GlobalStyle is null.
        /// </summary>
        public string MainStyle
        {
            get
            {
                return $"padding-top: {Channel.GlobalStyle.HeaderHeight}px; padding-bottom: {Channel.GlobalStyle.FooterHeight}px"; ;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Only a RouteView body carries route values. Otherwise ChannelID keeps any value
            // already assigned to it.
            if ((this.Body.Target as RouteView)?.RouteData.RouteValues?.TryGetValue("ChannelID", out var currentRouteChannelID) ?? false)
            {
                this.ChannelID = currentRouteChannelID == null ? null : currentRouteChannelID.ToString();
                this.APIClient.ChannelContextId = ChannelID;
            }

            if (string.IsNullOrEmpty(ChannelID))
            {
                ChannelFailedToLoad = true;
                return;
            }

            try
            {
                // A value of exactly 24 hex characters is used as a channel id as is. Anything
                // else is resolved to an id first, and the API client context is updated so later
                // calls use the resolved id.
                if (!System.Text.RegularExpressions.Regex.IsMatch(ChannelID, "^[0-9a-fA-F]{24}$"))
                {
                    ChannelID = await APIClient.GetChannelIdFromAlias(ChannelID);
                    this.APIClient.ChannelContextId = ChannelID;
                }

                Channel = await APIClient.GetChannelBaseStyle(ChannelID);


            }
            catch (Exception ex)
            {
                // Errors are only logged. A failed lookup leaves Channel null, which the next
                // check reports as ChannelFailedToLoad.
                Console.WriteLine(ex);
            }

            if (Channel == null)
            {
                ChannelFailedToLoad = true;
                return;
            }

            // An ActiveVersion of 0 is treated the same as a disabled channel.
            if (!Channel.Enabled || Channel.ActiveVersion == 0)
            {
                ChannelDisabledOrInactive = true;
                return;
            }

            IsChannelLoaded = true;
        }
    }
}
