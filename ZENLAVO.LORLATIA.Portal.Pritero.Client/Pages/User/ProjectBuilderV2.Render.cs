/*
 * Builds this page's render tree by hand with RenderTreeBuilder. It wraps everything in an
 * AuthorizeView that checks the CanBuildProject policy against AuthorizationResourceContext, and
 * it always emits a page-level style block after it. Authorized users see a loading overlay, an
 * error message, or a Telerik wizard. The wizard has one step per visible process view model, and
 * each step hosts a component chosen by the view model's runtime type. Every step component gets
 * the same shared state: ProcessStepVMs, SubmittalDto, Channel, APIClient and
 * SelectedInputOptionSubsets. Their Refresh and Update callbacks flow back into handlers on this
 * partial class, and IsSmall, set by a media query, feeds both the CSS and the eligibility step.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using System.Linq;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using BlazorInputFile;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

#nullable enable
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2 : ComponentBase
    {
        /// <summary>
        /// Sequence numbers are constants tied to each source position, and Blazor's diff matches
        /// frames by them between renders. Reusing a number for a different frame, or making one
        /// depend on data, breaks that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Policy", "CanBuildProject");
            builder.AddAttribute(2, "Resource", (object)AuthorizationResourceContext);
            // The authentication state passed in is not used. The authorized branch always
            // delegates to BuildAuthorizedContent, which does its own HasAccess and configuration
            // checks.
            builder.AddAttribute(3, "Authorized", (RenderFragment<AuthenticationState>)(auth => BuildAuthorizedContent));
            builder.AddAttribute(163, "NotAuthorized", (RenderFragment<AuthenticationState>)(auth => content =>
            {
                content.AddMarkupContent(164, "\r\n    You are not authorized to access this resource.\r\n  ");
            }));
            builder.CloseComponent();
            // The style element sits outside the AuthorizeView, so it is emitted whether or not
            // the policy succeeds.
            builder.AddMarkupContent(165, "\r\n\r\n");

            builder.OpenElement(166, "style");
            builder.AddMarkupContent(167,
                "\r\n  .button-margin {\r\n    margin-right: 5px;\r\n  }\r\n\r\n" +
                "  .disabled-stepper .k-stepper {\r\n    pointer-events: none;\r\n  }\r\n\r\n" +
                "  .input-margin-left {\r\n    margin-left: 5px;\r\n  }\r\n\r\n" +
                "  .input-margin-bottom {\r\n    margin-bottom: 5px;\r\n  }\r\n\r\n" +
                "  .error-status {\r\n    background-color: #fff;\r\n    border-color: #fff;\r\n    color: #B30000;\r\n    margin-left: 10px;\r\n  }\r\n\r\n" +
                "  .form-error {\r\n    color: #dc3545;\r\n    display: flex;\r\n    font-size: .75rem;\r\n    font-style: normal;\r\n  }\r\n\r\n" +
                "  .k-wizard-content {\r\n    padding: 5px;\r\n  }\r\n\r\n" +
                "  .k-step-list-horizontal .k-step-link {\r\n    margin: auto;\r\n    max-width: 20em;\r\n    flex-direction: column\r\n  }\r\n\r\n" +
                "  .k-stepper .k-step-label .k-step-text {\r\n    max-width: calc(10em - 16px + 2rem);\r\n    flex-grow: 1;\r\n    white-space: nowrap;\r\n    text-overflow: ellipsis;\r\n    overflow: hidden;\r\n    width: 80rem;\r\n  }\r\n\r\n" +
                "  .measure-list-max-height {\r\n  ");
            builder.AddContent(168, IsSmall ? "max-height: 400px;" : "max-height: 700px;");
            builder.AddMarkupContent(169,
                "\r\n  }\r\n\r\n" +
                "  .row-margin {\r\n    margin-left: 0;\r\n    margin-right: 0;\r\n  }\r\n\r\n" +
                "  .successful-status {\r\n    background-color: #fff;\r\n    border-color: #fff;\r\n    color: #448529;\r\n    margin-left: 10px;\r\n  }\r\n\r\n" +
                "  .zipcode-card-border {\r\n    border-top: none;\r\n    margin-top: -10px;\r\n  }\r\n");
            builder.CloseElement();
        }

        private void BuildAuthorizedContent(RenderTreeBuilder builder)
        {
            // While IsLoading is true, only the overlay and the test-mode dialog are rendered. The
            // media query, the errors and the wizard appear once loading ends.
            if (!IsLoading)
            {
                // IsSmall changes only through this callback, so its value depends on this
                // component being rendered after loading.
                builder.OpenComponent<TelerikMediaQuery>(4);
                builder.AddAttribute(5, "Media", "(max-width: 650px)");
                builder.AddAttribute(6, "OnChange", EventCallback.Factory.Create<bool>(this, (bool changed) => { IsSmall = changed; }));
                builder.CloseComponent();

                // The checks run in priority order. A configuration error hides everything else,
                // then a failed HasAccess check, and the wizard appears only when
                // CurrentWorkflowProcess is set. If none applies, nothing but the dialog is shown.
                if (!string.IsNullOrEmpty(ConfigurationError))
                {
                    builder.OpenElement(7, "span");
                    builder.AddAttribute(8, "style", "color: red;");
                    builder.AddContent(9, ConfigurationError);
                    builder.CloseElement();
                }
                else if (!HasAccess)
                {
                    builder.AddMarkupContent(10, "<span style=\"color: red;\">You are not authorized to access this resource.</span>");
                }
                else if (CurrentWorkflowProcess != null)
                {
                    builder.OpenElement(11, "h1");
                    builder.AddAttribute(12, "class", "text-center");
                    // The heading is not read from CurrentWorkflowProcess itself. It comes from
                    // the process in Channel.ProjectWorkflow.Processes whose Id matches it.
                    builder.AddContent(13, Channel.ProjectWorkflow.Processes.FirstOrDefault(x => x.Id == CurrentWorkflowProcess.Id).DisplayTitle);
                    builder.CloseElement();
                    builder.AddMarkupContent(14, "\r\n          ");

                    builder.OpenComponent<TelerikWizard>(15);
                    builder.AddAttribute(16, "Value", WizardIndex);
                    // WizardIndex is two-way bound, so a step change made in the wizard is written
                    // back and survives re-renders.
                    builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { WizardIndex = value; }));
                    builder.AddAttribute(18, "WizardSettings", (RenderFragment)(settings =>
                    {
                        settings.OpenComponent<WizardStepperSettings>(19);
                        // Non-linear mode lets the user jump to any step that is not disabled,
                        // without passing through the steps in between.
                        settings.AddAttribute(20, "Linear", false);
                        settings.CloseComponent();
                    }));
                    builder.AddAttribute(21, "WizardSteps", (RenderFragment)BuildWizardSteps);
                    // The int context the wizard supplies is ignored, so BuildWizardButtons
                    // renders the same buttons for every step.
                    builder.AddAttribute(91, "WizardButtons", (RenderFragment<int>)(context => BuildWizardButtons));
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.OpenElement(153, "div");
                // The overlay starts at the configured header height so the header stays visible.
                // A z-index of 9999 puts it above the rest of the page.
                builder.AddAttribute(154, "style", "position: fixed; height: 100%; width: 100%; top:" + Channel.GlobalStyle.HeaderHeight.ToString() + "; left: 0; background: white; z-index: 9999;");
                builder.AddMarkupContent(155, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n          <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
                builder.CloseElement();
            }

            // The dialog is rendered in every branch, including while loading. Only
            // IsConfirmTestModeDialogVisible decides whether it shows, and the user's yes or no
            // reaches UseTestModeConfirmation as a bool.
            builder.OpenComponent<YesNoDialog>(156);
            builder.AddAttribute(157, "Title", "Test Mode");
            builder.AddAttribute(158, "Content", "Do you want to create this submittal in test mode?");
            builder.AddAttribute(159, "IsVisible", IsConfirmTestModeDialogVisible);
            builder.AddAttribute(160, "Finished", EventCallback.Factory.Create<bool>(this, UseTestModeConfirmation));
            builder.AddAttribute(161, "Deny", "No");
            builder.AddAttribute(162, "Confirm", "Yes");
            builder.CloseComponent();
        }

        private void BuildWizardSteps(RenderTreeBuilder builder)
        {
            // Steps are sorted by ExecutionOrder and hidden ones are dropped, so WizardIndex
            // counts visible steps only. For example, with orders 3, 1 and 2 where order 2 is
            // hidden, index 0 is order 1 and index 1 is order 3.
            foreach (var process in ProcessStepVMs.OrderBy(x => x.ExecutionOrder).Where(y => y.IsVisible))
            {
                builder.OpenComponent<WizardStep>(22);
                builder.AddAttribute(23, "Label", process.DisplayTitle);
                builder.AddAttribute(24, "Disabled", process.IsStepDisabled);
                // All steps share one StepperOnChange handler. It gets WizardStepChangeEventArgs
                // and not the step's view model.
                builder.AddAttribute(25, "OnChange", EventCallback.Factory.Create<WizardStepChangeEventArgs>(this, StepperOnChange));
                // Each foreach iteration has its own process variable, so every step's content
                // lambda renders its own view model and not the last one.
                builder.AddAttribute(26, "Content", (RenderFragment)(content => BuildStepContent(content, process)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The first type pattern that matches picks the component. A view model that matches none
        /// still gets the validation message at the end.
        /// </summary>
        private void BuildStepContent(RenderTreeBuilder builder, ProcessStepViewModel process)
        {
            if (process is CustomerEligibilityStepViewModel eligibilityStep)
            {
                builder.OpenComponent<CustomerEligibilityStepComponent>(27);
                builder.AddAttribute(28, "Process", eligibilityStep);
                builder.AddAttribute(29, "ProcessSteps", ProcessStepVMs);
                builder.AddAttribute(30, "Channel", Channel);
                builder.AddAttribute(31, "ApiClient", APIClient);
                builder.AddAttribute(32, "SubmittalDto", SubmittalDto);
                builder.AddAttribute(33, "IsFirstStep", eligibilityStep.IsFirst);
                builder.AddAttribute(34, "WorkflowProcessId", CurrentWorkflowProcess.Id);
                builder.AddAttribute(35, "ScaleToMobile", IsSmall);
                builder.AddAttribute(36, "Hash", CustomerEligibilityHash);
                builder.AddAttribute(37, "Refresh", EventCallback.Factory.Create<CustomerEligibilityStepViewModel>(this, RefreshCustomerEligibilityStep));
                builder.CloseComponent();
            }
            else if (process is SelectApplicationStepViewModel selectApplicationStep)
            {
                // This step requires a view model of exactly type MeasureBuilderStepViewModel in
                // ProcessStepVMs. First throws InvalidOperationException when none is present, and
                // subclasses do not count.
                var measureBuilderStep = ProcessStepVMs.First(x => x.GetType() == typeof(MeasureBuilderStepViewModel)) as MeasureBuilderStepViewModel;
                builder.OpenComponent<SelectApplicationStepComponent>(38);
                builder.AddAttribute(39, "ApiClient", APIClient);
                builder.AddAttribute(40, "Process", selectApplicationStep);
                builder.AddAttribute(41, "ProcessSteps", ProcessStepVMs);
                builder.AddAttribute(42, "Channel", Channel);
                builder.AddAttribute(43, "NavigationManager", NavigationManager);
                builder.AddAttribute(44, "SubmittalDto", SubmittalDto);
                builder.AddAttribute(45, "WorkflowProcessId", CurrentWorkflowProcess.Id);
                builder.AddAttribute(46, "MeasureBuilderProcess", measureBuilderStep);
                builder.AddAttribute(47, "SubmittalId", SubmittalId);
                // The same SelectedInputOptionSubsets instance also goes to the measure-builder
                // and form steps, so the options chosen here are visible to them.
                builder.AddAttribute(48, "SelectedInputOptionSubsets", SelectedInputOptionSubsets);
                builder.AddAttribute(49, "Refresh", EventCallback.Factory.Create<SelectApplicationStepViewModel>(this, RefreshSelectApplicationStep));
                builder.AddAttribute(50, "UpdateSubmittalData", EventCallback.Factory.Create<SubmittalDto>(this, UpdateSubmittalData));
                // RefreshParent only re-renders this page. It does not reload any data.
                builder.AddAttribute(51, "RefreshParent", EventCallback.Factory.Create(this, () => { StateHasChanged(); }));
                builder.CloseComponent();
            }
            else if (process is MeasureBuilderStepViewModel measureStep)
            {
                // In the other direction, the measure-builder step requires a
                // SelectApplicationStepViewModel of exactly that type and throws when there is
                // none.
                var applicationStep = ProcessStepVMs.First(x => x.GetType() == typeof(SelectApplicationStepViewModel)) as SelectApplicationStepViewModel;
                builder.OpenComponent<MeasureBuilderStepComponent>(52);
                builder.AddAttribute(53, "Process", measureStep);
                builder.AddAttribute(54, "ProcessSteps", ProcessStepVMs);
                builder.AddAttribute(55, "SubmittalDto", SubmittalDto);
                builder.AddAttribute(56, "ApiClient", APIClient);
                builder.AddAttribute(57, "Channel", Channel);
                builder.AddAttribute(58, "SelectApplicationProcess", applicationStep);
                builder.AddAttribute(59, "SelectedInputOptionSubsets", SelectedInputOptionSubsets);
                // The Hash values passed to the step components are held on this class and handed
                // down on every render. Each refresh handler has them available to change when a
                // step's data changes.
                builder.AddAttribute(60, "Hash", MeasureBuilderHash);
                builder.AddAttribute(61, "Refresh", EventCallback.Factory.Create<MeasureBuilderStepViewModel>(this, RefreshMeasureBuilderStep));
                builder.CloseComponent();
            }
            else if (process is DocumentChecklistStepViewModel checklistStep)
            {
                builder.OpenComponent<DocumentChecklistStepComponent>(62);
                builder.AddAttribute(63, "Process", checklistStep);
                builder.AddAttribute(64, "SubmittalDto", SubmittalDto);
                builder.AddAttribute(65, "ApiClient", APIClient);
                builder.AddAttribute(66, "Channel", Channel);
                builder.AddAttribute(67, "ProcessSteps", ProcessStepVMs);
                builder.AddAttribute(68, "Hash", DocumentChecklistHash);
                builder.AddAttribute(69, "Refresh", EventCallback.Factory.Create<DocumentChecklistStepViewModel>(this, RefreshDocumentChecklistStep));
                builder.CloseComponent();
            }
            else if (process is FormStepViewModel formStep)
            {
                // Unlike the two steps above, a form step works without a select-application step
                // and receives null in that case. The lookup also accepts subclasses, unlike the
                // GetType checks.
                var selectApplication = ProcessStepVMs.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
                builder.OpenComponent<FormStepComponent>(70);
                builder.AddAttribute(71, "Process", formStep);
                builder.AddAttribute(72, "SelectApplicationStep", selectApplication);
                builder.AddAttribute(73, "Channel", Channel);
                builder.AddAttribute(74, "ApiClient", APIClient);
                builder.AddAttribute(75, "SubmittalDto", SubmittalDto);
                builder.AddAttribute(76, "NavigationManager", NavigationManager);
                builder.AddAttribute(77, "AuthStateProvider", AuthenticationStateProvider);
                builder.AddAttribute(78, "SelectedInputOptionSubsets", SelectedInputOptionSubsets);
                // When Firm is null, the form step receives a null ChannelFirmId.
                builder.AddAttribute(79, "ChannelFirmId", Firm?.ChannelFirmId);
                // Form steps report back through Update, not Refresh, and both go to
                // RefreshFormComponents.
                builder.AddAttribute(80, "Update", EventCallback.Factory.Create<FormStepViewModel>(this, RefreshFormComponents));
                builder.CloseComponent();
            }
            else if (process is ReviewAndSubmitStepViewModel reviewStep)
            {
                builder.OpenComponent<ReviewAndSubmitStepComponent>(81);
                builder.AddAttribute(82, "Process", reviewStep);
                builder.AddAttribute(83, "SubmittalDto", SubmittalDto);
                builder.AddAttribute(84, "Channel", Channel);
                // The review step gets a new list on every render with the same visible steps in
                // the same order the wizard uses. It does not see hidden steps.
                builder.AddAttribute(85, "ProcessSteps", ProcessStepVMs.Where(x => x.IsVisible).OrderBy(y => y.ExecutionOrder).ToList());
                builder.CloseComponent();
            }

            // The message is drawn below whichever component was chosen, so any step type can show
            // a validation error set on its view model.
            if (!string.IsNullOrEmpty(process.ValidationErrorMessage))
            {
                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", " row form-group col-12 mt-2");
                builder.OpenComponent<InputValidationError>(88);
                builder.AddAttribute(89, "Icon", Telerik.FontIcons.FontIcon.ExclamationCircle);
                builder.AddAttribute(90, "ErrorMessage", process.ValidationErrorMessage);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
    }

}
