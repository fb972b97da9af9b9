/*
 * Renders one workflow form step as a FormCard, passing its parameters straight through, and
 * renders nothing when the step is hidden. Edits made in the card come back through Refresh, which
 * hands the step view model to the parent's Update callback.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

public class FormStepComponent : ComponentBase
{
    [Parameter]
    public FormStepViewModel Process
    { get; set; } = default!;

    [Parameter] 
    public SelectApplicationStepViewModel SelectApplicationStep 
    { get; set; } = default!;

    [Parameter] 
    public UserChannelDto Channel 
    { get; set; } = default!;

    [Parameter]
    public ApiClientService ApiClient 
    { get; set; } = default!;

    [Parameter]
    public AuthenticationStateProvider AuthStateProvider 
    { get; set; } = default!;

    [Parameter] 
    public NavigationManager NavigationManager
    { get; set; } = default!;

    [Parameter]
    public SubmittalDto SubmittalDto 
    { get; set; } = default!;

    [Parameter]
    public EventCallback<FormStepViewModel> Update 
    { get; set; }

    [Parameter]
    public string ChannelFirmId 
    { get; set; } = default!;

    [Parameter]
    public Dictionary<string, List<string>>? SelectedInputOptionSubsets
    { get; set; }

    /// <summary>
    /// Hand-written render tree in place of Razor markup; when the step is hidden no component is
    /// opened at all.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Process.IsVisible)
        {
            return;
        }

        // The sequence numbers are fixed constants so the renderer can diff each attribute across
        // renders; they must stay stable and unique.
        builder.OpenComponent<FormCard>(0);
        builder.AddAttribute(1, "Title", Process.FormTitle);
        builder.AddAttribute(2, "FormComponents", Process.FormComponents);
        builder.AddAttribute(3, "ChannelId", Channel.Id);
        builder.AddAttribute(4, "Width", "100%");
        builder.AddAttribute(5, "IsBaseForm", true);
        builder.AddAttribute(6, "Refresh", EventCallback.Factory.Create(this, Refresh));
        builder.AddAttribute(7, "ApiClient", ApiClient);
        // Read-only is the inverse of the step's edit permission.
        builder.AddAttribute(8, "IsReadOnly", !Process.CanEditForm);
        builder.AddAttribute(9, "AuthStateProvider", AuthStateProvider);
        builder.AddAttribute(10, "NavigationManager", NavigationManager);
        builder.AddAttribute(11, "ChannelFirmId", ChannelFirmId);
        builder.AddAttribute(12, "ApplicationStepVM", SelectApplicationStep);
        builder.AddAttribute(13, "SelectedInputOptionSubsets", SelectedInputOptionSubsets);
        builder.AddAttribute(14, "Channel", Channel);
        builder.AddAttribute(15, "Submittal", SubmittalDto);
        builder.CloseComponent();
    }

    /// <summary>
    /// The parent is notified first with the current step, then this component re-renders to show
    /// any state the parent changed.
    /// </summary>
    private async Task Refresh()
    {
        await Update.InvokeAsync(Process);
        StateHasChanged();
    }
}
