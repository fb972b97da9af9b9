/*
 * Handles the firm-member side of the organization management page: a detail tree for one member,
 * a paged member list for the selected firm, member removal, role toggles, firm membership and
 * admin changes, and paging and cancelling of user action tokens. ShowFirmUsers sets
 * SelectedFirmSummary and CurrentChannelFirmData, which the removal and New_ModifyFirmUserStatus
 * calls later read. The list and dialog handlers set SelectedChannelFirmUser before the confirm,
 * role and status handlers act on it. The token handlers share _channelUATs, UATPage, UATPageSize
 * and TotalUATRecords, and each refills the list from a fresh SearchTokens call.
 */
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Trees.Models;
using Telerik.Blazor.Components.PanelBar.Models;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

/// <summary>
/// Page for organization management.
/// </summary>
public partial class OrganizationManagement : ComponentBase
{
    /// <summary>
    /// Gets user details.
    /// </summary>
    /// <param name="args">Provides user details.</param>
    private void GetUserDetails(ListViewCommandEventArgs args)
    {
        // Cleared first so the dialog shows only the member just chosen, not items left from an
        // earlier one.
        SelectedFirmUserDetailItems.Clear();
        SelectedChannelFirmUser = args.Item as ChannelFirmMemberResultDto;
        // Running id for every tree item. With seven contact rows and five account rows, contact
        // items take ids 1–7, account items 8–12, and permissions start at 13.
        int treeItemId = 1;

        List<PanelBarItem> panelBarItems = new();

        List<TreeItem> contactInformation = new();
        List<TreeItem> accountDetails = new();
        List<TreeItem> permissionItems = new();

        //Contact Information
        List<TreeItem> contactInfoItems = new();
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "Name:" + SelectedChannelFirmUser.ContactInformation.Name });
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "Title:" + SelectedChannelFirmUser.ContactInformation.Title });
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "Address:" + SelectedChannelFirmUser.ContactInformation.Address });
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "City:" + SelectedChannelFirmUser.ContactInformation.City });
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "State:" + SelectedChannelFirmUser.ContactInformation.State });
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "Phone Number:" + SelectedChannelFirmUser.ContactInformation.PhoneNumber });
        contactInfoItems.Add(new() { Id = treeItemId++, Text = "Email Address:" + SelectedChannelFirmUser.ContactInformation.EmailAddress });

        contactInformation.AddRange(contactInfoItems);

        //Account Details
        List<TreeItem> accountInfoItems = new();
        accountInfoItems.Add(new() { Id = treeItemId++, Text = "Account Disabled:" + (SelectedChannelFirmUser.AccountDisabled ? "Yes" : "No") });
        accountInfoItems.Add(new() { Id = treeItemId++, Text = "Account Lockout Active:" + (SelectedChannelFirmUser.AccountLockoutActive ? "Yes" : "No") });
        accountInfoItems.Add(new() { Id = treeItemId++, Text = $"Unsuccessful Login Attempts:{SelectedChannelFirmUser.UnsuccessfulLoginAttempts}" });
        // The lockout time is shown as a date only, e.g. 03/07/2024, with no time of day.
        accountInfoItems.Add(new() { Id = treeItemId++, Text = "Lockout Timestamp:" + SelectedChannelFirmUser.LockoutTimestamp.ToString("MM/dd/yyyy") });
        accountInfoItems.Add(new() { Id = treeItemId++, Text = $"Identity Provider:{SelectedChannelFirmUser.IdentityProvider}" });

        accountDetails.AddRange(accountInfoItems);

        //Permissions
        SelectedChannelFirmUser.ChannelUserRoles.ForEach(x =>
        {
            // Maps each known role key to a display label. Any other role string adds no row, and
            // each return in the lambda acts as a continue to the next role.
            if (x == "ProjectBuilder")
            {
                permissionItems.Add(new() { Id = treeItemId++, Text = "Project Builder" });
                return;
            }

            if (x == "SubmittalManager")
            {
                permissionItems.Add(new() { Id = treeItemId++, Text = "Submittal Manager" });
                return;
            }

            if (x == "BatchManager")
            {
                permissionItems.Add(new() { Id = treeItemId++, Text = "Batch Manager" });
                return;
            }

            if (x == "ChannelAdministrator")
            {
                permissionItems.Add(new() { Id = treeItemId++, Text = "Channel Administrator" });
                return;
            }
        });

        // The three panels hold the lists built above as their children, in the order Contact
        // Information, Account Details, Permissions.
        SelectedFirmUserDetailItems.AddRange(new List<PanelBarItem>()
        {
            new() { Id = treeItemId, Text = "Contact Information", HasChildren = true, Items = contactInformation },
            new() { Id = treeItemId++, HasChildren = true, Text = "Account Details", Items = accountDetails },
            new() { Id = treeItemId++, HasChildren = true, Text = "Permissions", Items = permissionItems }
        });

        // Opens the dialog with the first panel, Contact Information, expanded.
        ExpandedItems = new List<object>() { SelectedFirmUserDetailItems.First() };

        IsUserDetailsDialogVisible = true;
    }

    /// <summary>
    /// Loads channel firm users.
    /// </summary>
    /// <returns>Does not return a value.</returns>
    /// <exception cref="System.Exception">Throws a exception.</exception>
    public async Task ShowFirmUsers(ChannelFirmSearchSummaryVM args = null)
    {
        CurrentFirmUsersLoading = true;

        try
        {
            // With args, only the firm whose Id matches is highlighted and all others are cleared.
            // Without args the highlight and the previous SelectedFirmSummary stay as they are.
            if (args != null)
            {
                ChannelFirmVMs.ToList().ForEach(x =>
                {
                    if (x.Id != args.Id)
                    {
                        x.HighlightFirm = false;
                    }
                    else
                    {
                        x.HighlightFirm = true;
                    }
                });
            }

            // Page size goes back to 20 and the name filter is cleared. UserPage is left as it is,
            // so the request still uses the current page.
            UserPageSize = 20;
            SelectedUserPageSize = 20;
            SearchUserName = string.Empty;
            // A single empty entry stands in for the list while the search runs.
            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>()
            {
                new()
            };

            SelectedFirmSummary = args != null ? args : SelectedFirmSummary;

            // The firm id is found by matching CoreId in ChannelFirms.Firms. Page is a record
            // offset, not a page number: UserPage 3 at size 20 gives 20 * (3 - 1) = 40 records
            // skipped.
            SearchChannelFirmMembersRequest searchMembersRequest = new()
            {
                ChannelFirmId = ChannelFirms.Firms.FirstOrDefault(x => x.CoreId == SelectedFirmSummary.CoreId).Id,
                NameFilter = SearchUserName,
                Limit = UserPageSize,
                //Page is starting point of records skip over page and multiply by page
                Page = UserPageSize * (UserPage - 1)
            };

            ChannelFirmMemberSearchResult users = await APIClient.SearchChannelFirmMembers(searchMembersRequest);

            // Stored whole so New_ModifyFirmUserStatus can read the loaded members and their
            // member types later.
            CurrentChannelFirmData = users;

            // The list is replaced only when members came back. An empty result leaves the single
            // placeholder entry in place.
            if (users.Members != null && users.Members.Count > 0)
            {
                SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>(users.Members);
            }
        }
        catch
        {
            // Any failure is rethrown as a new exception with a fixed message, and the original
            // exception is not attached.
            throw new Exception("Error occurred loading firm users.");
        }
        CurrentFirmUsersLoading = false;
        StateHasChanged();
    }

    private void RemoveUserFromFirm(ListViewCommandEventArgs args)
    {
        // The member is looked up again in the loaded list by ChannelUserId. If no entry matches,
        // SelectedChannelFirmUser keeps whatever value it had.
        var selectedChannelFirmMember = args.Item as ChannelFirmMemberResultDto;
        var user = SelectedChannelFirmUsers.FirstOrDefault(x => x.ChannelUserId == selectedChannelFirmMember.ChannelUserId);

        if (user != null)
        {
            SelectedChannelFirmUser = user;
        }

        UserErrorMessage = string.Empty;
        // Only opens the confirmation. The removal itself happens in ConfirmRemoveUserFromFirm.
        IsConfirmRemoveUserFromFirmDialogVisible = true;
    }

    private async Task ConfirmRemoveUserFromFirm(bool isConfirmed)
    {
        // The dialog closes whether or not the user confirmed. A declined answer makes no API
        // call.
        IsConfirmRemoveUserFromFirmDialogVisible = false;
        if (!isConfirmed)
        {
            return;
        }

        // Uses the member chosen in RemoveUserFromFirm and the firm set by ShowFirmUsers. The
        // success dialog opens once this call returns without throwing.
        await APIClient.RemoveFirmUser(new()
        {
            ChannelUserId = SelectedChannelFirmUser.ChannelUserId,
            ChannelFirmId = SelectedFirmSummary.Id,
            ChannelId = Channel.Id
        });

        IsRemoveUserFromFirmSuccessDialogVisible = true;
    }

    private async Task RoleOnChange(string role)
    {
        try
        {
            if (SelectedChannelFirmUser != null)
            {
                // Each of the three role keys is toggled: removed if present, added if not. For
                // roles ["ProjectBuilder"], "BatchManager" gives ["ProjectBuilder",
                // "BatchManager"], and "ProjectBuilder" gives []. Any other key, including
                // ChannelAdministrator, leaves the list unchanged, but the update request is still
                // sent.
                switch (role)
                {
                    case "ProjectBuilder":
                        if (SelectedChannelFirmUser.ChannelUserRoles.Contains(role))
                        {
                            SelectedChannelFirmUser.ChannelUserRoles.Remove(role);
                        }
                        else
                        {
                            SelectedChannelFirmUser.ChannelUserRoles.Add(role);
                        }

                        break;
                    case "SubmittalManager":
                        if (SelectedChannelFirmUser.ChannelUserRoles.Contains(role))
                        {
                            SelectedChannelFirmUser.ChannelUserRoles.Remove(role);
                        }
                        else
                        {
                            SelectedChannelFirmUser.ChannelUserRoles.Add(role);
                        }

                        break;
                    case "BatchManager":
                        if (SelectedChannelFirmUser.ChannelUserRoles.Contains(role))
                        {
                            SelectedChannelFirmUser.ChannelUserRoles.Remove(role);
                        }
                        else
                        {
                            SelectedChannelFirmUser.ChannelUserRoles.Add(role);
                        }

                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With no member selected, nothing is sent.
                return;
            }

            // Roles is the same list instance the selected member holds, so the toggle above is
            // already applied to it.
            UserRoleUpdateRequest request = new()
            {
                ChannelUserId = SelectedChannelFirmUser.ChannelUserId,
                Roles = SelectedChannelFirmUser.ChannelUserRoles
            };

            var response = await APIClient.UpdateUserRoles(request);

            // On success the matching entry in the loaded list gets the same list, so the page
            // reflects the new roles.
            if (response)
            {
                var selectedChannelFirmUser = SelectedChannelFirmUsers.FirstOrDefault(x => x.ChannelUserId == request.ChannelUserId);

                if (selectedChannelFirmUser != null)
                {
                    selectedChannelFirmUser.ChannelUserRoles = request.Roles;
                }
            }
        }
        catch (Exception)
        {
            throw new Exception("Error occurred changing firm users role.");
        }
    }

    /// <summary>
    /// Builds the lists the server gets for FirmsAsMember and FirmsAsAdministrator, then sends them
    /// with flags derived from operation. For a removal, both IsUpdateAdmins and IsAddToFirm are
    /// false.
    /// </summary>
    private async Task<ChannelFirmDto> New_ModifyFirmUserStatus(string operation, ChannelFirmSearchSummaryVM firmDto = null, bool isAdmin = false)
    {
        List<string> firmsAsMember = new();
        List<string> firmsAsAdministrator = new();

        var user = CurrentChannelFirmData.Members.FirstOrDefault(x => x.ChannelUserId == SelectedChannelFirmUser.ChannelUserId);

        // When changing admin status, the lists hold the ChannelUserIds of the current firm's
        // loaded members, split by FirmMemberTypeDto. Members of any other type go in neither
        // list.
        if (operation == _changeAdminStatus)
        {
            CurrentChannelFirmData.Members.ForEach(x =>
            {
                if (x.FirmMemberTypeDto == FirmMemberTypeDto.Member)
                {
                    firmsAsMember.Add(x.ChannelUserId);
                }
                else if (x.FirmMemberTypeDto == FirmMemberTypeDto.Administrator)
                {
                    firmsAsAdministrator.Add(x.ChannelUserId);
                }
            });
        }
        else
        {
            // For add and remove operations, every firm in the channel is fetched so the lists
            // cover all of the user's firms, not just the one being changed.
            var channelFirms = await APIClient.GetFirms(Channel.Id);

            channelFirms.ForEach(firm =>
            {
                // Every firm the user belongs to is recorded by the user's role there, as
                // _channelFirms (by the firm's CoreId) holds it.
                if (firm.Members.Any(x => x.Id == user.ChannelUserId))
                {
                    (IsFirmAdministrator(firm.Id, user.ChannelUserId) ? firmsAsAdministrator : firmsAsMember).Add(firm.Id);
                }
            });

            // The target firm id is then added to, or removed from, the list chosen by isAdmin.
            // List.Remove drops only the first match and does nothing when the id is absent.
            if (operation == _addToFirm)
            {
                if (isAdmin)
                {
                    firmsAsAdministrator.Add(firmDto.Id);
                }
                else
                {
                    firmsAsMember.Add(firmDto.Id);
                }
            }
            else if (operation == _removeFromFirm)
            {
                if (isAdmin)
                {
                    firmsAsAdministrator.Remove(firmDto.Id);
                }
                else
                {
                    firmsAsMember.Remove(firmDto.Id);
                }
            }
        }

        return await APIClient.ModifyFirmUserStatus(new()
        {
            ChannelId = Channel.Id,
            IsUpdateAdmins = operation == _changeAdminStatus,
            IsAddToFirm = operation == _addToFirm,
            ChannelFirmId = SelectedFirmSummary.Id,
            User = await APIClient.GetUser(new()
            {
                ChannelId = Channel.Id,
                ChannelUserId = SelectedChannelFirmUser.ChannelUserId
            }),
            FirmsAsMember = firmsAsMember,
            FirmsAsAdministrator = firmsAsAdministrator
        });
    }

    /// <summary>
    /// Whether the channel user is an administrator of the firm of that id (a channel firm's
    /// CoreId) in _channelFirms.
    /// </summary>
    private bool IsFirmAdministrator(string firmId, string channelUserId) =>
        _channelFirms?.Any(x => x.CoreId == firmId && x.Members.Any(m => m.ChannelUserId == channelUserId && m.MembershipType == FirmMemberTypeDto.Administrator)) == true;

    /// <summary>
    /// The new member type is set on the entry before the request is built, because the
    /// admin-status path reads FirmMemberTypeDto from CurrentChannelFirmData.Members. The change
    /// appears there when this entry is the same object as the one held in that list.
    /// </summary>
    private async Task AdminSwitchOnChangeHandler(ChannelFirmMemberResultDto channelFirmUser, bool toAdmin)
    {
        try
        {
            if (channelFirmUser != null)
            {
                if (toAdmin)
                {
                    channelFirmUser.FirmMemberTypeDto = FirmMemberTypeDto.Administrator;
                }
                else
                {
                    channelFirmUser.FirmMemberTypeDto = FirmMemberTypeDto.Member;
                }
                SelectedChannelFirmUser = channelFirmUser;
            }

            var response = await New_ModifyFirmUserStatus(_changeAdminStatus, null);

            // The error message is set only when the response's runtime type is something other
            // than exactly ChannelFirmDto.
            if (response.GetType() != typeof(ChannelFirmDto))
            {
                TabsErrorMessage = "Error occurred. Admin status not changed.";
            }
        }
        catch (Exception)
        {
            throw new Exception("Error occurred changing firm users role.");
        }
    }

    private async Task OnUATResultsPerPageHandler(object input)
    {
        // Does nothing while UATPageSize already equals SelectedUATPageSize. Otherwise the new
        // size comes from input and the page resets to 1, since the old page number may not exist
        // under the new size.
        if (UATPageSize == SelectedUATPageSize)
        {
            return;
        }
        LoadingUATs = true;

        // A single empty token stands in for the list while the search runs.
        _channelUATs = new ObservableCollection<UserActionTokenDto>()
        {
            new()
        };

        UATPageSize = (int)input;
        SelectedUATPageSize = UATPageSize;
        UATPage = 1;
        var response = await APIClient.SearchTokens(new()
        {
            ChannelId = Channel.Id,
            Limit = UATPageSize,
            PageNumber = UATPage,
        });

        // Only SetInitialPassword and Unlock tokens are kept. This filter runs after the server
        // has paged the results, so a page can show fewer rows than Limit, while TotalUATRecords
        // is the server's total count.
        _channelUATs = new ObservableCollection<UserActionTokenDto>(response.UserActionTokens.Where(x => x.TokenType == UserActionTokenTypeDto.SetInitialPassword || x.TokenType == UserActionTokenTypeDto.Unlock));

        TotalUATRecords = response.TotalRecordCount;
        LoadingUATs = false;
    }

    /// <summary>
    /// Same fetch and filter as the page-size handler, but it keeps the current page size and moves
    /// to the requested page.
    /// </summary>
    private async Task OnUATPagerChangeHandler(int page)
    {
        LoadingUATs = true;

        _channelUATs = new ObservableCollection<UserActionTokenDto>()
        {
            new()
        };

        UATPage = page;
        var response = await APIClient.SearchTokens(new()
        {
            ChannelId = Channel.Id,
            Limit = UATPageSize,
            PageNumber = UATPage,
        });

        _channelUATs = new ObservableCollection<UserActionTokenDto>(response.UserActionTokens.Where(x => x.TokenType == UserActionTokenTypeDto.SetInitialPassword || x.TokenType == UserActionTokenTypeDto.Unlock));

        TotalUATRecords = response.TotalRecordCount;
        LoadingUATs = false;
    }

    private async Task ConfirmCancelUserInvite(bool isConfirmed)
    {
        if (isConfirmed)
        {
            IsConfirmCancelUserInviteLoading = true;

            try
            {
                // Deletes the token chosen for cancellation. Only a true response refreshes the
                // current token page and opens the success dialog.
                var response = await APIClient.DeleteToken(SelectedUAT.Id);

                if (response)
                {
                    var result = await APIClient.SearchTokens(new()
                    {
                        ChannelId = Channel.Id,
                        Limit = UATPageSize,
                        PageNumber = UATPage,
                    });

                    _channelUATs = new ObservableCollection<UserActionTokenDto>(result.UserActionTokens.Where(x => x.TokenType == UserActionTokenTypeDto.SetInitialPassword || x.TokenType == UserActionTokenTypeDto.Unlock));

                    TotalUATRecords = result.TotalRecordCount;

                    IsInviteCancellationSuccessDialogVisible = true;
                }
                else
                {
                    InviteCancellationErrorMessage = "Error occurred. User invite not cancelled.";
                }
            }
            catch (Exception e)
            {
                // An exception's own message is shown to the user as the cancellation error.
                InviteCancellationErrorMessage = e.Message;
            }

            IsConfirmCancelUserInviteLoading = false;
        }

        // The confirmation dialog closes whether or not the cancellation was confirmed or
        // succeeded, and the page is re-rendered afterwards.
        IsConfirmInviteCancellationDialogVisible = false;
        StateHasChanged();
    }
}
