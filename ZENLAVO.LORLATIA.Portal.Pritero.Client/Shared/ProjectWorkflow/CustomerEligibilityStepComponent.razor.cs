/*
 * Renders one workflow step where the user picks a utility account type and then identifies an
 * account, either by typing its number or by searching a service address, and checks it through
 * the API client. BuildRenderTree and its two tab helpers build the markup by hand from the
 * Process view model and private search fields. Event handlers change that state and usually
 * finish in Update, which hands Process to the parent through Refresh and then re-renders. Address
 * search runs in two stages, a place autocomplete and then an account search on the parsed
 * address, and both stages share one cancellation source as a 500 ms debounce. Pressing Validate
 * and picking a search result both lead to Validate, and editing an already locked number goes
 * through an override path that disables later steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    /// <summary>
    /// The step's data lives in the Process parameter; the component reads it on each render and
    /// writes it from its handlers, while the private fields below only carry the search UI and
    /// dialog state.
    /// </summary>
    public class CustomerEligibilityStepComponent : ComponentBase
    {
        /// <summary>
        /// Status icons are cast from raw FontIcon values. The render places ValidStatusIcon after
        /// a successful validation, InvalidStatusIcon after a failed one, AddressErrorIcon inside
        /// the address error block and PendingStatusIcon on the button shown before any status
        /// exists.
        /// </summary>
        private const FontIcon ValidStatusIcon = (FontIcon)135;
        private const FontIcon InvalidStatusIcon = (FontIcon)138;
        private const FontIcon AddressErrorIcon = (FontIcon)140;
        private const FontIcon PendingStatusIcon = (FontIcon)234;

        /// <summary>
        /// This CSS is emitted as raw markup at the end of every render. It sets the spacing next
        /// to the account number box, the colours of the status icons and the backgrounds of the
        /// Telerik picker and tab strip inside this step.
        /// </summary>
        private const string StepStyles = "<style>\r\n  .account-number-spacing {\r\n    margin-right: 3px;\r\n  }\r\n  .error-icon-status {\r\n    background-color: #f8f9fa;\r\n    border-color: #f8f9fa;\r\n    color: #B30000;\r\n    margin-left: 10px;\r\n  }  \r\n\r\n  .k-picker-solid {\r\n    background-color: #FFF;\r\n  }\r\n\r\n  .k-tabstrip-items-wrapper .k-item:active, .k-tabstrip-items-wrapper .k-item.k-active, .k-tabstrip-items-wrapper .k-item.k-selected {\r\n    background-color: #f8f9fa;\r\n    color: #212529;\r\n  }\r\n\r\n  .k-tabstrip-item .k-item .k-state-default .k-last {\r\n    border-bottom-color: #dee2e6;\r\n    border-bottom: 1px solid transparent;\r\n  }\r\n\r\n  .k-tabstrip-items-wrapper .k-item {\r\n    color: #212529;\r\n    //background-color: #f8f9fa;\r\n  }\r\n\r\n  .k-tabstrip-content, .k-tabstrip > .k-content {\r\n    background-color: #f8f9fa;\r\n  }\r\n\r\n  .k-tabstrip-content.k-active, .k-tabstrip > .k-content.k-active {\r\n    background-color: #f8ff9fa;\r\n  }\r\n\r\n  .successful-icon-status {\r\n    background-color: #f8f9fa;\r\n    border-color: #f8f9fa;\r\n    color: #448529;\r\n    margin-left: 10px;\r\n  }\r\n</style>";

        [Parameter]
        public string Hash { get; set; } = string.Empty;

        /// <summary>
        /// Supplies the Id sent with each request and the Applications list. Their account type
        /// configurations decide whether the Service Address tab appears, which application an
        /// address search is tied to, and the search limit.
        /// </summary>
        [Parameter]
        public UserChannelDto Channel { get; set; }

        /// <summary>
        /// The step's view model. It supplies the field values, flags and messages the render
        /// reads, and most handlers write to it before calling Update.
        /// </summary>
        [Parameter]
        public CustomerEligibilityStepViewModel Process { get; set; }

        /// <summary>
        /// Sibling steps of the workflow. The render looks here for the application selection step,
        /// the override looks for a valid measure builder step, and edit or undo disables or
        /// re-enables the steps with a higher ExecutionOrder.
        /// </summary>
        [Parameter]
        public ObservableCollection<ProcessStepViewModel> ProcessSteps { get; set; }

        /// <summary>
        /// Used for the three remote calls in this component: the eligibility check, the places
        /// autocomplete query and the account search by address.
        /// </summary>
        [Parameter]
        public ApiClientService ApiClient { get; set; }

        /// <summary>
        /// Receives the result of a Validate button check in IsAccountValid. Its Id and
        /// ApplicationId are read with the null-conditional operator when requests are built.
        /// </summary>
        [Parameter]
        public SubmittalDto SubmittalDto { get; set; }

        [Parameter]
        public bool IsFirstStep { get; set; }

        /// <summary>
        /// When true, the label and input columns switch to col-12, so they stack instead of
        /// sharing one row as col-4 and col-8.
        /// </summary>
        [Parameter]
        public bool ScaleToMobile { get; set; } = false;

        [Parameter]
        public string WorkflowProcessId { get; set; }

        /// <summary>
        /// Invoked by Update with Process, so the parent receives the step's state after each
        /// change that goes through Update.
        /// </summary>
        [Parameter]
        public EventCallback<CustomerEligibilityStepViewModel> Refresh { get; set; }

        /// <summary>
        /// Set from the media query below. It is true while "(max-width: 1706px)" matches, so on
        /// narrower viewports, and then the account number box takes 100% width instead of 86%.
        /// </summary>
        private bool IsLarge { get; set; } = false;
        /// <summary>
        /// Set to true when an address search result is picked and back to false when the account
        /// number is typed. It decides which account id and application id Validate sends, and it
        /// gates the status icons on the address tab.
        /// </summary>
        private bool UsedAddressSearch { get; set; } = false;
        /// <summary>
        /// Toggled by the Show/Hide Advanced Search button; while true, the tab shows separate
        /// street, city, state and zip fields bound to SearchAddressRequest.
        /// </summary>
        private bool ShowAdvancedSearch { get; set; } = false;

        /// <summary>
        /// Drives the "Searching by address..." spinner. That spinner only appears while there are
        /// no results to list.
        /// </summary>
        private bool IsSearchingForAccountByAddress { get; set; } = false;
        private bool IsConfirmAccountChangeDialogVisible { get; set; } = false;
        /// <summary>
        /// Opened by AccountInfoOverride when a valid measure builder step exists, and closed by
        /// Cancel, Continue, the Close action or the window's own VisibleChanged event.
        /// </summary>
        private bool IsAccountOverrideDialogVisible { get; set; } = false;
        /// <summary>
        /// Data source of the service address autocomplete. It is emptied before each places query
        /// and replaced with a new collection only when the query returns usable entries.
        /// </summary>
        private ObservableCollection<string> AutocompleteDescriptions { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// Built from the autocomplete text when an entry is chosen, edited field by field in
        /// advanced search, and sent by UpdateAccountAddressSearch.
        /// </summary>
        private UtilityAccountAddressSearchRequest SearchAddressRequest { get; set; } = new UtilityAccountAddressSearchRequest(); 
        private AccountSearchResultDto SelectedAccountSearchResult { get; set; } = new AccountSearchResultDto();
        /// <summary>
        /// Result cards of the last account search. It is set to null while a search runs and after
        /// API errors, and to a new empty collection when the autocomplete text changes, so the
        /// render checks it for both null and emptiness.
        /// </summary>
        private ObservableCollection<AccountSearchResultDto> AccountSearchResults { get; set; } = new ObservableCollection<AccountSearchResultDto>();
        private string ServiceAddressSearchString { get; set; } = string.Empty;
        /// <summary>
        /// Application resolved by the last account search. Validate sends it instead of
        /// SubmittalDto.ApplicationId while UsedAddressSearch is true.
        /// </summary>
        private string SelectedApplicationId { get; set; } = string.Empty;
        /// <summary>
        /// Text last typed in the autocomplete. SelectAutoCompleteResult splits this string, not
        /// the value passed to it, into the parts of SearchAddressRequest.
        /// </summary>
        private string AccountAddressSearchString { get; set; } = string.Empty;
        /// <summary>
        /// Remembers the last accepted autocomplete entry, so a repeated OnChange with the same
        /// text does not start another search.
        /// </summary>
        private string SelectedAutoCompleteResult { get; set; } = string.Empty;
        /// <summary>
        /// A non-empty message opens the override dialog and becomes its text; Validate and
        /// SelectAccountSearchResult clear it again.
        /// </summary>
        private string OverrideAccountMessage { get; set; } = string.Empty;
        private string SelectedAddressSearchResult { get; set; } = string.Empty;
        /// <summary>
        /// Shared by both debounce stages. Each call cancels and disposes the current source and
        /// starts a new one, so a newer places query or account search cancels the delay of an
        /// older pending one, whichever stage that one belongs to.
        /// </summary>
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Builds the step by hand: the media query, the account type row, the tab strip, the
        /// override dialog and the style block. Sequence numbers are literal constants tied to each
        /// call site, as the render tree diff expects, and they keep rising through the two tab
        /// helpers so that no number is reused.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMediaQuery>(0);
            builder.AddAttribute(1, "Media", "(max-width: 1706px)");
            // Creating callbacks with this as the receiver makes Blazor re-render this component
            // after the handler runs, so the IsLarge change reaches the width of the account
            // number box.
            builder.AddAttribute(2, "OnChange", EventCallback.Factory.Create<bool>(this, (bool changed) => { IsLarge = changed; }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "step-content");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row row-margin form-group");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", ScaleToMobile ? "col-12" : "col-4");
            builder.AddMarkupContent(10, "<label><strong>Account Type</strong></label>");
            builder.CloseElement();
            builder.AddMarkupContent(11, "    \r\n    ");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", ScaleToMobile ? "col-12" : "col-8 text-right");
            builder.OpenComponent<TelerikDropDownList<UtilityAccountTypeConfigurationDto, string>>(14);
            builder.AddAttribute(15, "Class", "mb-3");
            // The list shows each configuration's Description and binds its UtilityAccountType
            // string to Process.UtilityAccountTypeId.
            builder.AddAttribute(16, "Data", Process.UtilityAccountTypes);
            builder.AddAttribute(17, "TextField", "Description");
            builder.AddAttribute(18, "ValueField", "UtilityAccountType");
            builder.AddAttribute(19, "Value", Process.UtilityAccountTypeId);
            builder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, (string uatId) => SelectAccountTypeOnChangeHandler(uatId)));
            // The list is enabled only when there is more than one account type and the number is
            // not locked (ToggleEditAccountNumber is false). For example, a single configured type
            // leaves the list fixed on that type.
            builder.AddAttribute(21, "Enabled", Process.UtilityAccountTypes.Count() > 1 && !Process.ToggleEditAccountNumber);
            // Caps the popup at 250px, so a long list of account types scrolls instead of growing
            // the page.
            builder.AddAttribute(22, "DropDownListSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListPopupSettings>(23);
                settings.AddAttribute(24, "MaxHeight", "250px");
                settings.AddAttribute(25, "Height", "auto");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "    \r\n  ");

            builder.OpenComponent<TelerikTabStrip>(27);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(tabs =>
            {
                // The Account Number tab is always present; the Service Address tab is added below
                // only under the conditions that follow.
                tabs.OpenComponent<TabStripTab>(29);
                tabs.AddAttribute(30, "Title", "Account Number");
                tabs.AddAttribute(31, "ChildContent", (RenderFragment)BuildAccountNumberTab);
                tabs.CloseComponent();

                // No type selected means no Service Address tab, because the address checks below
                // are made against the chosen type.
                if (!string.IsNullOrEmpty(Process.UtilityAccountTypeId))
                {
                    // Collects the account type configurations of all applications in the channel
                    // and keeps the first one per UtilityAccountType. For example, if two
                    // applications both list type "E", only the first application's entry for "E"
                    // remains.
                    var accountTypes = Channel.Applications.SelectMany(x => x.UtilityAccountTypes).GroupBy(x => x.UtilityAccountType).Select(y => y.First()).ToList();
                    var selectApplicationStep = ProcessSteps.FirstOrDefault(x => x is SelectApplicationStepViewModel) as SelectApplicationStepViewModel;

                    // Because && binds tighter than ||, the tab shows when the application chosen
                    // in the selection step has a configuration for the current type with
                    // UseAddressValidation, or when no distinct type in the channel has it turned
                    // off. An empty accountTypes list satisfies the second case, and a missing
                    // selection step leaves the second case alone to decide.
                    if (selectApplicationStep != null
                        && selectApplicationStep.SelectedQualifiedApplication != null
                        && selectApplicationStep.SelectedQualifiedApplication.UtilityAccountTypes != null
                        && selectApplicationStep.SelectedQualifiedApplication.UtilityAccountTypes.FirstOrDefault(x => x.UtilityAccountType == Process.UtilityAccountTypeId) != null
                        && selectApplicationStep.SelectedQualifiedApplication.UtilityAccountTypes.First(x => x.UtilityAccountType == Process.UtilityAccountTypeId).UseAddressValidation
                        || !accountTypes.Any(x => !x.UseAddressValidation))
                    {
                        // Numbering resumes at 79 because BuildAccountNumberTab uses 32 through
                        // 78.
                        tabs.OpenComponent<TabStripTab>(79);
                        tabs.AddAttribute(80, "Title", "Service Address");
                        tabs.AddAttribute(81, "Disabled", string.IsNullOrEmpty(Process.UtilityAccountTypeId));
                        tabs.AddAttribute(82, "ChildContent", (RenderFragment)BuildServiceAddressTab);
                        tabs.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(195, "\r\n\r\n");

            // Modal confirmation shown before a locked number is cleared while a measure builder
            // step is already valid.
            builder.OpenComponent<TelerikWindow>(196);
            builder.AddAttribute(197, "Width", "40%");
            builder.AddAttribute(198, "Modal", true);
            builder.AddAttribute(199, "Visible", IsAccountOverrideDialogVisible);
            builder.AddAttribute(200, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { IsAccountOverrideDialogVisible = value; }));
            builder.AddAttribute(201, "WindowTitle", (RenderFragment)(title => title.AddContent(202, "Update Account Information")));
            builder.AddAttribute(203, "WindowContent", (RenderFragment)(content =>
            {
                content.OpenElement(204, "div");
                content.AddAttribute(205, "class", "row form-group");
                content.OpenElement(206, "div");
                content.AddAttribute(207, "class", "col-12");
                content.AddContent(208, OverrideAccountMessage);
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(209, "\r\n    ");
                content.OpenElement(210, "div");
                content.AddAttribute(211, "class", "row form-group");
                content.OpenElement(212, "div");
                content.AddAttribute(213, "class", "col-12");
                content.OpenComponent<TelerikButton>(214);
                // Cancel sets ToggleEditAccountNumber to true, which keeps the number locked with
                // the Edit button showing, and closes the dialog without clearing anything.
                content.AddAttribute(215, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    Process.ToggleEditAccountNumber = true;
                    IsAccountOverrideDialogVisible = false;
                }));
                content.AddAttribute(216, "ChildContent", (RenderFragment)(text => text.AddContent(217, "Cancel")));
                content.CloseComponent();
                content.AddMarkupContent(218, "\r\n        ");
                content.OpenComponent<TelerikButton>(219);
                // Continue runs ConfirmUpdateAccountInfo, which clears the number and disables the
                // later steps.
                content.AddAttribute(220, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmUpdateAccountInfo));
                content.AddAttribute(221, "ChildContent", (RenderFragment)(text => text.AddContent(222, "Continue")));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.AddAttribute(223, "WindowActions", (RenderFragment)(actions =>
            {
                // The title bar Close action only hides the window and changes no step state.
                actions.OpenComponent<WindowAction>(224);
                actions.AddAttribute(225, "Name", "Close");
                actions.AddAttribute(226, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { IsAccountOverrideDialogVisible = false; }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(227, "\r\n\r\n");
            // The style block comes last, after the dialog, so every render carries the step's
            // CSS.
            builder.AddMarkupContent(228, StepStyles);
        }

        /// <summary>
        /// Renders the account number row: the text box, either an Edit or a Validate button, and
        /// one status element chosen from the validation flags on Process.
        /// </summary>
        private void BuildAccountNumberTab(RenderTreeBuilder tab)
        {
            tab.OpenElement(32, "div");
            tab.AddAttribute(33, "class", "row row-margin form-group");
            tab.OpenElement(34, "div");
            tab.AddAttribute(35, "class", ScaleToMobile ? "col-12" : "col-4");
            tab.AddMarkupContent(36, "<label><strong>Account Number</strong></label>");
            tab.CloseElement();
            tab.AddMarkupContent(37, "\r\n        ");
            tab.OpenElement(38, "div");
            tab.AddAttribute(39, "class", ScaleToMobile ? "col-12" : "col-8");

            tab.OpenComponent<TelerikTextBox>(40);
            tab.AddAttribute(41, "Class", "account-number-spacing");
            tab.AddAttribute(42, "Value", Process.AccountNumber);
            // ValueChanged stores each edit through AccountNumberOnChange. OnChange, which the
            // Telerik text box raises when the value is committed, runs CheckHashDifference.
            tab.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, (string val) => { AccountNumberOnChange(val); }));
            tab.AddAttribute(44, "OnChange", EventCallback.Factory.Create<object>(this, CheckHashDifference));
            tab.AddAttribute(45, "Width", IsLarge ? "100%" : "86%");
            // The box is read-only while ToggleEditAccountNumber is true; the Edit button is the
            // only way to unlock it.
            tab.AddAttribute(46, "Enabled", !Process.ToggleEditAccountNumber);
            tab.CloseComponent();

            // A locked number shows Edit, which goes through AccountInfoOverride. Otherwise the
            // Validate button is shown, and it is enabled only when a number exists and
            // Process.Enabled() allows it.
            if (Process.ToggleEditAccountNumber)
            {
                tab.OpenComponent<TelerikButton>(47);
                tab.AddAttribute(48, "Class", "primary-button account-number-spacing");
                tab.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AccountInfoOverride));
                tab.AddAttribute(50, "ChildContent", (RenderFragment)(text => text.AddContent(51, "Edit")));
                tab.CloseComponent();
            }
            else
            {
                tab.OpenComponent<TelerikButton>(52);
                tab.AddAttribute(53, "Class", "primary-button account-number-spacing");
                tab.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ValidateAccountEligibility));
                tab.AddAttribute(55, "Enabled", !string.IsNullOrEmpty(Process.AccountNumber) && Process.Enabled());
                tab.AddAttribute(56, "ChildContent", (RenderFragment)(text =>
                {
                    // While a validation is running, the button shows a spinner and
                    // "Validating..."; the return skips the plain label.
                    if (Process.IsValidatingAccountNumber)
                    {
                        text.AddMarkupContent(57, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n              ");
                        text.AddMarkupContent(58, "<span>Validating...</span>");
                        return;
                    }
                    text.AddMarkupContent(59, "<span>Validate</span>");
                }));
                tab.CloseComponent();
            }

            // The valid icon needs IsValid, a number, a type, no validation in progress and
            // IsAccountStatusDisplayed. The invalid icon needs the same but with IsValid false and
            // a non-empty ValidationErrorMessage. Anything else, when no validation is running,
            // falls through to the Cancel button or the pending icon.
            if (Process.IsValid && !string.IsNullOrEmpty(Process.AccountNumber) && !string.IsNullOrEmpty(Process.UtilityAccountTypeId) && !Process.IsValidatingAccountNumber && Process.IsAccountStatusDisplayed)
            {
                tab.OpenComponent<TelerikFontIcon>(60);
                tab.AddAttribute(61, "Icon", ValidStatusIcon);
                tab.AddAttribute(62, "Class", "input-margin-left input-margin-bottom successful-icon-status");
                tab.AddAttribute(63, "Size", "xxl");
                tab.CloseComponent();
            }
            else if (!Process.IsValid && !string.IsNullOrEmpty(Process.AccountNumber) && !string.IsNullOrEmpty(Process.UtilityAccountTypeId) && !string.IsNullOrEmpty(Process.ValidationErrorMessage) && !Process.IsValidatingAccountNumber && Process.IsAccountStatusDisplayed)
            {
                tab.OpenComponent<TelerikFontIcon>(64);
                tab.AddAttribute(65, "Icon", InvalidStatusIcon);
                tab.AddAttribute(66, "Class", "input-margin-left input-margin-bottom error-icon-status");
                tab.AddAttribute(67, "Size", "xxl");
                tab.CloseComponent();
            }
            else if (!Process.IsValidatingAccountNumber)
            {
                // During an edit that can be undone, a Cancel button that restores the backup
                // number takes the place of a status icon. For example, after Edit, typing a wrong
                // number and a failed Validate, ValidateAccountEligibility hides the status, so
                // this branch shows Cancel.
                if (Process.ToggleUndoAccountNumber)
                {
                    tab.OpenComponent<TelerikButton>(68);
                    tab.AddAttribute(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UndoAccountInfoOnClick));
                    tab.AddAttribute(70, "ChildContent", (RenderFragment)(text => text.AddContent(71, "Cancel")));
                    tab.CloseComponent();
                }
                else
                {
                    // This write happens during rendering. Once the pending icon is drawn,
                    // IsAccountStatusDisplayed stays false, so later renders show no valid or
                    // invalid icon until Validate, a picked search result or Undo sets it back to
                    // true.
                    Process.IsAccountStatusDisplayed = false;
                    // The tooltip attaches to elements with the statusIcon class and displays the
                    // button's Title text as its hint.
                    tab.OpenComponent<TelerikTooltip>(72);
                    tab.AddAttribute(73, "TargetSelector", ".statusIcon");
                    tab.CloseComponent();
                    tab.AddMarkupContent(74, "\r\n              ");
                    tab.OpenComponent<TelerikButton>(75);
                    tab.AddAttribute(76, "Class", "statusIcon");
                    tab.AddAttribute(77, "Title", "Validate account in order to proceed to next step.");
                    tab.AddAttribute(78, "Icon", PendingStatusIcon);
                    tab.CloseComponent();
                }
            }

            tab.CloseElement();
            tab.CloseElement();
        }

        /// <summary>
        /// Renders the address search: the autocomplete, optional advanced fields, the result cards
        /// or a spinner, error text, the advanced toggle and a status indicator for address-based
        /// validation.
        /// </summary>
        private void BuildServiceAddressTab(RenderTreeBuilder tab)
        {
            tab.OpenElement(83, "div");
            tab.AddAttribute(84, "class", "row row-margin form-group");
            tab.OpenElement(85, "div");
            tab.AddAttribute(86, "class", "col-12");
            tab.AddMarkupContent(87, "<label class=\"form-title\" for=\"searchaddress\" style=\"margin-top: 7px; margin-right: 10px;\"><strong>Service Address</strong></label>\r\n                ");
            tab.OpenComponent<TelerikAutoComplete<string>>(88);
            tab.AddAttribute(89, "Data", AutocompleteDescriptions);
            tab.AddAttribute(90, "Width", "100%");
            tab.AddAttribute(91, "Value", AccountAddressSearchString);
            // Each edit of the text runs the debounced places lookup that refills the suggestions.
            tab.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string val) => await UpdateAutoCompleteResults(val)));
            // Committing a value, for example by choosing a suggestion, parses it into
            // SearchAddressRequest and starts an account search; a null value is passed on as
            // null.
            tab.AddAttribute(93, "OnChange", EventCallback.Factory.Create<object>(this, (object val) => SelectAutoCompleteResult(val?.ToString())));
            tab.AddAttribute(94, "Enabled", !string.IsNullOrEmpty(Process.UtilityAccountTypeId));
            tab.CloseComponent();
            tab.CloseElement();
            tab.CloseElement();

            // Each advanced field writes one property of SearchAddressRequest and then reruns the
            // debounced account search. Several quick edits therefore end in a single search, with
            // the last one winning.
            if (ShowAdvancedSearch)
            {
                tab.OpenElement(95, "div");
                tab.AddAttribute(96, "class", "row row-margin form-group");
                tab.OpenElement(97, "div");
                tab.AddAttribute(98, "class", "col-lg-6");
                tab.AddMarkupContent(99, "<label class=\"form-title\" for=\"streetname\"><strong>Street</strong></label>\r\n                ");
                tab.OpenComponent<TelerikTextBox>(100);
                tab.AddAttribute(101, "Width", "100%");
                tab.AddAttribute(102, "Value", SearchAddressRequest.StreetAddress);
                tab.AddAttribute(103, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string val) =>
                {
                    SearchAddressRequest.StreetAddress = val;
                    await UpdateAccountAddressSearch();
                }));
                tab.CloseComponent();
                tab.CloseElement();
                tab.AddMarkupContent(104, "\r\n              ");
                tab.OpenElement(105, "div");
                tab.AddAttribute(106, "class", "col-lg-6");
                tab.AddAttribute(107, "style", "margin-right: -5px;");
                tab.AddMarkupContent(108, "<label class=\"form-title\" for=\"city\"><strong>City</strong></label>\r\n                ");
                tab.OpenComponent<TelerikTextBox>(109);
                tab.AddAttribute(110, "Width", "100%");
                tab.AddAttribute(111, "Value", SearchAddressRequest.City);
                tab.AddAttribute(112, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string val) =>
                {
                    SearchAddressRequest.City = val;
                    await UpdateAccountAddressSearch();
                }));
                tab.CloseComponent();
                tab.CloseElement();
                tab.CloseElement();
                tab.AddMarkupContent(113, "\r\n            ");
                tab.OpenElement(114, "div");
                tab.AddAttribute(115, "class", "row row-margin form-group");
                tab.OpenElement(116, "div");
                tab.AddAttribute(117, "class", "col-lg-6");
                tab.AddMarkupContent(118, "<label class=\"form-title\" for=\"states\"><strong>State</strong></label>\r\n                ");
                // The state list shows each entry's Value and stores its Key in
                // SearchAddressRequest.Region, the same property that the autocomplete parsing
                // fills.
                tab.OpenComponent<TelerikComboBox<KeyValuePair<string, string>, string>>(119);
                tab.AddAttribute(120, "Id", "states");
                tab.AddAttribute(121, "Data", Process.States);
                tab.AddAttribute(122, "TextField", "Value");
                tab.AddAttribute(123, "ValueField", "Key");
                tab.AddAttribute(124, "Value", SearchAddressRequest.Region);
                tab.AddAttribute(125, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string val) =>
                {
                    SearchAddressRequest.Region = val;
                    await UpdateAccountAddressSearch();
                }));
                tab.AddAttribute(126, "Width", "100%");
                tab.CloseComponent();
                tab.CloseElement();
                tab.AddMarkupContent(127, "\r\n              ");
                tab.OpenElement(128, "div");
                tab.AddAttribute(129, "class", "col-lg-6");
                tab.AddMarkupContent(130, "<label class=\"form-title\" for=\"zip\"><strong>Zip Code</strong></label>\r\n                ");
                tab.OpenComponent<TelerikTextBox>(131);
                tab.AddAttribute(132, "Width", "100%");
                tab.AddAttribute(133, "Value", SearchAddressRequest.PostalCode);
                tab.AddAttribute(134, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string val) =>
                {
                    SearchAddressRequest.PostalCode = val;
                    await UpdateAccountAddressSearch();
                }));
                tab.CloseComponent();
                tab.CloseElement();
                tab.CloseElement();
            }

            tab.OpenElement(135, "div");
            tab.AddAttribute(136, "class", "row row-margin form-group");
            // Cards appear only when there are results. When AccountSearchResults is null or
            // empty, the spinner shows only if a search is running, and otherwise the row stays
            // empty.
            if (AccountSearchResults != null && AccountSearchResults.Any())
            {
                // In the shown handlers, the message that is set together with a list of results
                // is the search-limit notice. The same text is also shown in the
                // InputValidationError block below.
                if (!string.IsNullOrEmpty(Process.AddressSearchErrorMessage))
                {
                    tab.OpenElement(137, "div");
                    tab.AddAttribute(138, "class", "col-12");
                    tab.AddAttribute(139, "style", "margin-top: -20px;");
                    tab.OpenElement(140, "label");
                    tab.AddAttribute(141, "style", "color:red");
                    tab.AddContent(142, Process.AddressSearchErrorMessage);
                    tab.CloseElement();
                    tab.CloseElement();
                }

                // Since C# 5 a foreach variable is captured fresh on each iteration, so each
                // card's Select button passes its own result.
                foreach (var searchResult in AccountSearchResults)
                {
                    tab.OpenElement(143, "div");
                    tab.AddAttribute(144, "class", "col-12");
                    tab.AddAttribute(145, "style", "margin-bottom: 5px;");
                    tab.OpenComponent<TelerikCard>(146);
                    tab.AddAttribute(147, "Width", "100%");
                    tab.AddAttribute(148, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<CardBody>(149);
                        card.AddAttribute(150, "Class", "p-2");
                        card.AddAttribute(151, "ChildContent", (RenderFragment)(body =>
                        {
                            body.OpenElement(152, "div");
                            body.AddAttribute(153, "class", "float-left");
                            body.OpenElement(154, "h5");
                            body.AddAttribute(155, "style", "margin-bottom: 0;");
                            body.AddContent(156, searchResult.DisplayText1);
                            body.CloseElement();
                            body.AddMarkupContent(157, "\r\n                        ");
                            body.OpenComponent<CardSubTitle>(158);
                            body.AddAttribute(159, "Class", "mb-1");
                            body.AddAttribute(160, "ChildContent", (RenderFragment)(subTitle => subTitle.AddContent(161, searchResult.DisplayText2)));
                            body.CloseComponent();
                            body.CloseElement();
                            body.AddMarkupContent(162, "\r\n                      ");
                            body.OpenElement(163, "div");
                            body.AddAttribute(164, "class", "float-right");
                            body.OpenComponent<TelerikButton>(165);
                            body.AddAttribute(166, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => SelectAccountSearchResult(searchResult)));
                            body.AddAttribute(167, "ChildContent", (RenderFragment)(text => text.AddContent(168, "Select")));
                            body.CloseComponent();
                            body.CloseElement();
                        }));
                        card.CloseComponent();
                    }));
                    tab.CloseComponent();
                    tab.CloseElement();
                }
            }
            else if (IsSearchingForAccountByAddress)
            {
                tab.AddMarkupContent(169, "<div class=\"col-12 text-center\"><span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                <span>Searching by address...</span></div>");
            }
            tab.CloseElement();

            // Address errors use the shared InputValidationError component, whether or not any
            // cards are listed.
            if (!string.IsNullOrEmpty(Process.AddressSearchErrorMessage))
            {
                tab.OpenElement(170, "div");
                tab.AddAttribute(171, "class", "row form-group col-12 mt-2");
                tab.AddAttribute(172, "style", "margin-left: 0;");
                tab.OpenComponent<InputValidationError>(173);
                tab.AddAttribute(174, "Icon", AddressErrorIcon);
                tab.AddAttribute(175, "ErrorMessage", Process.AddressSearchErrorMessage);
                tab.CloseComponent();
                tab.CloseElement();
            }

            tab.OpenElement(176, "div");
            tab.AddAttribute(177, "class", "row row-margin form-group");
            tab.OpenElement(178, "div");
            tab.AddAttribute(179, "class", "col-12");
            tab.OpenComponent<TelerikButton>(180);
            tab.AddAttribute(181, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowAdvancedSearch = !ShowAdvancedSearch; }));
            tab.AddAttribute(182, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(183, ShowAdvancedSearch ? "Hide" : "Show");
                text.AddContent(184, " Advanced Search");
            }));
            tab.CloseComponent();
            tab.AddMarkupContent(185, "&nbsp;\r\n");

            // These icons also require UsedAddressSearch, so they only reflect a validation that
            // started from a picked result. The spinner, however, shows during any validation.
            if (Process.IsValid && !string.IsNullOrEmpty(Process.AccountNumber) && !string.IsNullOrEmpty(Process.UtilityAccountTypeId) && !Process.IsValidatingAccountNumber && Process.IsAccountStatusDisplayed && UsedAddressSearch)
            {
                tab.OpenComponent<TelerikFontIcon>(186);
                tab.AddAttribute(187, "Icon", ValidStatusIcon);
                tab.AddAttribute(188, "Class", "input-margin-left input-margin-bottom successful-icon-status");
                tab.AddAttribute(189, "Size", "xxl");
                tab.CloseComponent();
            }
            else if (!Process.IsValid && !string.IsNullOrEmpty(Process.AccountNumber) && !string.IsNullOrEmpty(Process.UtilityAccountTypeId) && !string.IsNullOrEmpty(Process.ValidationErrorMessage) && !Process.IsValidatingAccountNumber && Process.IsAccountStatusDisplayed && UsedAddressSearch)
            {
                tab.OpenComponent<TelerikFontIcon>(190);
                tab.AddAttribute(191, "Icon", InvalidStatusIcon);
                tab.AddAttribute(192, "Class", "input-margin-left input-margin-bottom error-icon-status");
                tab.AddAttribute(193, "Size", "xxl");
                tab.CloseComponent();
            }
            else if (Process.IsValidatingAccountNumber)
            {
                tab.AddMarkupContent(194, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>");
            }

            tab.CloseElement();
            tab.CloseElement();
        }

        /// <summary>
        /// Passes Process to the parent first and then re-renders, so this render runs after the
        /// parent's Refresh handler has finished.
        /// </summary>
        private async Task Update()
        {
            await Refresh.InvokeAsync(this.Process);
            StateHasChanged();
        }

        /// <summary>
        /// The new type changes the step's hash. AccountNumberIsValid is true only if the
        /// recomputed Hash equals BackupHash, and CheckHashDifference then reports missing fields
        /// or a match.
        /// </summary>
        private async Task SelectAccountTypeOnChangeHandler(string uatId)
        {
            this.Process.UtilityAccountTypeId = uatId;
            // Copies the description of the chosen type from the same list that feeds the
            // drop-down.
            this.Process.UtilityAccountDescription = this.Process.UtilityAccountTypes.FirstOrDefault(x => x.UtilityAccountType == uatId).Description;
            this.Process.UpdateHash();
            this.Process.AccountNumberIsValid = (this.Process.Hash == this.Process.BackupHash);
            StateHasChanged();

            await CheckHashDifference();
        }

        /// <summary>
        /// Runs on each edit of the account number. It clears both messages, hides the status icons
        /// and drops back to number-based validation, so the next Validate sends this typed number
        /// instead of a search result's Id.
        /// </summary>
        private void AccountNumberOnChange(string accountNumber)
        {
            if (!string.IsNullOrEmpty(this.Process.ValidationErrorMessage))
            {
                this.Process.ValidationErrorMessage = string.Empty;
            }
            if (!string.IsNullOrEmpty(this.Process.AddressSearchErrorMessage))
            {
                this.Process.AddressSearchErrorMessage = string.Empty;
            }
            
                this.Process.IsAccountStatusDisplayed = false;             
            
            this.UsedAddressSearch = false;
            this.Process.AccountNumber = accountNumber;
            this.Process.UpdateHash();

            // The number counts as valid again only when the hash returns to BackupHash; any other
            // edit leaves it marked invalid until the next validation.
            this.Process.AccountNumberIsValid = (this.Process.Hash == this.Process.BackupHash);

            StateHasChanged();
        }

        /// <summary>
        /// The handler behind the Validate button. It stores the outcome on SubmittalDto and
        /// settles the edit and undo toggles before notifying the parent.
        /// </summary>
        private async Task ValidateAccountEligibility()
        {
            // Without a type, the check fails at once with a message and notifies the parent
            // without calling the API.
            if (string.IsNullOrEmpty(this.Process.UtilityAccountTypeId))
            {
                this.Process.ValidationErrorMessage = "An account type must be selected prior to validating an account number.";
                this.Process.IsValid = false;
                await Update();
                return;
            }

            this.Process.ValidationErrorMessage = string.Empty;

            SubmittalDto.IsAccountValid = await Validate();

            // Success leaves both toggles false, which unlocks normal entry with the Validate
            // button. A failure during edit or undo keeps the undo path open and hides the status,
            // so the account tab shows Cancel instead of the invalid icon.
            if (SubmittalDto.IsAccountValid)
            {
                if (this.Process.ToggleEditAccountNumber) this.Process.ToggleEditAccountNumber = false;
                if (this.Process.ToggleUndoAccountNumber) this.Process.ToggleUndoAccountNumber = false;
            }
            else
            {
                if (this.Process.ToggleEditAccountNumber || this.Process.ToggleUndoAccountNumber)
                {
                    this.Process.ToggleUndoAccountNumber = true;
                    this.Process.IsAccountStatusDisplayed = false;
                }
            }


            await this.Update();
        }

        /// <summary>
        /// Calls the eligibility API and records the outcome on Process: IsValid,
        /// AccountNumberIsValid, the message, and on success ZipCode and UtilityTypes. It returns
        /// true only when the response reports success; a failed response and a thrown exception
        /// both return false.
        /// </summary>
        public async Task<bool> Validate()
        {
            this.Process.AddressSearchErrorMessage = string.Empty;
            this.Process.ValidationErrorMessage = string.Empty;

            Process.IsValidatingAccountNumber = true;
            

            // This guard fails with a message and without calling the API when no type is chosen,
            // or when the number is empty and no search result is held.
            if (string.IsNullOrEmpty(Process.UtilityAccountTypeId) || 
                (string.IsNullOrEmpty(Process.AccountNumber) && SelectedAccountSearchResult == null))
            {
                Process.ValidationErrorMessage = "All fields must be filled in.";
                Process.IsValid = false;
                return false;
            }

            var result = false;
            try
            {
                // After an address pick, the account id is the selected result's Id (when that Id
                // is non-empty) and the application comes from the address search; otherwise the
                // typed number and SubmittalDto's application are used.
                var response = await ApiClient.ValidateCustomerEligibility(new ValidateCustomerEligibilityRequest()
                {
                    ChannelId = this.Channel.Id,
                    AccountNumber = (UsedAddressSearch && !string.IsNullOrEmpty(SelectedAccountSearchResult.Id)) ? SelectedAccountSearchResult.Id : Process.AccountNumber,
                    UtilityAccountTypeId = Process.UtilityAccountTypeId,
                    UseAddressSearch = UsedAddressSearch,
                    ApplicationId = (UsedAddressSearch ? SelectedApplicationId : SubmittalDto?.ApplicationId)
                });

                if (response.IsSuccessful)
                {
                    result = true;
                    Process.ValidationErrorMessage = string.Empty;
                    Process.ZipCode = response.ZipCode;
                    Process.UtilityTypes = response.UtilityTypes;
                }
                else
                {
                    // A response without success leaves ZipCode and UtilityTypes unchanged and
                    // reports that no records were found.
                    Process.ValidationErrorMessage = "No records were found.";
                }

                Process.IsValid = response.IsSuccessful;
                Process.AccountNumberIsValid = response.IsSuccessful;
            }
            catch
            {
                Process.ValidationErrorMessage = "An issue occurred while validating credentials.";
                Process.IsValid = false;
            }

            // Every path that reaches the API, successful or not, ends by showing the status,
            // clearing the in-progress flag and clearing the override message.
            Process.IsAccountStatusDisplayed = true;
            this.Process.IsValidatingAccountNumber = false;
            OverrideAccountMessage = string.Empty;
            return result;
        }

        /// <summary>
        /// Debounced places lookup for the autocomplete. It clears the messages and the old result
        /// cards, waits 500 ms, queries the places endpoint with the current text, and fills the
        /// suggestions or shows the error the response reports.
        /// </summary>
        private async Task UpdateAutoCompleteResults(string? val = null)
        {
            Process.AddressSearchErrorMessage = string.Empty;
            Process.ValidationErrorMessage = string.Empty;

            AccountAddressSearchString = val;
            AccountSearchResults = new ObservableCollection<AccountSearchResultDto>();
            IsSearchingForAccountByAddress = false;



            // Cancelling the shared source ends the pending delay of the previous lookup or
            // account search. Only the call made after the last edit within 500 ms reaches the
            // API.
            _tokenSource.Cancel();
            _tokenSource.Dispose();
            _tokenSource = new CancellationTokenSource();
            var token = _tokenSource.Token;

            await Task.Delay(500, token);

            var result = await ApiClient.QueryPlacesApi(AccountAddressSearchString);

            // Suggestions are emptied first, so an empty list, a null result or an error response
            // all leave the autocomplete without entries.
            AutocompleteDescriptions.Clear();
            if (result != null && result.Any())
            {
                // A first element equal to "StatusNotOK" marks the response as an error, and the
                // second element is then shown as the validation message. For example, the list
                // ["StatusNotOK", "text"] shows "text".
                if (result[0] == "StatusNotOK")
                {
                    Process.ValidationErrorMessage = result[1];                
                }
                else
                {
                    AutocompleteDescriptions = new ObservableCollection<string>(result);
                }
            }

            StateHasChanged();
        }

        /// <summary>
        /// Turns a chosen address into SearchAddressRequest and runs the account search. Empty
        /// input and a repeat of the last accepted choice return without doing anything.
        /// </summary>
        private async Task SelectAutoCompleteResult(string? autoCompleteResult)
        {
            Process.ValidationErrorMessage = string.Empty;

            if (string.IsNullOrEmpty(autoCompleteResult) || SelectedAutoCompleteResult == autoCompleteResult)
            {
                return;
            }
            SelectedAutoCompleteResult = autoCompleteResult;
            // The parts come from comma splitting. For example, "12 Main St, Springfield, IL
            // 62701, USA" gives the street "12 Main St", the city "Springfield", the region "IL",
            // the postal code "62701" and the country "USA", which the search later turns into
            // "US".
            var addressParts = AccountAddressSearchString.Split(',');
            SearchAddressRequest = new UtilityAccountAddressSearchRequest()
            {
                ChannelId = this.Channel.Id,
                SubmittalId = SubmittalDto?.Id,
                ApplicationId = Process.SelectedApplication.ApplicationId,
                UtilityAccountTypeId = Process.UtilityAccountTypeId,
                StreetAddress = addressParts.Length > 0 ? addressParts[0].Trim() : string.Empty,
                City = addressParts.Length > 1 ? addressParts[1].Trim() : string.Empty,
                Region = addressParts.Length > 2 ? addressParts[2].Trim().Split(' ').Length > 0 ? addressParts[2].Trim().Split(' ')[0].Trim() : string.Empty : string.Empty,
                PostalCode = addressParts.Length > 2 ? addressParts[2].Trim().Split(' ').Length > 1 ? addressParts[2].Trim().Split(' ')[1].Trim() : string.Empty : string.Empty,
                IsoCountryCode = addressParts.Length > 3 ? addressParts[3].Trim() : string.Empty
            };

            await UpdateAccountAddressSearch();
        }

        /// <summary>
        /// Debounced account search by address. It resolves the application whose settings apply,
        /// truncates the results to that type's search limit, and turns each result into a card.
        /// API errors become user messages.
        /// </summary>
        private async Task UpdateAccountAddressSearch()
        {
            try
            {
                Process.ValidationErrorMessage = string.Empty;
                Process.AddressSearchErrorMessage = string.Empty;
                AccountSearchResults = null;

                IsSearchingForAccountByAddress = true;

                SearchAddressRequest.SubmittalId = SubmittalDto?.Id;


                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = new CancellationTokenSource();
                var token = _tokenSource.Token;

                // A cancelled delay throws TaskCanceledException. The cancellation catch ends
                // this call quietly and leaves the state to the newer search.
                await Task.Delay(500, token);

                // "USA" from the autocomplete text is rewritten to the two-letter code, in any
                // letter case, before the request is sent.
                if (SearchAddressRequest.IsoCountryCode?.ToUpper() == "USA") SearchAddressRequest.IsoCountryCode = "US";
                var result = await ApiClient.WorkflowSearchAccountsByAddress(SearchAddressRequest);
                if (!string.IsNullOrEmpty(Process.AddressSearchErrorMessage))
                {
                    Process.AddressSearchErrorMessage = string.Empty;
                }

                // The application comes from the submittal if it has one. Otherwise the first step
                // picks the first application whose configuration for the chosen type uses address
                // validation, but only when every distinct type in the channel does; later steps
                // use Process.SelectedApplication.
                var application = this.Channel.Applications.FirstOrDefault(x => x.ApplicationId == SubmittalDto?.ApplicationId);
                if (application == null)
                {
                    if (Process.IsFirst)
                    {
                        var allAccountTypesUseAddressValidation = !this.Channel.Applications.SelectMany(x => x.UtilityAccountTypes).GroupBy(x => x.UtilityAccountType).Select(y => y.First()).ToList().Any(x => x.UseAddressValidation == false);
                        if (allAccountTypesUseAddressValidation)
                        {
                            application = this.Channel.Applications.FirstOrDefault(x => x.UtilityAccountTypes.FirstOrDefault(y => y.UtilityAccountType == Process.UtilityAccountTypeId && y.UseAddressValidation == true) != null);
                        }
                    }
                    else
                    {
                        application = Process.SelectedApplication;
                    }
                }
                SelectedApplicationId = application.ApplicationId;
                var utilityAccountTypeConfiguration = application.UtilityAccountTypes.SingleOrDefault(x => x.UtilityAccountType == Process.UtilityAccountTypeId);

                // Results beyond the type's SearchLimit are dropped with a notice. For example,
                // with a limit of 25 and 40 results, the first 25 are kept and the message reads
                // "Returning the first 25 results."
                if (result.Count > utilityAccountTypeConfiguration.AddressSearchSettings.SearchLimit)
                {
                    result = result.Take(utilityAccountTypeConfiguration.AddressSearchSettings.SearchLimit).ToList();
                    this.Process.AddressSearchErrorMessage = $"Search limit reached. Returning the first {utilityAccountTypeConfiguration.AddressSearchSettings.SearchLimit} results.";
                }

                var accountSearchResultsTemp = new ObservableCollection<AccountSearchResultDto>();
                result.ForEach(x =>
                {
                    // AdditionalContext is read as pipe-separated text: field 1 becomes the card's
                    // heading and field 2 its subtitle. For example, "a|12 Main St|Springfield IL"
                    // shows "12 Main St" above "Springfield IL".
                    var streetAddress = x.AdditionalContext.Split("|")[1];
                    var cityStateZip = x.AdditionalContext.Split("|")[2];
                    accountSearchResultsTemp.Add(new AccountSearchResultDto()
                    {
                        Id = x.AccountId,
                        DisplayText1 = streetAddress,
                        DisplayText2 = cityStateZip
                    });
                });
                // The list is assigned only once it is complete, so a render never sees a
                // half-built collection.
                AccountSearchResults = accountSearchResultsTemp;
            }
            catch (APIResponseException ex)
            {
                // A 404, or a description containing "Error Searching Address", reads as "Address
                // not found"; a description about a short street reads as the three-character
                // rule. Other API errors leave the message empty and only clear the results.
                if (ex.ResponseCode == System.Net.HttpStatusCode.NotFound || ex.Description.Contains("Error Searching Address"))
                {
                    Process.AddressSearchErrorMessage = "Address not found.";
                }
                else if (ex.Description.Contains("Street address too small"))
                {
                    Process.AddressSearchErrorMessage = "Street address must have at least 3 characters.";
                }

                AccountSearchResults = null;
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                Process.AddressSearchErrorMessage = "An internal error occurred during validation.";
            }

            // Each path that is not cancelled ends the spinner and re-renders.
            IsSearchingForAccountByAddress = false;
            StateHasChanged();
        }

        /// <summary>
        /// Picking an address result validates that account through Validate. UsedAddressSearch
        /// stays true until the account number is typed, so later validations send the selected
        /// result's Id.
        /// </summary>
        private async Task SelectAccountSearchResult(AccountSearchResultDto searchResult)
        {
            SelectedAccountSearchResult = searchResult;
            Process.IsValidatingAccountNumber = true;
            Process.ValidationErrorMessage = string.Empty;

            this.UsedAddressSearch = true;
            // Putting the result's Id into AccountNumber shows it in the number box and satisfies
            // the Validate guard.
            Process.AccountNumber = SelectedAccountSearchResult.Id;

            await Validate();

            Process.IsAccountStatusDisplayed = true;

            // A non-empty postal code from the search request replaces the ZipCode that Validate
            // copied from the response.
            if (!string.IsNullOrEmpty(SearchAddressRequest.PostalCode))
            {
                Process.ZipCode = SearchAddressRequest.PostalCode;
            }

            StateHasChanged();

            Process.IsValidatingAccountNumber = false;
            IsConfirmAccountChangeDialogVisible = false;
            OverrideAccountMessage = string.Empty;
                            
            await Update();
        } 

        /// <summary>
        /// Before unlocking a locked number, this looks for a visible MeasureBuilderStepViewModel
        /// that is already valid. If it finds one, it asks for confirmation in the dialog;
        /// otherwise it clears the number at once, with the same steps as ConfirmUpdateAccountInfo.
        /// </summary>
        private async Task AccountInfoOverride()
        {
            OverrideAccountMessage = string.Empty;
            // The message is the same whichever matching step is found first, so the ordering only
            // decides where the loop stops.
            var originalSteps = ProcessSteps.OrderBy(x => x.ExecutionOrder).Where(x => x.IsVisible);
            foreach (var item in originalSteps)
            {
                if (item is MeasureBuilderStepViewModel mb)
                {
                    if (mb.IsValid)
                    {
                        OverrideAccountMessage = $"Changes to your account number may impact rebate eligibility. Existing rebates will be removed if the new account number does not qualify. Do you wish to continue?";
                        break;
                    }                    
                }
                
            }

            if (!string.IsNullOrEmpty(OverrideAccountMessage))
            {
                IsAccountOverrideDialogVisible = true;
            }
            else
            {
                // Clearing the number and setting ToggleUndoAccountNumber unlocks the box with a
                // Cancel path back to the backup. Every visible later step is then disabled until
                // the parent's state changes.
                this.Process.AccountNumber = string.Empty;
                this.Process.ToggleUndoAccountNumber = true;
                this.Process.ToggleEditAccountNumber = false;
                IsAccountOverrideDialogVisible = false;
                var otherSteps = ProcessSteps.Where(x => x.ExecutionOrder > this.Process.ExecutionOrder);
                foreach (var item in otherSteps)
                {
                    if (item.IsVisible)
                        item.IsStepDisabled = true;
                }
                await Update();
            }
        }

        /// <summary>
        /// Restores the backup account and returns the step to its locked, validated state: Edit
        /// shows again, the valid icon shows, and the later visible steps that are valid are
        /// re-enabled.
        /// </summary>
        private async Task UndoAccountInfoOnClick()
        {
            // The type is restored only when there is more than one choice. With one choice the
            // drop-down is disabled, so the type could not have changed.
            if (Process.UtilityAccountTypes.Count() > 1)
            {
                this.Process.UtilityAccountTypeId = this.Process.BackupUtilityAccountTypeId;
            }
            this.Process.ValidationErrorMessage = string.Empty;
            this.Process.AccountNumber = this.Process.BackupAccountNumber;
            Process.IsAccountStatusDisplayed = true;            
            this.Process.ToggleUndoAccountNumber = true;
            this.Process.ToggleEditAccountNumber = true;
            this.Process.IsValid = true;
            this.Process.AccountNumberIsValid = true;

            // Only later steps that are both visible and valid are re-enabled; invalid ones stay
            // disabled.
            var otherSteps = ProcessSteps.Where(x => x.IsVisible && x.IsValid && x.ExecutionOrder > this.Process.ExecutionOrder);
            foreach (var step in otherSteps)
            {
                step.IsStepDisabled = false;
            }

            await Update();
        }

        /// <summary>
        /// The Continue action of the override dialog. It clears the number, opens the undo path
        /// and disables every visible later step, then notifies the parent.
        /// </summary>
        private async Task ConfirmUpdateAccountInfo()
        {
            this.Process.AccountNumber = string.Empty;
            this.Process.ToggleUndoAccountNumber = true;
            this.Process.ToggleEditAccountNumber = false;
            IsAccountOverrideDialogVisible = false;
            var otherSteps = ProcessSteps.Where(x => x.ExecutionOrder > this.Process.ExecutionOrder);
            foreach (var item in otherSteps)
            {
                if (item.IsVisible)
                    item.IsStepDisabled = true;
            }
            await Update();
        }

        /// <summary>
        /// Runs when the number is committed and after a type change. Missing fields produce a
        /// message and notify the parent. A hash equal to BackupHash means the step is back at its
        /// saved state, so the parent is notified; any other combination changes nothing here.
        /// </summary>
        private async Task CheckHashDifference()
        {
            if (string.IsNullOrEmpty(Process.AccountNumber) || string.IsNullOrEmpty(Process.UtilityAccountTypeId))
            {
                Process.ValidationErrorMessage = "All fields must be filled in.";
                Process.IsValid = false;
                await Update();
                return;
            }

            // For example, changing the number and then typing the original back makes Hash equal
            // BackupHash again, which triggers Update without a new validation.
            if (!string.IsNullOrEmpty(this.Process.Hash) && !string.IsNullOrEmpty(this.Process.BackupHash) && this.Process.Hash == this.Process.BackupHash)
            {
                await Update();
            }
        }
    }
}
