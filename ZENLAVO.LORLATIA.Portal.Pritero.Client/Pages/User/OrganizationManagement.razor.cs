/*
 * Manages an organization's advocate list on a Blazor page. Initialization loads the organization
 * and company counters, builds the advocate list and seeds the grid data and the first virtual
 * items. The add, remove and admin-toggle actions each post the advocate's staff model through
 * ManageAdvocateStaff. On success they apply the same change locally to both
 * OrganizationModel.OrderedAdvocates and AdvocatesList. IsBusy is shared state:
 * ManageAdvocateStaff sets it, and it is cleared there on failure or by the calling action on
 * success.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Functions.Helpers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.DB.Models;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

[Layout(typeof(UserLayout))]
[Route("/{ChannelID}/organizationmanagement")]
public partial class OrganizationManagement : ComponentBase
{
    #region Props

    private bool _isBusy;
    private string _currentChannelId;
    private List<AdvocateModel> _advocatesList;

    /// <summary>
    /// Setting IsBusy also sets _contentChangesBlocked to the same value, so content changes are
    /// blocked exactly while the page is busy.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            _isBusy = value;
            if(_isBusy)
                _contentChangesBlocked = true;
            else
                _contentChangesBlocked = false;
        }
    }

    /// <summary>
    /// The setter hands the same list object to OrganizationGridData2, so later Remove and Insert
    /// calls on AdvocatesList also change the grid's data.
    /// </summary>
    public List<AdvocateModel> AdvocatesList
    {
        get => _advocatesList;
        set
        {
            _advocatesList = value;
            OrganizationGridData2 = _advocatesList;
        }
    }

    #endregion
    #region Fields

    /// <summary>
    /// These values become part of the POST route in ManageAdvocateStaff, for example "add" gives
    /// api/organizationviewmodel/client/addstaff.
    /// </summary>
    private const string _addToFirm = "add";
    private const string _removeFromFirm = "remove";
    private const string _changeAdminStatus = "changeAdmins";
    /// <summary>
    /// DetectPersonalChange sets this to true when the advocate being changed is the current user;
    /// initialization resets it.
    /// </summary>
    private bool _personalChangeMade = false;
    private bool _personalAdmin = false;

    #endregion
    #region OnInitAsync

    protected async override Task OnInitializedAsync()
    {
        // Stays true through all the awaited loads below and is cleared only after the list and
        // combo setup finish.
        IsBusy = true;
        var _channelIDPart = _helper.GetChannelIDFromUri();
        
        _currentChannelId = _channelIDPart;
        _organizationModel = await _dmHelper.GetOrganizationInformation(_channelIDPart);
        
        _dictionaryCompanies = await _dmHelper.CompaniesWithStaffCounters();

        AdvocatesList = await CreateAdvocatesList(_organizationModel);

        // Takes the first 10 advocates, or all of them if there are fewer.
        _virtualItems = AdvocatesList.Take(10).ToList();

        _personalChangeMade = false;
        _personalAdmin = PersonalAdmin();

        _comboHideMyData();
        IsBusy = false;
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task. Closed advocates get a
    /// PersonalSmall whose job title is prefixed "(*) " before the full list is returned.
    /// </summary>
    private  Task<List<AdvocateModel>> CreateAdvocatesList(OrganizationViewModel organizationModel)
    {
        var printHelper = new PrintHelper(organizationModel.OrderedAdvocates);

        var closedAdvocates = printHelper.GetClosedAdvocates();
        foreach (var advocate in closedAdvocates)
        {
            var personalSmall = new PersonalSmallModel
            {
                Name = advocate.Name,
                Surname = advocate.Surname,
                JobTitle = $"(*) {advocate.JobTitle}"
            };
            advocate.PersonalSmall = personalSmall;
        }
        var result = printHelper.GetAdvocates();
        return Task.FromResult(result);
    }

    #endregion
    #region Management

    private async void AddToFirm(AdvocateModel selectedAdvocate)
    {
        var result = await ManageAdvocateStaff(selectedAdvocate, _addToFirm);
        // IsBusy is reset here only on success; after a failed request ManageAdvocateStaff
        // resets it.
        if (result is true)
        {
            // Records the new member locally as a non-admin entry, matching the successful add.
            OrganizationModel.OrderedAdvocates.Add(
                new ScannedStaffModel
                {
                    BDMUID = selectedAdvocate.BDMUID,
                    Admin = false
                });

            AdvocatesList.Remove(selectedAdvocate);

            IsBusy = false;
        }
    }

    private async void RemoveFromFirm(AdvocateModel selectedAdvocate)
    {
        // The current-user check runs only when PersonalAdmin holds.
        if (PersonalAdmin() is true)
        {
            await DetectPersonalChange(selectedAdvocate);
        }

        var result = await ManageAdvocateStaff(selectedAdvocate, _removeFromFirm);
        if (result is true)
        {
            var staffModel = selectedAdvocate.StaffModel;
            var orderedAdvocates = OrganizationModel.OrderedAdvocates;

            // The break right after Remove is required, because continuing a foreach over a
            // modified List throws InvalidOperationException.
            foreach (var advocate in orderedAdvocates)
            {
                if (advocate.BDMUID == staffModel.BDMUID)
                {
                    orderedAdvocates.Remove(advocate);
                    break;
                }
            }

            AdvocatesList.Remove(selectedAdvocate);

            IsBusy = false;
        }
    }

    private async void ChangeAdminStatus(AdvocateModel selectedAdvocate)
    {
        if(PersonalAdmin() is true)
        {
            await DetectPersonalChange(selectedAdvocate);
        }
        var result = await ManageAdvocateStaff(selectedAdvocate, _changeAdminStatus);
        if (result is true)
        {
            var staffModel = selectedAdvocate.StaffModel;
            var orderedAdvocates = OrganizationModel.OrderedAdvocates;

            foreach (var advocate in orderedAdvocates)
            {
                if (advocate.BDMUID == staffModel.BDMUID)
                {
                    // Only the first entry with a matching BDMUID is toggled.
                    advocate.Admin = !advocate.Admin;
                    break;
                }
            }

            // The advocate's own staff flag is toggled separately, and the advocate is moved to
            // the top of the list.
            selectedAdvocate.StaffModel.Admin = !selectedAdvocate.StaffModel.Admin;
            AdvocatesList.Remove(selectedAdvocate);
            AdvocatesList.Insert(0, selectedAdvocate);

            IsBusy = false;
        }

        // Runs whether the request succeeded or failed.
        CloseMenu(selectedAdvocate);
    }
    #endregion

    private async Task DetectPersonalChange(AdvocateModel selectedAdvocate)
    {
        var selectedAdvocateUID = selectedAdvocate.BDMUID;
        // A null user leaves _personalChangeMade unchanged.
        var user = await _httpClient.GetFromJsonAsync<UserModel>($"api/user/current/{_currentChannelId}");
        if (user is not null)
        {
            if (user.BDMUID == selectedAdvocateUID)
            {
                _personalChangeMade = true;
            }
        }
    }

    /// <summary>
    /// Returns true only if some OrderedAdvocates entry has the organization's own BDMUID and Admin
    /// set. An empty list gives false.
    /// </summary>
    private bool PersonalAdmin()
    {
        var organizationModel = OrganizationModel;
        var result = false;
        foreach (var advocate in organizationModel.OrderedAdvocates)
        {
            if (advocate.BDMUID == organizationModel.BDMUID && advocate.Admin is true)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    private async Task<bool> ManageAdvocateStaff(AdvocateModel selectedAdvocate, string action)
    {
        IsBusy = true;
        var result = false;

        var staffModel = selectedAdvocate.StaffModel;
        var _addToFirmHandlerHint = $"api/organizationviewmodel/client/{action}staff";

        // Posts the staff model, not the advocate itself. Any non-success status returns false.
        var _addToFirmHandlerResult =
            await _httpClient.PostAsJsonAsync(_addToFirmHandlerHint, staffModel);
        if (_addToFirmHandlerResult.IsSuccessStatusCode is true)
        {
            result = true;
        }
        else
        {
            IsBusy = false;
        }

        return result;
    }
}
