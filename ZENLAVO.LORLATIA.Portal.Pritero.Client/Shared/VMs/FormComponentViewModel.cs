/*
 * Turns one form component DTO into an editable view model, choosing its qualifier, starting
 * visibility, value flag and path by the DTO's concrete type. Group components are expanded
 * recursively into a tree of child view models. Several properties read and write straight through
 * to the wrapped DTO, so changes made here show on that shared object. ValidateComponent sets
 * required-field messages and group error flags, and CheckForErrors reads those messages back
 * across the visible part of the tree without revalidating. AssignQualifierValue replaces the
 * qualifier when an incoming one maps to this component.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class FormComponentViewModel
    {
        #region Properties
        /// <summary>
        /// ValidateComponent and CheckForErrors test this DTO's runtime type to tell groups from
        /// inputs.
        /// </summary>
        public FormComponentDto _model;

        /// <summary>
        /// Compared with a qualifier's InputMappingId in AssignQualifierValue.
        /// </summary>
        public string Id { get { return _model.Id; } set { _model.Id = value; } }
        public string Name { get { return _model.Name; } set { _model.Name = value; } }
        public string VisibilityExpression { get { return _model.VisibilityExpression; } set { _model.VisibilityExpression = value; } }
        public int Index { get { return _model.Index; } set { _model.Index = value; } }
        public List<string> ParentInputs { get { return _model.ParentInputs; } set { _model.ParentInputs = value; } }
        public bool HideViewFromUser { get { return _model.HideViewFromUser; } set { _model.HideViewFromUser = value; } }
        public bool HideEditFromUser { get { return _model.HideEditFromUser; } set { _model.HideEditFromUser = value; } }
        /// <summary>
        /// Stays null for groups, messages and unmatched types; AssignQualifierValue only replaces
        /// it with an object of the same concrete type.
        /// </summary>
        public QualifierDto Qualifier { get; set; }

        /// <summary>
        /// Filled only for groups; inputs keep an empty list, which is where the recursion in the
        /// validation methods stops.
        /// </summary>
        public List<FormComponentViewModel> Components { get; set; } = new List<FormComponentViewModel>();
        /// <summary>
        /// One entry per option, filled only for multi-select inputs.
        /// </summary>
        public List<MultiSelectQualifierViewModel> MultiSelectItems { get; set; } = new List<MultiSelectQualifierViewModel>();

        public string Title { get; set; } = String.Empty;
        public string SubTitle { get; set; } = String.Empty;

        /// <summary>
        /// ValidateComponent gives a visible, editable, required input without a value the required
        /// message.
        /// </summary>
        public bool HasValue { get; set; } = false;
        /// <summary>
        /// Starts true only when the component has no visibility expression and is not hidden from
        /// editing; validation skips components where it is false.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        public string Description { get; set; } //For Inputs
        public bool Required { get; set; } = false; // For inputs

        /// <summary>
        /// Set only on groups, by ValidateComponent, when a visible child fails.
        /// </summary>
        public bool HasValidationError { get; set; } = false;

        /// <summary>
        /// CheckForErrors treats any non-empty text on a visible input as an error.
        /// </summary>
        public string ComponentErrorMessage { get; set; } = String.Empty;
        /// <summary>
        /// The component's Name, or, for a direct input child of a group, the group's path, a dot
        /// and the child's Name.
        /// </summary>
        public string Path { get; set; } = String.Empty;
        public bool IsUpdatingQualifier { get; set; } = false;
        /// <summary>
        /// Holds the joined selections of a multi-select or the text of a message component.
        /// </summary>
        public string InputValue { get; set; } = String.Empty;
        public bool IsNonLogicInput { get; set; } = false;
        public bool IsHelpContentDialogVisible { get; set; } = false;
        public object ComponentStyle { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// All display state is built here at once from the DTO's current type and values.
        /// </summary>
        public FormComponentViewModel(FormComponentDto model)
        {
            _model = model;
            BuildFormComponent(_model);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Tests the DTO against each known type in turn and fills only the fields that type uses.
        /// A type matching none of them keeps the defaults, including a null Qualifier and
        /// IsVisible false. Any visibility expression makes the component start hidden whatever it
        /// says, since no branch evaluates it.
        /// </summary>
        public void BuildFormComponent(FormComponentDto formComponent)
        {
            GroupFormComponentDto? groupComponent = formComponent as GroupFormComponentDto;

            if (groupComponent != null)
            {
                this.IsVisible = String.IsNullOrEmpty(groupComponent.VisibilityExpression) && !formComponent.HideEditFromUser;
                this.Title = groupComponent.Title;
                this.SubTitle = groupComponent.Subtitle;
                this.Path = formComponent.Name ?? "";
                this.Components = BuildNestedComponents(groupComponent, this.Path);
                return;
            }

            DateTimeInputFormComponentDto? dateValue = formComponent as DateTimeInputFormComponentDto;

            if (dateValue != null)
            {
                DateTime? defaultValue = dateValue.DefaultValue;
                // A missing bound is overwritten on the DTO itself with DateTime.MinValue or
                // DateTime.MaxValue, leaving that side open.
                dateValue.DateInputMin = dateValue.HasMin ? dateValue.DateInputMin : DateTime.MinValue;
                dateValue.DateInputMax = dateValue.HasMax ? dateValue.DateInputMax : DateTime.MaxValue;
                this.IsVisible = String.IsNullOrEmpty(dateValue.VisibilityExpression) && !dateValue.HideEditFromUser;
                this.Description = dateValue.Description;
                this.Required = dateValue.Required;
                this.Path = formComponent.Name ?? "";
                // Without an enabled, non-null default the current UTC time is used, so
                // defaultValue is never null here and HasValue below always ends true.
                defaultValue = dateValue.UseDefaultValue && defaultValue != null ? dateValue.DefaultValue : DateTime.UtcNow;
                this.Qualifier = new DateQualifierDto { 
                    Name = dateValue.Name, 
                    FriendlyName = dateValue.Description, 
                    Value = defaultValue == null? null : defaultValue.Value,
                };
                this.HasValue = defaultValue != null ? true : false;
                return;
            }

            BooleanInputFormComponentDto? boolValue = formComponent as BooleanInputFormComponentDto;

            if(boolValue != null)
            {
                bool? defaultValue = boolValue.DefaultValue;
                this.IsVisible = String.IsNullOrEmpty(boolValue.VisibilityExpression) && !boolValue.HideEditFromUser;
                // True only when the default is enabled and non-null; with UseDefaultValue false
                // the qualifier value is null even if a default exists.
                this.HasValue = boolValue.UseDefaultValue && defaultValue != null ? true : false;
                this.Description = boolValue.Description;
                this.Required = boolValue.Required;
                this.Path = formComponent.Name ?? "";
                this.Qualifier = new BooleanQualifierDto { 
                    Name = boolValue.Name, 
                    FriendlyName = boolValue.Description,
                    Value = !boolValue.UseDefaultValue ? null : boolValue.DefaultValue,
                };

                return;
            }

            EnumInputFormComponentDto? enumValue = formComponent as EnumInputFormComponentDto;

            if (enumValue != null)
            {
                this.IsVisible = String.IsNullOrEmpty(enumValue.VisibilityExpression) && !enumValue.HideEditFromUser;
                // An enabled but empty default counts as no value, though the qualifier still
                // carries that empty string.
                this.HasValue = enumValue.UseDefaultValue && !String.IsNullOrEmpty(enumValue.DefaultValue);
                this.Description = enumValue.Description;
                this.Required = enumValue.Required;
                this.Path = formComponent.Name ?? "";
                this.Qualifier = new EnumerationQualifierDto{
                    Name = enumValue.Name,
                    FriendlyName = enumValue.Description, 
                    Options = enumValue.Options,
                    Value = enumValue.UseDefaultValue ? enumValue.DefaultValue : String.Empty,
                };
                return;
            }

            StringInputFormComponentDto? stringValue = formComponent as StringInputFormComponentDto;

            if (stringValue != null)
            {
                this.IsVisible = String.IsNullOrEmpty(stringValue.VisibilityExpression) && !stringValue.HideEditFromUser;
                this.HasValue = stringValue.UseDefaultValue && !String.IsNullOrEmpty(stringValue.DefaultValue);
                this.Description = stringValue.Description;
                this.Required = stringValue.Required;
                this.Path = formComponent.Name ?? "";

                this.Qualifier = new StringQualifierDto {
                    Name = stringValue.Name, 
                    FriendlyName = stringValue.Description,
                    Value = stringValue.UseDefaultValue ? stringValue.DefaultValue : String.Empty,
                };

                return;
            }

            NumberInputFormComponentDto? numberValue = formComponent as NumberInputFormComponentDto;

            if (numberValue != null)
            {
                decimal? defaultValue = numberValue.DefaultValue;
                this.IsVisible = String.IsNullOrEmpty(numberValue.VisibilityExpression) && !numberValue.HideEditFromUser;
                // Same rule as the boolean input: a disabled or null default means no value and a
                // null qualifier value.
                this.HasValue = numberValue.UseDefaultValue && defaultValue != null ? true : false;
                this.Description = numberValue.Description;
                this.Required = numberValue.Required;
                this.Path = formComponent.Name ?? "";

                this.Qualifier = new NumberQualifierDto {
                    Name = numberValue.Name, 
                    FriendlyName = numberValue.Description,
                    Value = !numberValue.UseDefaultValue ? null : numberValue.DefaultValue,
                };

                return;
            }

            MultiSelectInputFormComponentDto? multiComponent = formComponent as MultiSelectInputFormComponentDto;

            if (multiComponent != null)
            {
                this.IsVisible = String.IsNullOrEmpty(multiComponent.VisibilityExpression) && !multiComponent.HideEditFromUser;
                // Any preset selection counts as a value even when UseDefaultValue is false,
                // though the qualifier below then gets an empty list.
                this.HasValue = multiComponent.SelectedValues.Any() ? true: false;
                this.Description = multiComponent.Description;
                this.ComponentStyle = multiComponent.MultiSelectControlStyle;
                this.Required = multiComponent.Required;
                this.Path = formComponent.Name ?? "";

                this.Qualifier = new MultiSelectQualifierDto {
                    Name = multiComponent.Name, 
                    FriendlyName = multiComponent.Description,
                    Options = multiComponent.Options,
                    Value = multiComponent.UseDefaultValue && multiComponent.SelectedValues.Any() ? multiComponent.SelectedValues: new List<string>(),
                };

                // Matching ignores case: options red, Blue and Green with selections Red and blue
                // mark the first two as selected.
                multiComponent.Options.ForEach(x => {
                    this.MultiSelectItems.Add(new MultiSelectQualifierViewModel() {
                        Description = x,
                        IsSelected = multiComponent.SelectedValues.FirstOrDefault(y => y.ToLower() == x.ToLower()) != null ? true : false,                
                    });
                });


                // The initializer above never leaves Value null, so InputValue is always set; an
                // empty list gives an empty string, and the example above gives "Red, blue" when
                // the default is enabled.
                if(((MultiSelectQualifierDto)Qualifier).Value != null)
                {
                    this.InputValue = String.Join(", ", ((MultiSelectQualifierDto)Qualifier).Value) ?? String.Empty;
                }
            }
            else
            {
                // The multi-select branch does not return, so the remaining types are tested
                // inside this else.
                DocumentInputFormComponentDto? documentComponent = formComponent as DocumentInputFormComponentDto;

                if (documentComponent != null)
                {
                    this.IsVisible = String.IsNullOrEmpty(documentComponent.VisibilityExpression) && !documentComponent.HideEditFromUser;
                    // A document input never starts with a value, so while HasValue stays false a
                    // required one fails ValidateComponent.
                    this.HasValue = false;
                    this.Description = documentComponent.Description;
                    this.Required = documentComponent.Required;
                    this.Path = formComponent.Name ?? "";
                    this.Qualifier = new MultiDocumentQualifierDto{
                        Name = documentComponent.Name, 
                        FriendlyName = documentComponent.Description,
                    };
                }
                else
                {
                    // Messages get no Qualifier and keep Required false, so ValidateComponent
                    // never flags them.
                    MessageFormComponentDto? messageValue = formComponent as MessageFormComponentDto;

                    if (messageValue != null)
                    {
                        this.IsVisible = String.IsNullOrEmpty(messageValue.VisibilityExpression) && !messageValue.HideEditFromUser;
                        this.InputValue = messageValue.Message;
                        this.Path = formComponent.Name ?? "";
                        this.HasValue = true;
                    }
                }
            }          
        }

        /// <summary>
        /// Creates a view model for each child of a group, in list order. Input children get Path
        /// set to parentPath, a dot and their Name, so child City of group Address gives
        /// Address.City. A child group keeps its own Name as Path. Its Components, however, are
        /// replaced after its constructor runs with a list built from parentPath, so Zip under
        /// Address &gt; Details also gets Address.Zip.
        /// </summary>
        public List<FormComponentViewModel> BuildNestedComponents(GroupFormComponentDto component, string parentPath)
        {
            List<FormComponentViewModel> formComponentVMs = new List<FormComponentViewModel>();
            component.Components.ForEach(childComponent => {

                GroupFormComponentDto? groupComponent = childComponent as GroupFormComponentDto;

                if (groupComponent != null)
                {
                    formComponentVMs.Add(new FormComponentViewModel(childComponent) { 
                        Components = BuildNestedComponents(groupComponent, parentPath)
                    });           
                }
                else
                {
                    formComponentVMs.Add(new FormComponentViewModel(childComponent) { Path = parentPath + "." + childComponent.Name });
                }
            });

            return formComponentVMs;
        }

        /// <summary>
        /// Returns false if this input, or any visible descendant of a visible group, fails the
        /// required check. Every visible child is checked with no early exit, so each one's message
        /// is updated in the same pass. A hidden group, or an input outside both conditions below,
        /// returns true.
        /// </summary>
        public bool ValidateComponent()
        {
            var result = true;

            if (_model is GroupFormComponentDto && this.IsVisible)
            {                              
                bool hasInvalidInput = false;
                this.Components.Where(x => x.IsVisible).ToList().ForEach(childComponent =>
                {
                    if (!childComponent.ValidateComponent())
                    {
                        hasInvalidInput = true;
                        result = false;
                    }
                });

                // Replaced on every call, so the flag clears once all visible children pass.
                this.HasValidationError = hasInvalidInput;
            }
            else if (this.IsVisible && !this.HideEditFromUser && this.Required && !this.HasValue)
            {
                this.ComponentErrorMessage = "This field is required";
                result = false;
            }
            else if (this.IsVisible && !this.HideEditFromUser && this.Required && this.HasValue)
            {
                // A value clears the message, while hidden or optional inputs keep whatever
                // message they had.
                this.ComponentErrorMessage = String.Empty;
            }

            return result;
        }

        /// <summary>
        /// A visible input answers from its own message. A group, or a hidden input with no
        /// children, answers from its visible children, so the visible children of a hidden group
        /// are still checked.
        /// </summary>
        public bool CheckForErrors()
        {
            if (this.IsVisible && _model is not GroupFormComponentDto)
            {
                return !String.IsNullOrEmpty(this.ComponentErrorMessage);
            }

            var result = false;
            this.Components.Where(x => x.IsVisible).ToList().ForEach(childComponent =>
            {
                if (childComponent.CheckForErrors())
                {
                    result = true;
                }
            });

            return result;
        }

        /// <summary>
        /// The as-cast below yields null for anything but a string input, so the call throws unless
        /// _model is one. Returns true only if the qualifier's Value matches every expression, and
        /// true when there are none. Regex.IsMatch finds a match anywhere in the text unless the
        /// pattern is anchored.
        /// </summary>
        public bool ValidateStringInputRegularExpression()
        {
            bool result = true;
            (_model as StringInputFormComponentDto).StringInputRegularExpressions.ForEach(exp => {
                if (!System.Text.RegularExpressions.Regex.IsMatch(((StringQualifierDto)Qualifier).Value, exp))
                {
                    result = false;
                }
            });

            return result;
        }

        /// <summary>
        /// Acts only when the incoming InputMappingId equals this component's Id. It then replaces
        /// Qualifier with a new object of the current qualifier's concrete type, copying the
        /// mapping id, friendly name, the two flags, name and value, plus options for enumeration
        /// and multi-select. The incoming qualifier must cast to that same type or the call throws.
        /// A null Qualifier is left as it is, and HasValue, InputValue and MultiSelectItems are not
        /// updated.
        /// </summary>
        public void AssignQualifierValue(QualifierDto qualifier)
        {
            if (this.Id == qualifier.InputMappingId)
            {

                if (this.Qualifier is BooleanQualifierDto)
                {
                    this.Qualifier = new BooleanQualifierDto
                    {             
                        InputMappingId = qualifier.InputMappingId,
                        FriendlyName = qualifier.FriendlyName,
                        IsNonLogicInput = qualifier.IsNonLogicInput,
                        IsVisible = qualifier.IsVisible,
                        Name = qualifier.Name,
                        Value = ((BooleanQualifierDto)qualifier).Value,
                    };
                }
                else if (this.Qualifier is NumberQualifierDto)
                {
                    this.Qualifier = new NumberQualifierDto
                    {
                        InputMappingId = qualifier.InputMappingId,
                        FriendlyName = qualifier.FriendlyName,
                        IsNonLogicInput = qualifier.IsNonLogicInput,
                        IsVisible = qualifier.IsVisible,
                        Name = qualifier.Name,
                        Value = ((NumberQualifierDto)qualifier).Value,
                    };
                }
                else if (this.Qualifier is StringQualifierDto)
                {
                    this.Qualifier = new StringQualifierDto {
                        InputMappingId = qualifier.InputMappingId,
                        FriendlyName = qualifier.FriendlyName,
                        IsNonLogicInput = qualifier.IsNonLogicInput,
                        IsVisible = qualifier.IsVisible,
                        Name = qualifier.Name,
                        Value = ((StringQualifierDto)qualifier).Value,
                    };
                }
                else if (this.Qualifier is EnumerationQualifierDto)
                {
                    this.Qualifier = new EnumerationQualifierDto {
                        InputMappingId = qualifier.InputMappingId,
                        FriendlyName = qualifier.FriendlyName,
                        IsNonLogicInput = qualifier.IsNonLogicInput,
                        IsVisible = qualifier.IsVisible,
                        Name = qualifier.Name,
                        Options = ((EnumerationQualifierDto)qualifier).Options,
                        Value = ((EnumerationQualifierDto)qualifier).Value,
                    };
                }
                else if (this.Qualifier is DateQualifierDto)
                {
                    this.Qualifier = new DateQualifierDto {
                        InputMappingId = qualifier.InputMappingId,
                        FriendlyName = qualifier.FriendlyName,
                        IsNonLogicInput = qualifier.IsNonLogicInput,
                        IsVisible = qualifier.IsVisible,
                        Name = qualifier.Name,
                        Value = ((DateQualifierDto)qualifier).Value,
                    };
                }
                else if (this.Qualifier is MultiSelectQualifierDto)
                {
                    this.Qualifier = new MultiSelectQualifierDto {
                        InputMappingId = qualifier.InputMappingId,
                        FriendlyName = qualifier.FriendlyName,
                        IsNonLogicInput = qualifier.IsNonLogicInput,
                        IsVisible = qualifier.IsVisible,
                        Name = qualifier.Name,
                        Options = ((MultiSelectQualifierDto)qualifier).Options,
                        Value = ((MultiSelectQualifierDto)qualifier).Value,
                    };
                }
            }
        }
        #endregion
    }
}
