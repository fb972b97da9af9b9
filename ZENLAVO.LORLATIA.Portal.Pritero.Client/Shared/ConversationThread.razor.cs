/*
 * Shows the notes on one submittal and lets the user add new notes or edit existing ones through
 * ApiClient. Both save paths change the parent's ConversationNotes list in place, then hand that
 * same list back through Update and re-render. Editing takes two steps: EditNoteOnClick picks a
 * note and copies its text into EditNote, and SaveEditedNote sends that text and clears the
 * selection. After a render with notes present, JavaScript scrolls to the element "last_message".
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
        using Telerik.Blazor.Components.Chat;
        using ZENLAVO.LORLATIA.Portal.Pritero.Client;
        using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
        using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

#line default
#line hidden
#nullable disable
    public partial class ConversationThread : ComponentBase
    {
        #region Properties
        /// <summary>
        /// The parent owns this list; adds and edits change this same instance rather than building
        /// a new one.
        /// </summary>
        [Parameter] public List<ConversationNoteDto> ConversationNotes { get; set; }
        [Parameter] public ApiClientService ApiClient { get; set; }
        [Parameter] public string SubmittalId { get; set; }
        /// <summary>
        /// Bound to the new-note input; SaveNewNote clears it after the request finishes.
        /// </summary>
        private string NewNote { get; set; } = string.Empty;
        /// <summary>
        /// Working copy of the text being edited, so CurrentNote.Note stays unchanged until the
        /// server returns the updated note.
        /// </summary>
        private string EditNote { get; set; } = string.Empty;
        /// <summary>
        /// Set to null after every edit save, so it holds a note only between EditNoteOnClick and
        /// SaveEditedNote.
        /// </summary>
        private ConversationNoteDto CurrentNote { get; set; } = new ConversationNoteDto();
        [Parameter] public EventCallback<List<ConversationNoteDto>> Update { get; set; }
        private bool IsSmall { get; set; }
        private bool IsMedium { get; set; }
        private bool IsSavingNewNote { get; set; }
        private bool IsSavingEditedNote { get; set; }
        private bool IsEditNoteWindowVisible { get; set; }
        [Inject] private IJSRuntime JsInterop { get; set; }
        /// <summary>
        /// Hidden while the edit window is open and shown again once the edit is saved.
        /// </summary>
        private bool EditToolTipIsVisible { get; set; } = true;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Runs after every render, not only the first, so each re-render scrolls to the newest
        /// note; a null or empty list skips the JavaScript call.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        if (ConversationNotes != null && ConversationNotes.Any())
        {
            await JsInterop.InvokeVoidAsync("scrollToRecentMessage", "last_message");
        }
        }

        private async Task SaveNewNote()
        {
            // Null or empty text returns before the busy flag is set; whitespace-only text is
            // still sent.
            if (string.IsNullOrEmpty(NewNote)) return;

            IsSavingNewNote = true;

            var request = new UpdateSubmittalNotesRequest { SubmittalId = SubmittalId, Note = NewNote };
            var result = await ApiClient.AddSubmittalNote(request);
            
            // A null result leaves the list as it was, but the scroll, Update and reset below
            // still run.
            if (result != null)
            {
                ConversationNotes.Add(result);
            }

            await JsInterop.InvokeVoidAsync("scrollToRecentMessage", "last_message");
            
            await UpdateNotes();

            NewNote = string.Empty;
            IsSavingNewNote = false;
        }

        private void EditNoteOnClick(string guid)
        {
            // Matches by Guid; if no note matches, nothing changes and the edit window stays
            // closed.
            var item = ConversationNotes.FirstOrDefault(x => x.Guid == guid);
            if (item != null)
            {
                CurrentNote = item;
                EditNote = CurrentNote.Note;
                IsEditNoteWindowVisible = true;
                EditToolTipIsVisible = false;
            }
        }

        private async Task SaveEditedNote()
        {
            IsSavingEditedNote = true;

            // Null when no note has been picked since the last save; the method then only notifies
            // the parent and closes the window.
            if (CurrentNote != null)
            {
                var request = new UpdateSubmittalNotesRequest { Guid = CurrentNote.Guid, Note = EditNote, SubmittalId = SubmittalId };
                var updatedNote = await ApiClient.EditSubmittalNote(request);

                if (updatedNote != null)
                {
                    // Copies Edited and Note onto the existing entry instead of replacing it, so
                    // the list instance and the entry's other fields are kept.
                    var item = ConversationNotes.FirstOrDefault(x => x.Guid == updatedNote.Guid);
                    if (item != null)
                    {
                        item.Edited = updatedNote.Edited;
                        item.Note = updatedNote.Note;
                    }
                }
            }

            await UpdateNotes();

            CurrentNote = null;
            IsSavingEditedNote = false;
            IsEditNoteWindowVisible = false;
            EditToolTipIsVisible = true;
        }

        /// <summary>
        /// Sends the list instance itself, not a copy, to the parent; StateHasChanged then
        /// re-renders, which fires the scroll in OnAfterRenderAsync.
        /// </summary>
        private async Task UpdateNotes()
        {
            await Update.InvokeAsync(ConversationNotes);
            StateHasChanged();
        }
        #endregion Methods
    }
}
#pragma warning restore 1591
