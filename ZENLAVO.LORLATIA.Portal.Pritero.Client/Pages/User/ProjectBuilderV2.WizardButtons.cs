/*
 * Renders the step wizard's navigation buttons for a Blazor component, writing them straight into
 * a RenderTreeBuilder and choosing the layout from the step view models in ProcessStepVMs. Three
 * cases are checked in order: the review step, then a focused application-selection step, then any
 * other focused step. The first case that matches emits its buttons and returns. Clicks go to
 * WizardPreviousButtonClick, WizardNextButtonClick or SelectApplicationNextButtonClick. Each Next
 * or Submit label becomes a spinner while the relevant step's IsValidating flag is set. The class
 * also holds workflow, submittal and injected service state that its other partial files share.
 */
using Microsoft.AspNetCore.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using System.Security.Claims;
using Telerik.Blazor;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class ProjectBuilderV2 : ComponentBase
    {
        /// <summary>
        /// These collections and DTOs start non-null, so render code can query them before any data
        /// is loaded; with an empty ProcessStepVMs, each FirstOrDefault in BuildWizardButtons
        /// returns null and no buttons are rendered.
        /// </summary>
        private WorkflowProcessDto CurrentWorkflowProcess { get; set; } = new WorkflowProcessDto();
        private ObservableCollection<ProcessStepViewModel> ProcessStepVMs { get; set; } = new ObservableCollection<ProcessStepViewModel>();
        private SubmittalDto SubmittalDto { get; set; } = new SubmittalDto();
        public List<OpportunityViewModel> QualifiedOpportunities { get; set; } = new List<OpportunityViewModel>();
        private Dictionary<string, List<string>> SelectedInputOptionSubsets { get; set; } = new Dictionary<string, List<string>>();
        private string ConfigurationError { get; set; } = string.Empty;
        private string CurrentProcessStepId { get; set; } = string.Empty;

        /// <summary>
        /// The null! initializers only silence nullable warnings; Blazor fills [Inject] properties
        /// after construction and before lifecycle methods run, so they must not be used in a
        /// constructor.
        /// </summary>
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
        [Inject] private IJSRuntime JsInterop { get; set; } = null!;
        [Inject] private Services.IAuthService AuthService { get; set; } = null!;
        [Inject] private Services.ApiClientService APIClient { get; set; } = null!;

        public string CustomerEligibilityHash { get; set; } = string.Empty;
        public string SelectApplicationFormHash { get; set; } = string.Empty;
        public string SelectApplicationStepHash { get; set; } = string.Empty;
        public string MeasureBuilderHash { get; set; } = string.Empty;
        public string DocumentChecklistHash { get; set; } = string.Empty;

        /// <summary>
        /// Predicate for LINQ lookups that matches a workflow process whose Id equals the
        /// submittal's CurrentWorkflowProcess.
        /// </summary>
        private bool IsCurrentWorkflowProcess(WorkflowProcessDto x)
        {
            return x.Id == SubmittalDto.CurrentWorkflowProcess;
        }

        /// <summary>
        /// Predicate that matches a utility account type configuration to the submittal's
        /// UtilityAccountTypeId.
        /// </summary>
        private bool IsSelectedUtilityAccountType(UtilityAccountTypeConfigurationDto y)
        {
            return y.UtilityAccountType == SubmittalDto.UtilityAccountTypeId;
        }

        #region set up StepWizard

        /// <summary>
        /// Sequence numbers 92 through 152 are hard-coded and unique per call site; Blazor's
        /// diffing matches elements by these numbers, so new calls need unused numbers rather than
        /// reused or computed ones.
        /// </summary>
        private void BuildWizardButtons(RenderTreeBuilder builder)
        {
            // The review step is found by type whether or not it is focused; the `as` cast yields
            // null when none exists, and the branch runs only if that step is focused.
            var reviewStepVM = ProcessStepVMs.FirstOrDefault(x => x is ReviewAndSubmitStepViewModel) as ReviewAndSubmitStepViewModel;
            if (reviewStepVM != null && reviewStepVM.FocusedStep)
            {
                // On the review step both Previous and Submit are always shown, and both take
                // their enabled state from the review step's Enabled().
                builder.OpenComponent<TelerikButton>(92);
                builder.AddAttribute(93, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(WizardPreviousButtonClick)));
                builder.AddAttribute(94, "Enabled", reviewStepVM.Enabled());
                builder.AddAttribute(95, "ChildContent", new RenderFragment(content =>
                {
                    content.AddContent(96, "Previous");
                }));
                builder.CloseComponent();
                // Whitespace text between the two buttons so they render apart as inline elements.
                builder.AddMarkupContent(97, "\r\n                ");
                builder.OpenComponent<TelerikButton>(98);
                builder.AddAttribute(99, "Class", "primary-button");
                builder.AddAttribute(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(WizardNextButtonClick)));
                builder.AddAttribute(101, "Enabled", reviewStepVM.Enabled());
                builder.AddAttribute(102, "ChildContent", new RenderFragment(content =>
                {
                    // This check runs each time the fragment renders, so after a re-render with
                    // IsValidating set the label switches to the spinner and "Submitting...".
                    if (reviewStepVM.IsValidating)
                    {
                        content.AddMarkupContent(103, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                    ");
                        content.AddMarkupContent(104, "<span>Submitting...</span>");
                    }
                    else
                    {
                        content.AddMarkupContent(105, "<span>Submit</span>");
                    }
                }));
                builder.CloseComponent();
                // Returning here keeps the later branches from adding a second set of buttons to
                // the same builder.
                return;
            }

            // Filtering on FocusedStep as well as type means appStepVM is non-null only when the
            // application-selection step is the one shown.
            var appStepVM = ProcessStepVMs.FirstOrDefault(x => x.FocusedStep && x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;
            if (appStepVM != null && appStepVM.FocusedStep)
            {
                // While the qualifiers panel is visible, Previous does not change step; it hides
                // the panel and clears the validation message, so the user returns to the
                // application form on the same step.
                if (appStepVM.AreApplicationQualifiersVisible)
                {
                    builder.OpenComponent<TelerikButton>(106);
                    builder.AddAttribute(107, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) =>
                    {
                        appStepVM.AreApplicationQualifiersVisible = false;
                        appStepVM.ValidationErrorMessage = string.Empty;
                        StateHasChanged();
                    }));
                    builder.AddAttribute(108, "ChildContent", new RenderFragment(content =>
                    {
                        content.AddContent(109, "Previous");
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(110, "\r\n                    ");
                    builder.OpenComponent<TelerikButton>(111);
                    builder.AddAttribute(112, "Class", "primary-button");
                    builder.AddAttribute(113, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(WizardNextButtonClick)));
                    builder.AddAttribute(114, "Enabled", appStepVM.Enabled());
                    builder.AddAttribute(115, "ChildContent", new RenderFragment(content =>
                    {
                        // The spinner reads the step whose ExecutionOrder equals WizardIndex
                        // rather than appStepVM itself; First throws InvalidOperationException if
                        // no step has that order.
                        if (ProcessStepVMs.First(x => x.ExecutionOrder == WizardIndex).IsValidating)
                        {
                            content.AddMarkupContent(116, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                        ");
                            content.AddMarkupContent(117, "<span>Validating...</span>");
                        }
                        else
                        {
                            content.AddMarkupContent(118, "<span>Next</span>");
                        }
                    }));
                    builder.CloseComponent();
                    return;
                }

                // Previous is left out when this is the first step (ExecutionOrder 0), so only
                // Next appears there.
                if (appStepVM.ExecutionOrder != 0)
                {
                    builder.OpenComponent<TelerikButton>(119);
                    builder.AddAttribute(120, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(WizardPreviousButtonClick)));
                    builder.AddAttribute(121, "Enabled", appStepVM.Enabled());
                    builder.AddAttribute(122, "ChildContent", new RenderFragment(content =>
                    {
                        content.AddContent(123, "Previous");
                    }));
                    builder.CloseComponent();
                }

                // All six conditions must hold for Next to go through
                // SelectApplicationNextButtonClick; if any one fails, for example ZipCode is empty
                // or the qualifier list is empty, the code falls through to the plain
                // WizardNextButtonClick button below.
                if (!string.IsNullOrEmpty(appStepVM.SelectedApplicationId)
                    && !string.IsNullOrEmpty(appStepVM.SelectedQualifiedApplication.ApplicationId)
                    && !string.IsNullOrEmpty(appStepVM.ZipCode)
                    && appStepVM.AreFormRequiredFieldsComplete
                    && appStepVM.ApplicationQualifiersOrderedByVisibility != null
                    && appStepVM.ApplicationQualifiersOrderedByVisibility.Count > 0)
                {
                    builder.OpenComponent<TelerikButton>(124);
                    builder.AddAttribute(125, "Class", "primary-button");
                    // The lambda captures appStepVM so the selection handler receives the focused
                    // step's view model; the mouse event arguments are discarded.
                    builder.AddAttribute(126, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<MouseEventArgs, Task>(async _ =>
                    {
                        await SelectApplicationNextButtonClick(appStepVM);
                    })));
                    builder.AddAttribute(127, "Enabled", appStepVM.Enabled());
                    builder.AddAttribute(128, "ChildContent", new RenderFragment(content =>
                    {
                        // Here the spinner follows the first focused step, which in this branch is
                        // the application-selection step itself.
                        if (ProcessStepVMs.First(x => x.FocusedStep).IsValidating)
                        {
                            content.AddMarkupContent(129, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                          ");
                            content.AddMarkupContent(130, "<span>Validating...</span>");
                        }
                        else
                        {
                            content.AddMarkupContent(131, "<span>Next</span>");
                        }
                    }));
                    builder.CloseComponent();
                    return;
                }

                // Fallback Next for the application step when the qualifier conditions are not all
                // met; it advances through the generic WizardNextButtonClick.
                builder.OpenComponent<TelerikButton>(132);
                builder.AddAttribute(133, "Class", "primary-button");
                builder.AddAttribute(134, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(WizardNextButtonClick)));
                builder.AddAttribute(135, "Enabled", appStepVM.Enabled());
                builder.AddAttribute(136, "ChildContent", new RenderFragment(content =>
                {
                    if (ProcessStepVMs.First(x => x.ExecutionOrder == WizardIndex).IsValidating)
                    {
                        content.AddMarkupContent(137, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                          ");
                        content.AddMarkupContent(138, "<span>Validating...</span>");
                    }
                    else
                    {
                        content.AddMarkupContent(139, "<span>Next</span>");
                    }
                }));
                builder.CloseComponent();
                return;
            }

            // Any other step type takes this path; if no step is focused, nothing is rendered.
            var focusedStepVM = ProcessStepVMs.FirstOrDefault(x => x.FocusedStep);
            if (focusedStepVM != null)
            {
                // Previous appears only past the first wizard position; at WizardIndex 0 only Next
                // is shown, and at index 2 both are shown.
                if (WizardIndex > 0)
                {
                    builder.OpenComponent<TelerikButton>(140);
                    builder.AddAttribute(141, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(WizardPreviousButtonClick)));
                    builder.AddAttribute(142, "Enabled", focusedStepVM.Enabled());
                    builder.AddAttribute(143, "ChildContent", new RenderFragment(content =>
                    {
                        content.AddContent(144, "Previous");
                    }));
                    builder.CloseComponent();
                }

                builder.OpenComponent<TelerikButton>(145);
                builder.AddAttribute(146, "Class", "primary-button");
                builder.AddAttribute(147, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(WizardNextButtonClick)));
                builder.AddAttribute(148, "Enabled", focusedStepVM.Enabled());
                builder.AddAttribute(149, "ChildContent", new RenderFragment(content =>
                {
                    // Unlike the application branch, this label reads IsValidating from the
                    // focused step directly.
                    if (focusedStepVM.IsValidating)
                    {
                        content.AddMarkupContent(150, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                        ");
                        content.AddMarkupContent(151, "<span>Validating...</span>");
                    }
                    else
                    {
                        content.AddMarkupContent(152, "<span>Next</span>");
                    }
                }));
                builder.CloseComponent();
            }
        }

        #endregion set up StepWizard
    }
}
