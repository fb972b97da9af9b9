/*
 * Holds the state and handlers the form designer uses to add a new component to the base form or
 * to a group inside it. OnInitializedAsync fills the choice lists of component types, input types,
 * control styles and purposes. Groups, messages and the document, multi-select and firm-selector
 * inputs are offered only when batch-type properties are not being edited. It then loads
 * intellisense items and maps the existing components. AddComponent picks the save target, decides
 * whether a group may be nested there, resets the picker state and opens the add/edit modal. Each
 * later change of the picked type runs OnSelectedComponentTypeChanged, which builds a new
 * component with an unused id, gives it the index after the target's current children and records
 * the target in FormComponentMapping.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public partial class Form : ComponentBase
    {
        [Parameter] public string DisplayTitle { get; set; }
        [Parameter] public EventCallback<bool> OnSaveForm { get; set; }

        private List<FormComponentDto> ParentComponents { get; set; } = new();
        private bool IsAddEditFormComponentModalVisible { get; set; }
        /// <summary>
        /// AddComponent reads this flag and then clears it, so a caller must set it to true before
        /// each call that opens the editor for a group at the deepest allowed level; that call
        /// drops GROUP from the component choices.
        /// </summary>
        private bool IsThirdNestedGroup { get; set; }
        /// <summary>
        /// The two pickers feed one result. A GROUP or MESSAGE choice here wins over
        /// SelectedInputComponentType, while any other value, such as DIV or EMPTY, leaves the
        /// decision to the input type.
        /// </summary>
        private FormComponentTypeDto SelectedComponentType { get; set; }
        private FormComponentTypeDto SelectedInputComponentType { get; set; }
        private ExpressionOptionSubsetDto ExpressionOptionSubsetToEdit { get; set; }
        private ExpressionOptionSubsetDto ExpressionOptionSubsetToRemove { get; set; }
        private string RemoveExpressionOptionSubsetWindowTextContext { get; set; }
        private bool IsEditExpressionOptionSubsetDialogVisible { get; set; }
        private bool IsRemoveExpressionOptionSubsetDialogVisible { get; set; }
        private bool IsOptionSubsetExpressionDialogVisible { get; set; }
        private bool IsVisibilityExpressionDialogVisible { get; set; }
        private List<IntellisenseItem> FormComponentIntellisenseItems { get; set; } = new();
        private bool IsRowDropErrorVisible { get; set; }
        private string ComponentEditorErrorMessage { get; set; }
        private string RemoveComponentMessage { get; set; }
        private bool IsEditingBaseFormTitle { get; set; }
        private bool IsEditingBaseFormSubtitle { get; set; }
        private bool IsRemoveComponentVisible { get; set; }
        private EvaluationInputValidatorDto SelectedValidator { get; set; }
        private bool HasCustomValidation { get; set; }

        /// <summary>
        /// The list is rebuilt on every read, in the order of the preconfigured validators, so it
        /// holds exactly the names that SelectedValidation looks up.
        /// </summary>
        private List<string> AvailableValidations
        {
            get
            {
                var items = new List<string>();
                EvaluationInputDto.PreconfiguredEvaluationInputValidators.ForEach(x => { items.Add(x.Name); });
                return items;
            }
        }

        private string SelectedValidation
        {
            get => _selectedValidation;

            // Diese Methode wird aufgerufen, wenn das ausgewählte Element aus dem Dropdown geändert wird
            set
            {
                _selectedValidation = value;
                // A null or empty choice keeps the previous SelectedValidator. Any other value
                // must equal a preconfigured validator name, because First throws when nothing
                // matches.
                if (!string.IsNullOrEmpty(value))
                {
                    SelectedValidator = EvaluationInputDto.PreconfiguredEvaluationInputValidators
                        .First(x => x.Name == value);
                }
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // DIV and the five basic input types are offered in every mode; the other choices
            // follow only when batch-type properties are not being edited.
            AvailableComponents.Add(Helpers.GetEnumDescription(FormComponentTypeDto.DIV), FormComponentTypeDto.DIV);
            AvailableInputComponents.Add(
                Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_STRING),
                FormComponentTypeDto.INPUT_STRING
            );
            AvailableInputComponents.Add(
                Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_NUMBER),
                FormComponentTypeDto.INPUT_NUMBER
            );
            AvailableInputComponents.Add(
                Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_BOOLEAN),
                FormComponentTypeDto.INPUT_BOOLEAN
            );
            AvailableInputComponents.Add(
                Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_DATETIME),
                FormComponentTypeDto.INPUT_DATETIME
            );
            AvailableInputComponents.Add(
                Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_ENUM),
                FormComponentTypeDto.INPUT_ENUM
            );

            // Batch-type properties get no groups, messages, document inputs, multi-selects or
            // firm selectors from this setup.
            if (IsBatchTypeProperties == false)
            {
                AvailableComponents.Add(Helpers.GetEnumDescription(FormComponentTypeDto.GROUP),
                    FormComponentTypeDto.GROUP);
                AvailableComponents.Add(Helpers.GetEnumDescription(FormComponentTypeDto.MESSAGE),
                    FormComponentTypeDto.MESSAGE);
                AvailableInputComponents.Add(
                    Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_DOCUMENT),
                    FormComponentTypeDto.INPUT_DOCUMENT
                );
                AvailableInputComponents.Add(
                    Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_MULTI_SELECT),
                    FormComponentTypeDto.INPUT_MULTI_SELECT
                );
                AvailableInputComponents.Add(
                    Helpers.GetEnumDescription(FormComponentTypeDto.INPUT_FIRM_SELECTOR),
                    FormComponentTypeDto.INPUT_FIRM_SELECTOR
                );
            }

            // Every member of each style enum and of the purpose enum is offered, keyed by its
            // description text.
            Enum.GetValues<NumberControlStyleDto>().ToList().ForEach(x =>
            {
                AvailableNumberControlStyles.Add(Helpers.GetEnumDescription(x), x);
            });

            Enum.GetValues<DateTimeControlStyleDto>().ToList().ForEach(x =>
            {
                AvailableDateTimeControlStyles.Add(Helpers.GetEnumDescription(x), x);
            });

            Enum.GetValues<MultiSelectControlStyleDto>().ToList().ForEach(x =>
            {
                AvailableMultiSelectControlStyles.Add(Helpers.GetEnumDescription(x), x);
            });

            Enum.GetValues<ComponentPurposeDto>().ToList().ForEach(x =>
            {
                AvailableComponentPurposes.Add(Helpers.GetEnumDescription(x), x);
            });

            LoadIntellisenseItems();
            MapFormComponents(null);
        }

        private void OnSelectedComponentTypeChanged()
        {
            // The current id is replaced when it is already used by a top-level component of
            // BaseForm, by the target group itself or by one of that group's direct children;
            // deeper descendants are not checked. The "N" format gives 32 hex digits with no
            // hyphens.
            var target = SaveTarget as GroupFormComponentDto;
            if (BaseForm?.Components.Any(x => x.Id == NewComponentGuid) == true
                || target?.Id == NewComponentGuid
                || target?.Components.Any(x => x.Id == NewComponentGuid) == true)
            {
                NewComponentGuid = Guid.NewGuid().ToString("N");
            }

            // Example: SelectedComponentType DIV with SelectedInputComponentType INPUT_NUMBER
            // gives null here, so the second switch creates a NumberInputFormComponentDto. EMPTY
            // in both pickers leaves SelectedFormComponent null, and nothing is mapped.
            SelectedFormComponent = SelectedComponentType switch
            {
                FormComponentTypeDto.GROUP => new GroupFormComponentDto(),
                FormComponentTypeDto.MESSAGE => new MessageFormComponentDto(),
                _ => null
            };

            if (SelectedFormComponent is null)
            {
                SelectedFormComponent = SelectedInputComponentType switch
                {
                    FormComponentTypeDto.INPUT_STRING => new StringInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_NUMBER => new NumberInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_BOOLEAN => new BooleanInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_DATETIME => new DateTimeInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_ENUM => new EnumInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_DOCUMENT => new DocumentInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_MULTI_SELECT => new MultiSelectInputFormComponentDto(),
                    FormComponentTypeDto.INPUT_FIRM_SELECTOR => new FirmSelectorInputFormComponentDto(),
                    _ => null
                };
            }

            if (SelectedFormComponent is not null)
            {
                SelectedFormComponent.Id = NewComponentGuid;

                // The index is the target's current child count, so a target holding three
                // components gives the new one index 3, placing it after them. Any SaveTarget
                // other than BaseForm must be a GroupFormComponentDto, because the result of the
                // cast is dereferenced.
                if (SaveTarget == BaseForm)
                {
                    SelectedFormComponent.Index = BaseForm.Components.Count;
                }
                else
                {
                    SelectedFormComponent.Index = (SaveTarget as GroupFormComponentDto).Components.Count;
                }
            }

            if (!string.IsNullOrEmpty(SelectedFormComponent?.Id))
            {
                // The mapping records which container the new id will be saved into. An id that is
                // already present, for example when the type is switched again under the same id,
                // is pointed at the current target rather than added a second time.
                if (FormComponentMapping.ContainsKey(SelectedFormComponent.Id))
                {
                    FormComponentMapping[SelectedFormComponent.Id] = SaveTarget;
                }
                else
                {
                    FormComponentMapping.Add(SelectedFormComponent.Id, SaveTarget);
                }

                LoadAvailableParentInputs();
            }

            StateHasChanged();
        }

        private void AddComponent(GroupFormComponentDto groupFC = null)
        {
            // A null argument means adding at the root. The GROUP choice, which an earlier nested
            // call may have removed, is restored unless batch-type properties are being edited.
            if (groupFC is null)
            {
                if (!IsBatchTypeProperties
                    && !AvailableComponents.ContainsKey(Helpers.GetEnumDescription(FormComponentTypeDto.GROUP)))
                {
                    AvailableComponents.Add(Helpers.GetEnumDescription(FormComponentTypeDto.GROUP),
                        FormComponentTypeDto.GROUP);
                }

                SaveTarget = BaseForm;
            }
            else
            {
                // Inside a group, GROUP is offered or withdrawn on each call according to
                // IsThirdNestedGroup. The flag is then reset, so the next call starts from false.
                if (IsThirdNestedGroup)
                {
                    AvailableComponents.Remove(Helpers.GetEnumDescription(FormComponentTypeDto.GROUP));
                }
                else
                {
                    if (!AvailableComponents.ContainsKey(Helpers.GetEnumDescription(FormComponentTypeDto.GROUP)))
                    {
                        AvailableComponents.Add(Helpers.GetEnumDescription(FormComponentTypeDto.GROUP),
                            FormComponentTypeDto.GROUP);
                    }
                }

                IsThirdNestedGroup = false;
                SaveTarget = groupFC;
            }

            // Batch mode preselects DIV, which the type switch passes on to the input picker.
            // Otherwise both pickers start at EMPTY, and no component exists until the user picks
            // a type, which triggers OnSelectedComponentTypeChanged.
            SelectedComponentType = IsBatchTypeProperties ? FormComponentTypeDto.DIV : FormComponentTypeDto.EMPTY;
            SelectedInputComponentType = FormComponentTypeDto.EMPTY;
            SelectedFormComponent = null;
            ComponentEditorErrorMessage = null;
            IsAddEditFormComponentModalVisible = true;
        }
    }
}
