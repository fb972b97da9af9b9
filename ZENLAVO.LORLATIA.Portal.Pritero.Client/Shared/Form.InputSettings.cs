using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.DropDownList.Models;
using Telerik.Blazor.Components.EditorInternal;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form
    {

        /// <summary>
        /// Contains the base form to be modified and saved.
        /// </summary>
        [Parameter, EditorRequired]
        public FormDto BaseForm { get; set; } = default;

        /// <summary>
        /// Indicates whether batch type properties are edited instead of form components.
        /// </summary>
        [Parameter]
        public bool IsBatchTypeProperties { get; set; } = false;

        /// <summary>
        /// Form components that can be added to the form, grouped by their category name.
        /// </summary>
        Dictionary<string, FormComponentTypeDto> AvailableComponents { get; set; } = new();

        /// <summary>
        /// Form input components that can be added to the form, grouped by their category name.
        /// </summary>
        Dictionary<string, FormComponentTypeDto> AvailableInputComponents { get; set; } = new();

        /// <summary>
        /// Available number control styles that can be chosen.
        /// </summary>
        Dictionary<string, NumberControlStyleDto> AvailableNumberControlStyles { get; set; } = new();

        /// <summary>
        /// Available date time control styles that can be chosen.
        /// </summary>
        Dictionary<string, DateTimeControlStyleDto> AvailableDateTimeControlStyles { get; set; } = new();

        /// <summary>
        /// Available multi select control styles that can be chosen.
        /// </summary>
        Dictionary<string, MultiSelectControlStyleDto> AvailableMultiSelectControlStyles { get; set; } = new();

        /// <summary>
        /// Available component purposes that can be chosen.
        /// </summary>
        Dictionary<string, ComponentPurposeDto> AvailableComponentPurposes { get; set; } = new();

        /// <summary>
        /// Maps each component type to its corresponding Blazor component.
        /// </summary>
        Dictionary<string, object> FormComponentMapping { get; set; } = new();

        /// <summary>
        /// Contains the error message that is displayed if an invalid custom option expression is submitted.
        /// </summary>
        string EditExpressionOptionSubsetErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Contains the selected form component used by the writable dialog.
        /// </summary>
        FormComponentDto SelectedFormComponent { get; set; } = null!;

        /// <summary>
        /// Contains the special target object to save the selected form component to (excluding the main form, a sub component or batch type properties).
        /// </summary>
        object SaveTarget { get; set; } = null!;

        /// <summary>
        /// Contains possible static items to expand the eqationg dialog with.
        /// </summary>
        List<string> EquationDialogStaticItems { get; set; } = new();

        /// <summary>
        /// Available input components that can be used as parents for a new form component.
        /// </summary>
        List<string> AvailableParentInputs { get; set; } = new();

        /// <summary>
        /// Contains a guid used for a new form component.
        /// </summary>
        string NewComponentGuid { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Contains possible error that may occur on row dropping.
        /// </summary>
        string RowDropErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Contains the currently selected custom validations for a tmp string form component.
        /// </summary>
        string _selectedValidation = string.Empty;

        /// <summary>
        /// Contains the currently selected enum input option for a tmp form component.
        /// </summary>
        string? SelectedEnumInputOption { get; set; }

        /// <summary>
        /// Contains the currently selected multi select input option for a tmp form component.
        /// </summary>
        string? SelectedMultiSelectInputOption { get; set; }

        /// <summary>
        /// Contains the currently selected file extension for a tmp doc input form component.
        /// </summary>
        string? SelectedDocInputFileExtension { get; set; }

        /// <summary>
        /// Indicates whether the string input regular expression editor should be visible.
        /// </summary>
        bool IsStringInputRegExEditorVisible { get; set; } = false;

        /// <summary>
        /// Contains the currently selected string input regular expression to be edited.
        /// </summary>
        string? SelectedStringInputRegEx { get; set; }

        #region Event Handlers

        /// <summary>
        /// Event that is triggered when the editor's save button is clicked. It
        /// saves the regular expression validator to the selected string input component.
        /// </summary>
        void OnSaveRegularExpressionClick(EvaluationInputValidatorDto validator)
        {
            if (SelectedFormComponent is StringInputFormComponentDto component
                && !string.IsNullOrEmpty(validator.Name)
                && !string.IsNullOrEmpty(validator.RegularExpression))
            {
                // A validator is replaced when either its name matches the submitted one or its
                // expression equals the expression being edited. For example, editing "^a$" into
                // "^b$" under a new name still drops the old "^a$" validator. If two different
                // validators match, FirstOrDefault removes only the first one.
                var existingValidator = component.Validators.FirstOrDefault(x => x.Name == validator.Name || x.RegularExpression == SelectedStringInputRegEx);

                if (existingValidator is not null)
                    component.Validators.Remove(existingValidator);

                component.Validators.Add(validator);
                // Replacing the list with a new instance gives it a new reference, so components
                // bound to it see a changed parameter and re-render; mutating in place alone
                // leaves a grid showing stale rows.
                component.Validators = new List<EvaluationInputValidatorDto>(component.Validators);

                // SelectedStringInputRegEx holds the expression before editing, or null for a new
                // one. Removing it first and then adding the submitted expression keeps the
                // expression list and the validator list in step.
                if (component.StringInputRegularExpressions.Contains(SelectedStringInputRegEx))
                    component.StringInputRegularExpressions.Remove(SelectedStringInputRegEx);

                // This adds without a duplicate check, so saving an expression that is already in
                // the list, other than the one being edited, stores it twice.
                component.StringInputRegularExpressions.Add(validator.RegularExpression);
                component.StringInputRegularExpressions = new List<string>(component.StringInputRegularExpressions);
            }

            // The editor closes even when the guard fails, for example with an empty name or
            // expression, so invalid input is dropped without an error message.
            IsStringInputRegExEditorVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Event that is triggered when the remove regular expression button is clicked. It removes the selected regular expression and its validator.
        /// </summary>
        void OnRemoveRegularExpressionClick(GridCommandEventArgs args)
        {
            // The grid row item is the expression string itself. Here it is looked up in the
            // validators list by value, so every validator with the same expression shares the row
            // but only the first is removed.
            string? selectedStringInputRegEx = args.Item as string;

            if (SelectedFormComponent is StringInputFormComponentDto component)
            {
                // Remove on a null or absent value just returns false, so a row that is not a
                // string leaves both lists unchanged.
                component.StringInputRegularExpressions.Remove(selectedStringInputRegEx!);
                component.StringInputRegularExpressions = new List<string>(component.StringInputRegularExpressions);

                var existingValidator = component.Validators.FirstOrDefault(x => x.RegularExpression == selectedStringInputRegEx);

                if (existingValidator is not null)
                    component.Validators.Remove(existingValidator);

                // The list is reassigned even when nothing was removed, which triggers a re-render
                // of bound components either way.
                component.Validators = new List<EvaluationInputValidatorDto>(component.Validators);
            }
        }

        /// <summary>
        /// Event that is triggered when the add enum input option button is clicked. It
        /// adds the selected enum input option.
        /// </summary>
        void OnAddEnumInputOptionClick()
        {
            // An empty input and an exact duplicate are both ignored. The comparison is
            // case-sensitive, so "Yes" and "yes" become two separate options.
            if (SelectedFormComponent is EnumInputFormComponentDto component
                && !string.IsNullOrEmpty(SelectedEnumInputOption)
                && !component.Options.Contains(SelectedEnumInputOption))
            {
                component.Options.Add(SelectedEnumInputOption);
                component.Options = new List<string>(component.Options);
                // The selection is cleared only after a successful add, so a rejected value stays
                // in the input box.
                SelectedEnumInputOption = null;
            }
        }

        /// <summary>
        /// Event that is triggered when the remove enum input option button is clicked. It removes the selected option.
        /// </summary>
        void OnRemoveEnumInputOptionClick(GridCommandEventArgs args)
        {
            string? selectedOption = args.Item as string;

            if (selectedOption is not null && SelectedFormComponent is EnumInputFormComponentDto component)
            {
                component.Options.Remove(selectedOption);
                component.Options = new List<string>(component.Options);
            }
        }

        /// <summary>
        /// Event that is triggered when the add doc input file extension button is clicked. It
        /// adds the selected doc input file extension.
        /// </summary>
        void OnAddDocInputFileExtensionClick()
        {
            // Extensions are stored in lower case, and both the duplicate check and the stored
            // value use the lowered text, so "PDF" and "pdf" count as one entry. Any leading dot
            // is kept as typed.
            if (SelectedFormComponent is DocumentInputFormComponentDto component
                && !string.IsNullOrEmpty(SelectedDocInputFileExtension)
                && !component.RestrictedFileExtensions.Contains(SelectedDocInputFileExtension.ToLower()))
            {
                component.RestrictedFileExtensions.Add(SelectedDocInputFileExtension.ToLower());
                component.RestrictedFileExtensions = new List<string>(component.RestrictedFileExtensions);
                SelectedDocInputFileExtension = null;
            }
        }

        /// <summary>
        /// Event that is triggered when the remove doc input file extension button is clicked. It removes the selected file extension.
        /// </summary>
        void OnRemoveDocInputFileExtensionClick(GridCommandEventArgs args)
        {
            string? selectedFileExtension = args.Item as string;

            // Removal uses the stored lower-case value from the grid row, so it matches the entry
            // exactly.
            if (selectedFileExtension is not null && SelectedFormComponent is DocumentInputFormComponentDto component)
            {
                component.RestrictedFileExtensions.Remove(selectedFileExtension);
                component.RestrictedFileExtensions = new List<string>(component.RestrictedFileExtensions);
            }
        }

        /// <summary>
        /// Event that is triggered when the add multi select input option button is clicked. It
        /// adds the selected multi select input option.
        /// </summary>
        void OnAddMultiSelectInputOptionClick()
        {
            // This follows the same rules as enum options: empty input and case-sensitive
            // duplicates are ignored.
            if (SelectedFormComponent is MultiSelectInputFormComponentDto component
                && !string.IsNullOrEmpty(SelectedMultiSelectInputOption)
                && !component.Options.Contains(SelectedMultiSelectInputOption))
            {
                component.Options.Add(SelectedMultiSelectInputOption);
                component.Options = new List<string>(component.Options);
                SelectedMultiSelectInputOption = null;
            }
        }

        /// <summary>
        /// Event that is triggered when the remove multi select input option button is clicked. It removes the selected option.
        /// </summary>
        void OnRemoveMultiSelectInputOptionClick(GridCommandEventArgs args)
        {
            string? selectedOption = args.Item as string;

            if (selectedOption is not null && SelectedFormComponent is MultiSelectInputFormComponentDto component)
            {
                component.Options.Remove(selectedOption);
                component.Options = new List<string>(component.Options);
            }
        }

        /// <summary>
        /// Event that is triggered when the 'has min value' checkbox value has changed.
        /// </summary>
        void OnCheckBoxHasMinValueChanged(bool value)
        {
            var component = SelectedFormComponent as DateTimeInputFormComponentDto;

            // When the minimum is turned on, a default value earlier than the minimum is raised to
            // it, so the default never starts outside the range. Turning the minimum off leaves
            // the default unchanged.
            if (value && component!.DefaultValue < component.DateInputMin)
            {
                component.DefaultValue = component.DateInputMin;
            }

            // This assumes the selected component is a date input. The `as` cast yields null for
            // other types, so a NullReferenceException is thrown here, or earlier when value is
            // true.
            component!.HasMin = value;
        }

        /// <summary>
        /// Event that is triggered when the 'has max value' checkbox value has changed.
        /// </summary>
        void OnCheckBoxHasMaxValueChanged(bool value)
        {
            var component = SelectedFormComponent as DateTimeInputFormComponentDto;

            // This mirrors the minimum check: a default later than the maximum is clamped down to
            // it when the maximum is enabled.
            if (value && component!.DefaultValue > component.DateInputMax)
            {
                component.DefaultValue = component.DateInputMax;
            }

            component!.HasMax = value;
        }

        /// <summary>
        /// Event that is triggered when the 'min value checbox as current date' checkbox value has changed.
        /// </summary>
        void OnCheckBoxMinValueChanged(bool value)
        {
            // The minimum is set to the UTC time at the moment of the click, which includes the
            // time of day. Unchecking keeps that last timestamp as a fixed minimum. The default
            // value is not re-clamped here.
            if (value)
            {
                ((DateTimeInputFormComponentDto)SelectedFormComponent).DateInputMin = DateTime.UtcNow;
            }

            ((DateTimeInputFormComponentDto)SelectedFormComponent).DateInputMinIsCurrentDate = value;
        }

        /// <summary>
        /// Event that is triggered when the 'max value checbox as current date' checkbox value has changed.
        /// </summary>
        void OnCheckBoxMaxValueChanged(bool value)
        {
            // The maximum is set to the current UTC timestamp only while the box is checked.
            // Unchecking leaves the stored value as a fixed maximum, and the default value is not
            // re-clamped.
            if (value)
            {
                ((DateTimeInputFormComponentDto)SelectedFormComponent).DateInputMax = DateTime.UtcNow;
            }

            ((DateTimeInputFormComponentDto)SelectedFormComponent).DateInputMaxIsCurrentDate = value;
        }

        #endregion Event Handlers
    }
}
