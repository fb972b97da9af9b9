/*
 * Backs an admin page that edits one application version of one channel. On start it fetches the
 * channel workspaces, keeps the one whose channel matches ChannelId and, inside it, the
 * application matching ApplicationId, then loads the utility account types available to the
 * channel. Most settings bind straight through to that application object, or to its configuration
 * for the selected utility account type, so edits change the loaded data in place. Saving attaches
 * the edited application to the workspace and sends both with the application's version. The
 * server's error strings, or "Saved", become the shown message.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    public partial class ApplicationConfiguration
    {
        [Inject]
        private ApiClientService APIClient { get; set; }

        [Parameter]
        public string ChannelId { get; set; }

        [Parameter]
        public string ApplicationId { get; set; }

        private ChannelWorkspaceDto ChannelWorkspace { get; set; }
        private ApplicationVersionDto SelectedApplication { get; set; }
        private List<UtilityAccountTypeDto> AvailableUtilityTypes { get; set; } = new List<UtilityAccountTypeDto>();
        private string SaveMessage { get; set; }

        /// <summary>
        /// The value lives on the loaded application itself, so it needs SelectedApplication set by
        /// OnInitializedAsync and goes out with the next save.
        /// </summary>
        private bool AccountValidationEnabled { get => SelectedApplication.AccountValidationEnabled; set => SelectedApplication.AccountValidationEnabled = value; }
        private bool AccountSimulationEnabled { get; set; }
        private string SelectedSimulatedAccountUtilityType { get; set; }
        /// <summary>
        /// Looked up again on every read by type id, so it follows SelectedUtilityAccountId without
        /// caching. It is null when no configuration has that type yet.
        /// </summary>
        private UtilityAccountTypeConfigurationDto SelectedUtilityAccountTypeConfiguration => SelectedApplication.UtilityAccountTypes.FirstOrDefault(x => x.UtilityAccountType == SelectedUtilityAccountId);
        private UtilityAccountTypeDto SelectedUtilityAccountType => AvailableUtilityTypes.FirstOrDefault(x => x.Id == SelectedUtilityAccountId);

        /// <summary>
        /// Choosing a utility account type edits the application's configuration of it, added on first choice.
        /// </summary>
        private string SelectedUtilityAccountId
        {
            get => _selectedUtilityAccountId;
            set
            {
                _selectedUtilityAccountId = value;
                // Only a non-null id with no configuration yet gets one, so choosing a type again
                // keeps earlier edits. Example: choosing type X the first time adds one entry for
                // X, and choosing X again adds nothing. The description starts as the type's name
                // when X is in AvailableUtilityTypes, else null.
                if (value != null && SelectedUtilityAccountTypeConfiguration == null)
                {
                    SelectedApplication.UtilityAccountTypes.Add(new UtilityAccountTypeConfigurationDto { UtilityAccountType = value, Description = SelectedUtilityAccountType?.Name, AddressSearchSettings = new AddressSearchSettingsDto() });
                }
            }
        }
        private string _selectedUtilityAccountId;
        /// <summary>
        /// These getters tolerate having no selected configuration and return null, false or 0. The
        /// setters write to the selected configuration and so need one to be selected.
        /// </summary>
        private string SelectedUtilityAccountTypeDescription { get => SelectedUtilityAccountTypeConfiguration?.Description; set => SelectedUtilityAccountTypeConfiguration.Description = value; }
        private bool UseAddressValidation { get => SelectedUtilityAccountTypeConfiguration?.UseAddressValidation == true; set => SelectedUtilityAccountTypeConfiguration.UseAddressValidation = value; }
        /// <summary>
        /// The setter creates missing address search settings before storing the limit, so
        /// configurations loaded without them can still take a limit.
        /// </summary>
        private int SearchLimit { get => SelectedUtilityAccountTypeConfiguration?.AddressSearchSettings?.SearchLimit ?? 0; set => (SelectedUtilityAccountTypeConfiguration.AddressSearchSettings ??= new AddressSearchSettingsDto()).SearchLimit = value; }
        private bool UseAccountNumberValidation { get; set; }
        private bool UseStrictAddressMatch { get; set; }
        private List<UtilityAccountTypeValidationViewModel> UtilityAccountValidations { get; set; } = new List<UtilityAccountTypeValidationViewModel>();
        private List<UtilityAccountRebateSourceValidationViewModel> RebateSourceValidations { get; set; } = new List<UtilityAccountRebateSourceValidationViewModel>();
        private UtilityAccountRequestParameterDto SelectedRequestParameter { get; set; }
        private string SelectedValidationExpression { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // First throws when no workspace matches ChannelId, so the page fails to load rather
            // than edit nothing; the same holds for the application lookup below.
            ChannelWorkspace = (await APIClient.Admin_GetChannelWorkspaces()).First(x => x.ChannelId == ChannelId);
            SelectedApplication = ChannelWorkspace.Channel.Applications.First(x => x.ApplicationId == ApplicationId);
            // Guarantees a list, so the selection setter and the lookups above can search and add
            // to it without null checks.
            SelectedApplication.UtilityAccountTypes ??= new List<UtilityAccountTypeConfigurationDto>();
            AvailableUtilityTypes = await APIClient.Admin_GetAvailableUtilityTypes(ChannelId);
            // Sets the backing field, not the property, so starting on the first configured type
            // adds nothing. With no configured types the selection stays null.
            _selectedUtilityAccountId = SelectedApplication.UtilityAccountTypes.FirstOrDefault()?.UtilityAccountType;
        }

        private async Task SaveApplication()
        {
            // The update call takes the whole workspace, so the edited application is attached to
            // it first.
            ChannelWorkspace.Application = SelectedApplication;
            var errors = await APIClient.Admin_UpdateApplication(ChannelWorkspace, ApplicationId, SelectedApplication.Version);
            // Errors are joined with spaces into one message; an empty error list counts as a
            // successful save.
            SaveMessage = errors.Any() ? string.Join(" ", errors) : "Saved";
        }

        private void EditUtilityAccountRequestParameter(GridCommandEventArgs args)
        {
            // The cast yields null when the grid row is not a request parameter.
            SelectedRequestParameter = args.Item as UtilityAccountRequestParameterDto;
        }

        private void EditUtilityAccountValidationExpression(bool isRebateSource)
        {
            SelectedValidationExpression = SelectedUtilityAccountTypeConfiguration?.UtilityAccountZipCodeProperty;
        }

        private void AddUtilityAccountValidation()
        {
            // New rows start with an empty opportunity list so the editor can add to it.
            UtilityAccountValidations.Add(new UtilityAccountTypeValidationViewModel(new UtilityAccountTypeValidationDto { OpportunityGuids = new List<string>() }));
        }

        private void EditUtilityAccountValidation(GridCommandEventArgs args)
        {
            SelectedValidationExpression = (args.Item as UtilityAccountTypeValidationViewModel).Expression;
        }

        private void RemoveUtilityAccountValidation(GridCommandEventArgs args)
        {
            UtilityAccountValidations.Remove(args.Item as UtilityAccountTypeValidationViewModel);
        }

        private void EditUtilityAccountValidationDisplay(int slot)
        {
            // slot is one-based: slot 1 reads the first validation, and a slot of 0 or past the
            // end gives null.
            SelectedValidationExpression = UtilityAccountValidations.ElementAtOrDefault(slot - 1)?.Expression;
        }

        private void AddRebateSourceValidation()
        {
            // Each new rebate-source row is tied to the utility account type selected at the
            // moment it is added.
            RebateSourceValidations.Add(new UtilityAccountRebateSourceValidationViewModel(new UtilityAccountRebateSourceValidationDto { UtilityAccountTypeId = SelectedUtilityAccountId, OpportunityGuids = new List<string>() }));
        }

        private void EditUtilityAccountRebateSource(GridCommandEventArgs args)
        {
            SelectedValidationExpression = (args.Item as UtilityAccountRebateSourceValidationViewModel).Expression;
        }

        private void RemoveUtilityAccountRebateSource(GridCommandEventArgs args)
        {
            RebateSourceValidations.Remove(args.Item as UtilityAccountRebateSourceValidationViewModel);
        }
    }
}
