using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    public partial class YesNoDialog
    {
        /// <summary>
        ///  Title of the window
        /// </summary>
        [Parameter] public string Title { get; set; }

        /// <summary>
        ///  Message to be shown within the dialog
        /// </summary>
        [Parameter] public string Content { get; set; } = "Are you sure?";

        /// <summary>
        /// Text on the No/Negative selection. Defaults to Cancel.
        /// </summary>
        [Parameter] public string Deny { get; set; } = "Cancel";

        /// <summary>
        /// Text on the Yes/Confirmation selection. Defaults to 'Ok'.
        /// </summary>
        [Parameter] public string Confirm { get; set; } = "Ok";

        /// <summary>
        /// Use IsVisible = true to display the dialog
        /// </summary>
        [Parameter] public bool IsVisible { get; set; }
        /// <summary>
        /// Raised when the window changes visibility on its own, not by the buttons.
        /// </summary>
        [Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }

        [Parameter] public string ErrorMessage { get; set; }

        /// <summary>
        /// While true both buttons are disabled and the confirm button shows a spinner.
        /// </summary>
        [Parameter] public bool IsLoading { get; set; }

        [Parameter] public EventCallback<bool> Finished { get; set; }

        /// <summary>
        /// Keeps the local flag in step with the window and passes the new value to the parent, so
        /// a two-way IsVisible binding stays in sync.
        /// </summary>
        public Task OnIsVisibleChanged(bool value)
        {
            IsVisible = value;
            return IsVisibleChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Deny, Confirm and the close action all land here; Finished gets true only from the
        /// confirm button. Note that IsVisibleChanged is not raised, so the parent must hide the
        /// dialog itself.
        /// </summary>
        public Task OnButton_Click(bool value)
        {
            IsVisible = false;
            return Finished.InvokeAsync(value);
        }
    }
}
