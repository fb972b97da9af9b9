/*
 * Code-behind for a workflow step in which a customer is checked and saved, and the step's
 * incentive, service and equipment-search measures are edited before the step is saved or advanced
 * through MeasureBuilderStepService. LoadCurrentStepInformation fills StepVm. Input handlers then
 * write user choices either into qualifier view models and DTOs or into
 * StepVm.AppUserSelectionDto.Selections. UpdateMeasure and ValidateCustomerInformation end in
 * SaveStep, and every service result passes through HandleStepActionResult, which re-renders,
 * navigates or swaps the project. Most handlers share IsBusy and ErrorMessage.
 * _isContactPickerDirty decides whether the selected customer's id goes with each save or proceed
 * call. OrderedSelectionOptions is backed up before it is refreshed from the server and restored
 * when a non-equipment qualifier changes.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Options;
using System.Net.Http.Json;
using System.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Interfaces;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Helpers;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Validation;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Utility;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Const;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Auth;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Workflow.Steps;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Settings;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class MeasureBuilderStepComponent : Telerik.Blazor.Components.Common.BaseComponent
    {

        /// <summary>
        /// Holds OrderedSelectionOptions as it was before GetOrderedSelections replaced it. That
        /// method falls back to it when the server call fails. The non-equipment
        /// ApplicationData*QualifierChanged handlers copy it back into OrderedSelectionOptions and
        /// set it to null, so the next GetOrderedSelections call takes a fresh backup of whatever
        /// is current then.
        /// </summary>
        private List<KeyValuePair<string, List<string>>>? BackUpOrderedSelectionOptions { get; set; }

        /// <summary>
        /// Replaces Opportunities with the project's opportunities read from the portal API,
        /// optionally narrowed by a SKU id. The callback handed to CallProcedure clears IsBusy.
        /// </summary>
        protected async Task LoadProjectOpportunities(bool isSearchWithSkuId, string skuId)
        {
            IsBusy = true;
            ErrorMessage = string.Empty;

            await CallProcedure(async () =>
            {
                // Project is dereferenced without a null check here, so this path expects a loaded
                // project.
                var opportinutiesUri = PortalApiUrl.CreateUri($"Project/{Project.Id}/Opportunities");

                if (isSearchWithSkuId)
                {
                    // ParseQueryString keeps any query already on the URI, and ToString re-encodes
                    // it. For example, with skuId "A 1" the query becomes
                    // "isSearchWithSkuId=True&skuId=A+1": the names come from nameof, and
                    // bool.ToString gives "True".
                    var builder = new UriBuilder(opportinutiesUri);
                    var query = HttpUtility.ParseQueryString(builder.Query);
                    query[nameof(isSearchWithSkuId)] = isSearchWithSkuId.ToString();
                    query[nameof(skuId)] = skuId;
                    builder.Query = query.ToString();

                    opportinutiesUri = builder.Uri;
                }

                // A JSON body of null becomes an empty list, so later code can enumerate
                // Opportunities without a null check.
                Opportunities = await Http.GetFromJsonAsync<List<OpportunityViewModel>>(opportinutiesUri) ?? new();


            }, () => IsBusy = false);
        }

        /// <summary>
        /// Visibility flags for the parts of the customer qualifier flow, all false on creation.
        /// Restore sets IsWaitingAuthorizationVisible back to false.
        /// </summary>
        protected class CustomerQualifierStateContainer
        {
            public bool IsCheckVisible { get; set; } = false;
            public bool IsOpportunityVisible { get; set; } = false;
            public bool IsCreateOpportunityVisible { get; set; } = false;
            public bool IsWaitingAuthorizationVisible { get; set; } = false;
            public bool IsCapacityQualifiersVisible { get; set; } = false;
            public bool IsMeasureCustomization { get; set; } = false;
        }

		/// <summary>
		/// One instance per component, created with the component and shared by every handler that
		/// toggles these flags.
		/// </summary>
		protected CustomerQualifierStateContainer StateContainer { get; set; } = new();


        /// <summary>
        /// Moves to the same page with selectedOpportunityId set to the chosen opportunity. With no
        /// Project loaded, nothing happens.
        /// </summary>
        public void OpportunitySelected(OpportunityViewModel opportunity)
        {
            if (Project is not null)
            {
                var selectedOpportunity = Project.CRMOpportunityId;

                // With no CRM opportunity on the project, the parameter is appended as raw text to
                // the current URI. For example, ".../step?p=1" becomes
                // ".../step?p=1&selectedOpportunityId=7".
                if (string.IsNullOrEmpty(selectedOpportunity))
                {
                    Navigation.NavigateTo(Navigation.Uri + "&selectedOpportunityId=" + opportunity.Id);
                }
                else
                {
                    // The new id replaces the old value, or is added when the parameter is
                    // missing, and the rest of the query string is kept.
                    var uri = Navigation.GetUriWithQueryParameter("selectedOpportunityId", $"{opportunity.Id}");
                    Navigation.NavigateTo(uri);
                }
            }
        }

        /// <summary>
        /// Runs the normal-progression path, so the step is proceeded rather than only saved. The
        /// bool result of the private overload is discarded.
        /// </summary>
        public async Task SaveStep() => await SaveStep(true);

        /// <summary>
        /// Saves with a final false argument and skips the address checks done by SaveStep. It
        /// returns without any message when no customer or no project is set.
        /// </summary>
        public async Task SaveAndCompleteStep()
        {
            if(SelectedCustomer is null) return;
            if(Project is null) return;
            // A clean contact picker saves without a customer id. A dirty one sends
            // SelectedCustomer.Id, so the server receives the newly picked customer.
            if(!_isContactPickerDirty)
            {
                await HandleStepActionResult(await MeasureBuilderStepService.SaveAsync(Project.Id, false));
            }
            else
            {
				await HandleStepActionResult(await MeasureBuilderStepService.SaveAsync(Project.Id, SelectedCustomer.Id, false));
			}
        }

        /// <summary>
        /// Returns true only after a service call was made and its result handled. Every validation
        /// failure or exception returns false, and exceptions are reported through NotificationService.
        /// </summary>
        private async Task<bool> SaveStep(bool normalProgression)
        {
            try
            {
                ErrorMessage = string.Empty;
                if (Project is null) return false;
                // The address checks run only when a customer is selected. With none, control goes
                // straight to the service call below.
                if (SelectedCustomer is not null)
                {
                    // For organizations a null billing site ends the save with no ErrorMessage.
                    // Company name and billing country are each checked, with their own message.
                    if (SelectedCustomer.CustomerType == CustomerType.Organization)
                    {
                        if (SelectedCustomer.BillingSite is null) return false;
                        if (BillingCustomerName is null)
                        {
                            ErrorMessage = "Company name is required.";
                            return false;
                        }

                        if (SelectedCustomer.BillingSite.Country is null)
                        {
                            ErrorMessage = "Country is required for the customer.";
                            return false;
                        }

                        // The billing site's name is overwritten with BillingCustomerName before
                        // anything is sent.
                        SelectedCustomer.BillingSite.Name = BillingCustomerName;
                        // SameAsMailing is derived from the billing site id: Id 0 gives true and
                        // Id 42 gives false.
                        SelectedCustomer.SameAsMailing = SelectedCustomer.BillingSite.Id == 0;
                    }
                    else
                    {
                        // Every non-organization customer needs a billing site with postal code,
                        // first line, first name and last name all non-null. Empty strings pass
                        // this check.
                        if (SelectedCustomer.BillingSite == null)
                        {
                            ErrorMessage = "Billing is required.";
                            return false;
                        }

                        if (SelectedCustomer.BillingSite.PostalCode is null || SelectedCustomer.BillingSite.Line1 is null || SelectedCustomer.BillingSite.FirstName is null || SelectedCustomer.BillingSite.LastName is null)
                        {
                            ErrorMessage = "Invalid billing address.";
                            return false;
                        }
                    }
                    // The mailing-site checks apply to every customer type, after the billing
                    // checks.
                    if (SelectedCustomer.MailingSite is null)
                    {
                        ErrorMessage = "Mailing is required.";
                        return false;
                    }
                    if(SelectedCustomer.MailingSite.Line1 is null || SelectedCustomer.MailingSite.PostalCode is null)
                    {
                        ErrorMessage = "Invalid mailing address.";
                        return false;
                    }
                    if(SelectedCustomer.MailingSite.Country is null)
                    {
                        ErrorMessage = "Country is required for the customer.";
                        return false;
                    }
                }


                // Four outcomes. Normal progression with a clean picker calls
                // ProceedAsync(project). Normal progression with a dirty picker calls
                // ProceedAsync(project, customer). No progression with a dirty picker calls
                // SaveAsync(project, customer, true). No progression with a clean picker calls
                // SaveAsync(project).
                if (normalProgression && !_isContactPickerDirty)
                {
                    await HandleStepActionResult(await MeasureBuilderStepService.ProceedAsync(Project.Id));
                    return true;
                }
                else if (normalProgression && _isContactPickerDirty)
                {
                    // The null-forgiving operator does no check. A dirty picker with no selected
                    // customer throws here, and the catch below reports it and returns false.
                    await HandleStepActionResult(await MeasureBuilderStepService.ProceedAsync(Project.Id, SelectedCustomer!.Id));
                    return true;
                }
                else if (_isContactPickerDirty)
                {
					await HandleStepActionResult(await MeasureBuilderStepService.SaveAsync(Project.Id, SelectedCustomer!.Id, true));
					return true;
				}
                else
                {
                    await HandleStepActionResult(await MeasureBuilderStepService.SaveAsync(Project.Id));
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The exception is only reported. Execution continues to the final return false.
                NotificationService.Notify(ex);
            }
            return false;
        }

        /// <summary>
        /// Loads the step from MeasureBuilderStepService.InitializeAsync into StepVm. Without a
        /// Project it returns early and leaves StepVm unchanged.
        /// </summary>
        protected async Task LoadCurrentStepInformation()
        {
            ErrorMessage = string.Empty;
            if (Project is null) return;
            await CallProcedure(async () =>
            {
                    var customerEligibilityStep = await MeasureBuilderStepService.InitializeAsync(Project.Id);
                    StepVm = customerEligibilityStep;

                    // Each measure's _parentStep is pointed at the step just loaded, linking
                    // measures back to their owner.
                    customerEligibilityStep.Measures.ForEach(x => x._parentStep = customerEligibilityStep);


                // Project is read again after the await before its Id is copied onto the loaded
                // step. GetOrderedSelections later builds its URI from StepVm.ProjectId.
                if (Project is not null && customerEligibilityStep is not null)
                {
                    customerEligibilityStep.ProjectId = Project.Id;
                }
            }, retryCallback: async () => await LoadCurrentStepInformation());
        }

        /// <summary>
        /// Central handler for every step action result. Nothing happens while Project is null. On
        /// success the component re-renders before any navigation or project change.
        /// </summary>
        public async Task HandleStepActionResult(WorkflowStepActionResultDto result)
        {
            if (Project is not null)
            {
                if (result.Success)
                {
                    await InvokeAsync(() => StateHasChanged());

                    // A completed workflow with a target project navigates to ReturnUrl, or to the
                    // current URI when none is given, without forcing a full page load. An
                    // unfinished workflow with a target project is handed to ProjectChanged. A
                    // success with no target project only re-renders.
                    if (result.IsWorkflowComplete && result.TargetProject is not null)
                    {
                        Navigation.NavigateTo(result.ReturnUrl ?? Navigation.Uri, false);
                    }
                    else if (result.TargetProject is not null)
                    {
                        ProjectChanged(result.TargetProject);
                    }
                }
                else
                {
                    // On failure a NewProject from the server still replaces the current project
                    // before the error is shown. An empty message is shown as "Error".
                    if (result.NewProject is not null)
                    {
                        ProjectChanged(result.NewProject);
                    }
                    NotificationService.Notify(NotificationType.Error, result.Message ?? "Error");
                }
            }
        }

        /// <summary>
        /// Starts as an empty FluentValidation result, which counts as valid. It is only replaced
        /// when a customer is selected.
        /// </summary>
        protected ValidationResult ValidationResult { get; set; } = new ValidationResult();

        /// <summary>
        /// Validates the selected customer and, if valid, runs the normal-progression SaveStep and
        /// returns its result. With no customer selected, the previous ValidationResult decides: on
        /// first use that is the initial valid result, so the save runs.
        /// </summary>
        protected async Task<bool> ValidateCustomerInformation()
        {
            // A new validator is built on each call from the HTTP client, project state, settings
            // provider and logger.
            var validator = new CustomerInformationValidator(Http, _projectState, _settingsProvider, Logger);

            try
            {
                if (!(SelectedCustomer is null))
                {
                    // Only the named rule sets run: "Individual" for individuals, "Organization"
                    // for every other type, and always "PartnerType". FluentValidation skips rules
                    // outside any rule set unless "default" is also named.
                    ValidationResult = await validator.ValidateAsync(SelectedCustomer,
                        options => options.IncludeRuleSets(SelectedCustomer.CustomerType == CustomerType.Individual ? "Individual" : "Organization", "PartnerType"));
                }
                
                if (ValidationResult.IsValid)
                {
                    ErrorMessage = string.Empty;
                    return await SaveStep(true);
                }
                else
                {
                    // All failures are joined into one message, one failure per line.
                    ErrorMessage = ValidationResult.ToString(Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(ex);
            }
            return false;
        }

        /// <summary>
        /// Resets every contact-picker field inside InvokeAsync, so the changes are made through
        /// the component's dispatcher. A cleared picker is no longer dirty, so later saves stop
        /// sending a customer id.
        /// </summary>
        protected async Task ClearContactsSelection()
        {
            await InvokeAsync(() =>
            {
                _isContactPickerDirty = false;
                SelectedCustomer = null;
                _selectedContacts = new();
                IsContactPickerObsolete = false;
                IsOrganizationDetailsVisible = false;
            });
        }

		public async Task ChangeCustomerQualifierState(bool? isVisible, int level, int order)
        {
            IsBusy = true;
            ErrorMessage = string.Empty;


            var effectiveLevelVersionsUri = ApiUriManager.GetApiUri($"Customer/{Project?.Id ?? -1}/Qualifier/CurrentLevel/{level}");

            IsBusy = false;

            CurrentLevel = level;
        }

        /// <summary>
        /// Pushes the edited incentive, service or equipment-search measure to the server and then
        /// saves the step without progressing. It returns false when StepVm or the needed selection
        /// is null, and otherwise returns SaveStep's result.
        /// </summary>
        protected async Task<bool> UpdateMeasure(string measureType)
        {
            try
            {
                if (StepVm is null) return false;

                switch(measureType)
                {
                    case "Incentive":
                        {
                            if (SelectedIncentive is null) return false; 
                            TransformQualifiersForSubmission();
                            // The measure must match both the selected item's Id and the measure
                            // type. Only the first match is updated.
                            var selectedMeasure = StepVm.Measures.Where(x => x.ProjectMeasureId == SelectedIncentive.Id && x.ProjectMeasureType == ProjectMeasureType.Incentive).FirstOrDefault();
                            if (!(selectedMeasure is null))
                            {
                                selectedMeasure.Incentive = SelectedIncentive;
                                await MeasureBuilderStepService.UpdateMeasureAsync(ApiUriManager, _projectState.Project!.Id, selectedMeasure);
                            }
                            break;
                        }
                    // This case also looks up by SelectedIncentive's Id, with the Service type,
                    // and stores the selection into the measure's Incentive property.
                    case "Service":
                        {
                            if (SelectedIncentive is null) return false;
                            TransformQualifiersForSubmission();
                            var selectedMeasure = StepVm.Measures.Where(x => x.ProjectMeasureId == SelectedIncentive.Id && x.ProjectMeasureType == ProjectMeasureType.Service).FirstOrDefault();
                            if (!(selectedMeasure is null))
                            {
                                selectedMeasure.Incentive = SelectedIncentive;
                                await MeasureBuilderStepService.UpdateMeasureAsync(ApiUriManager, _projectState.Project!.Id, selectedMeasure);
                            }
                            break;
                        }
                        // The equipment measure is found by the selected equipment search's Id.
                        case "EquipmentSearch":
                            {
                                if (SelectedEquipmentSearch is null) return false;
                                TransformQualifiersForSubmission();
                                var selectedMeasure = StepVm.Measures.Where(x => x.ProjectMeasureId == SelectedEquipmentSearch.Id && x.ProjectMeasureType == ProjectMeasureType.EquipmentSearch).FirstOrDefault();
                                // When no measure matches, no update is sent, but the step is
                                // still re-rendered and saved below.
                                if (!(selectedMeasure is null))
                                {
                                    selectedMeasure.EquipmentSearch = SelectedEquipmentSearch;
                                    await MeasureBuilderStepService.UpdateMeasureAsync(ApiUriManager, _projectState.Project!.Id, selectedMeasure);
                                }
                                break;
                            }
                    // Any other measureType sends no update and still falls through to the render
                    // and SaveStep(false).
                    default:
                        {
                            break;
                        }
                }
                // The render runs before the save, so the UI shows the local change even while the
                // save is pending.
                await InvokeAsync(() => StateHasChanged());
                // Passing false selects the SaveAsync branches of SaveStep. The customer id is
                // included only when the contact picker is dirty.
                return await SaveStep(false);
            }
            catch (Exception ex)
            {
                NotificationService.Notify(ex);
            }
            return true;
        }

		/// <summary>
		/// True when the contact picker has a customer that must be sent with save and proceed
		/// calls. Restore sets it and ClearContactsSelection clears it.
		/// </summary>
		protected bool _isContactPickerDirty = false;
		/// <summary>
		/// Set to true by Restore.
		/// </summary>
		protected bool _isRestored = false;
        /// <summary>
        /// Set to true by Restore.
        /// </summary>
        protected bool _allowAutopick = false;

        /// <summary>
        /// Hides the waiting-authorization part and marks the picker dirty, so the next save or
        /// proceed sends SelectedCustomer.Id along with the project id.
        /// </summary>
        public void Restore()
        {
            StateContainer.IsWaitingAuthorizationVisible = false;
            _isRestored = true;
            _isContactPickerDirty = true;
            _allowAutopick = true;
        }

        /// <summary>
        /// Clears the message and asks for a re-render. The task returned by InvokeAsync is not
        /// awaited, so the method returns before the render completes.
        /// </summary>
        protected void ClearErrorMessage()
        {
            ErrorMessage = "";

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Documents belong to a multi-document qualifier when their DocumentType equals the
        /// qualifier's Name. With no StepVm, the answer is false.
        /// </summary>
        protected bool AnyDocuments(MultiDocumentQualifierDto multiDocQualifier) => StepVm?.Documents.Any(d => d.DocumentType == multiDocQualifier.Name) ?? false;
        protected IEnumerable<string> DocumentNames(MultiDocumentQualifierDto multiDocQualifier) => StepVm?.Documents.Where(d => d.DocumentType == multiDocQualifier.Name).Select(d => d.DocumentName) ?? Enumerable.Empty<string>();
        /// <summary>
        /// Like DocumentNames, but returns whole records and also drops any record whose Id is null
        /// or empty.
        /// </summary>
        protected IEnumerable<MultiDocumentRecordDto> GetDocuments(MultiDocumentQualifierDto multiDocQualifier) => (StepVm?.Documents.Where(d => d.DocumentType == multiDocQualifier.Name) ?? Enumerable.Empty<MultiDocumentRecordDto>()).Where(documentRecord => !string.IsNullOrEmpty(documentRecord.Id));
        /// <summary>
        /// Skips nulls and formats each value with group separators and no decimals, followed by
        /// "$". For example, 1234.4, null and 20000 give "1,234$, 20,000$" under a culture using
        /// comma groups.
        /// </summary>
        protected string FormatMaximums(IEnumerable<decimal?> maximums) => string.Join(", ", maximums.Where(x => x is not null).Select(x => $"{x:#,##0}$"));
        /// <summary>
        /// Skips null results and appends the first space-separated token of the unit's text. For
        /// example, Result 1500 with a unit text of "kWh per year" gives "1,500 kWh". Entries are
        /// joined with ", ".
        /// </summary>
        protected string FormatMaximums(List<ConstraintEvaluationResultDto> maximums) => string.Join(", ", maximums.Where(x => x.Result is not null).Select(x => $"{x.Result:#,##0} {x.UnitOrCurrencyType.ToString().Split(" ")[0]}"));
        /// <summary>
        /// Same format as the list overload of FormatMaximums, applied to minimums.
        /// </summary>
        protected string FormatMinimums(List<ConstraintEvaluationResultDto> minimums) => string.Join(", ", minimums.Where(x => x.Result is not null).Select(x => $"{x.Result:#,##0} {x.UnitOrCurrencyType.ToString().Split(" ")[0]}"));

        /// <summary>
        /// Creates StepVm.AppUserSelectionDto only when it does not exist yet, with empty
        /// Selections and the current project id, location name and display group name. Later calls
        /// leave the existing holder and its selections as they are.
        /// </summary>
        protected void AddNonDefaultAppUserSelection(string selectionValue)
        {
            if(StepVm is not null && StepVm.AppUserSelectionDto is null)
            {
                StepVm.AppUserSelectionDto = new()
                {
                    Selections = new(),
                    ProjectId = Project.Id,
                    LocationName = LocationName,
                    DisplayGroupName = DisplayGroupName
                };
            }
        }

        /// <summary>
        /// Replaces OrderedSelectionOptions with the server's ordering for the current StepVm.
        /// Exceptions from the POST are not caught here.
        /// </summary>
        protected async Task GetOrderedSelections()
        {
            // The backup is taken only when none is held, and before the StepVm check, so a call
            // with no StepVm still records it.
            if (BackUpOrderedSelectionOptions is null)
            {
                BackUpOrderedSelectionOptions = OrderedSelectionOptions;
            }

            if (StepVm is null) return;

            var uri = ApiUriManager.GetApiUri($"project/{StepVm.ProjectId}/ordered-selection-options");
            // Any non-success status restores the backup. A successful response whose body is JSON
            // null sets OrderedSelectionOptions to null.
            OrderedSelectionOptions = await Http.PostAsJsonAsync(uri, StepVm) switch
            {
                { IsSuccessStatusCode: true } response => await response.Content.ReadFromJsonAsync<List<KeyValuePair<string, List<string>>>>(),
                _ => BackUpOrderedSelectionOptions,
            };
        }


        /// <summary>
        ///  For incentiveDisplayInput associated to measure, if no value, assign NA
        /// </summary>
        protected async Task ProcessNAsInputs()
        {
            // With no StepVm the loop runs over an empty list. A measure with an Incentive is
            // handled by the first branch, and its EquipmentSearch, if any, is not visited.
            foreach (var assocMeasure in StepVm?.Measures ?? new())
            {
                if(assocMeasure.Incentive is not null)
                {
                    foreach (var displayInput in assocMeasure.Incentive.IncentiveDisplayInputs)
                    {
                        // Only AppUser inputs of single- or multiple-choice kind with a non-null,
                        // non-empty ManagedOptions list are reset. Other inputs keep their
                        // options.
                        if (displayInput.DisplayInputSource == DisplayInputSource.AppUser
                            && (displayInput.AppDataEntryKind == Shared.VMs.DataTypes.ApplicationDataEntryKind.MultipleChoice || displayInput.AppDataEntryKind == Shared.VMs.DataTypes.ApplicationDataEntryKind.SingleChoice)
                            && displayInput.ManagedOptions is not null)
                        {
                            if (displayInput.ManagedOptions.Any())
                            {
                                //Setup selection manager for NA
                                OptionGroup optionGroup = await DisplayInputsService.GetOptionsGroupAsyncFor(displayInput.Guid);

                                // The "NA" match is exact and case-sensitive. When the group has
                                // no such option, the ColumnName of a default-constructed option
                                // is used instead.
                                ApplicationOptionDto optionToMatch = optionGroup.AppOptions.FirstOrDefault(o => o.ColumnName.Equals("NA")) ?? new ApplicationOptionDto();

                                // For example, ManagedOptions ["Yes", "No"] becomes ["NA"] when
                                // the group holds an "NA" option. One service call is made per
                                // qualifying input, one after another.
                                displayInput.ManagedOptions = new List<string>() { optionToMatch.ColumnName };

                            }
                        }
                    }
                }
                else if(assocMeasure.EquipmentSearch is not null)
                {
                    // Same reset as the incentive branch, applied to equipment search inputs.
                    foreach (var displayInput in assocMeasure.EquipmentSearch.EquipmentSearchInputs)
                    {
                        if (displayInput.DisplayInputSource == DisplayInputSource.AppUser
                            && (displayInput.AppDataEntryKind == Shared.VMs.DataTypes.ApplicationDataEntryKind.MultipleChoice || displayInput.AppDataEntryKind == Shared.VMs.DataTypes.ApplicationDataEntryKind.SingleChoice)
                            && displayInput.ManagedOptions is not null)
                        {
                            if (displayInput.ManagedOptions.Any())
                            {
                                //Setup selection manager for NA
                                OptionGroup optionGroup = await DisplayInputsService.GetOptionsGroupAsyncFor(displayInput.Guid);

                                ApplicationOptionDto optionToMatch = optionGroup.AppOptions.FirstOrDefault(o => o.ColumnName.Equals("NA")) ?? new ApplicationOptionDto();

                                displayInput.ManagedOptions = new List<string>() { optionToMatch.ColumnName };
                            }
                        }
                    }
                }
            }
        }




        #region ordered elements
        /// <summary>
        /// Returns the selected incentive's inputs sorted by Index. When the project's LogicVersion
        /// equals 2.0 and a workflow instance exists, OverrideOrderIndex supplies the order
        /// instead. Decimal equality ignores scale, so 2.00M matches, while a null version never
        /// does.
        /// </summary>
        protected List<DisplayInputDto> OrderedDisplayInputs()
        {
            var display = SelectedIncentive?.IncentiveDisplayInputs.OrderBy(x => x.Index).ToList();
            return Project.LogicVersion == 2.0M && WorkflowInstance is not null ? OverrideOrderIndex(display, SelectedIncentive) : display ?? new();
        }
        protected List<DisplayInputDto> OrderedServiceDisplayInputs()
        {
            // Sorted by Index, leaving out any input whose Guid is the InputMappingId of a boolean
            // qualifier view model. For example, inputs A(1), B(2), C(3), with a boolean qualifier
            // mapped to B, give [A, C].
            return SelectedService?.IncentiveDisplayInputs.Where(di => !BooleanQualifiers.Any(q => q.QualifierDto.InputMappingId == di.Guid)).OrderBy(x => x.Index).ToList() ?? new();
        }

        protected List<DisplayInputDto> OrderedEquipmentDisplayInputs()
        {
            // Sorted copy of the equipment search inputs, or an empty list when no search is
            // selected.
            return SelectedEquipmentSearch?.EquipmentSearchInputs.OrderBy(x => x.Index).ToList() ?? new();
        }

        protected List<DisplayInputDto> OrderedSystemVariantDisplayInputs()
        {
            // Sorted copy of the system variant's inputs, or an empty list when no variant is set.
            return SystemVariant?.Inputs.OrderBy(x => x.Index).ToList() ?? new();
        }
        /// <summary>
        /// Gets the ordered uncategorized displayInputs.
        /// </summary>
        /// <returns></returns>
        protected List<DisplayInputDto> OrderedUncategorizedDisplayInputs()
        {
            // Each uncategorized qualifier is matched to the selected incentive's input whose Guid
            // equals its InputMappingId, and the matched inputs are returned in Index order.
            // First() throws InvalidOperationException when any qualifier has no such input,
            // including when no incentive is selected.
            var sortedQualifiers = new List<QualifierDto>();
            var display = SelectedIncentive?.IncentiveDisplayInputs.OrderBy(x => x.Index).ToList() ?? new();
            var sortedInputs = new List<DisplayInputDto>();
            // With no uncategorized qualifiers the result is an empty list.
            if (!(UncategorizedQualifierDtos is null))
            {
               // For example, q1 mapped to input B with Index 3 and q2 mapped to input A with
               // Index 1 give [A, B]. Two qualifiers mapped to one input put that input in the
               // result twice.
               sortedQualifiers = UncategorizedQualifierDtos.OrderBy(qualifier => 
                 display.First(
                        input => input.Guid == qualifier.InputMappingId).Index).ToList() ?? new();

                sortedInputs = sortedQualifiers.Select(orderedQualifier =>
                                                            (display.First(input => input.Guid == orderedQualifier.InputMappingId)))
                                                            .ToList() ?? new();
            }

            


            return sortedInputs;
        }
        #endregion




        #region outside inputs
        /// <summary>
        /// Gets the qualifierVm for a boolean input construction.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected QualifierViewModel? GetBooleanQualifier(DisplayInputDto displayInput)
        {
            // View-model lookup by the input's Guid, compared against the qualifier's Name rather
            // than the input's Name. The first match wins, and no match gives null.
            var booleanQualifier = BooleanQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return booleanQualifier;
        }
        /// <summary>
        /// Gets the enumerationQualifierVm for a displayInput.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected QualifierViewModel? GetEnumerationQualifier(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup as GetBooleanQualifier, over the enumeration view models.
            var enumerationQualifier = EnumerationQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return enumerationQualifier;
        }

        protected QualifierViewModel? GetStringQualifier(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup, over the string view models.
            var stringQualifier = StringQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return stringQualifier;
        }

        protected QualifierViewModel? GetNumberQualifier(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup, over the number view models.
            var numberQualifier = NumberQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return numberQualifier;
        }

        protected QualifierViewModel? GetDateQualifier(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup, over the date view models.
            var dateQualifier = DateQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return dateQualifier;
        }
        #endregion





        #region inside inputs

        /// <summary>
        /// Gets a boolean qualifier for given display input.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected ConstraintQualifierDto? GetBooleanQualifierFor(DisplayInputDto displayInput) => SelectedIncentive?.IncentiveQualifiers.Where(x => x.Qualifier.Name == displayInput.Name).FirstOrDefault();
        /// <summary>
        ///     Gets a enumeration qualifier for given display input.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected ConstraintQualifierDto? GetEnumerationQualifierFor(DisplayInputDto displayInput) => SelectedIncentive?.IncentiveQualifiers.Where(x => x.Qualifier.Name == displayInput.Name).FirstOrDefault();

        /// <summary>
        /// Gets the uncategorized boolean qualifiers for a display input (a boolean input that just lives as is, not a part of any constraint comparisons.
        /// </summary>
        protected QualifierDto? GetUncategorizedBooleanQualifierFor(DisplayInputDto displayInput) => UncategorizedQualifierDtos.FirstOrDefault(x => x.IsNonLogicInput && x.InputMappingId == displayInput.Guid);


        /// <summary>
        /// Gets a enumeration qualifier for given display input.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected QualifierDto? GetUncategorizedEnumerationQualifierFor(DisplayInputDto displayInput) => UncategorizedQualifierDtos.FirstOrDefault(x => x.InputMappingId == displayInput.Guid);

        /// <summary>
        /// Gets a boolean qualifier for given display input.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected QualifierDto? GetBooleanQualifierFor(DisplayInputDto displayInput, ConstraintBaseDto incentive)
        {
            // Searches only the given constraint's Qualifiers, matching InputMappingId to the
            // input's Guid. It returns the first match whatever its kind.
            return incentive.Qualifiers.FirstOrDefault(x => x.InputMappingId == displayInput.Guid);
        }
        /// <summary>
        ///     Gets a enumeration qualifier for given display input.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected QualifierDto? GetEnumerationQualifierFor(DisplayInputDto displayInput, ConstraintBaseDto incentive)
        {
            // Same lookup as the two-argument GetBooleanQualifierFor, with the same result for the
            // same arguments.
            return incentive.Qualifiers.FirstOrDefault(x => x.InputMappingId == displayInput.Guid);
        }

        /// <summary>
        /// Like GetUncategorizedEnumerationQualifierFor with the same arguments, but it also
        /// requires IsNonLogicInput.
        /// </summary>
        protected QualifierDto? GetUncategorizedBooleanQualifierFor(DisplayInputDto displayInput, ConstraintBaseDto  incentive) => incentive.Qualifiers.FirstOrDefault(x => x.IsNonLogicInput && x.InputMappingId == displayInput.Guid);


        /// <summary>
        /// Gets a enumeration qualifier for given display input.
        /// </summary>
        /// <param name="displayInput"></param>
        /// <returns></returns>
        protected QualifierDto? GetUncategorizedEnumerationQualifierFor(DisplayInputDto displayInput, ConstraintBaseDto incentive) => incentive.Qualifiers.FirstOrDefault(x => x.InputMappingId == displayInput.Guid);
        #endregion


        #region equipment


        protected QualifierViewModel? GetBooleanQualifierForEquipment(DisplayInputDto displayInput)
        {
            // Equipment lookups mirror the outside-input ones: Guid compared against view-model
            // Name, first match or null.
            var booleanQualifier = EquipmentBooleanQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return booleanQualifier;
        }

        protected QualifierViewModel? GetEnumerationQualifierForEquipment(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup over the equipment enumeration view models.
            var enumerationQualifier = EquipmentEnumerationQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return enumerationQualifier;
        }

        protected QualifierViewModel? GetStringQualifierForEquipment(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup over the equipment string view models.
            var stringQualifier = EquipmentStringQualifers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return stringQualifier;
        }

        protected QualifierViewModel? GetNumberQualifierForEquipment(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup over the equipment number view models.
            var numberQualifier = EquipmentNumberQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return numberQualifier;
        }

        protected QualifierViewModel? GetDateQualifierForEquipment(DisplayInputDto displayInput)
        {
            // Same Guid-to-Name lookup over the equipment date view models.
            var dateQualifier = EquipmentDateQualifiers.FirstOrDefault(x => x.Name == displayInput.Guid);
            return dateQualifier;
        }
        #endregion


        #region BooleanQualifiers
        /// <summary>
        /// Takes the first incentive qualifier whose name equals the input's Name and copies only
        /// the constraint entries whose key contains ".Inputs.". For example, "[X.Inputs.Size]" is
        /// kept and "[X.Result]" dropped. No incentive or no match gives an empty dictionary.
        /// </summary>
        protected Dictionary<string, List<string>> GetManagedOptionsForBooleans(DisplayInputDto displayInput) 
            => SelectedIncentive?.IncentiveQualifiers.Where(x => x.Qualifier.Name == displayInput.Name)
            .Select(x => x.Qualifier.ConstraintDictionary
            .Where(x => x.Key.Contains(".Inputs.")).ToDictionary(x => x.Key, x => x.Value)).FirstOrDefault() ?? new();

        /// <summary>
        /// Writes the new value into the view model. A null view model is ignored.
        /// </summary>
        protected void BooleanQualifierChanged(bool? newValue, QualifierViewModel? booleanQualifier)
        {
            if (booleanQualifier is not null)
            {
                booleanQualifier.Value = newValue;
            }
        }
        #endregion




        #region EnumQualifiers
        /// <summary>
        /// Unlike the boolean variant, this returns the matched qualifier's ConstraintDictionary
        /// object itself, unfiltered, so changes to the result change the qualifier.
        /// </summary>
        protected Dictionary<string, List<string>> GetManagedOptionsForEnumerations(DisplayInputDto displayInput)
            => SelectedIncentive?.IncentiveQualifiers
            .Where(x => x.Qualifier.Name == displayInput.Name)
            .Select(x => x.Qualifier.ConstraintDictionary)
            .FirstOrDefault() ?? new();

        /// <summary>
        /// Writes the chosen value into the view model. A null view model is ignored.
        /// </summary>
        protected void EnumerationQualifierChanged(string newValue, QualifierViewModel? enumerationQualifier) // When the displayInputs equal a qualifier name, we can use this method
        {
            if (enumerationQualifier is not null)
            {
                enumerationQualifier.Value = newValue;
            }
        }
        #endregion



        #region StringQualifers


        /// <summary>
        /// Same lookup as GetManagedOptionsForEnumerations, returning the qualifier's own
        /// dictionary without filtering.
        /// </summary>
        protected Dictionary<string, List<string>> GetManagedOptionsForStrings(DisplayInputDto displayInput)
            =>  SelectedIncentive?.IncentiveQualifiers
                .Where(x => x.Qualifier.Name == displayInput.Name)
                .Select(x => x.Qualifier.ConstraintDictionary)
                .FirstOrDefault() ?? new();

        /// <summary>
        /// Writes the text into the view model. A null view model is ignored.
        /// </summary>
        protected void StringQualifierChanged(string newValue, QualifierViewModel? stringQualifier)
        {
            if (stringQualifier is not null)
            {
                stringQualifier.Value = newValue;
            }
        }
        #endregion


        #region NumberQualifiers

        /// <summary>
        /// Writes the number, which may be null, into the view model. A null view model is ignored.
        /// </summary>
        protected void NumberQualifierChanged(decimal? value, QualifierViewModel? numberQualifier)
        {
            if (numberQualifier is not null)
            {
                numberQualifier.Value = value;
            }
        }


        #endregion



        #region DateQualifiers

        /// <summary>
        /// Same ".Inputs." key filter as GetManagedOptionsForBooleans, returned as a new
        /// dictionary.
        /// </summary>
        protected Dictionary<string, List<string>> ManagedOptionsForDateInputs(DisplayInputDto displayInput) =>
                            SelectedIncentive?.IncentiveQualifiers
                            .Where(x => x.Qualifier.Name == displayInput.Name)
                            .Select(x => x.Qualifier.ConstraintDictionary
                            .Where(x => x.Key.Contains(".Inputs.")).ToDictionary(x => x.Key, x => x.Value))
                            .FirstOrDefault() ?? new Dictionary<string, List<string>>();

        /// <summary>
        /// Writes the date, which may be null, into the view model. A null view model is ignored.
        /// </summary>
        protected void DateQualifierChanged(DateTime? value, QualifierViewModel? dateQualifier)
        {
            if (dateQualifier is not null)
            {
                dateQualifier.Value = value;
            }
        }

        #endregion

        #region Equipment Qualifier Changes
        /// <summary>
        /// Equipment handlers write straight into the view model, like their non-equipment
        /// counterparts.
        /// </summary>
        protected void EquipmentBooleanQualifierChanged(bool? newValue, QualifierViewModel? booleanQualifier)
        {
            if (booleanQualifier is not null)
            {
                booleanQualifier.Value = newValue;
            }
        }

        /// <summary>
        /// Writes the chosen value into the equipment view model. A null view model is ignored.
        /// </summary>
        protected void EquipmentEnumerationQualifierChanged(string newValue, QualifierViewModel? enumerationQualifier) // When the displayInputs equal a qualifier name, we can use this method
        {
            if (enumerationQualifier is not null)
            {
                enumerationQualifier.Value = newValue;
            }
        }



        /// <summary>
        /// Writes the text into the equipment view model. A null view model is ignored.
        /// </summary>
        protected void EquipmentStringQualifierChanged(string newValue, QualifierViewModel? stringQualifier)
        {
            if (stringQualifier is not null)
            {
                stringQualifier.Value = newValue;
            }
        }



        /// <summary>
        /// Writes the number into the equipment view model. A null view model is ignored.
        /// </summary>
        protected void EquipmentNumberQualifierChanged(decimal? value, QualifierViewModel? numberQualifier)
        {
            if (numberQualifier is not null)
            {
                numberQualifier.Value = value;
            }
        }
        #endregion








        /// <summary>
        /// Records the chosen value for the AppUser input displayInputOriginalGuid of the measure
        /// that owns it. A string value applies only to single- and multiple-choice inputs. Any
        /// other value is cast to List&lt;string&gt;, so a non-string, non-list value throws and
        /// is reported through NotificationService.
        /// </summary>
        protected async Task IncentiveSelectionChange(object value, string displayInputOriginalGuid)
        {
            // Both callbacks passed to CallProcedure reset IsBusy. Exceptions that reach this
            // method's catch are reported through NotificationService.
            IsBusy = true;
            try

            {

                await CallProcedure(async () =>
                {


                    if (StepVm is not null && value is not null)
                    {

                        // Makes sure the selection holder exists before it is written to. The
                        // value's text is passed in, but an existing holder stays untouched.
                        AddNonDefaultAppUserSelection(value.ToString());

                        if (StepVm.AppUserSelectionDto is not null)
                        { // Add selection and change to "locked" so it is not shown in the UI anymore.


                            // The owning measure is the first one whose IncentiveDisplayInputs
                            // hold an input with this Guid. The write below happens only when that
                            // measure also has an Incentive.
                            var matchingMeasure = StepVm.Measures.Where(m => m.IncentiveDisplayInputs.Any(di => di.Guid == displayInputOriginalGuid)).FirstOrDefault();

                            if (matchingMeasure is not null && matchingMeasure.Incentive is not null)
                            {
                                foreach (var displayInput in matchingMeasure.Incentive.IncentiveDisplayInputs)
                                {
                                    if (displayInput.DisplayInputSource == DisplayInputSource.AppUser && displayInput.Guid == displayInputOriginalGuid)
                                    {
                                        // An existing entry for the Guid is replaced. Otherwise
                                        // one is added. For example, "Blue" on a single-choice
                                        // input stores ["Blue"], while a List<string> value is
                                        // stored as that same list.
                                        if (StepVm.AppUserSelectionDto.Selections.ContainsKey(displayInput.Guid))
                                        {
                                            if (value is string)
                                            {
                                                switch (displayInput.AppDataEntryKind)
                                                {
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.MultipleChoice:
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.SingleChoice:
                                                        StepVm.AppUserSelectionDto.Selections[displayInput.Guid] = new List<string>() { value.ToString()! };
                                                        break;
                                                    // A string value on any other input kind leaves
                                                    // Selections unchanged.
                                                    default:
                                                        // leaving to be picked up by user to prior Change method
                                                        break;
                                                }

                                            }
                                            else
                                            {
                                                StepVm.AppUserSelectionDto.Selections[displayInput.Guid] = (List<string>)value;
                                            }
                                        }
                                        else
                                        {

                                            if (value is string)
                                            {
                                                switch (displayInput.AppDataEntryKind)
                                                {
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.MultipleChoice:
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.SingleChoice:
                                                        StepVm.AppUserSelectionDto.Selections.Add(displayInput.Guid, new List<string>() { value.ToString()! });
                                                        break;
                                                    default:
                                                        // leaving to be picked up by user to prior Change method
                                                        break;
                                                }

                                            }
                                            else
                                            {
                                                StepVm.AppUserSelectionDto.Selections.Add(displayInput.Guid, (List<string>)value);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }

                }, () => IsBusy = false, () => IsBusy = false);

                // Re-renders after CallProcedure returns, so the new selection shows.
                await InvokeAsync(() => StateHasChanged());
            }
            catch (Exception ex)
            {
                NotificationService.Notify(ex);
            }
        }

        /// <summary>
        /// Same rules as IncentiveSelectionChange, applied to equipment search inputs. This handler
        /// does not run through CallProcedure, so IsBusy is reset in its finally block.
        /// </summary>
        protected async Task EquipmentSelectionChange(object value, string displayInputOriginalGuid)
        {
            IsBusy = true;
            try

            {

                    // No CallProcedure wrapper here. The try/catch reports exceptions and the
                    // finally resets IsBusy.
                    if (StepVm is not null && value is not null)
                    {

                        AddNonDefaultAppUserSelection(value.ToString());

                        if (StepVm.AppUserSelectionDto is not null)
                        { // Add selection and change to "locked" so it is not shown in the UI anymore.


                            // The measure is found through its EquipmentSearchInputs, and the
                            // write requires a non-null EquipmentSearch on that measure.
                            var matchingMeasure = StepVm.Measures.Where(m => m.EquipmentSearchInputs.Any(di => di.Guid == displayInputOriginalGuid)).FirstOrDefault();

                            if (matchingMeasure is not null && matchingMeasure.EquipmentSearch is not null)
                            {
                                foreach (var displayInput in matchingMeasure.EquipmentSearch.EquipmentSearchInputs)
                                {
                                    if (displayInput.DisplayInputSource == DisplayInputSource.AppUser && displayInput.Guid == displayInputOriginalGuid)
                                    {
                                        // Replace-or-add by Guid, with the same string and list
                                        // rules as the incentive handler.
                                        if (StepVm.AppUserSelectionDto.Selections.ContainsKey(displayInput.Guid))
                                        {
                                            if (value is string)
                                            {
                                                switch (displayInput.AppDataEntryKind)
                                                {
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.MultipleChoice:
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.SingleChoice:
                                                        StepVm.AppUserSelectionDto.Selections[displayInput.Guid] = new List<string>() { value.ToString()! };
                                                        break;
                                                    default:
                                                        // leaving to be picked up by user to prior Change method
                                                        break;
                                                }

                                            }
                                            else
                                            {
                                                StepVm.AppUserSelectionDto.Selections[displayInput.Guid] = (List<string>)value;
                                            }
                                        }
                                        else
                                        {

                                            if (value is string)
                                            {
                                                switch (displayInput.AppDataEntryKind)
                                                {
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.MultipleChoice:
                                                    case Shared.VMs.DataTypes.ApplicationDataEntryKind.SingleChoice:
                                                        StepVm.AppUserSelectionDto.Selections.Add(displayInput.Guid, new List<string>() { value.ToString()! });
                                                        break;
                                                    default:
                                                        // leaving to be picked up by user to prior Change method
                                                        break;
                                                }

                                            }
                                            else
                                            {
                                                StepVm.AppUserSelectionDto.Selections.Add(displayInput.Guid, (List<string>)value);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }


                await InvokeAsync(() => StateHasChanged());
            }
            catch (Exception ex)
            {
                NotificationService.Notify(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Nothing happens when StepVm or the value is null, so the ordered-options backup is also
        /// left alone in that case.
        /// </summary>
        protected async Task ApplicationDataBooleanQualifierChanged(bool? @checked, DisplayInputDto displayInput, ConstraintBaseDto incentive)
        {
            if (StepVm is not null && @checked is not null)
            {

                
                // Any backed-up option ordering is put back and the backup cleared before the
                // qualifier changes.
                if(!(BackUpOrderedSelectionOptions is null))
                {
                    OrderedSelectionOptions = BackUpOrderedSelectionOptions;
                    BackUpOrderedSelectionOptions = null;
                }


                //Get Related Qualifier
                var relatedQualifier = GetBooleanQualifierFor(displayInput, incentive);

                if(relatedQualifier is not null)
                {
                    // Sets the first boolean entry of the qualifier mapped to this input. If that
                    // qualifier has no boolean entries, FirstOrDefault returns null and the
                    // assignment throws.
                    relatedQualifier.BooleanQualifiers.FirstOrDefault()!.Value = @checked;
                }


                await InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// String counterpart of the three-argument boolean handler, writing the first enumeration
        /// entry of the qualifier mapped to the input.
        /// </summary>
        protected async Task ApplicationDataStringQualifierChanged(string @checked, DisplayInputDto displayInput, ConstraintBaseDto incentive)
        {
            if (StepVm is not null && @checked is not null)
            {

                if (!(BackUpOrderedSelectionOptions is null))
                {
                    OrderedSelectionOptions = BackUpOrderedSelectionOptions;
                    BackUpOrderedSelectionOptions = null;
                }


                //Get Related Qualifier
                var relatedQualifier = GetEnumerationQualifierFor(displayInput, incentive);

                if (relatedQualifier is not null)
                {
                    // If the qualifier has no enumeration entries, FirstOrDefault returns null and
                    // the assignment throws.
                    relatedQualifier.EnumerationQualifiers.FirstOrDefault()!.Value = @checked;
                }
                await InvokeAsync(() => StateHasChanged());
            }
        }







        /// <summary>
        /// Overload without a constraint argument. The qualifier is found among the selected
        /// incentive's qualifiers by the input's Name, not its Guid.
        /// </summary>
        protected async Task ApplicationDataBooleanQualifierChanged(bool? @checked, DisplayInputDto displayInput)
        {
            if(StepVm is not null && @checked is not null)
            {

                if (!(BackUpOrderedSelectionOptions is null))
                {
                    OrderedSelectionOptions = BackUpOrderedSelectionOptions;
                    BackUpOrderedSelectionOptions = null;
                }

                //Get Related Qualifier
                var relatedQualifier = GetBooleanQualifierFor(displayInput);

                if (relatedQualifier is not null)
                {
                    // A null selected incentive or no name match gives null, and the value is then
                    // dropped.
                    relatedQualifier.BooleanQualifiers.FirstOrDefault()!.Value = @checked;
                }


                await InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// String counterpart, again matched by the input's Name in the selected incentive.
        /// </summary>
        protected async Task ApplicationDataStringQualifierChanged(string @checked, DisplayInputDto displayInput)
        {
            if (StepVm is not null && @checked is not null)
            {

                if (!(BackUpOrderedSelectionOptions is null))
                {
                    OrderedSelectionOptions = BackUpOrderedSelectionOptions;
                    BackUpOrderedSelectionOptions = null;
                }
                //Get Related Qualifier
                var relatedQualifier = GetEnumerationQualifierFor(displayInput);

                if (relatedQualifier is not null)
                {
                    relatedQualifier.EnumerationQualifiers.FirstOrDefault()!.Value = @checked;
                }

                await InvokeAsync(() => StateHasChanged());
            }
        }


        /// <summary>
        /// Equipment handlers leave OrderedSelectionOptions and its backup untouched and set the
        /// view model's Value directly.
        /// </summary>
        protected async Task ApplicationDataEquipmentBooleanQualifierChanged(bool? @checked, DisplayInputDto displayInput)
        {
            if (StepVm is not null && @checked is not null)
            {
                //Get Related Qualifier
                var relatedQualifier = GetBooleanQualifierForEquipment(displayInput);

                if (relatedQualifier is not null)
                {
                    relatedQualifier.Value = @checked;
                }


                await InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// The string value goes into the equipment enumeration view model found by the input's
        /// Guid.
        /// </summary>
        protected async Task ApplicationDataEquipmentStringQualifierChanged(string @checked, DisplayInputDto displayInput)
        {
            if (StepVm is not null && @checked is not null)
            {
                //Get Related Qualifier
                var relatedQualifier = GetEnumerationQualifierForEquipment(displayInput);

                if (relatedQualifier is not null)
                {
                    relatedQualifier.Value = @checked;
                }

                await InvokeAsync(() => StateHasChanged());
            }
        }



        /// <summary>
        /// Writes into the uncategorized qualifier DTO of the given constraint, matched by
        /// InputMappingId, rather than into a view model.
        /// </summary>
        protected async Task ApplicationDataStringQualifierChanged(string @checked, DisplayInputDto displayInput, ConstraintBaseDto incentive, QualifierViewModel stringQualifier)
        {
            if (StepVm is not null && @checked is not null)
            {


                if (!(BackUpOrderedSelectionOptions is null))
                {
                    OrderedSelectionOptions = BackUpOrderedSelectionOptions;
                    BackUpOrderedSelectionOptions = null;
                }
                //Get Related Qualifier
                var relatedQualifier = GetUncategorizedEnumerationQualifierFor(displayInput, incentive);

                if (relatedQualifier is not null)
                {
                    relatedQualifier.Value = (string)@checked;
                  
                }
                await InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// Writes into the qualifier that is both mapped to the input and marked IsNonLogicInput.
        /// The cast cannot fail because a null value was excluded above.
        /// </summary>
        protected async Task ApplicationDataBooleanQualifierChanged(bool? @checked, DisplayInputDto displayInput, ConstraintBaseDto incentive, QualifierViewModel booleanQualifier)
        {
            if (StepVm is not null && @checked is not null)
            {


                if (!(BackUpOrderedSelectionOptions is null))
                {
                    OrderedSelectionOptions = BackUpOrderedSelectionOptions;
                    BackUpOrderedSelectionOptions = null;
                }


                //Get Related Qualifier
                var relatedQualifier = GetUncategorizedBooleanQualifierFor(displayInput, incentive);

                if (relatedQualifier is not null)
                {
                    relatedQualifier.Value = (bool)@checked;
                }


                await InvokeAsync(() => StateHasChanged());
            }
        }




        /// <summary>
        /// Builds selectable option entries for an AppUser input, in the order of its
        /// ManagedOptions. Only options in the server ordering list under the key
        /// "[&lt;AppUserConstraintTarget&gt;.&lt;input Name&gt;]" are kept. With
        /// OrderedSelectionOptions null, or no entry under that key, the result is empty.
        /// </summary>
        protected List<DisplayInputDto> AvailableManagedOptionsList(DisplayInputDto displayInput, IEnumerable<string> currentValues)
        {
            var managedOptions = displayInput.ManagedOptions;
            var allDisplayInputOptions = OrderedSelectionOptions is not null ? OrderedSelectionOptions.Where(di => di.Key == $"[{ConstraintConst.AppUserConstraintTarget}.{displayInput.Name}]").FirstOrDefault() : new();
            var managedOptionList = new List<DisplayInputDto>();
            var currentSelections = new List<string>();


            // Selections already made for this input's Code are read from CurrentSelections. An
            // input with no Code compares against an empty list.
            if (displayInput.Code is not null)
            {
                if (CurrentSelections.ContainsKey(displayInput.Code))
                {
                    currentSelections = CurrentSelections[displayInput.Code];
                }
            }


            foreach (var managedOption in managedOptions ?? new List<string>())
            {
                // Empty option names and options absent from the ordering list are skipped.
                // Duplicate names in ManagedOptions give duplicate entries.
                if (OrderedSelectionOptions is not null && !string.IsNullOrEmpty(managedOption) && allDisplayInputOptions.Value is not null && allDisplayInputOptions.Value.Contains(managedOption))
                {
                    // An option is disabled when it is among this input's current selections but
                    // not among currentValues. For example, with managed options ["A", "B", "C"],
                    // the ordering list ["A", "B"], current selections ["B"] and currentValues [],
                    // the result is A enabled and B disabled, and C is left out.
                    managedOptionList.Add(new()
                    {
                        Name = managedOption,
                        Display = new() { Title = managedOption },
                        Disabled = !currentValues.Contains(managedOption) && currentSelections.Contains(managedOption)
                    });
                }
            }
            return managedOptionList;
        }


        /// <summary>
        /// Fetches a document record, posts the response content to the proxy under a record-based
        /// file reference, then asks the browser to save the proxy's file by name.
        /// </summary>
        private async Task DownloadDocument(Guid recordId)
        {
            IsBusy = true;
            ErrorMessage = "";

            await CallProcedure(async () =>
            {
                var uri = ApiUriManager.GetApiUri($"document/remote/download/{recordId.ToString()}", true, false);

                var response = await Http.GetAsync(uri);

                if (response is not null && response.IsSuccessStatusCode)
                {

                    // The body is read as JSON first, and the same response content is then read
                    // as a stream for the proxy post.
                    var document = await response.Content.ReadFromJsonAsync<MultiDocumentRecordDto>();

                    if (document is not null)
                    {
                        // Id and extension are joined with no separator added. For example, Id
                        // "r1" with extension ".pdf" gives "/records/r1.pdf".
                        var fileReference = $"/records/{document.Id}{document.DocumentExtension}";
                        var content = new StreamContent(await response.Content.ReadAsStreamAsync());


                        var uriForContent = ApiUriManager.GetApiUri($"document/remote/proxy?fileReference={fileReference}", true, false);

                        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                        if (document is not null)
                        {
                            var resp = await Http.PostAsync(uriForContent, content);

                            // The browser save starts whenever a response object came back,
                            // whatever its status code. It uses JSRuntime with the null-forgiving
                            // operator.
                            if (resp is not null)
                            {
                                await Utilities.SaveAs(JSRuntime!, ApiUriManager.GetApiUri($"document/remote/proxy?fileName={document.DocumentName}", true, false).ToString());
                            }
                            // IsBusy is also cleared here, inside the body, besides the two
                            // CallProcedure callbacks.
                            IsBusy = false;
                        }
                    }
                }

            }, () => IsBusy = false, () => IsBusy = false);
        }


        protected async Task LoadCheckConditionText()
        {
            try

            {

                ErrorMessage = "";

                await CallProcedure(async () =>
                {

                    // A null LogicVersion is sent as 1.0, and a null SelectedIncentive leaves
                    // incentiveGuid empty in the query. Project is dereferenced directly.
                    var uri = ApiUriManager.GetApiUri($"Project/settings/incentive-flow/customer-quali/can-check?incentiveGuid={SelectedIncentive?.Guid}&projectId={Project.Id}&version={Project.LogicVersion ?? 1.0M}");

                    var response = await Http.GetAsync(uri);

                    if (response is not null && response.IsSuccessStatusCode)
                    {
                        var conditionText = await response.Content.ReadFromJsonAsync<string>();


                    }


            }, () => IsBusy = false, () => IsBusy = false);

        }
            catch (Exception ex)
        {
            NotificationService.Notify(ex);
        }

    }//LoadCheckConditionText


    private async Task CheckIncentiveConditions()
    {
        IsBusy = true;
        ErrorMessage = "";
        await CallProcedure(async () =>
        {
            var uri = ApiUriManager.GetApiUri($"Project/settings/incentive-flow/customer-quali/can-check?incentiveGuid={SelectedIncentive?.Guid}&projectId={Project.Id}&version={Project.LogicVersion ?? 1.0M}");



        }, () => IsBusy = false, () => IsBusy = false);

    }//CheckIncentiveConditions




    #region HelpText

    /// <summary>
    /// Posts the current ordered inputs and keeps the previous IncentiveHelpText when the call
    /// fails or the body is null. IsBusy is not set on entry, but both callbacks reset it.
    /// </summary>
    private async Task LoadIncentiveHelpText()
        {
            ErrorMessage = "";

            await CallProcedure(async () =>
            {

                var uri = ApiUriManager.GetApiUri($"Project/Settings/IncentiveHelpText?guid={SelectedIncentive?.Guid}");

                // The request body is the result of OrderedDisplayInputs, so it follows the
                // LogicVersion 2.0 ordering rule where that applies.
                var response = await Http.PostAsJsonAsync(uri, OrderedDisplayInputs());

                if (response is not null && response.IsSuccessStatusCode)
                {
                    var incentiveHelpText = await response.Content.ReadFromJsonAsync<IncentiveHelpTextDto>();

                    if (incentiveHelpText is not null)
                    {
                        IncentiveHelpText = incentiveHelpText;
                    }
                }
            }, () => IsBusy = false, () => IsBusy = false);
        }

        /// <summary>
        /// Loads the help text for one input and, when that input is mapped to a ServerFile
        /// uncategorized qualifier, opens the document upload with a new view model for it.
        /// </summary>
        private async Task LoadIncentiveInputHelpText(DisplayInputDto displayInput)
        {
            ErrorMessage = "";

            await CallProcedure(async () =>
            {

                var uri = ApiUriManager.GetApiUri($"Project/Settings/IncentiveHelpText/InputText?inputFieldName={displayInput.Name}&incentiveGuid={SelectedIncentive?.Guid}");


                var response = await Http.PostAsJsonAsync(uri, OrderedDisplayInputs());

                if (response is not null && response.IsSuccessStatusCode)
                {
                    var inputHelpText = await response.Content.ReadFromJsonAsync<string>();

                    // An empty or null reply keeps the previous IncentiveInputHelpText.
                    if (!string.IsNullOrEmpty(inputHelpText))
                    {
                        IncentiveInputHelpText = inputHelpText;
                    }

                    // Every matching qualifier replaces SelectedQualifierVM in turn, so when
                    // several match, the last one is kept.
                    foreach (var coreInput in UncategorizedQualifierDtos)
                    {
                        if (SelectedIncentive is not null && coreInput.InputMappingId == displayInput.Guid && coreInput.DataType == Shared.VMs.DataTypes.ApplicationDataEntryKind.ServerFile)
                        {
                            IsDocumentUploadVisible = true;
                            SelectedIncentive = SelectedIncentive;
                            SelectedQualifierVM = new(coreInput);
                        }
                    }
                }
            }, () => IsBusy = false, () => IsBusy = false);
        }

        /// <summary>
        /// Constraint help text for one input. Unlike LoadIncentiveInputHelpText, the upload opens
        /// for any uncategorized qualifier mapped to the input, whatever its data type.
        /// </summary>
        private async Task LoadIncentiveConstraintHelpText(DisplayInputDto displayInput)
        {
            ErrorMessage = "";

            await CallProcedure(async () =>
            {

                var uri = ApiUriManager.GetApiUri($"Project/Settings/IncentiveHelpText/ConstraintText?inputFieldName={displayInput.Name}&incentiveGuid={SelectedIncentive?.Guid}");



                var response = await Http.PostAsJsonAsync(uri, OrderedDisplayInputs());

                if (response is not null && response.IsSuccessStatusCode)
                {
                    var inputHelpText = await response.Content.ReadFromJsonAsync<string>();

                    if (!string.IsNullOrEmpty(inputHelpText))
                    {
                        IncentiveInputHelpText = inputHelpText;
                    }
                    // When several qualifiers match, the last one ends up in SelectedQualifierVM.
                    // With a null SelectedIncentive, none match.
                    foreach (var coreInput in UncategorizedQualifierDtos)
                    {
                        if (SelectedIncentive is not null && coreInput.InputMappingId == displayInput.Guid)
                        {

                            IsDocumentUploadVisible = true;
                            SelectedIncentive = SelectedIncentive;
                            SelectedQualifierVM = new(coreInput);
                        }
                    }
                }
            }, () => IsBusy = false, () => IsBusy = false);
        }

        #endregion
    }
}
