/*
 * Runs the firm and user-invite parts of the organization-management page for one channel. On
 * initialization it puts a blank placeholder row in the firm grids, then loads a page of firm
 * search summaries, the matching firms as FirmViewModels, the channel's firm records and the firm
 * attribute list; any failure goes to TabsErrorMessage. Most user actions take two steps: a click
 * handler stores the chosen item and shows a dialog, then a confirm handler calls APIClient, sets
 * a success flag or an error message and calls StateHasChanged. Invites and password resets are
 * blocked while the channel's notifications are off. ModifyFirmUserStatus needs
 * SelectedUserSummary or SelectedChannelFirm, plus _channelUsers, to be set before it is called.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Text.RegularExpressions;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.Blazor;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    /// <summary>
    /// Post-Login View
    /// </summary>
    public partial class OrganizationManagement : ComponentBase
    {
        /// <summary>
        /// The ChannleID obtained from the route
        /// </summary>
        [Parameter]
        public string ChannelID { get; set; } = null!;

        ///<summary>
        /// Cascading Authorization context, provides logged in user's Channel, claims and roles.
        /// </summary>
        [CascadingParameter(Name = nameof(AuthorizationResourceContext))]
        public AuthorizationResourceContext AuthorizationResourceContext { get; set; } = null!;

        /// <summary>
        /// Route parameter, set from AuthorizedPage when valid and active channel is located given the ChannelID.
        /// </summary>
        [CascadingParameter(Name = nameof(Channel))]
        public UserChannelDto Channel { get; set; } = null!;

        /// <summary>
        /// Each entry links a channel user id (Id) to a core user id (CoreId); the firm handlers
        /// use it to convert one kind of id into the other.
        /// </summary>
        private List<ChannelUserDto>? _channelUsers { get; set; }
        /// <summary>
        /// Holds only the firms that are also in the current firm data: the search page at
        /// initialization, or _channelFirms after a user is added.
        /// </summary>
        private List<FirmDto>? _firmDtosInChannel { get; set; }
        /// <summary>
        /// Channel-level firm records; CoreId links each to a FirmDto.Id, and Members carry
        /// ChannelUserId and MembershipType.
        /// </summary>
        private List<ChannelFirmDto>? _channelFirms { get; set; }
        private PortalUserSummaryDto? SelectedUserSummary { get; set; }
        private PortalUserDetailsDto? SelectedPortalUserDetails { get; set; }
        private ChannelFirmDto? SelectedChannelFirm { get; set; }
        private UserActionTokenDto? SelectedUAT { get; set; }
        private FirmViewModel? SelectedFirmVM { get; set; }
        private FirmDto? SelectedFirmDto { get; set; }
        /// <summary>
        /// Users offered in the add-existing-user dialog: every loaded user summary except those
        /// already in the selected firm.
        /// </summary>
        private List<PortalUserSummaryDto>? SelectedFirmAvailableUsers { get; set; }
        /// <summary>
        /// Firm id sent with a new invite; AddNewUserClick sets it from SelectedFirmVM when
        /// inviting from a firm, else null so the user must pick one.
        /// </summary>
        private string? SelectedFirm { get; set; }
        /// <summary>
        /// Each flag shows or hides one dialog or loading state; the handlers below set them, and
        /// the markup reads them.
        /// </summary>
        private bool IsNewUserDialogVisible { get; set; }
        private bool IsUserDetailsDialogVisible { get; set; }
        private bool IsManageFirmDialogVisible { get; set; }
        private bool IsInviteSuccessDialogVisible { get; set; }
        private bool IsUserAddedToFirmSuccessDialogVisible { get; set; }
        private bool IsConfirmPasswordResetDialogVisible { get; set; }
        private bool IsPasswordResetLoading { get; set; }
        private bool IsPasswordResetSuccessDialogVisible { get; set; }
        private bool IsConfirmCancelUserInviteLoading { get; set; }
        private bool IsConfirmInviteCancellationDialogVisible { get; set; }
        private bool IsInviteCancellationSuccessDialogVisible { get; set; }
        private bool IsFirmUsersDialogVisible { get; set; }
        private bool IsExistingUsersForFirmDialogVisible { get; set; }
        private bool IsConfirmAddUserToFirmDialogVisible { get; set; }
        private bool IsAddUserToFirmSuccessDialogVisible { get; set; }
        private bool IsConfirmRemoveUserFromFirmDialogVisible { get; set; }
        private bool IsRemoveUserFromFirmSuccessDialogVisible { get; set; }
        private bool IsFirmSavedSuccessfullyDialogVisible { get; set; }
        /// <summary>
        /// When true, a new invite is tied to the firm open in SelectedFirmVM, and InviteNewUser
        /// skips its firm-selection check.
        /// </summary>
        private bool IsInviteFromFirm { get; set; } = false;
        private ContactInformationDto? SelectedContact { get; set; }
        private string? ContactToEditName { get; set; }
        private string ContactInfoSaveError { get; set; } = string.Empty;
        private bool IsFirmPrimaryContactEditorVisible { get; set; }
        private string? PrimaryContactToEdit { get; set; }
        private bool IsEditingContactInfo { get; set; } = false;
        private bool ShowFirmContactDialog { get; set; } = false;
        private bool ShowRemoveContactDialog { get; set; } = false;

        /// <summary>
        /// Copied from Channel.EnableNotifications during initialization; AddNewUserClick and
        /// ResetPasswordClick test this copy and not the channel.
        /// </summary>
        private bool EnableNotifications { get; set; } = false;
        private bool IsNotificationSettingsDisabledDialogVisible { get; set; } = false;

        private List<FirmAttributeDto>? AllAttributesAvailableToFirm { get; set; }

        /// <summary>
        /// Operation keys for ModifyFirmUserStatus, compared by string equality; any other value
        /// sends the user's current firm lists unchanged, with both update flags false.
        /// </summary>
        const string _addToFirm = "add";
        const string _removeFromFirm = "remove";
        const string _changeAdminStatus = "changeAdmins";

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Set before the first await so the firm grid shows as loading; it is cleared
                // after the try/catch whether loading worked or failed.
                IsLoadingChannelFirms = true;
                // One empty summary and view model give the grids a row to render while the search
                // runs; both are replaced once the response arrives.
                ChannelFirms.Firms = new List<ChannelFirmSearchSummaryDto> { new ChannelFirmSearchSummaryDto() };
                ChannelFirmVMs = new ObservableCollection<ChannelFirmSearchSummaryVM> { new ChannelFirmSearchSummaryVM(new ChannelFirmSearchSummaryDto()) };

                EnableNotifications = Channel.EnableNotifications;
                // Requests the first page of firms with no name filter, at most FirmPageSize of
                // them.
                var channelFirmsResponse = await APIClient.SearchFirms(new FirmSearchRequest()
                {
                    ChannelId = Channel.Id,
                    NameFilter = string.Empty,
                    Limit = FirmPageSize,
                    PageNumber = FirmPageSize * (SelectedFirmPage - 1)
                });

                ChannelFirms = channelFirmsResponse;
                ChannelFirmVMs = new ObservableCollection<ChannelFirmSearchSummaryVM>(channelFirmsResponse.Firms.Select(x => new ChannelFirmSearchSummaryVM(x)).ToList());
                var firmsInChannel = await APIClient.GetFirms(Channel.Id);
                // Keeps only the firms whose Id is a CoreId in the search page. For example, if
                // GetFirms returns A, B and C and the page holds A and C, only A and C become view
                // models.
                _firmDtosInChannel = firmsInChannel.Where(x => ChannelFirms.Firms.Select(y => y.CoreId).Contains(x.Id)).ToList();
                // Each kept firm becomes one FirmViewModel appended to FirmVMs. Contacts are
                // stored only as view models, while Attributes keeps the raw list next to its
                // AttributeVMs wrappers.
                _firmDtosInChannel.ForEach(firm =>
                {
                    //Convert ContactDetails to FirmContactInfoViewModel
                    var contacts = new List<FirmContactInfoViewModel>();
                    firm.Contacts.ForEach(c =>
                    {
                        contacts.Add(new FirmContactInfoViewModel(c));
                    });

                    var attributeVMs = new List<FirmAttributeViewModel>();
                    firm.Attributes.ForEach(x =>
                    {
                        attributeVMs.Add(new FirmAttributeViewModel(x));
                    });

                    FirmVMs.Add(new FirmViewModel()
                    {
                        Id = firm.Id,
                        Name = firm.Name,
                        Address = firm.Address,
                        City = firm.City,
                        State = firm.State,
                        ZipCode = firm.ZipCode,
                        Website = firm.Website,
                        PhoneNumber = firm.PhoneNumber,
                        FaxNumber = firm.FaxNumber,
                        Attributes = firm.Attributes,
                        AttributeVMs = attributeVMs,
                        Contacts = contacts,
                        Members = firm.Members
                    });
                });

                // The add, remove and admin handlers read these channel firm records and the
                // attribute list.
                _channelFirms = await APIClient.GetFirmsFromChannel(Channel.Id);
                AllAttributesAvailableToFirm = await APIClient.GetFirmAttributes(Channel.Id);
            }
            catch (Exception ex)
            {
                // The first failing call stops the rest of the loading, so later lists such as
                // _channelFirms can stay null; only the message is shown.
                TabsErrorMessage = ex.Message;
            }
            TabsLoading = false;
            IsLoadingChannelFirms = false;
        }

        /// <summary>
        /// Runs after every render because firstRender is not checked, so the JavaScript function
        /// that sets ARIA attributes is applied again to newly rendered markup.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await JsInterop.InvokeVoidAsync("OrganizationManagementAriaAttributes");
        }

        /// <summary>
        /// Gives every grid row the same CSS class, whatever its data.
        /// </summary>
        private void OnRowRenderHandler(GridRowRenderEventArgs args)
        {
            args.Class = "orgMgmtRowFormatting";
        }

        /// <summary>
        /// Allows the overlay notification to close.
        /// This is needed because of a bug in the Telerik Dialog component.
        /// </summary>
        private void OnNotificationSettingsDisabledDialogFinished(bool isConfirmed)
        {
            // A confirm hides the dialog and any other result leaves it shown; the message is
            // cleared in both cases.
            IsNotificationSettingsDisabledDialogVisible = !isConfirmed;
            NotificationDisabledMessage = string.Empty;
        }

        private void AddNewUserClick()
        {
            // When notifications are off, a message dialog opens instead of the invite form, and
            // nothing is sent.
            if (!EnableNotifications)
            {
                IsNotificationSettingsDisabledDialogVisible = true;
                NotificationDisabledMessage = "Cannot send invites. Email notifications are disabled.";
            }
            else
            {
                // Clears the previous email and error so the form opens empty, and fills in the
                // firm only when the invite starts from a firm dialog.
                UserFormContactInfo.EmailAddress = string.Empty;
                SelectedFirm = IsInviteFromFirm ? SelectedFirmVM.Id : null;
                UserErrorMessage = string.Empty;
                IsNewUserDialogVisible = true;
            }
        }

        /// <summary>
        /// Handler for 'Add Existing User' to firm
        /// </summary>
        public async Task AddExistingUserToFirmClick()
        {
            // Reloads the channel firms first, so the membership check below sees any change made
            // since the page loaded.
            _channelFirms = await APIClient.GetFirmsFromChannel(Channel.Id);

            // Finds the channel firm whose CoreId matches the selected firm view model and takes
            // the channel user ids of its members.
            var selectedFirmMemberIds = _channelFirms.Find(x => x.CoreId == SelectedFirmVM.Id).Members.Select(x => x.ChannelUserId).ToList();
            var selectedChannelFirmUserCoreIds = new List<string>();

            // Converts member channel user ids to core ids through _channelUsers; ids with no
            // match or an empty CoreId are dropped.
            selectedFirmMemberIds.ForEach(id =>
            {
                var coreId = _channelUsers.FirstOrDefault(x => x.Id == id)?.CoreId;
                if (!string.IsNullOrEmpty(coreId))
                {
                    selectedChannelFirmUserCoreIds.Add(coreId);
                }
            });

            var availableChannelFirmUsers = new List<PortalUserSummaryDto>();

            // Removes current members from the offer. For example, if the members map to core ids
            // u1 and u2 and the summaries are u1, u2 and u3, only u3 is offered.
            _userSummaries.ToList().ForEach(x =>
            {
                if (!selectedChannelFirmUserCoreIds.Contains(x.Id))
                {
                    availableChannelFirmUsers.Add(x);
                }
            });

            SelectedFirmAvailableUsers = availableChannelFirmUsers;

            StateHasChanged();
            IsExistingUsersForFirmDialogVisible = true;
        }

        /// <summary>
        /// Each check that fails sets UserErrorMessage, marks the invite complete and returns while
        /// the dialog stays open; after an API call the dialog closes whatever the outcome.
        /// </summary>
        private async void InviteNewUser(bool fromFirm)
        {
            NewUsername = UserFormContactInfo.EmailAddress;
            IsInviteComplete = false;

            if (string.IsNullOrEmpty(NewUsername))
            {
                UserErrorMessage = "You must supply an email for the new user.";
                IsInviteComplete = true;
                return;
            }

            // Check Username Regex
            Regex regEx = new Regex("^[a-zA-Z0-9_.-]+@[a-zA-Z0-9-]+.[a-zA-Z0-9-.]+$");
            var match = regEx.Match(NewUsername);
            if (!match.Success)
            {
                UserErrorMessage = "You must supply a valid email.";
                IsInviteComplete = true;
                return;
            }

            if (_userSummaries.Any(x => x.Username?.ToLower() == NewUsername.ToLower()))
            {
                UserErrorMessage = $"A user with the email '{NewUsername}' already exists.";
                IsInviteComplete = true;
                return;
            }

            // A firm is required only for invites not started from a firm dialog; from a firm,
            // AddNewUserClick has already set SelectedFirm.
            if (!fromFirm)
                if (string.IsNullOrEmpty(SelectedFirm))
                {
                    UserErrorMessage = "You must select a Firm";
                    IsInviteComplete = true;
                    return;
                }

            var inviteRequest = new PortalUserInviteRequestDto();
            inviteRequest.Username = NewUsername;
            inviteRequest.ChannelId = Channel.Id;
            // The request names exactly one member firm: SelectedFirm.
            inviteRequest.FirmsAsMember.Add(SelectedFirm);

            try
            {
                // There are three outcomes: OK reloads the pending-token list,
                // FirmAdministratorAdded reloads the firm's users, and any other status only sets
                // an error.
                var statusCode = await APIClient.InvitePortalUser(inviteRequest);

                if (statusCode == InviteUserResponse.OK)
                {
                    IsInviteSuccessDialogVisible = true;

                    var response = await APIClient.SearchTokens(new UserActionTokenRequest()
                    {
                        ChannelId = Channel.Id,
                        Limit = UATPageSize,
                        PageNumber = UATPage
                    });

                    // Keeps only PasswordSet and PasswordReset tokens, but TotalUATRecords is the
                    // server's total for all token types, so the two counts can differ.
                    _channelUATs = new ObservableCollection<UserActionTokenDto>(response.UserActionTokens.Where(x => x.TokenType == UserActionTokenTypeDto.PasswordSet || x.TokenType == UserActionTokenTypeDto.PasswordReset));
                    TotalUATRecords = response.TotalRecordCount;
                    UserErrorMessage = string.Empty;
                }
                else if (statusCode == InviteUserResponse.FirmAdministratorAdded)
                {
                    IsUserAddedToFirmSuccessDialogVisible = true;
                    UserErrorMessage = string.Empty;
                    await ShowFirmUsers(null);
                }
                else
                {
                    UserErrorMessage = "Error occurred. Invitation email not sent.";
                }
            }
            catch (APIResponseException apiEx)
            {
                // Matches known substrings in the API description to friendlier messages; any
                // other API error shows the exception's own Message.
                if (apiEx.Description.Contains("Firm privileges not assigned."))
                {
                    UserErrorMessage = "One or more of the requested user's firms is not available to this channel.";
                }
                else if (apiEx.Description.Contains("Username Unavailable."))
                {
                    UserErrorMessage = "The requested username is not available.";
                }
                else
                {
                    UserErrorMessage = apiEx.Message;
                }
            }
            catch (Exception ex)
            {
                UserErrorMessage = ex.Message;
            }
            // Closes the invite dialog even when an error message was set above, then asks for a
            // re-render.
            IsInviteComplete = true;
            IsNewUserDialogVisible = false;
            StateHasChanged();
        }

        private void CancelUserInvite(ListViewCommandEventArgs args)
        {
            // The "as" cast gives null when the item is not a UserActionTokenDto; the confirm
            // dialog opens in either case.
            SelectedUAT = args.Item as UserActionTokenDto;

            IsConfirmInviteCancellationDialogVisible = true;
        }
        private void ResetPasswordClick()
        {
            // Uses the same notification check as AddNewUserClick, with a message about password
            // resets.
            if (!EnableNotifications)
            {
                NotificationDisabledMessage = "Cannot send password reset. Email notifications are disabled.";
                IsNotificationSettingsDisabledDialogVisible = true;
            }
            else
            {
                IsConfirmPasswordResetDialogVisible = true;
            }
        }

        /// <summary>
        /// Looks up the user from SelectedChannelFirmUser's channel user id to get the core id and
        /// username that the reset request needs; a cancel only clears the message.
        /// </summary>
        private async Task ConfirmSendPasswordReset(bool isConfirmed)
        {
            if (isConfirmed)
            {
                try
                {
                    IsPasswordResetLoading = true;

                    ResetPasswordErrorMessage = string.Empty;

                    var user = await APIClient.GetUser(new PortalUserDetailsRequest()
                    {
                        ChannelId = Channel.Id,
                        ChannelUserId = SelectedChannelFirmUser.ChannelUserId
                    });

                    var passwordReset = await APIClient.SendPasswordReset(new PasswordResetRequestDto()
                    {
                        UserId = user.Id,
                        ChannelId = Channel.Id,
                        Username = user.Username
                    });

                    // A false result or any exception returns early while
                    // IsConfirmPasswordResetDialogVisible stays true, so the dialog stays open
                    // showing the message.
                    if (passwordReset)
                    {
                        IsPasswordResetSuccessDialogVisible = true;
                    }
                    else
                    {
                        ResetPasswordErrorMessage = "Error occurred. Password reset email not sent.";
                        IsPasswordResetLoading = false;
                        return;
                    }
                }
                catch (Exception)
                {
                    ResetPasswordErrorMessage = "An error occurred while resetting password.";
                    IsPasswordResetLoading = false;
                    return;
                }
            }
            // Reached only after a successful send or a cancel; in both cases the message ends up
            // empty and the dialog closes.
            IsPasswordResetLoading = false;
            if (!isConfirmed)
            {
                ResetPasswordErrorMessage = string.Empty;
            }
            // A cancelled dialog has its message cleared above, so this closes it; any message
            // still set keeps it open.
            IsConfirmPasswordResetDialogVisible = !string.IsNullOrEmpty(ResetPasswordErrorMessage) ? true : false;
            StateHasChanged();
        }

        private void AddExistingUserToFirm(GridCommandEventArgs args)
        {
            // Saves the grid row chosen in the add-existing-user dialog for
            // ConfirmAddExistingUserToFirm and clears old errors before confirming.
            SelectedUserSummary = args.Item as PortalUserSummaryDto;
            UserErrorMessage = string.Empty;
            IsConfirmAddUserToFirmDialogVisible = true;
        }

        private async Task ConfirmAddExistingUserToFirm(bool isConfirmed)
        {
            if (isConfirmed)
            {
                try
                {
                    // Takes the firm DTO whose Id matches the selected firm view model; the user
                    // is added as a member because isAdmin is left at false.
                    var firm = _firmDtosInChannel.Find((firm) => { return firm.Id == SelectedFirmVM.Id; });

                    var channelFirmDto = await ModifyFirmUserStatus(_addToFirm, firm);

                    // A null result makes GetType throw, and the catch below shows that
                    // exception's message instead of the error text in the else branch.
                    if (channelFirmDto.GetType() == typeof(ChannelFirmDto))
                    {
                        var firmsInChannel = await APIClient.GetFirms(Channel.Id);
                        // Rebuilds the firm list filtered by _channelFirms, which
                        // AddExistingUserToFirmClick reloaded, instead of by the search page.
                        _firmDtosInChannel = firmsInChannel?.Where(x => _channelFirms.Select(y => y.CoreId).Contains(x.Id)).ToList();

                        IsAddUserToFirmSuccessDialogVisible = true;
                    }
                    else
                    {
                        UserErrorMessage = "Error occurred. User not added to firm.";
                    }
                }
                catch (Exception ex)
                {
                    UserErrorMessage = ex.Message;
                }
            }
            // The confirm dialog closes on cancel, success and failure alike; errors are shown
            // only through UserErrorMessage.
            IsConfirmAddUserToFirmDialogVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Builds the complete member and administrator lists the server receives. For add and
        /// remove they hold firm ids for SelectedUserSummary's user; for an admin change they hold
        /// channel user ids from SelectedChannelFirm.
        /// </summary>
        private async Task<ChannelFirmDto?> ModifyFirmUserStatus(string operation, FirmDto? firmDto = null, bool isAdmin = false)
        {
            var firmsAsMember = new List<string>();
            var firmsAsAdministrator = new List<string>();
            PortalUserDetailsDto? user = null;

            // Sorts the selected channel firm's members by membership type; members of any other
            // type go in neither list, and user stays null.
            if (operation == _changeAdminStatus)
            {
                SelectedChannelFirm.Members.ForEach(member =>
                {
                    if (member.MembershipType == FirmMemberTypeDto.Member)
                    {
                        firmsAsMember.Add(member.ChannelUserId);
                    }
                    else if (member.MembershipType == FirmMemberTypeDto.Administrator)
                    {
                        firmsAsAdministrator.Add(member.ChannelUserId);
                    }
                });
            }
            else
            {
                // Get user to modify
                var userRequest = new PortalUserDetailsRequest();
                // The user is looked up by SelectedUserSummary, which must be set beforehand; the
                // returned details are sent as the request's User.
                userRequest.UserId = SelectedUserSummary.Id;
                userRequest.ChannelId = Channel.Id;
                user = await APIClient.GetUser(userRequest);

                // We cannot exclude users with roles the requesting user does not belong to because we need all of the firms this user belongs to a role in to make this modification.
                // Issue will be that validation on the back-end will allow the requesting user to modify user member/admin privileges for firms they do not belong to a role in.

                var firmDtosInChannel = await APIClient.GetFirms(Channel.Id);

                // For add and remove, the lists hold the firm ids where the user is already a
                // member, by the user's role there; _channelFirms' members are channel user ids.
                var channelUserId = _channelUsers?.FirstOrDefault(x => x.CoreId == user.Id)?.Id;
                // Each firm that lists the user (matched by core id) goes into the administrator
                // or member list, as IsFirmAdministrator decides for the user's channel user id.
                firmDtosInChannel.ForEach(firm =>
                {
                    if (firm.Members.Any(x => x.Id == user.Id))
                    {
                        (IsFirmAdministrator(firm.Id, channelUserId) ? firmsAsAdministrator : firmsAsMember).Add(firm.Id);
                    }
                });

                // Example: a member of F1 and admin of F2 who is added to F3 as a member sends
                // members [F1, F3] and admins [F2]. Removing an id that is not in the list leaves
                // it unchanged.
                if (operation == _addToFirm)
                {
                    if (!isAdmin)
                    {
                        firmsAsMember.Add(firmDto.Id);
                    }
                    else
                    {
                        firmsAsAdministrator.Add(firmDto.Id);
                    }
                }
                else if (operation == _removeFromFirm)
                {
                    if (!isAdmin)
                    {
                        firmsAsMember.Remove(firmDto.Id);
                    }
                    else
                    {
                        firmsAsAdministrator.Remove(firmDto.Id);
                    }
                }
            }

            FirmUpdateRequest modifyUsersRequest;
            // A remove sets neither IsUpdateAdmins nor IsAddToFirm, so only the shortened lists
            // describe it; ChannelFirmId is null when no channel firm is selected.
            modifyUsersRequest = new FirmUpdateRequest()
            {
                ChannelId = Channel.Id,
                IsUpdateAdmins = operation == _changeAdminStatus ? true : false,
                IsAddToFirm = operation == _addToFirm ? true : false,
                ChannelFirmId = SelectedChannelFirm?.Id,
                User = user,
                FirmsAsMember = firmsAsMember,
                FirmsAsAdministrator = firmsAsAdministrator
            };

            return await APIClient.ModifyFirmUserStatus(modifyUsersRequest);
        }

        private void FirmAttributeValueUpdated(GridCommandEventArgs args)
        {
            _ = (ChannelFirmDetailsDto)args.Item;
        }
    }
}
