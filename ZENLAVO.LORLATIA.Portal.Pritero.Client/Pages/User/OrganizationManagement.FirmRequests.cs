/*
 * Manages pending firm registration requests and pending user invitations for the current channel.
 * UpdateFirmRegistrationRequests loads the requests as view models into FirmRequestVMs, along with
 * the firms that have no channel link. Each request handler finds its request by id in that
 * collection and stores it in SelectedFirmRequestVM, which later steps and dialogs read. Accepting
 * creates a new firm, and linking attaches the request to an existing unlinked firm. After either
 * one succeeds, the request is removed locally and a dialog opens; closing that dialog reloads the
 * firm list. Denying only opens a confirmation, and ConfirmRemoveFirmRequest deletes the request
 * on the server and then drops it locally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.PanelBar.Models;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Microsoft.JSInterop;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using BlazorInputFile;
using System.Security.Cryptography.X509Certificates;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

public partial class OrganizationManagement
{
    [Inject] private IJSRuntime JsInterop { get; set; } = default!;
    [Inject] private ApiClientService APIClient { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;
    [Inject] private IAuthService AuthService { get; set; } = default!;

    private List<ChannelUserDto> SelectedFirmChannelUsers { get; set; } = new();

    private ObservableCollection<PortalUserSummaryDto> _userSummaries { get; set; } = new();
    private ObservableCollection<UserActionTokenDto> _channelUATs { get; set; } = new();
    private ObservableCollection<FirmViewModel> FirmVMs { get; set; } = new();
    private List<FirmViewModel> selectedUserFirmVMs { get; set; } = new();
    private List<PortalUserSummaryDto> SelectedFirmUserSummaries { get; set; } = new();
    private ChannelFirmUserViewModel SelectedChannelFirmUserVM { get; set; } = new();

    private string NewUsername { get; set; } = string.Empty;

    private bool TabsLoading { get; set; } = true;
    private bool IsInviteComplete { get; set; } = true;
    private string FirmDetailsErrorMessage { get; set; } = string.Empty;
    private string TabsErrorMessage { get; set; } = string.Empty;
    private string UserErrorMessage { get; set; } = string.Empty;
    private string ResetPasswordErrorMessage { get; set; } = string.Empty;
    private string InviteCancellationErrorMessage { get; set; } = string.Empty;
    private string FirmManageErrorMessage { get; set; } = string.Empty;

    private UserContactInfoViewModel UserFormContactInfo { get; set; } = new(new());
    private FirmContactInfoViewModel SelectedContactInfo { get; set; } = new(new());
    private string FirmContactWindowTitle = string.Empty;
    private string RemoveContactMessage = string.Empty;
    private string NotificationDisabledMessage { get; set; } = string.Empty;

    private ChannelFirmSearchSummaryVM SelectedFirmSummary { get; set; } = new(new());
    private ChannelFirmMemberSearchResult CurrentChannelFirmData { get; set; } = new();
    private ChannelFirmSearchResult ChannelFirms { get; set; } = new();
    private ObservableCollection<ChannelFirmUserViewModel> SelectedChannelFirmUserVMs { get; set; } = new();
    private ObservableCollection<ChannelFirmMemberResultDto> SelectedChannelFirmUsers { get; set; } = new();
    private ObservableCollection<ChannelFirmSearchSummaryVM> ChannelFirmVMs { get; set; } = new();
    private List<PanelBarItem> SelectedFirmUserDetailItems { get; set; } = new();
    private ChannelFirmDetailsDto SelectedChannelFirmDetails { get; set; } = new();
    private ChannelFirmMemberResultDto SelectedChannelFirmUser { get; set; } = new();

    private IEnumerable<object> ExpandedItems { get; set; } = new List<object>();
    private CancellationTokenSource TokenSource = new CancellationTokenSource();
    private List<string> Permissions { get; set; } = new List<string>() { "ProjectBuilder", "SubmittalManager", "BatchManager" };
    private List<string> SelectedPermissions { get; set; } = new List<string>();
    private int PendingInviteTabIndex { get; set; } = 1;
    private int PendingFirmRegistrationIndex { get; set; } = 2;
    /// <summary>
    /// Page-size choices offered for firm results; the default FirmPageSize of 20 matches the first
    /// entry.
    /// </summary>
    private List<int> ResultsPerPage { get; set; } = new List<int>() { 20, 50, 80 };

    private int FirmPageSize { get; set; } = 20;
    private int SelectedFirmPageSize { get; set; } = 20;
    private int FirmPage { get; set; } = 1;
    private int SelectedFirmPage { get; set; } = 1;
    private string SearchFirmName { get; set; } = string.Empty;

    private List<int> UserResultsPerPage { get; set; } = new List<int>() { 20, 50, 80 };
    private int UserPageSize { get; set; } = 20;
    private int SelectedUserPageSize { get; set; } = 20;
    private int UserPage { get; set; } = 1;
    private int SelectedUserPage { get; set; } = 1;
    private string SearchUserName { get; set; } = string.Empty;

    private List<int> UATResultsPerPage { get; set; } = new List<int>() { 20, 50, 80 };
    private int UATPageSize { get; set; } = 20;
    private int SelectedUATPageSize { get; set; } = 20;
    private int UATPage { get; set; } = 1;
    private int SelectedUATPage { get; set; } = 1;

    private ObservableCollection<FirmRegistrationRequestViewModel> FirmRequestVMs { get; set; } = new();
    /// <summary>
    /// Starts as a blank view model so it can be read before any request is chosen.
    /// OpenFirmRequest, both accept handlers and DenyFirmRequest replace it.
    /// </summary>
    private FirmRegistrationRequestViewModel SelectedFirmRequestVM { get; set; } = new(new());
    /// <summary>
    /// Firms that exist but are not linked to the channel. UpdateFirmRegistrationRequests and the
    /// not-linked error path of AcceptAndCreateNewFirm fill it, and a successful link shrinks it.
    /// It also decides which duplicate-name message is shown.
    /// </summary>
    private List<FirmDto> AvailableUnlinkedFirms { get; set; } = new();

    private async Task UpdatePendingInvites()
    {
        LoadingUATs = true;
        // One blank entry stands in until the search returns, so tokens from the previous page are
        // not shown during the load.
        _channelUATs = new ObservableCollection<UserActionTokenDto> { new() };
        UserActionTokenResponse uatResp = await APIClient.SearchTokens(new UserActionTokenRequest()
        {
            ChannelId = Channel.Id,
            Limit = UATPageSize,
            PageNumber = UATPage
        });
        // Only user-invite and change-firm tokens are kept. TotalUATRecords below is taken from
        // the response as is and is not recounted after this filter.
        _channelUATs = new ObservableCollection<UserActionTokenDto>(uatResp.UserActionTokens.Where(x => x.TokenType == UserActionTokenTypeDto.User || x.TokenType == UserActionTokenTypeDto.ChangeFirm));
        TotalUATRecords = uatResp.TotalRecordCount;
        LoadingUATs = false;
    }

    private void OpenFirmRequest(string id)
    {
        // With no match, currentFirmRequest is null and the selection stays as it was, while the
        // loop below hides every request.
        FirmRegistrationRequestViewModel? currentFirmRequest = FirmRequestVMs.FirstOrDefault(x => x.Id == id);

        if (currentFirmRequest is not null)
        {
            SelectedFirmRequestVM = currentFirmRequest;
            SelectedFirmRequestVM.IsVisible = id == SelectedFirmRequestVM.Id;
        }

        // At most one request stays open: opening B after A sets A hidden and B visible.
        FirmRequestVMs.ToList().ForEach(x =>
        {
            x.IsVisible = x.Id == currentFirmRequest?.Id;
        });

        StateHasChanged();
    }

    private async Task AcceptAndCreateNewFirm(string id)
    {
        try
        {
            SelectedFirmRequestVM = FirmRequestVMs.FirstOrDefault(x => x.Id == id)!;

            // CreateNew true asks the server for a brand-new firm, built from the request's
            // company fields and attribute values.
            bool resp = await APIClient.CreateRegisteredFirm(new()
            {
                ChannelId = Channel.Id,
                Username = SelectedFirmRequestVM.EmailAddress,
                FirmRegistrationRequestId = SelectedFirmRequestVM.Id,
                CreateNew = true,
                Firm = new FirmDto()
                {
                    Name = SelectedFirmRequestVM.RequestedCompanyName,
                    Address = SelectedFirmRequestVM.CompanyAddress,
                    City = SelectedFirmRequestVM.CompanyCity,
                    PhoneNumber = SelectedFirmRequestVM.PhoneNumber,
                    State = SelectedFirmRequestVM.CompanyState,
                    ZipCode = SelectedFirmRequestVM.CompanyZipcode,
                    Attributes = SelectedFirmRequestVM.FirmAttributeValues
                }
            });

            // A false result changes nothing: the request stays listed and no dialog appears.
            if (resp)
            {
                FirmRequestVMs.Remove(SelectedFirmRequestVM);
                IsFirmCreatedDialogVisible = true;
            }
        }
        catch (APIResponseException ex)
        {
            // The API error is matched by substring in Description and rethrown as a plain
            // exception with a readable message for the caller. The link hint appears only when an
            // unlinked firm has the same name ignoring case. For example, a request for "Acme Co"
            // with an unlinked "ACME CO" gets the "or link firm" message.
            if (ex.Description.Contains("Duplicate Resource"))
            {
                if (AvailableUnlinkedFirms.Count > 0 && AvailableUnlinkedFirms.FirstOrDefault(x => x.Name.ToLower() == SelectedFirmRequestVM.RequestedCompanyName.ToLower()) is not null)
                {
                    throw new Exception($"A firm '{SelectedFirmRequestVM.RequestedCompanyName.ToLower()}' already exists. Please enter a different name or link firm.");
                }
                else
                {
                    throw new Exception($"A firm '{SelectedFirmRequestVM.RequestedCompanyName.ToLower()}' already exists. Please enter a different name.");
                }
            }
            else if (ex.Description.Contains("Channel firm not linked"))
            {
                // The firm record exists on the server but has no link, so the unlinked list is
                // reloaded to offer it for linking. The render is requested before the throw ends
                // the handler.
                AvailableUnlinkedFirms = await APIClient.GetUnlinkedFirms(Channel.Id);

                StateHasChanged();

                throw new Exception($"Firm record was created but not linked. Please try linking to firm '{SelectedFirmRequestVM.RequestedCompanyName.ToLower()}'.");
            }
            else
            {
                throw new Exception($"An error occurred while creating {SelectedFirmRequestVM.RequestedCompanyName.ToLower()}.");
            }

        }
        catch (Exception)
        {
            // Catches failures other than APIResponseException from the try block. Exceptions
            // thrown inside the handler above are not caught by this sibling clause, so their
            // specific messages reach the caller.
            throw new Exception($"An error occurred while creating {SelectedFirmRequestVM.RequestedCompanyName.ToLower()}.");
        }
    }

    private async Task OnFirmCreatedDialogFinished()
    {
        IsFirmCreatedDialogVisible = false;

        // Reloads the firm list after the dialog closes so the firm created from the request is
        // included.
        await UpdateFirmList();
    }

    private async Task LinkAndCreateNewFirm(string id)
    {
        try
        {
            SelectedFirmRequestVM = FirmRequestVMs.FirstOrDefault(x => x.Id == id)!;

            // CreateNew false links the registrant to the existing firm chosen in the request's
            // UnlinkedFirmId instead of creating one.
            bool resp = await APIClient.CreateRegisteredFirm(new()
            {
                ChannelId = Channel.Id,
                Username = SelectedFirmRequestVM.EmailAddress,
                FirmRegistrationRequestId = SelectedFirmRequestVM.Id,
                CreateNew = false,
                UnlinkedFirmId = SelectedFirmRequestVM.UnlinkedFirmId
            });

            if (resp)
            {
                FirmRequestVMs.Remove(SelectedFirmRequestVM);

                IsFirmLinkedDialogVisible = true;

                // The linked firm is taken out of AvailableUnlinkedFirms so it is no longer
                // offered for another link or counted in duplicate-name checks.
                FirmDto? linkedFirm = AvailableUnlinkedFirms.FirstOrDefault(x => x.Id == SelectedFirmRequestVM.UnlinkedFirmId);

                AvailableUnlinkedFirms.Remove(linkedFirm!);
            }
        }
        catch (Exception)
        {
        }
    }

    private async Task OnFirmLinkDialogFinished()
    {
        IsFirmLinkedDialogVisible = false;

        await UpdateFirmList();
    }

    /// <summary>
    /// Only opens the confirmation dialog. ConfirmRemoveFirmRequest then removes whatever
    /// SelectedFirmRequestVM holds, so this must run first.
    /// </summary>
    private void DenyFirmRequest(string id)
    {
        SelectedFirmRequestVM = FirmRequestVMs.FirstOrDefault(x => x.Id == id)!;

        if (SelectedFirmRequestVM is not null)
        {
            IsConfirmRemoveFirmRequestVisible = true;
        }
    }

    private async Task ConfirmRemoveFirmRequest(bool confirm)
    {

        // Declining only closes the dialog. Confirming deletes on the server first and removes
        // locally only if the server reports success.
        if (confirm)
        {
            IsRemovingFirmRequest = true;

            bool resp = await APIClient.RemoveFirmRegistrationRequest(new()
            {
                ChannelId = Channel.Id,
                FirmRequestId = SelectedFirmRequestVM.Id
            });

            if (resp)
            {
                FirmRequestVMs.Remove(SelectedFirmRequestVM);

                IsRemovingFirmRequest = false;
            }
        }

        // The dialog closes whether the removal was confirmed or declined.
        IsConfirmRemoveFirmRequestVisible = false;
    }

    private async Task UpdateFirmRegistrationRequests()
    {
        IsRefreshingRegistrations = true;
        // One blank request stands in during the fetch, so the old list is not shown while
        // refreshing.
        FirmRequestVMs = new ObservableCollection<FirmRegistrationRequestViewModel> { new FirmRegistrationRequestViewModel(new FirmRegistrationRequestDto()) };

        List<FirmRegistrationRequestDto> firmRequests = await APIClient.GetFirmRegistrationRequests(Channel.Id);

        List<FirmRegistrationRequestViewModel> firmRequestVMs = new();

        firmRequests.ForEach(x =>
        {
            firmRequestVMs.Add(new FirmRegistrationRequestViewModel(x));
        });

        // New view models replace the collection, so any IsVisible state that OpenFirmRequest set
        // on the old ones is not carried over.
        FirmRequestVMs = new ObservableCollection<FirmRegistrationRequestViewModel>(firmRequestVMs);

        List<FirmDto>? unLinkedFirms = await APIClient.GetUnlinkedFirms(Channel.Id);

        // The list is replaced only when the response has at least one firm. A null or empty
        // result keeps the previous AvailableUnlinkedFirms.
        if (unLinkedFirms is not null && unLinkedFirms.Any())
        {
            AvailableUnlinkedFirms = unLinkedFirms;
        }

        IsRefreshingRegistrations = false;
    }
}
