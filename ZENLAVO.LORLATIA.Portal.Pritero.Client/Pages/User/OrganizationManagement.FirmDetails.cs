/*
 * Handles the firm-details part of the organization management page: editing the selected firm's
 * attributes and contacts in SelectedFirmVM, saving them through APIClient, closing result
 * dialogs, reloading tabs, and paging and searching the channel's firms. Attribute and contact
 * edits only change view-model lists until SaveFirmClicked sends them. Removed attributes wait in
 * AttributesToRemove and are sent as null-valued DTOs. The contact handlers rely on call order: an
 * Add, Edit or Remove click sets SelectedContactInfo and ContactToEditName, and the matching
 * dialog-finished handler reads them. PrimaryContactToEdit follows contact renames and removals
 * and is sent on save only when it differs from SelectedChannelFirm.PrimaryContact.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Telerik.Blazor;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class OrganizationManagement : ComponentBase
    {               
        #region Private Properties
        private bool IsLoadingChannelFirms { get; set; }
        private bool IsSavingFirmDetails { get; set; }
        private bool LoadingUATs { get; set; }
        private bool CurrentFirmUsersLoading { get; set; }
        private bool IsXLarge { get; set; }
        private bool IsLarge { get; set; }
        private bool IsSmallHeight { get; set; }
        private int TotalUATRecords { get; set; }
        /// <summary>
        /// Refresh and TabChangeHandler compare the tab index with this value to decide whether to
        /// reload the firm list.
        /// </summary>
        private int FirmTabIndex { get; set; }
        private bool IsFirmCreatedDialogVisible { get; set; }
        private bool IsFirmLinkedDialogVisible { get; set; }
        private bool IsConfirmRemoveFirmRequestVisible { get; set; }
        private bool IsRemovingFirmRequest { get; set; }
        private bool IsRefreshingRegistrations { get; set; }
        #endregion


        #region Methods

        #region FirmTasks              
        /// <summary>
        /// Finds the available attribute whose Description equals the picked name. Nothing changes
        /// when the name is null or empty or when nothing matches. SingleOrDefault throws if two
        /// available attributes share that description.
        /// </summary>
        private void AddFirmAttributeValueClicked()
        {
            if (string.IsNullOrEmpty(SelectedFirmVM.NewAttributeName)) return;

            var availableAttribute = AllAttributesAvailableToFirm.SingleOrDefault(x => x.Description == SelectedFirmVM.NewAttributeName);
            if (availableAttribute == null) return;
            // Only the name, data type and optional flag come from the definition, so Value starts
            // unset.
            var newAttributeValue = new FirmAttributeValueDto()
            {
                Name = availableAttribute.Name,
                Description = SelectedFirmVM.NewAttributeName,
                DataType = availableAttribute.DataType,
                Optional = availableAttribute.Optional
            };

            // Gives a default to a still-null Value by data type: an empty string, "0", or the
            // current UTC time in the current culture's default format. Any other data type keeps
            // null.
            switch (newAttributeValue.DataType)
            {
                case FirmAttributeDataTypeDto.String:
                    if (newAttributeValue.Value == null) newAttributeValue.Value = string.Empty;
                    break;
                case FirmAttributeDataTypeDto.Number:
                    if (newAttributeValue.Value == null) newAttributeValue.Value = "0";
                    break;
                case FirmAttributeDataTypeDto.Date:
                    if (newAttributeValue.Value == null) newAttributeValue.Value = DateTime.UtcNow.ToString();
                    break;
            }

            // Re-adding an attribute that was removed earlier in the same edit cancels its pending
            // removal, so save does not send a delete for it.
            SelectedFirmVM.AttributesToRemove.RemoveAll(x => x.Name == availableAttribute.Name);
            SelectedFirmVM.Attributes.Add(newAttributeValue);
                      
            SelectedFirmVM.AttributeVMs.Add(new FirmAttributeViewModel(newAttributeValue));                      

            // Takes the name out of the picker choices so the same attribute cannot be added
            // twice, then clears the picker.
            SelectedFirmVM.AvailableAttributeNames.Remove(SelectedFirmVM.NewAttributeName);
            SelectedFirmVM.NewAttributeName = null;

            // we have to do this because blazor will not update UI any other way
            var newAttributeList = new List<FirmAttributeValueDto>();
            newAttributeList.AddRange(SelectedFirmVM.Attributes);
            SelectedFirmVM.Attributes = newAttributeList;

            var newAttributeVMList = new List<FirmAttributeViewModel>();
            newAttributeVMList.AddRange(SelectedFirmVM.AttributeVMs);
            SelectedFirmVM.AttributeVMs = newAttributeVMList;

            var newAvailableAttributeNames = new List<string>();
            newAvailableAttributeNames.AddRange(SelectedFirmVM.AvailableAttributeNames);
            SelectedFirmVM.AvailableAttributeNames = newAvailableAttributeNames;
        }
        /// <summary>
        /// Reverses an add. It drops the view model, queues it so SaveFirmClicked sends a
        /// null-valued DTO for it, removes the matching DTO from Attributes by its _model
        /// reference, and offers the description in the picker again.
        /// </summary>
        private void RemoveFirmAttributeValueClicked(ListViewCommandEventArgs args)
        {
          
            // The cast throws if the list item is not a FirmAttributeViewModel.
            var item = (FirmAttributeViewModel)args.Item;

            SelectedFirmVM.AttributeVMs.Remove(item);
            SelectedFirmVM.AttributesToRemove.Add(item);
            SelectedFirmVM.Attributes.Remove(item._model);            
            SelectedFirmVM.AvailableAttributeNames.Add(item.Description);

            // we have to do this because blazor will not update UI any other way
            var newAttributeList = new List<FirmAttributeValueDto>();
            newAttributeList.AddRange(SelectedFirmVM.Attributes);
            SelectedFirmVM.Attributes = newAttributeList;

            var newAttributeVMList = new List<FirmAttributeViewModel>();
            newAttributeVMList.AddRange(SelectedFirmVM.AttributeVMs);
            SelectedFirmVM.AttributeVMs = newAttributeVMList;

            var newAvailableAttributeNames = new List<string>();
            newAvailableAttributeNames.AddRange(SelectedFirmVM.AvailableAttributeNames);
            SelectedFirmVM.AvailableAttributeNames = newAvailableAttributeNames;
        }
        /// <summary>
        /// A null ContactToEditName marks add mode. The duplicate check on save therefore excludes
        /// no contact that has a non-null name.
        /// </summary>
        private void AddNewFirmContactClicked()
        {
            SelectedContactInfo = new FirmContactInfoViewModel(new ContactInformationDto());
            ContactToEditName = null;
            ContactInfoSaveError = null;
            FirmContactWindowTitle = "Add Contact";
            IsEditingContactInfo = false;
            ShowFirmContactDialog = true;
        }
        /// <summary>
        /// Works on a copy, so cancelling the dialog leaves the listed contact unchanged.
        /// ContactToEditName keeps the original name so save can find that contact and skip it in
        /// the duplicate check.
        /// </summary>
        private void EditFirmContactClicked(ListViewCommandEventArgs args)
        {
            var item = args.Item as FirmContactInfoViewModel;
            SelectedContactInfo = new FirmContactInfoViewModel(new ContactInformationDto() { Name = item.Name, Title = item.Title, Address = item.Address, City = item.City, State = item.State, Zip = item.Zip, PhoneNumber = item.PhoneNumber, EmailAddress = item.EmailAddress });
            ContactToEditName = item.Name;
            ContactInfoSaveError = null;
            FirmContactWindowTitle = "Edit Contact";
            IsEditingContactInfo = true;
            ShowFirmContactDialog = true;
        }
        /// <summary>
        /// Cancelling only closes the dialog. A save that fails the duplicate check leaves the
        /// dialog open with ContactInfoSaveError set.
        /// </summary>
        private void SaveFirmContactDialogFinished(bool shouldSave)
        {
            if (!shouldSave)
            {
                ShowFirmContactDialog = false;
                return;
            }

            // Ensure unique key in contacts.
            if (SelectedFirmVM.Contacts.Any(x => x.Name != ContactToEditName && x.Name.ToLower() == SelectedContactInfo.Name.ToLower()))
            {
                ContactInfoSaveError = $"A firm contact with the name '{SelectedContactInfo.Name}' already exists.";
                return;
            }

            if (IsEditingContactInfo == false)
            {
                // Adding new contact
                var newList = new List<FirmContactInfoViewModel>(); //this needs to be new and not just add to the existing list
                newList.AddRange(SelectedFirmVM.Contacts);                          
                newList.Add(SelectedContactInfo);
                SelectedFirmVM.Contacts = newList;
            }
            else
            {
                // Replacing existing contact, we cannot save the same contact. 
                // We must use FirstOrDefault and access Index via SelectedFirmVM.Contacts.IndexOf
                var selectedContactInfoViewModel = SelectedFirmVM.Contacts.FirstOrDefault(x => x.Name == ContactToEditName);
                // When no contact has the original name, nothing is replaced, but the dialog still
                // closes.
                if (selectedContactInfoViewModel != null)
                {
                    // Replaces the contact at the same position, then copies the list into a new
                    // instance.
                    SelectedFirmVM.Contacts[SelectedFirmVM.Contacts.IndexOf(selectedContactInfoViewModel)] = SelectedContactInfo;
                    SelectedFirmVM.Contacts = new List<FirmContactInfoViewModel>(SelectedFirmVM.Contacts);
                    // Keeps the primary contact pointing to a renamed contact so save does not
                    // send the old name.
                    if (!string.IsNullOrEmpty(PrimaryContactToEdit) && PrimaryContactToEdit == ContactToEditName)
                    {
                        PrimaryContactToEdit = SelectedContactInfo.Name;
                    }
                }
            }

            ShowFirmContactDialog = false;
            SelectedContactInfo = new FirmContactInfoViewModel(new ContactInformationDto());
        }
        /// <summary>
        /// Keeps the list item itself rather than a copy, because OnRemoveFirmContactDialogFinished
        /// removes that same instance from the list.
        /// </summary>
        public void RemoveFirmContactClicked(ListViewCommandEventArgs args)
        {            
            SelectedContactInfo = args.Item as FirmContactInfoViewModel;
            RemoveContactMessage = $"Are you sure you want to remove the contact '{SelectedContactInfo.Name}'?";
            ShowRemoveContactDialog = true;
        }
        private void OnRemoveFirmContactDialogFinished(bool shouldRemove)
        {
            ShowRemoveContactDialog = false;
            if (!shouldRemove)
            {
                return;
            }

            var newList = new List<FirmContactInfoViewModel>(); //this needs to be new and not just add to the existing list
            newList.AddRange(SelectedFirmVM.Contacts);
            // List.Remove matches the instance stored by RemoveFirmContactClicked.
            newList.Remove(SelectedContactInfo);
            SelectedFirmVM.Contacts = newList;
            // Clearing the primary contact makes it differ from
            // SelectedChannelFirm.PrimaryContact, so the next save sends the empty value.
            if (PrimaryContactToEdit == SelectedContactInfo.Name)
            {
                PrimaryContactToEdit = string.Empty;
            }

            // Reset contact.
            SelectedContactInfo = new FirmContactInfoViewModel(new ContactInformationDto());
        }
        private void EditFirmPrimaryContact()
        {
            IsFirmPrimaryContactEditorVisible = true;
        }
        /// <summary>
        /// Checks and writes back attribute values, builds the DTO, calls UpdateFirm, updates the
        /// primary contact if it changed, then reloads the firm DTOs. The method is async void with
        /// no caller to re-render, so the finally block clears the saving flag and calls
        /// StateHasChanged on every path, including early returns and exceptions.
        /// </summary>
        public async void SaveFirmClicked()
        {
            try
            {
                FirmManageErrorMessage = string.Empty;
                IsSavingFirmDetails = true;

                // Validate and populate attribute strings if null.
                var invalidAttributes = new List<string>();
                // Each view model is paired with its DTO by reference. If the DTO is missing,
                // First throws, and the catch block turns that into an "Error saving firm"
                // message.
                SelectedFirmVM.AttributeVMs.ForEach(x =>
                {
                    var selectedFav = SelectedFirmVM.Attributes.First(y => y == x._model);
                    
                    var attributeValueString = x.Qualifier.GetValueObject()?.ToString(); //the qualifier also changes the value & updates the model                                        

                    // Check model state.
                    if (string.IsNullOrEmpty(attributeValueString) && selectedFav.Optional)
                    {
                        if (x.DataType == FirmAttributeDataTypeDto.String)
                        {
                            attributeValueString = string.Empty;
                        }
                        else if (x.DataType == FirmAttributeDataTypeDto.Number)
                        {
                            attributeValueString = "0";
                        }
                        else if (x.DataType == FirmAttributeDataTypeDto.Date)
                        {
                            attributeValueString = DateTime.UtcNow.ToString("MM/dd/yyyy");
                        }
                    }
                    else if (string.IsNullOrEmpty(attributeValueString) && !selectedFav.Optional)
                    {
                        invalidAttributes.Add(x.Name);
                    }

                    // The value is written back even for invalid attributes, before the count is
                    // checked.
                    selectedFav.Value = attributeValueString; // Put back into the model.
                });

                if (invalidAttributes.Count > 0)
                {
                    // One missing attribute named Size gives "Firm attribute 'Size' must have a
                    // value.". Two named A and B give "The following firm attributes are missing
                    // values: A, B.".
                    FirmManageErrorMessage = invalidAttributes.Count() == 1 ? $"Firm attribute '{invalidAttributes.First()}' must have a value." : "The following firm attributes are missing values: " + string.Join(", ", invalidAttributes) + ".";
                    IsSavingFirmDetails = false;
                    return;
                }

                // Built after the values are written back, so the DTO carries the resolved
                // strings.
                var selectedFirmDto = SelectedFirmVM.ToDTO();

                // add missing attribute workaound: we need to add null value DTOs to indicate the FAVs to remove
                if (SelectedFirmVM.AttributesToRemove.Any())
                {
                    SelectedFirmVM.AttributesToRemove.ForEach(x =>
                    {
                        // Only Name and DataType are carried over. Value stays null for each
                        // removed attribute.
                        selectedFirmDto.Attributes.Add(new FirmAttributeValueDto() { Name = x.Name, Value = null, DataType = x.DataType });
                    });
                }

                // Passes UpdateMembers = false along with the channel id and the built firm.
                var updateFirmSuccess = await APIClient.UpdateFirm(new FirmUpdateRequest() { ChannelId = Channel.Id, Firm = selectedFirmDto, UpdateMembers = false });

                // Update primary contact as a separate call
                if (updateFirmSuccess && SelectedChannelFirm.PrimaryContact != PrimaryContactToEdit)
                {
                    // The local firm's primary contact is only set after the call succeeds.
                    updateFirmSuccess = await APIClient.UpdateFirmPrimaryContact(SelectedChannelFirm.Id, PrimaryContactToEdit);
                    if (updateFirmSuccess) SelectedChannelFirm.PrimaryContact = PrimaryContactToEdit;
                }

                // If the primary contact call fails, updateFirmSuccess becomes false and this same
                // message shows, even though UpdateFirm already returned true.
                if (!updateFirmSuccess)
                {
                    FirmManageErrorMessage = $"Failed to update firm";
                }
                else
                {
                    // Refresh Firm selection
                    var firms = await APIClient.GetFirms(Channel.Id);
                    // Gets every firm in the channel again and keeps only those whose Id matches a
                    // CoreId on the current page of firm view models.
                    _firmDtosInChannel = firms.Where(x => ChannelFirmVMs.Select(y => y.CoreId).Contains(x.Id)).ToList();
                    IsFirmSavedSuccessfullyDialogVisible = true;

                    // reset a few items here for Blazor rendering
                    if (SelectedFirmVM.AttributesToRemove.Any())
                    {
                        // The pending removals are cleared only after a successful save, so a
                        // failed save still sends them on retry.
                        SelectedFirmVM.AttributesToRemove = new List<FirmAttributeViewModel>();
                    }
                }               
            }
            catch (Exception ex)
            {
                // Any exception from validation or the API calls ends here with its message shown.
                FirmManageErrorMessage = "Error saving firm: " + ex.Message;
            }
            finally
            {
                IsSavingFirmDetails = false;
                StateHasChanged();
            }
        }
        /// <summary>
        /// Each finished handler hides both the confirm or parent dialog and its success dialog.
        /// </summary>
        public void OnInviteSuccessDialogFinished()
        {
            IsNewUserDialogVisible = false;
            IsInviteSuccessDialogVisible = false;
        }
        public void OnInviteCancellationSuccessDialogFinished()
        {
            IsConfirmInviteCancellationDialogVisible = false;
            IsInviteCancellationSuccessDialogVisible = false;
        }
        public void OnResetPasswordEmailSuccessDialogFinished()
        {
            IsConfirmPasswordResetDialogVisible = false;
            IsPasswordResetSuccessDialogVisible = false;
        }
        /// <summary>
        /// Both dialogs are hidden before the await, so they close while AddExistingUserToFirmClick
        /// is still running.
        /// </summary>
        public async void OnAddUserToFirmSuccessDialogFinished()
        {
            IsConfirmAddUserToFirmDialogVisible = false;
            IsAddUserToFirmSuccessDialogVisible = false;
            await AddExistingUserToFirmClick();
        }
        /// <summary>
        /// Reloads the member list of SelectedFirmSummary after a removal.
        /// </summary>
        public async void OnRemoveUserFromFirmSuccessDialogFinished()
        {
            IsConfirmRemoveUserFromFirmDialogVisible = false;
            IsRemoveUserFromFirmSuccessDialogVisible = false;
            await ShowFirmUsers(SelectedFirmSummary);
        }
        public void OnFirmSavedSuccessfullysDialogFinished()
        {
            IsManageFirmDialogVisible = false;
            IsFirmSavedSuccessfullyDialogVisible = false;
        }
        public void OnUserAddedToFirmSuccessDialogFinished()
        {
            IsNewUserDialogVisible = false;
            IsUserAddedToFirmSuccessDialogVisible = false;
        }
        #endregion


        #endregion

        #region New Implementation

       

        #region Fields And Properties

        /// <summary>
        /// Tab indices are checked in order: firms, pending invites, then firm registrations. If
        /// two indices are equal, the first match wins. An index that matches none just re-renders.
        /// </summary>
        public async Task Refresh(int index)
        {
            if (index == FirmTabIndex)
                await UpdateFirmList();
            else if (index == PendingInviteTabIndex)
                await UpdatePendingInvites();
            else if (index == PendingFirmRegistrationIndex)
                await UpdateFirmRegistrationRequests();
            StateHasChanged();
        }
        /// <summary>
        /// Same reload choice as Refresh, triggered when the user switches tabs.
        /// </summary>
        public async Task TabChangeHandler(int index)
        {
           
            if (index == FirmTabIndex)
                await UpdateFirmList();
            else if (index == PendingInviteTabIndex)
                await UpdatePendingInvites();
            else if (index == PendingFirmRegistrationIndex)
                await UpdateFirmRegistrationRequests();
            StateHasChanged();
        }
        void ExpandedItemsChanged(IEnumerable<object> expandedItems)
        {
            ExpandedItems = expandedItems;
        }
        /// <summary>
        /// Reloads only when FirmPageSize differs from SelectedFirmPageSize, the last size applied.
        /// It clears the user search, selection and member list, shows one empty placeholder firm
        /// while loading, resets the user page size to 20, and starts again at page 1.
        /// </summary>
        async Task OnFirmResultsPerPageHandler(object input)
        {
            if (FirmPageSize == SelectedFirmPageSize)
                return;
            IsLoadingChannelFirms = true;
            SearchUserName = string.Empty;
            SelectedFirmSummary = new ChannelFirmSearchSummaryVM(new ChannelFirmSearchSummaryDto());
            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>();
            ChannelFirmVMs = new ObservableCollection<ChannelFirmSearchSummaryVM>()
            {
                new ChannelFirmSearchSummaryVM(new ChannelFirmSearchSummaryDto())
            };
            UserPageSize = 20;
            SelectedFirmPageSize = FirmPageSize;
            FirmPage = 1;
            // PageNumber is an offset: page size times the zero-based page. For example, size 10
            // on page 3 gives 20. Here it is always 0 because FirmPage was just set to 1.
            var searchResult = await APIClient.SearchFirms(new FirmSearchRequest()
            {
                ChannelId = Channel.Id,
                NameFilter = SearchFirmName,
                Limit = FirmPageSize,
                PageNumber = FirmPageSize * (FirmPage - 1)
            });
            ChannelFirms = searchResult;

            ChannelFirmVMs = new ObservableCollection<ChannelFirmSearchSummaryVM>(searchResult.Firms.Select(x => new ChannelFirmSearchSummaryVM(x)).ToList());

            IsLoadingChannelFirms = false;
        }
        /// <summary>
        /// Debounced search and page change. A null searchTerm keeps the current filter, and page 0
        /// means page 1.
        /// </summary>
        async Task OnFirmPageChangeHandler(string searchTerm = null, int page = 0)
        {
            IsLoadingChannelFirms = true;
            ChannelFirmVMs = new ObservableCollection<ChannelFirmSearchSummaryVM>()
            {
                new ChannelFirmSearchSummaryVM(new ChannelFirmSearchSummaryDto())
            };

            SearchFirmName = searchTerm != null ? searchTerm : SearchFirmName;
            FirmPage = page == 0 ? 1 : page;
            // Cancels the previous call's token, so that call's Task.Delay throws and it never
            // searches. Only the last call made within 500 ms reaches the API.
            TokenSource.Cancel();
            TokenSource.Dispose();
            TokenSource = new CancellationTokenSource();
            await Task.Delay(500, TokenSource.Token);
            var result = await APIClient.SearchFirms(new FirmSearchRequest()
            {
                ChannelId = Channel.Id,
                NameFilter = SearchFirmName,
                Limit = FirmPageSize,
                PageNumber = FirmPageSize * (FirmPage - 1)
            });
            // When the search returns no firms, ChannelFirms and ChannelFirmVMs are left as they
            // are, so the single empty placeholder firm stays shown.
            if (result.Firms.Any())
            {
                ChannelFirms = result;

                ChannelFirmVMs = new ObservableCollection<ChannelFirmSearchSummaryVM>(result.Firms.Select(x => new ChannelFirmSearchSummaryVM(x)).ToList());
            }

            IsLoadingChannelFirms = false;
        }
        #endregion

        #endregion
    }
}
