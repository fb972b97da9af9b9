/*
 * Builds the list of applications a project can pick and prepares the measure cards shown with
 * them. The SelectApplicationStepViewModel overload of FilterApplications acts only when the step
 * has application details and applicationStepValidated is set. It then takes one of three routes:
 * trade-ally channels go to the measure-based overload, which fills selectedMeasures and adds no
 * application records; other utility-account setups match each version's account types against the
 * customer eligibility step; everything else matches versions by transaction type. SaveResultData
 * copies form inputs for select-application or form steps.
 */
#pragma warning disable CS8618
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

public partial class ProjectBuilderV2: ComponentBase
{
    /// <summary>
    /// Wraps each potential opportunity from the API in a view model, in the order the API returns
    /// them; an empty result gives an empty list.
    /// </summary>
    protected async Task<List<OpportunityViewModel>> BindAllQualifiedOpportunities()
    {
        var opportunities = new List<OpportunityViewModel>();

        (await _projectBuilderApi.GetPotentialOpportunities()).ForEach(x =>
        {
            opportunities.Add(new OpportunityViewModel(x));
        });

        return opportunities;
    }

    private void CustomizeMeasureCardHeader(MeasureViewModel measure)
    {
        // When no qualified opportunity has the measure's guid, opportunity is null, the `??
        // false` below rejects every qualifier and the measure ends up with an empty qualifier
        // list.
        var opportunity = measureBuilderVM.QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid);

        var qualifiers = new List<QualifierViewModel>();

        measure._model.Qualifiers.ForEach(x => {
            // Name matching here is exact and case-sensitive; a kept qualifier is paired with the
            // first opportunity input of that name.
            if(opportunity?.ProjectOpportunityInputs.Any(y => y.Name == x.Name) ?? false)
            {
                qualifiers.Add(new(x, opportunity.ProjectOpportunityInputs.First(y => y.Name == x.Name)));
            }
        });

        if (appStepVM != null)
        {
            measure.IncentiveQualifier.Qualifiers.ForEach(x =>
            {
                if (opportunity != null)
                {
                    var inputDefinition = appStepVM.ApplicationDetails.IncentiveTemplates.FirstOrDefault(y => y.Id == measure.IncentiveQualifier.Id);
                    // An incentive qualifier is updated only if the template has an input whose
                    // name matches its Name or FriendlyName ignoring case, and the opportunity
                    // displays an input with its mapping guid; otherwise IsNonLogicInput keeps its
                    // current value.
                    if (inputDefinition?.IncentiveInputs.FirstOrDefault(y => y.Name.ToLower() == x.Name?.ToLower() || y.Name.ToLower() == x.FriendlyName?.ToLower()) != null &&
                       opportunity.DisplayInputs.FirstOrDefault(y => y.Guid == x.InputMappingId) != null)
                    {
                        x.IsNonLogicInput = inputDefinition.IncentiveInputs.First(y => y.Name.ToLower() == x.Name?.ToLower() || y.Name.ToLower() == x.FriendlyName?.ToLower()).NotUsedForIncentiveLogic;
                    }
                }
            });
        }
        measure.Qualifiers = qualifiers;
        // This appends without clearing, so customizing the same measure twice puts it in
        // selectedMeasures twice.
        selectedMeasures.Add(measure);
    }
    
    #region Application Steps
    public async Task SaveResultData(ProcessStepViewModel step)
    {
        // A select-application step saves its inputs only after validation.
        if(step is SelectApplicationStepViewModel selectApplicationStepViewModel && applicationStepValidated)
        {
            AssignComponentInputValues(selectApplicationStepViewModel.FormComponents);
        }
        else if (step is FormStepViewModel formStepData)
        {
            AssignComponentInputValues(formStepData.FormComponents);
        }
    }
    
    private void FilterApplicationsUsingCustomerUtilityAccount(
    List<ApplicationVersionDto> applications, 
    ProcessStepViewModel customerStepVM, 
    SelectApplicationStepViewModel selectAppVM)
    {
        applications.ForEach(x => {

            // customerStepVM must be a CustomerEligibilityStepViewModel or this cast throws; the
            // caller finds it with a type test.
            var eligibilityStep = (CustomerEligibilityStepViewModel)customerStepVM;

            // A version qualifies when any of its account types equals the customer's: with types
            // 1 and 3 and a customer type of 3 it is added, with a customer type of 2 it is not.
            if (x.UtilityAccountTypes.Any(y => y.UtilityAccountType == eligibilityStep.UtilityAccountTypeId))
            {
                selectAppVM.QualifiedApplicationRecords.Add(new AvailableApplicationViewModel()
                {
                    ApplicationId = x.ApplicationId,
                    Description = x.Name
                });
            }
        });
    }

    private void FilterApplicationsUsingTransactionType(SelectApplicationStepViewModel? selectAppVM)
    {
        var applications = new List<ApplicationVersionDto>();

        // A version qualifies when CheckTransactionType accepts at least one of its transaction
        // types.
        selectAppVM.ApplicationDetails.Versions
            .Where(x => x.TransactionTypes.Any(CheckTransactionType))
            .ToList().ForEach(x => {
                applications.Add(x);
            });

        applications.ForEach(x => {
            selectAppVM.QualifiedApplicationRecords.Add(new AvailableApplicationViewModel()
            {
                ApplicationId = x.ApplicationId,
                Description = x.Name
            });
        });
    }
    
    #endregion
    private void FilterApplications(SelectApplicationStepViewModel appStepVM)
    {
        if (appStepVM.ApplicationDetails != null)
        {
            if(applicationStepValidated)
            {
                if(AreApplicationsConfiguredForUtilityAccounts && Channel != null)
                {
                    if(Channel.TransactionType == TransactionTypeEnum.Trade_Ally)
                    {
                        FilterApplications(measureBuilderVM, appStepVM);
                    }
                    else
                    {
                        // First throws when the step list has no customer eligibility step.
                        var customerStepVM = Steps.First(x => x is CustomerEligibilityStepViewModel);
                        FilterApplicationsUsingCustomerUtilityAccount(
                            appStepVM.ApplicationDetails.Versions, 
                            customerStepVM, 
                            appStepVM);
                    }
                }
                else
                {
                    FilterApplicationsUsingTransactionType(appStepVM);
                }
            }
        }
    }
    

    protected void FilterApplications(
        MeasureBuilderStepViewModel measureBuilderVM,
        SelectApplicationStepViewModel appStepVM)
    {
        var measures = new List<MeasureViewModel>();
        // The list is replaced before the loop, so measures added by earlier calls are dropped,
        // unlike CustomizeMeasureCardHeader, which only appends.
        selectedMeasures = new List<MeasureViewModel>();

        measureBuilderVM._measures.Value.ForEach(x => {
            // The card title is the linked opportunity's name, null when the guid matches none, or
            // the channel's dynamic incentive label when the measure has no opportunity; Channel
            // is only read in that last case.
            measures.Add(new MeasureViewModel(
                x,
                !string.IsNullOrEmpty(x.ProductOpportunityGuid) ?
                    measureBuilderVM.QualifiedOpportunities.FirstOrDefault(y => y.Guid == x.ProductOpportunityGuid)?.Name :
                    DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "incentiveLabel")

                )
            {
                IsComplete = false
            });
        });
            

        // The lambda contains no await, so every measure is handled in order before the method
        // returns.
        measures.ForEach(async measure =>
        {
            // Qualifiers are shown only for measures tied to an opportunity.
            measure.IsQualifiersVisible = !string.IsNullOrEmpty(measure.ProductOpportunityGuid);

            var opportunity = measureBuilderVM.QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid);

            var qualifiers = new List<QualifierViewModel>();

            measure._model.Qualifiers.ForEach(x => {
                if (opportunity?.ProjectOpportunityInputs.Any(y => y.Name == x.Name) ?? false)
                {
                    qualifiers.Add(new(x, opportunity.ProjectOpportunityInputs.First(y => y.Name == x.Name)));
                }
            });

            if (appStepVM != null)
            {
                measure.IncentiveQualifier.Qualifiers.ForEach(x =>
                {
                    if (opportunity != null)
                    {
                        var inputDefinition = appStepVM.ApplicationDetails.IncentiveTemplates.FirstOrDefault(y=>y.Id == measure.IncentiveQualifier.Id);
                        // This matches template inputs by Name alone, where
                        // CustomizeMeasureCardHeader also accepts FriendlyName.
                        if (inputDefinition?.IncentiveInputs.FirstOrDefault(y => y.Name.ToLower() == x.Name.ToLower()) != null &&
                           opportunity.DisplayInputs.FirstOrDefault(y => y.Guid == x.InputMappingId) != null)
                        {
                            x.IsNonLogicInput = inputDefinition.IncentiveInputs.First(y => y.Name.ToLower() == x.Name.ToLower()).NotUsedForIncentiveLogic;
                        }
                    }
                });
            }

            measure.Qualifiers = qualifiers;
            selectedMeasures.Add(measure);
        });

    }
}
