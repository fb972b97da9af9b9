/*
 * Sets up the project builder page. If the channel's V2 workflow is off, it redirects to the card
 * builder. Otherwise it works out whether the user is a guest, a firm member or a channel admin,
 * then picks the current workflow process and step and builds the step view models. For a new
 * submittal it starts from the first process by execution order; for an existing one it resumes
 * from the submittal loaded by id. A failed process-access check ends set-up early with loading
 * cleared, and any exception turns into a configuration error message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using Action = System.Action;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2
    {
        protected override async Task OnInitializedAsync()
        {
            // The whole URI is lowercased before the replace, so the redirect target is lowercase
            // as well.
            if (!Channel.WorkflowV2Enabled) NavigationManager.NavigateTo(NavigationManager.Uri.ToLower().Replace("projectbuilderv2", "projectbuildercards"));
            else
            {
                IsLoading = true;
                try
                {
                    // The cast assumes the registered provider is a CustomAuthStateProvider; if it
                    // is not, the cast throws and the catch below reports a configuration error.
                    var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();
                    IsGuest = ChannelAuthorization.IsGuest(authState.User);
                    IsFirmMember = ChannelAuthorization.IsFirmMember(authState.User, Channel.Id, Firm?.ChannelFirmId);
                    IsChannelAdmin = ChannelAuthorization.IsChannelMemberWithRole(authState.User, Channel.Id, new List<string>() { ChannelUserRoleType.Admin.ToString() });
                    if (!IsGuest)
                    {
                        // Signed-in users must be firm members to get access, while guests are
                        // always given access.
                        UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel.Id, ChannelUserRoleType.Read);
                        HasAccess = IsFirmMember;
                    }
                    else
                    {
                        HasAccess = IsGuest;
                    }

                    if (string.IsNullOrEmpty(SubmittalId))
                    {
                        // First() throws when no processes or no steps are configured, and the
                        // catch turns that into the configuration error.
                        CurrentWorkflowProcess = Channel.ProjectWorkflow.Processes.OrderBy(x => x.ExecutionOrder).First();
                        CurrentProcessStepId = CurrentWorkflowProcess.ProcessSteps.First().Id;

                        // Access is checked only after the process and step are chosen; returning
                        // here leaves SubmittalDto unassigned.
                        if (!UserHasAccessToProcess())
                        {
                            IsLoading = false;
                            return;
                        }

                        var claims = authState.User.Claims;
                        var userId = claims.SingleOrDefault(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value;
                        // The test-mode prompt is shown only when the build style asks for it and
                        // the user holds the Admin or Content role in this channel.
                        if (Channel.ProjectBuildStyle.ShowTestModePrompt && ChannelAuthorization.IsChannelMemberWithRole(authState.User, Channel.Id, new List<string>() { ChannelUserRoleType.Admin.ToString(), ChannelUserRoleType.Content.ToString() }))
                        {
                            IsConfirmTestModeDialogVisible = true;
                        }

                        SubmittalDto = new SubmittalDto();
                        await BuildNewProcessStepVMs(CurrentWorkflowProcess);
                    }
                    else
                    {
                        SubmittalDto = await APIClient.WorkflowGetRefreshedSubmittal(SubmittalId);
                        // When the submittal fails the editable expression, the URI is lowercased
                        // and "projectbuilderv2" is replaced with "ProjectSummary" for navigation;
                        // the code below still runs.
                        if (SubmittalDto != null && !SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(Channel.SubmittalEditableQualifyingExpression, SubmittalDto))
                            NavigationManager.NavigateTo(NavigationManager.Uri.ToLower().Replace("projectbuilderv2", "ProjectSummary"));
                        if (SubmittalDto != null)
                        {
                            // A stored process id that matches no configured process gives null,
                            // which falls back to the first process by execution order.
                            CurrentWorkflowProcess = Channel.ProjectWorkflow.Processes.FirstOrDefault(x => x.Id == SubmittalDto.CurrentWorkflowProcess);

                            if (CurrentWorkflowProcess == null)
                            {
                                if (!UserHasAccessToProcess())
                                {
                                    IsLoading = false;
                                    return;
                                }

                                CurrentWorkflowProcess = Channel.ProjectWorkflow.Processes.OrderBy(x => x.ExecutionOrder).First();
                                CurrentProcessStepId = CurrentWorkflowProcess.ProcessSteps.First().Id;
                                if (CurrentWorkflowProcess != null)
                                    await BuildNewProcessStepVMs(CurrentWorkflowProcess);
                            }
                            else
                            {
                                // An empty stored step falls back to the process's first step.
                                CurrentProcessStepId = string.IsNullOrEmpty(SubmittalDto.CurrentProcessStep) ? CurrentWorkflowProcess?.ProcessSteps.First().Id : SubmittalDto.CurrentProcessStep;

                                if (!UserHasAccessToProcess())
                                {
                                    IsLoading = false;
                                    return;
                                }

                                await BuildExistingProcessStepVMs();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    ConfigurationError = "Workflow processes have not been configured or you do not have permission to view it.";
                }

                // This line also runs after the catch, so loading is cleared even when set-up
                // fails.
                IsLoading = false;
            }
        }
    }

    #region Partial class

    public partial class ProjectBuilderV2
    {
        /// <summary>
        /// Reads the opportunity, appStepVM and measure fields. The template is matched by the
        /// measure's qualifier id, and the input by a case-insensitive match on the qualifier's
        /// Name or FriendlyName. The flag is set only when the template and input are found and the
        /// opportunity displays an input whose Guid equals InputMappingId; otherwise x is left
        /// unchanged.
        /// </summary>
        private void PopulateQualifierVariables(QualifierDto x)
        {
            if (opportunity != null)
            {
                var incentiveTemplate = appStepVM.ApplicationDetails.IncentiveTemplates.FirstOrDefault(y => y.Id == measure.IncentiveQualifier.Id);
                var customProps = incentiveTemplate?.IncentiveInputs.FirstOrDefault(y => y.Name.ToLower() == x.Name?.ToLower() || y.Name.ToLower() == x.FriendlyName?.ToLower());
                if (incentiveTemplate != null && customProps != null && opportunity.DisplayInputs.FirstOrDefault(y => y.Guid == x.InputMappingId) != null)
                {
                    // This repeats the customProps lookup; because customProps is non-null here,
                    // First() finds a match.
                    x.IsNonLogicInput = incentiveTemplate.IncentiveInputs.First(y => y.Name.ToLower() == x.Name?.ToLower() || y.Name.ToLower() == x.FriendlyName?.ToLower()).NotUsedForIncentiveLogic;
                }
            }

        }
    }

    #endregion
}
