/*
 * Drives the admin page for the channel with Id, holding its workspace, view model and latest
 * history as page state. Each save, validate and publish path runs SaveChannel first, so the
 * server acts on the current edits. Validate and publish stop when that save fails. Load and save
 * failures land in ErrorMessage instead of throwing.
 */
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin;

/// <summary>
/// Loading, saving, validating and publishing the channel's workspace. Every edit saves the workspace once no
/// further edit has come for _timerTime milliseconds; publishing makes the saved workspace what the users read.
/// </summary>
public partial class ChannelConfiguration
{
    [Inject] private ApiClientService APIClient { get; set; } = null!;

    private List<BatchTypeExportPropertyDto> exportProperties = new();
    private BatchExportTemplateDto SelectedExportDocument { get; set; }
    private ChannelPublishValidationResponseDto ValidationResponse { get; set; }
    private ChannelHistoryDto LatestHistory { get; set; }
    private string ErrorMessage { get; set; }
    private string StatusMessage { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Single throws if no workspace or more than one has this id. The catch turns that
            // into the shown error, and ChannelLoaded stays false.
            ChannelWorkspace = (await APIClient.Admin_GetChannelWorkspaces()).Single(x => x.ChannelId == Id);
            ChannelVM = new ChannelViewModel(ChannelWorkspace.Channel);
            // The EULA is edited in a separate buffer and reaches the channel only through
            // ApplyEULAContent.
            EULATextAreaContent = ChannelVM.EULAContent;
            LatestHistory = await APIClient.Admin_GetLatestChannelHistory(Id);
            ChannelLoaded = true;
        }
        catch (Exception e)
        {
            ErrorMessage = e.Message;
        }
    }

    private async void ChannelUpdated()
    {
        // Each edit only moves the timestamp. While a wait is already running, this call returns
        // at once and that wait sees the new time.
        LastChangeTimestamp = DateTime.Now;
        if (UpdateTimerRunning) return;
        UpdateTimerRunning = true;
        // Waits in steps of _timerTime until a whole interval passes without edits. Example with
        // 500 ms: edits come at 0 and 300 ms. The check at 500 ms sees 200 ms and waits again, and
        // the check at 1000 ms sees 700 ms and saves.
        while (DateTime.Now - LastChangeTimestamp < TimeSpan.FromMilliseconds(_timerTime))
        {
            await Task.Delay(_timerTime);
        }
        // Cleared before saving, so an edit made during the save starts a new wait.
        UpdateTimerRunning = false;
        await SaveChannel();
    }

    private void ApplyEULAContent()
    {
        ChannelVM.EULAContent = EULATextAreaContent;
        ChannelUpdated();
    }

    private async Task<bool> SaveChannel()
    {
        IsUpdating = true;
        try
        {
            await APIClient.Admin_UpdateChannel(ChannelWorkspace);
            ErrorMessage = null;
        }
        catch (Exception e)
        {
            ErrorMessage = e.Message;
        }
        IsUpdating = false;
        // Success is judged by ErrorMessage alone, which the try block clears when the update
        // returns.
        return ErrorMessage == null;
    }

    private async Task ValidateChannel()
    {
        IsValidating = true;
        if (await SaveChannel())
        {
            ShowValidation(await APIClient.Admin_ValidateChannel(Id), "The channel is valid.");
        }
        IsValidating = false;
    }

    /// <summary>
    /// The backend refuses to publish a channel its validation finds errors in, and answers with that validation.
    /// </summary>
    private async Task PublishChannel()
    {
        IsPublishing = true;
        if (await SaveChannel())
        {
            var response = await APIClient.Admin_PublishChannel(Id);
            // Success here means no message of Error severity, so a response with only warnings
            // still counts as published.
            if (ShowValidation(response, "The channel is published."))
            {
                LatestHistory = await APIClient.Admin_GetLatestChannelHistory(Id);
                // Reloads the history so the active version shown matches the one just published.
                ChannelVM.ActiveVersion = LatestHistory.Version;
            }
            else
            {
                ErrorMessage = "The channel was not published: its validation found errors.";
            }
        }
        IsPublishing = false;
    }

    private bool ShowValidation(ChannelPublishValidationResponseDto response, string success)
    {
        ValidationResponse = response;
        // Messages of any severity make the list visible, while the success dialog depends only on
        // there being no errors.
        ArePublishValidationMessagesVisible = response.ValidationMessages.Any();
        IsPublishValidationSuccessfulDialogVisible = !response.ValidationMessages.Any(x => x.Severity == MessageSeverityTypeDto.Error);
        StatusMessage = success;
        return IsPublishValidationSuccessfulDialogVisible;
    }
}
