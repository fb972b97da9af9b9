/*
 * Drives the firm-management dialog and the paged, filtered member list for a firm in the current
 * channel. UpdateFirmList loads one page of channel firm summaries, the full firm records for that
 * page and all channel firms. ShowManageFirmDialog then builds the editable firm view model from
 * those and looks up the matching channel firm by CoreId. The member handlers share UserPage,
 * UserPageSize, SearchUserName, SelectedPermissions and TokenSource, and each shows one blank row
 * as a spinner placeholder before querying.
 */
using Telerik.Blazor;
using Microsoft.AspNetCore.Components;

using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using System.Text.RegularExpressions;


namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class OrganizationManagement
    {
        /// <summary>
        /// Marks the clicked summary and hides every other summary while details load, then builds
        /// SelectedFirmVM and shows the dialog.
        /// </summary>
        private async Task ShowManageFirmDialog(ListViewCommandEventArgs args)
        {
            SelectedFirmSummary = args.Item as ChannelFirmSearchSummaryVM;

            SelectedFirmSummary.IsFirmSummaryClicked = true;

            // ExcludeFromList is set on every summary except the clicked one and is cleared again
            // near the end of this method, after the details have arrived.
            ChannelFirmVMs
                .ToList()
                .Where(x => x.Id != SelectedFirmSummary.Id)
                .ToList().ForEach(y =>
                {
                    y.ExcludeFromList = true;
                });

            // Details are fetched by the summary's Id, while the view model built below takes the
            // summary's CoreId as its Id.
            ChannelFirmDetailsDto result = await APIClient.GetChannelFirmDetails(SelectedFirmSummary.Id);

            List<FirmContactInfoViewModel> contacts = new();

            result.Contacts.ForEach(x =>
            {
                contacts.Add(new FirmContactInfoViewModel(x));
            });

            List<FirmAttributeViewModel> attributeVMs = new();

            result.Attributes.ForEach(x =>
            {
                attributeVMs.Add(new FirmAttributeViewModel(x));
            });

            // Attributes keeps the raw DTO list, which the available-name filter below reads,
            // while AttributeVMs wraps each attribute for editing.
            SelectedFirmVM = new FirmViewModel
            {
                Id = SelectedFirmSummary.CoreId,
                Name = result.Name,
                Address = result.Address,
                City = result.City,
                State = result.State,
                ZipCode = result.ZipCode,
                Website = result.Website,
                PhoneNumber = result.PhoneNumber,
                FaxNumber = result.FaxNumber,
                Contacts = contacts,
                Attributes = result.Attributes,
                AttributeVMs = attributeVMs
            };

            // Offers only attributes whose Description is not already on the firm: if all
            // available are A, B and C and the firm has B, the names are A and C.
            SelectedFirmVM.AvailableAttributeNames = AllAttributesAvailableToFirm
                .Where(x => !SelectedFirmVM.Attributes.Any(y=> y.Description == x.Description))
                .Select(x => x.Description).ToList();

            SelectedChannelFirmDetails = result;
            FirmManageErrorMessage = string.Empty;

            SelectedFirmSummary.IsFirmSummaryClicked = false;

            IsManageFirmDialogVisible = true;

            // _channelFirms must already hold an entry with this CoreId, as loaded by
            // UpdateFirmList, because First throws when nothing matches.
            SelectedChannelFirm = _channelFirms.First(x=>x.CoreId == SelectedFirmVM.Id);

            PrimaryContactToEdit = new string(SelectedChannelFirm.PrimaryContact);

            ChannelFirmVMs
                .ToList()
                .Where(x => x.Id != SelectedFirmSummary.Id)
                .ToList().ForEach(y =>
                {
                    y.ExcludeFromList = false;
                });

            // Re-renders so the dialog and the restored list show.
            StateHasChanged();
        }

        /// <summary>
        /// Reloads the current firm page and clears the selection and member list, so it must
        /// finish before a firm can be managed again.
        /// </summary>
        private async Task UpdateFirmList()
        {
            IsLoadingChannelFirms = true;
            FirmVMs = new ObservableCollection<FirmViewModel>();
            // A single empty summary stands in while the search runs, the same placeholder pattern
            // the member handlers use.
            ChannelFirmVMs = new ObservableCollection
                <ChannelFirmSearchSummaryVM>() { new ChannelFirmSearchSummaryVM(new()) };
            SelectedFirmSummary = null;

            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>();

            // PageNumber is sent as a row offset rather than a page index: a size of 10 on page 3
            // gives 20.
            ChannelFirmSearchResult result =
                await APIClient
                .SearchFirms(new FirmSearchRequest
                {
                    ChannelId = Channel.Id,
                    NameFilter = string.Empty,
                    Limit = FirmPageSize,
                    PageNumber = FirmPageSize * (SelectedFirmPage - 1)
                });

            ChannelFirms = result;

            ChannelFirmVMs =
                new ObservableCollection<ChannelFirmSearchSummaryVM>
                (result.Firms.Select(x => new ChannelFirmSearchSummaryVM(x)).ToList());

            List<FirmDto> firmsByChannelId = await APIClient.GetFirms(Channel.Id);

            // Keeps only channel firms whose Id appears as a CoreId in the current page of search
            // results.
            _firmDtosInChannel = firmsByChannelId.Where(x => ChannelFirms.Firms.Select(y => y.CoreId).Contains(x.Id))
                .ToList();

            _firmDtosInChannel.ForEach(firm =>
            {
                List<FirmContactInfoViewModel> contacts = new();

                firm.Contacts.ForEach(c =>
                {
                    contacts.Add(new FirmContactInfoViewModel(c));
                });

                // Unlike the dialog model, these view models carry Members and no AttributeVMs.
                FirmVMs.Add(new FirmViewModel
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
                    Contacts = contacts,
                    Members = firm.Members
                });
            });

            // ShowManageFirmDialog reads this full channel-firm list to find the selected firm.
            _channelFirms = await APIClient.GetFirmsFromChannel(Channel.Id);

            IsLoadingChannelFirms = false;
        }

        /// <summary>
        /// Stores the code first, so an invalid value stays on the model and only the error message
        /// marks it.
        /// </summary>
        private void ZipCodeValidationOnBlur(string postalCode)
        {
            SelectedFirmVM.ZipCode = postalCode;
            // Accepts 12345, 12345-6789, or six characters alternating letter and digit such as
            // K1A0B1; a space, as in K1A 0B1, fails.
            Regex regex = new Regex(@"^((\d{5}-\d{4})|(\d{5})|([A-Z|a-z]\d[A-Z|a-z]\d[A-Z|a-z]\d))$");

            FirmDetailsErrorMessage = regex.IsMatch(postalCode) ?
                string.Empty : "Invalid portal code was supplied";
        }

        /// <summary>
        /// Adds the custom panel bar CSS class only to the three panels named here, matched by
        /// their exact text.
        /// </summary>
        void OnItemHandler(PanelBarItemRenderEventArgs args)
        {
            var panelBarItem = args.Item as Telerik.Blazor.Components.PanelBar.Models.PanelBarItem;
            if (
                panelBarItem.Text == "Contact Information" ||
                panelBarItem.Text == "Account Details" ||
                panelBarItem.Text == "Permissions"
                )
            {
                args.Class = "custom-panelbar";
            };

        }

        /// <summary>
        /// Returns early while the two stored page sizes agree; otherwise it applies the new size
        /// and reloads from page 1.
        /// </summary>
        private async Task OnUserResultsPerPageHandler(object input)
        {
            if (UserPageSize == SelectedUserPageSize)
            {
                return;
            }

            CurrentFirmUsersLoading = true;

            //force spinner to load 
            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>()
            {
                new ChannelFirmMemberResultDto()
            };

            // input must box an int, or the cast throws.
            UserPageSize = (int)input;


            SelectedUserPageSize = UserPageSize;

            UserPage = 1;

            // Converts the selected summary's CoreId to its channel firm Id from the current page.
            // Page is an offset: a size of 25 on page 1 gives 0.
            SearchChannelFirmMembersRequest request = new()
            {
                ChannelFirmId = ChannelFirms.Firms.FirstOrDefault(x => x.CoreId == SelectedFirmSummary.CoreId).Id,
                NameFilter = SearchUserName,
                Limit = UserPageSize,
                Page = UserPageSize * (UserPage - 1),
                Permissions = SelectedPermissions
            };

            ChannelFirmMemberSearchResult result = await APIClient.SearchChannelFirmMembers(request);

            CurrentChannelFirmData = result;
            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>(result.Members);

            CurrentFirmUsersLoading = false;

        }

        /// <summary>
        /// Debounces name search and paging. A null searchTerm keeps the last filter, and page 0
        /// means page 1.
        /// </summary>
        private async Task OnUserPageChangeHandler(string searchTerm = null, int page = 0)
        {
            CurrentFirmUsersLoading = true;

            //force spinner to load 
            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>()
            {
                new ChannelFirmMemberResultDto()
            };


            SearchUserName = searchTerm ?? SearchUserName;
            UserPage = page == 0 ? 1 : page;

            // Cancelling the previous source makes any pending Task.Delay from an earlier call
            // throw, so only the latest call goes on to search.
            TokenSource.Cancel();
            TokenSource.Dispose();

            TokenSource = new();
            CancellationToken token = TokenSource.Token;

            // If a newer call cancels this token during the 500 ms wait, this call ends here with
            // a cancellation exception and sends no request.
            await Task.Delay(500, token);

            SearchChannelFirmMembersRequest request = new()
            {
                ChannelFirmId = ChannelFirms.Firms.FirstOrDefault(x => x.CoreId == SelectedFirmSummary.CoreId).Id,
                NameFilter = SearchUserName,
                Limit = UserPageSize,
                Page = UserPageSize * (UserPage - 1),
                Permissions = SelectedPermissions
            };

            ChannelFirmMemberSearchResult result = await APIClient.SearchChannelFirmMembers(request);
            CurrentChannelFirmData = result;

            // An empty result leaves the placeholder row in the grid, while CurrentChannelFirmData
            // still holds the empty result.
            if (result.Members.Count > 0)
            {
                SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>(result.Members);
            }

            CurrentFirmUsersLoading = false;
        }

        /// <summary>
        /// Applies a permission filter with a longer 1500 ms debounce and restarts at page 1. Null
        /// roles keep the current permissions.
        /// </summary>
        private async Task OnPermissionChange(List<string> roles)
        {
            CurrentFirmUsersLoading = true;

            //force spinner to load 
            SelectedChannelFirmUsers = new ObservableCollection<ChannelFirmMemberResultDto>()
            {
                new ChannelFirmMemberResultDto()
            };

            SelectedPermissions = roles ?? SelectedPermissions;
            UserPage = 1;


            TokenSource.Cancel();
            TokenSource.Dispose();

            TokenSource = new();
            CancellationToken token = TokenSource.Token;

            await Task.Delay(1500, token);

            SearchChannelFirmMembersRequest request = new()
            {
                ChannelFirmId = ChannelFirms.Firms.FirstOrDefault(x => x.CoreId == SelectedFirmSummary.CoreId).Id,
                NameFilter = SearchUserName,
                Limit = UserPageSize,
                Page = UserPageSize * (UserPage - 1),
                Permissions = SelectedPermissions
            };

            ChannelFirmMemberSearchResult result = await APIClient.SearchChannelFirmMembers(request);

            CurrentChannelFirmData = result;
            // An empty result is replaced by one blank row, so the grid never ends up with zero
            // items here.
            SelectedChannelFirmUsers = result.Members.Any() ? new ObservableCollection<ChannelFirmMemberResultDto>(result.Members) :
                new ObservableCollection<ChannelFirmMemberResultDto>()
                {
                    new ChannelFirmMemberResultDto()
                };

            CurrentFirmUsersLoading = false;

        }


    }
}
