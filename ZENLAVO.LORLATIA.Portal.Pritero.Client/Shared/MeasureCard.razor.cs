/*
 * A Blazor card whose open state is owned by the parent: Toggle asks the parent through Open to
 * open this card or close it, and the parent sends IsOpen back, which OnParametersSet applies to
 * the Telerik animation container. Switch flags the next Toggle to be skipped, re-applies the
 * current state and notifies the parent through IncludedStateChange.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class MeasureCard : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }
       
        [Parameter]
        public EventCallback<string> Open { get; set; }

        [Parameter]
        public EventCallback IncludedStateChange { get; set; }

        [Parameter]
        public SubmittalDetailsMeasureViewModel Measure { get; set; }

        [Parameter]
        public bool IsOpen { get; set; }

        [Parameter]
        public bool IsDashboard { get; set; }

        [Parameter]
        public bool IsAdminDetailsPage { get; set; }

        /// <summary>
        /// Set by Switch and cleared by the next Toggle, which then returns without invoking Open.
        /// </summary>
        private bool bypassToggleEvent = false;
        private TelerikAnimationContainer AnimationContainerRef { get; set; }
        public string ExpandIcon
        {
            get
            {
                if (!IsOpen)
                    return "arrow-chevron-right";
                else
                    return "arrow-chevron-down";

            }
        }

        protected override void OnParametersSet()
        {
            // AnimationContainerRef is null until the component has rendered, so on the first
            // parameter set neither call is made.
            if (IsOpen)
            {
                AnimationContainerRef?.ShowAsync();
            }
            else
            {
                AnimationContainerRef?.HideAsync();
            }
        }

        private async void Toggle(MouseEventArgs args, string id)
        {
            if (bypassToggleEvent)
            {
                bypassToggleEvent = false;

                return;
            }

            // A closed card sends its id, and an open one sends null to close.
            if (!IsOpen)
            {
                await Open.InvokeAsync(id);
            }
            else
            {
                await Open.InvokeAsync(null);
            }
        }

        private void Switch()
        {
            // Stops the next Toggle from also opening or closing the card.
            bypassToggleEvent = true;
            if (IsOpen)
            {
                AnimationContainerRef?.ShowAsync();
            }
            else
            {
                AnimationContainerRef?.HideAsync();
            }

            IncludedStateChange.InvokeAsync();
        }
    }
}
