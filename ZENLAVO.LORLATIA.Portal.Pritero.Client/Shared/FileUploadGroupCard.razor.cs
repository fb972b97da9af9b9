/*
 * Code-behind for a card that shows one submittal file-upload group, with the group, its open
 * state and the click callbacks supplied by the parent. Outside dashboard mode, each parameter
 * update shows or hides the animation container to match IsOpen. Clicking open sends the id up
 * through Open, or null when an already open non-dashboard card is clicked, leaving the parent to
 * change IsOpen.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared {
    public partial class FileUploadGroupCard : ComponentBase {
        [Parameter]
        public bool IsDashboard { get; set; } = true;

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public EventCallback<string> Open { get; set; }

        [Parameter]
        public EventCallback<string> Download { get; set; }
        [Parameter]
        public EventCallback<string> ViewSubmittalDetails { get; set; }

        [Parameter]
        public SubmittalFileUploadGroupViewModel SubmittalFileUploadGroup { get; set; }
        [Parameter]
        public bool IsOpen { get; set; }

        private TelerikAnimationContainer AnimationContainerRef { get; set; }
        
        /// <summary>
        /// Picks the chevron icon name: down while open, right while closed.
        /// </summary>
        public string ExpandIcon => IsOpen ? "arrow-chevron-down" : "arrow-chevron-right";

        protected override void OnParametersSet() {
            if (!IsDashboard) {
                if (IsOpen) {
                    // The component reference is set only after the first render, so on the first
                    // parameter pass this call is skipped.
                    AnimationContainerRef?.ShowAsync();
                } else {
                    AnimationContainerRef?.HideAsync();
                }
            }
        }

        private async void OnClickOpenHandler(MouseEventArgs args, string id) {
            // In dashboard mode the id is always sent, so Open never receives null there.
            if (IsDashboard || !IsOpen) {
                await Open.InvokeAsync(id);
            } else {
                await Open.InvokeAsync(null);
            }           
        }

        private async void OnClickDownloadHandler(MouseEventArgs args, string id) {
            await Download.InvokeAsync(id);
        }

        private async void OnClickSubmittalDetailsHandler(MouseEventArgs args, string id) {
            await ViewSubmittalDetails.InvokeAsync(id);
        }

    }
}
