/*
 * Drives the workflow step where a user enters a postal code and answers a qualifier form, asks
 * the API which applications they qualify for, picks one, and then fills in that application's own
 * inputs. Form answers flow from FormComponents into qualifier DTOs sent with the search request.
 * The response is intersected with the channel's applications to fill Applications and, where
 * possible, choose one automatically. After a selection, the blur handlers recompute which
 * application inputs are visible, narrow enum options, reorder the shared qualifier list, clear
 * hidden values and write the list back to the submittal. SHA-256 hashes of the postal code, the
 * selection and the completed qualifiers let callers detect changes since an earlier call.
 */
using System.Collections.ObjectModel;
using System.Reflection.Metadata;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    /// <summary>
    /// Holds the step's state across calls: the step DTO, the form component view models, the
    /// search results, the selection, and the flags and hashes derived from them. Most methods
    /// change this shared state instead of returning values, so the order in which they are called
    /// matters.
    /// </summary>
    public class SelectApplicationStepViewModel : ProcessStepViewModel
    {
        /// <summary>
        /// Step DTO the view model was built from. The qualifier form and its components are read
        /// from it, and QualifierMappings reads and writes its list directly.
        /// </summary>
        public SelectApplicationStepDto _model;
        /// <summary>
        /// Top-level component view models, one per component of the qualifier form; grouped
        /// components keep their children in Components, which the recursive helpers walk.
        /// </summary>
        public List<FormComponentViewModel> FormComponents { get; set; } = new List<FormComponentViewModel>();
        public string FormId => _model.QualifierForm.Id;
        public FormDto InputForm => _model.QualifierForm;
        public List<UtilityAccountTypeConfigurationDto> UtilityAccountTypes { get; set; } = new List<UtilityAccountTypeConfigurationDto>();
        /// <summary>
        /// Passes straight through to the DTO, so assigning this property replaces the list on the
        /// model itself.
        /// </summary>
        public List<QualifierMappingDto> QualifierMappings { get => _model.QualifierMappings; set => _model.QualifierMappings = value; }
        public List<ApplicationVersionDto> Applications { get; set; } = new List<ApplicationVersionDto>();
        /// <summary>
        /// Channel applications as id and description pairs. It is filled from the channel on the
        /// first search that finds it empty and is reused by later searches.
        /// </summary>
        public List<AvailableApplicationViewModel> QualifiedApplicationRecords { get; set; } = new List<AvailableApplicationViewModel>();
        /// <summary>
        /// Starts as an empty instance, but RebuildForm and the search logic set it to null
        /// whenever they clear a selection.
        /// </summary>
        public ApplicationVersionDto SelectedQualifiedApplication { get; set; } = new ApplicationVersionDto();
        /// <summary>
        /// Application input qualifiers in display order, visible ones first and hidden ones after.
        /// The blur handler assigns a new collection whenever it reorders, so a reference kept to
        /// an older instance does not see later changes.
        /// </summary>
        public ObservableCollection<QualifierDto> ApplicationQualifiersOrderedByVisibility { get; set; } = new ObservableCollection<QualifierDto>();
        /// <summary>
        /// Qualifiers from the list above whose input is marked NotUsedForIncentiveLogic. It holds
        /// the same qualifier objects, so visibility and value changes made through it also show in
        /// the main list.
        /// </summary>
        public List<QualifierDto> ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility { get; set; } = new List<QualifierDto>();
        /// <summary>
        /// While true, NonLogicApplicationQualifierOnBlurHandler only rebuilds its subset list and
        /// changes nothing else.
        /// </summary>
        public bool DisplayCoreApplicationInputsWithPortalInputs { get; set; } = true;
        /// <summary>
        /// Input definitions of the selected application. The blur handlers look qualifiers up here
        /// by name with Single, so each name must occur exactly once.
        /// </summary>
        public ApplicationDetailsDto ApplicationDetails { get; set; } = new ApplicationDetailsDto();
        public List<FormComponentViewModel> DocumentComponents { get; set; } = new List<FormComponentViewModel>();
        public bool IsFirst { get; set; }
        public bool DisplayApplicationDropdown { get; set; } = true;
        public bool AutoLoadPrograms { get; set; }
        public bool AutoCompleteSelectedApplication { get; set; }
        /// <summary>
        /// Empty means no selection. The search logic sets and clears it together with
        /// SelectedQualifiedApplication.
        /// </summary>
        public string SelectedApplicationId { get; set; } = string.Empty;
        public string OriginalApplicationId { get; set; } = string.Empty;
        /// <summary>
        /// Text last passed to OnZipCodeChangedHandler, stored even when it fails the postal-code
        /// pattern.
        /// </summary>
        public string ZipCode { get; set; } = string.Empty;
        /// <summary>
        /// Hashed with UpdateZipHash and compared with ZipHash to decide whether the postal code
        /// changed since the previous search.
        /// </summary>
        public string OldZipCode { get; set; } = string.Empty;
        /// <summary>
        /// Copy of the submittal's qualifiers, taken only when the main blur handler finds every
        /// required visible value filled in; UpdateApplicationStepHash hashes this copy, not the
        /// live ordered collection.
        /// </summary>
        public List<QualifierDto> ApplicationQualifiers { get; set; } = new List<QualifierDto>();
        /// <summary>
        /// When null or empty, the search request sends Electric, Gas, Water and NonUtility
        /// instead.
        /// </summary>
        public List<UtilityTypeDto> UtilityTypes { get; set; } = new List<UtilityTypeDto>();
        /// <summary>
        /// True while ShowQualifyingApplications runs, and Enabled reports false during that time.
        /// </summary>
        public bool IsFilteringApplications { get; set; }
        /// <summary>
        /// True only after a search finished successfully; every postal-code edit resets it, so a
        /// new search is needed.
        /// </summary>
        public bool IsSearchProgramsValid { get; set; }
        /// <summary>
        /// Set when the service-area request starts. Together with IsFilteringApplications and
        /// IsValidating it gates Enabled.
        /// </summary>
        public bool IsLoadingApplicationInputs { get; set; }
        public bool AreApplicationQualifiersVisible { get; set; }
        /// <summary>
        /// Set to true at the start of each search, whatever the outcome, and checked by
        /// ValidateNextButtonOnClick.
        /// </summary>
        public bool AreFormRequiredFieldsComplete { get; set; }
        /// <summary>
        /// Result of the last completeness check in ApplicationQualifierOnBlurHandler; the
        /// next-button validation rejects the step while it is false.
        /// </summary>
        public bool AreVisibleApplicationQualifiersComplete { get; set; }
        public bool RequiredInputsReadOnly { get; set; }
        public bool IsOverrideProgramSearchDialogVisible { get; set; }
        public bool IgnoreNextStepProgression { get; set; }
        public bool UseTestMode { get; set; }
        public string ZipCodeErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Uppercase hex SHA-256 of the JSON form of the last postal code that matched the pattern;
        /// an invalid entry leaves the previous value in place.
        /// </summary>
        public string ZipHash { get; set; } = string.Empty;
        public string ZipAndApplicationHash { get; set; } = string.Empty;
        public string ApplicationFormErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Set by UpdateFormHash from the whole serialized component list.
        /// </summary>
        public string ApplicationFormHash { get; set; } = string.Empty;
        /// <summary>
        /// Recomputed on every postal-code change and after each main blur pass unless
        /// forNonLogicForm is set. A different value means the postal code, the selection or the
        /// completed qualifiers changed.
        /// </summary>
        public string ApplicationStepHash { get; set; } = string.Empty;
        public string ProgramSearchWarningMessage { get; set; } = string.Empty;
        public string ChannelFirmId { get; set; } = string.Empty;


        /// <summary>
        /// Builds the component view models at once, so the model's QualifierForm and its
        /// Components list must be non-null at construction.
        /// </summary>
        public SelectApplicationStepViewModel(SelectApplicationStepDto model)
        {
            _model = model;
            BuildVM();
        }
        /// <summary>
        /// Copies identity, order and title from the DTO and appends one view model per form
        /// component. It appends without clearing FormComponents; RebuildForm is the path that
        /// starts from a new list.
        /// </summary>
        public void BuildVM()
        {
            Id = _model.Id;
            ExecutionOrder = _model.ExecutionOrder;
            DisplayTitle = _model.DisplayTitle;

            _model.QualifierForm.Components.ForEach(x =>
            {
                FormComponents.Add(new FormComponentViewModel(x));
            });
        }
        /// <summary>
        /// Reports whether the step accepts input: false while a search, a validation or an
        /// application-input load is in progress, true otherwise.
        /// </summary>
        public override bool Enabled()
        {
            if (IsFilteringApplications == false && IsValidating == false && IsLoadingApplicationInputs == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Clears the step-level messages. Through ClearFormErrors it also clears the messages of
        /// every visible leaf component, including those inside groups.
        /// </summary>
        public override void ClearErrorMessages()
        {
            ValidationErrorMessage = string.Empty;
            ApplicationFormErrorMessage = string.Empty;
            ZipCodeErrorMessage = string.Empty;
            ClearFormErrors(FormComponents);
        }
        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, leaving its message in
        /// ValidationErrorMessage and returning false. The component check comes first, so a
        /// missing required field is reported even when no program is selected and no postal code
        /// is entered. Because SelectedApplicationId is tested before SelectedQualifiedApplication,
        /// a selection cleared to an empty id and a null application is caught before the null
        /// object is read.
        /// </summary>
        public override bool ValidateNextButtonOnClick()
        {

            // Reset before the checks, so a run that passes leaves no earlier message behind.
            ValidationErrorMessage = string.Empty;
            IsValid = true;

            // Ensure that all required form components have values
            if (!ValidateAllRequiredFormInputsAreComplete())
            {
                ValidationErrorMessage = "All required fields must be filled in.";
                IsValid = false;
                return IsValid;
            }
            // If the program is not selected then return false
            if (string.IsNullOrEmpty(SelectedApplicationId) || string.IsNullOrEmpty(SelectedQualifiedApplication.ApplicationId))
            {
                ValidationErrorMessage = "A program was not selected";
                IsValid = false;
                return IsValid;
            }
            // If required forms are not completed then return false
            if (AreFormRequiredFieldsComplete == false)
            {
                ValidationErrorMessage = "All required fields must be filled in.";
                IsValid = false;
                return IsValid;
            }
            // If zip code is not entered then return false
            if (string.IsNullOrEmpty(ZipCode))
            {
                ValidationErrorMessage = "Zip code is required.";
                IsValid = false;
                return IsValid;
            }
            // If the program is not selected then return false
            if (string.IsNullOrEmpty(SelectedApplicationId) || string.IsNullOrEmpty(SelectedQualifiedApplication.ApplicationId))
            {
                ValidationErrorMessage = "A program was not selected";
                IsValid = false;
                return IsValid;
            }
            // If the where there are incomplete qualifier values then return false
            if (AreVisibleApplicationQualifiersComplete == false)
            {
                ValidationErrorMessage = "All fields must be filled in.";
                IsValid = false;
                return IsValid;
            }

            IsValid = true;
            return IsValid;
        }
        /// <summary>
        /// Drops the current selection and error state and replaces the component view models with
        /// new ones built from the form DTO's components. AreFormRequiredFieldsComplete becomes
        /// false, so the next-button check fails until a new search sets it again.
        /// </summary>
        public void RebuildForm()
        {
            ValidationErrorMessage = string.Empty;
            ApplicationFormErrorMessage = string.Empty;
            SelectedApplicationId = string.Empty;
            AreApplicationQualifiersVisible = false;
            AreFormRequiredFieldsComplete = false;
            SelectedQualifiedApplication = null!;
            // A new list instance replaces the old one, so anything still holding the old list
            // keeps the old components.
            FormComponents = new List<FormComponentViewModel>();
            _model.QualifierForm.Components.ForEach(x =>
            {
                FormComponents.Add(new FormComponentViewModel(x));
            });
        }
        /// <summary>
        /// Walks the tree depth-first. Group components recurse into their children, and other
        /// components lose their message only when visible, so messages on hidden components stay.
        /// </summary>
        public void ClearFormErrors(List<FormComponentViewModel> formComponents)
        {
            formComponents.ForEach(x =>
            {
                if (x._model is GroupFormComponentDto)
                {
                    ClearFormErrors(x.Components);
                }
                else
                {
                    if (x.IsVisible == true && !string.IsNullOrEmpty(x.ComponentErrorMessage))
                    {
                        x.ComponentErrorMessage = string.Empty;
                    }
                }
            });
        }
        /// <summary>
        /// Stores the new text and recomputes ApplicationStepHash before any validation, so the
        /// hash reflects even an invalid entry. The pattern accepts 12345, 12345-6789, or six
        /// characters alternating letter and digit such as A1B2C3. Anything else, including a space
        /// inside the six-character form, sets the error and returns with ZipHash unchanged.
        /// </summary>
        public void OnZipCodeChangedHandler(string input)
        {

            ZipCode = input;
            ZipCodeErrorMessage = string.Empty;
            ApplicationStepHash = UpdateApplicationStepHash();
            
            // Any edit invalidates the previous search result.
            if (IsSearchProgramsValid == true)
            {
                IsSearchProgramsValid = false;
            }

            // check if the entered value follows a valid postal code
            if (!Regex.IsMatch(ZipCode, @"^((\d{5}-\d{4})|(\d{5})|([A-Z|a-z]\d[A-Z|a-z]\d[A-Z|a-z]\d))$"))
            {
                ZipCodeErrorMessage = "Please enter a valid postal code.";
                return;
            }
            // Only a value that passed the pattern reaches this line, so ZipHash is either empty
            // or the hash of the last well-formed postal code.
            ZipHash = UpdateZipHash(ZipCode);
            ZipCodeErrorMessage = string.Empty;

        }
        /// <summary>
        /// Entry point for the search. It marks filtering as in progress, clears earlier messages,
        /// requires a postal code and then delegates to ValidateApplicationQualifierForm. Every
        /// return path resets IsFilteringApplications, and IsSearchProgramsValid ends true only
        /// when the delegate returns true.
        /// </summary>
        public async Task ShowQualifyingApplications(
            ApiClientService apiClient,
            UserChannelDto channel,
            SubmittalDto submittal,
            ObservableCollection<ProcessStepViewModel> processSteps,
            string workflowProcessId
            )
        {

            IsFilteringApplications = true;
            IsSearchProgramsValid = false;
            ApplicationFormErrorMessage = string.Empty;
            ValidationErrorMessage = string.Empty;
            // Set before validation and left true whichever way the search ends.
            AreFormRequiredFieldsComplete = true;

            // A missing postal code stops the search before any request and sets a field-level
            // message.
            if (string.IsNullOrEmpty(ZipCode)) {
                ZipCodeErrorMessage = "This field is required.";
                IsSearchProgramsValid = false;
                IsFilteringApplications = false;
                return;
            }
            // A false result covers both missing required inputs and an empty server answer. In
            // either case this message replaces whatever the delegate put in
            // ApplicationFormErrorMessage.
            if(await ValidateApplicationQualifierForm(apiClient, channel, submittal, processSteps, workflowProcessId) == false)
            {
                ApplicationFormErrorMessage = "You do not qualify for any application.";
                IsSearchProgramsValid = false;
                IsFilteringApplications = false;
                return;
            }

            IsSearchProgramsValid = true;
            IsFilteringApplications = false;
        }
        /// <summary>
        /// Checks the form locally, asks the API which applications serve the postal code with the
        /// given answers, and reconciles the current selection with the new list. Only top-level
        /// components are checked for required values here; components nested in groups are not
        /// flagged, though CreateFormQualifiers still sends their answers. Returns false on a local
        /// failure or an empty API answer, and true once Applications and the selection have been
        /// updated.
        /// </summary>
        public async Task<bool> ValidateApplicationQualifierForm(
            ApiClientService apiClient, 
            UserChannelDto channel,
            SubmittalDto submittal,
            ObservableCollection<ProcessStepViewModel> processSteps,
            string workflowProcessId)
        {
            
            ApplicationFormErrorMessage = string.Empty;
            bool result = true;

            // Marks every top-level component that is required, visible and empty with its own
            // message; the loop does not stop at the first one.
            FormComponents.ForEach(formComponent =>
            {
                if (formComponent.Required && formComponent.IsVisible && !formComponent.HasValue)
                {

                    formComponent.ComponentErrorMessage = "This field is required";
                    result = false;
                }
            });

            if (FormComponents.Count > 0)
            {
                if (FormComponents.Any(x => x.IsVisible == true && x.HasValue == false && x.Required == true))
                {
                    result = false;
                }
            }

            // The postal code is checked after the components are marked, so all missing fields
            // are flagged in the same call before it returns.
            if (string.IsNullOrEmpty(ZipCode))
            {
                ZipCodeErrorMessage = "This field is required";
                result = false;
            }

            if(result == false)
            {
                return result;
            }

            // Compare the qualifier mappings and limit projects available to user.
            IsLoadingApplicationInputs = true;
            // The request carries the channel, the step, the postal code as service area, and only
            // the visible, answered leaf qualifiers from the form. IsLoadingApplicationInputs is
            // already true while this await is pending, so Enabled reports false.
            List<ApplicationSummaryDto> qualifyingApplications = await apiClient.ValidateApplicationsByServiceArea(new ValidateApplicationRequestDto
            {
                ChannelId = ChannelId,
                UtilityTypes = UtilityTypes != null && UtilityTypes.Count > 0 ? UtilityTypes : new List<UtilityTypeDto> { UtilityTypeDto.Electric, UtilityTypeDto.Gas, UtilityTypeDto.Water, UtilityTypeDto.NonUtility },
                ServiceArea = ZipCode,
                WorkflowProcessId = workflowProcessId,
                ProcessStepId = Id,
                ApplicationFormInputs = new FormQualifierMappings
                {
                    FormId = FormId,
                    Qualifiers = CreateFormQualifiers(FormComponents)
                }
            });

            // If not application data is returned - end with error.
            if (qualifyingApplications == null || qualifyingApplications.Any() == false)
            {
                // Null and empty answers are treated alike; the selection and Applications are
                // left untouched.
                ApplicationFormErrorMessage = "You do not qualify for any applications.";
                return false;
            }

            // If the qualifiers records have not been filtered yet, then retieve data from the channel and set the list
            if (QualifiedApplicationRecords == null || QualifiedApplicationRecords.Count == 0)
            {
                // Built once from the channel. Later searches reuse it, so only applications
                // present at that first search count. The API's ids are then intersected with
                // these records, and Applications keeps the matching channel entries in channel
                // order: an answer of A, B, C with channel entries B, C, D gives B and C.
                QualifiedApplicationRecords = new List<AvailableApplicationViewModel>();
                channel.Applications.ForEach(x =>
                {
                    QualifiedApplicationRecords.Add(new AvailableApplicationViewModel
                    {
                        ApplicationId = x.ApplicationId,
                        Description = x.Name
                    });
                });
            }

            // Extract the ids of the qualifying applications
            var filteredApplications = qualifyingApplications.Select(x => x.Id)
                .Intersect(QualifiedApplicationRecords.Select(y => y.ApplicationId)).ToList();

            // Filter down the applications
            Applications = new List<ApplicationVersionDto>(channel.Applications.Where(x => filteredApplications.Contains(x.ApplicationId)));
            // Check if the zip code has changed
            // Reset selection if zip has changed
            if (ZipHash != UpdateZipHash(OldZipCode) && !string.IsNullOrEmpty(SelectedApplicationId) && SelectedQualifiedApplication != null)
            {
                // Reached only when the postal code's hash differs from OldZipCode's and a
                // selection exists. If the selected application is not among the new Applications,
                // the selection and the workflow's process data are cleared.
                if (Applications.FirstOrDefault(x=> x.ApplicationId == SelectedApplicationId) == null)
                {
                    SelectedApplicationId = string.Empty;
                    SelectedQualifiedApplication = null;

                    // Runs before the ordered qualifier list is emptied. That emptied list makes
                    // the next main blur call seed it again from the submittal.
                    await UserLayoutBase.ClearProcessData(channel, submittal, processSteps, workflowProcessId, apiClient);

                    ApplicationQualifiersOrderedByVisibility = new ObservableCollection<QualifierDto>();
                }
            }

            // If there is only 1 program, select it and hide the program selection dropdown
            if (Applications.Count == 1 && string.IsNullOrEmpty(SelectedApplicationId))
            {
                // With exactly one qualifying application and no current selection, that
                // application is chosen, the dropdown is hidden and
                // AutoCompleteSelectedApplication is set. With one application and an existing
                // selection, the else branch keeps the selection or replaces it.
                SelectedApplicationId = Applications.First().ApplicationId;
                SelectedQualifiedApplication = Applications.First();
                DisplayApplicationDropdown = false;
                AutoCompleteSelectedApplication = true;
            }
            else
            {
                // Check if the SelectedProgram still exists in the qualifying applications 
                // If so keep it selected
                if(SelectedQualifiedApplication != null && !string.IsNullOrEmpty(SelectedApplicationId))
                {
                    // Looks the selection up again in the new list; assigning the found entry
                    // makes SelectedQualifiedApplication the channel's current object for that id.
                    var appVersion = Applications.FirstOrDefault(x => x.ApplicationId == SelectedApplicationId);
                    // Check if the version is still in the channel
                    if (appVersion != null)
                    {
                        SelectedApplicationId = appVersion.ApplicationId;
                        SelectedQualifiedApplication = appVersion;

                        // In this branch the id and the application are already non-empty, so the
                        // expression reduces to whether the postal code is unchanged. The same
                        // hash as OldZipCode gives true and a different one gives false.
                        AutoCompleteSelectedApplication = (ZipHash != UpdateZipHash(OldZipCode)) ||
                            string.IsNullOrEmpty(SelectedApplicationId) ||
                            SelectedQualifiedApplication == null ? false : true;                      
                    }
                    // Version removed - clear existing version data
                    else
                    {
                        // The selection is no longer offered, so it is cleared along with the
                        // process data. If exactly one application remains, it is selected and the
                        // dropdown is hidden, without setting AutoCompleteSelectedApplication.
                        SelectedApplicationId = string.Empty;
                        SelectedQualifiedApplication = null;

                        await UserLayoutBase.ClearProcessData(channel, submittal, processSteps, workflowProcessId, apiClient);

                        ApplicationQualifiersOrderedByVisibility = new ObservableCollection<QualifierDto>();

                        // Ignore 0 Program option
                        if(Applications.Count == 1)
                        {
                            SelectedApplicationId = Applications.First().ApplicationId;
                            SelectedQualifiedApplication = Applications.First();
                            DisplayApplicationDropdown = false;
                        }
                    }
                }
            }


            // True means the API returned at least one application. Applications can still be
            // empty when none of those ids is among the channel records.
            return true;
        }
        /// <summary>
        /// Flattens the component tree depth-first into the qualifiers to send. Groups contribute
        /// their children's results, and other components contribute their Qualifier only when
        /// visible and holding a value. Each returned Qualifier has IsVisible set to true.
        /// </summary>
        public List<QualifierDto> CreateFormQualifiers(List<FormComponentViewModel> formComponents)
        {
            var qualifiers = new List<QualifierDto>();

            formComponents.ForEach(x =>
            {
                if (x._model is GroupFormComponentDto)
                {
                    qualifiers.AddRange(CreateFormQualifiers(x.Components));
                }
                else
                {
                    if (x.IsVisible && x.HasValue)
                    {
                        x.Qualifier.IsVisible = true;
                        qualifiers.Add(x.Qualifier);
                    }
                }
            });

            return qualifiers;
        }
        /// <summary>
        /// Decides whether one qualifier mapping applies by substituting form values into its
        /// expression and evaluating the result. Each bracketed token is matched against component
        /// names ignoring case. A match is replaced by the component's value, in double quotes for
        /// date, string and enum inputs and bare for number and boolean inputs. Tokens with no
        /// matching component stay in the text. Returns the mapping's Applications only when
        /// evaluation yields the boolean true, and null in every other case.
        /// </summary>
        public List<string> ValidateApplicationMappingExpression(QualifierMappingDto applicationMapping, List<FormComponentViewModel> formComponents)
        {
            if (!string.IsNullOrEmpty(applicationMapping.Expression))
            {
                // Collects every bracketed token: an opening bracket, any characters other than a
                // closing bracket, then the closing bracket.
                var argCollection = new Regex(Regex.Escape("[") + "([^]]*)" + Regex.Escape("]")).Matches(applicationMapping.Expression).ToList();
                string expression = applicationMapping.Expression;

                // Line breaks become spaces so a multi-line expression is evaluated as one line;
                // Trim then strips whitespace at both ends.
                expression = expression.Replace("\n", " ").Replace("\r", " ").Trim();

                var okToEvaluate = true;

                argCollection.ForEach(match =>
                {
                    try
                    {
                        string replaceString = string.Empty;
                        // Example: the mapping text [Age] >= 18, with a number component named age
                        // holding 42, becomes 42 >= 18. A string component would supply its value
                        // in double quotes.
                        if (formComponents.FirstOrDefault(x => match.Value.ToLower() == $"[{x.Name?.ToLower()}]".ToLower()) != null)
                        {
                            var formComponent = formComponents.FirstOrDefault(x => match.Value.ToLower() == $"[{x.Name?.ToLower()}]".ToLower());

                            // Any exception from these casts or from ToString is caught below and
                            // turns into okToEvaluate = false.
                            if (formComponent._model is DateTimeInputFormComponentDto)
                            {
                                replaceString = $"\"{((DateQualifierDto)formComponent.Qualifier).Value.ToString()}\"";
                            }
                            else if (formComponent._model is NumberInputFormComponentDto)
                            {
                                replaceString = ((NumberQualifierDto)formComponent.Qualifier).Value.ToString();
                            }
                            else if (formComponent._model is StringInputFormComponentDto)
                            {
                                replaceString = $"\"{((StringQualifierDto)formComponent.Qualifier).Value.ToString()}\"";
                            }
                            else if (formComponent._model is EnumInputFormComponentDto)
                            {
                                replaceString = $"\"{((EnumerationQualifierDto)formComponent.Qualifier).Value.ToString()}\"";
                            }
                            else if (formComponent._model is BooleanInputFormComponentDto)
                            {
                                // bool.ToString gives True or False; the whole expression is
                                // lower-cased before evaluation, so these become true and false.
                                replaceString = ((BooleanQualifierDto)formComponent.Qualifier).Value.ToString();
                            }

                            // Replace swaps every occurrence of the token text. A repeated token
                            // is therefore filled in on its first match, and later matches find
                            // nothing left to replace.
                            expression = expression.Replace(match.Value, replaceString);
                        }

                    }
                    catch
                    {
                        // A failure on one token blocks evaluation for the whole mapping, though
                        // the remaining tokens are still visited.
                        okToEvaluate = false;
                    }
                });

                if (okToEvaluate == true)
                {
                    // Lower-casing also applies to substituted values, so a string value Yes is
                    // compared as yes. No variables are passed, so every value must already be
                    // written into the text.
                    var result = Expression.Evaluate(expression.ToLower(), new Dictionary<string, object>());
                    if (result.IsValid && result.Value is bool boolValue && boolValue)
                    {
                        return applicationMapping.Applications;
                    }
                }

                // Null, not an empty list, signals that the mapping does not apply, so callers
                // must test for null.
                return null;
            }
            return null;
        }
        /// <summary>
        /// Returns true for a null or empty component list. Otherwise it returns false at the first
        /// top-level component whose ValidateComponent call fails, and later components are not
        /// validated.
        /// </summary>
        public bool ValidateAllRequiredFormInputsAreComplete()
        {
            var result = true;
            if (FormComponents == null || !FormComponents.Any())
            {
                return result;
            }
            else
            {
                foreach (var fc in FormComponents)
                {
                    if (fc.ValidateComponent() == false)
                    {
                        return false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Serializes the whole component view model list with Json.NET, hashes the ASCII bytes
        /// with SHA-256 and stores the 32 bytes as 64 uppercase hex characters, two per byte
        /// through format X2 (byte 10 becomes 0A). A change to any serialized property changes the
        /// hash, not only a change to entered values.
        /// </summary>
        public void UpdateFormHash()
        {

            string json = JsonConvert.SerializeObject(FormComponents);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(json);
                byte[] hashBytes = sha256.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                ApplicationFormHash = sb.ToString();

            }
        }
        /// <summary>
        /// Hashes like UpdateFormHash, but over the postal code, the selected id and the last
        /// complete qualifier copy, and returns the result instead of storing it. Comparing two
        /// results tells whether any of those three changed.
        /// </summary>
        public string UpdateApplicationStepHash()
        {
            string json = JsonConvert.SerializeObject(new SelectApplicationStepHashObject
            {
                ZipCode = ZipCode,
                SelectedApplicationId = SelectedApplicationId,
                ApplicationQualifiers = ApplicationQualifiers,
            });
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(json);
                byte[] hashBytes = sha256.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Hashes the JSON form of the string, so 12345 is hashed as the seven characters "12345"
        /// including the quotes, and a null argument as the text null. Equal strings give equal
        /// hashes, which the postal-code change test in the search relies on.
        /// </summary>
        public string UpdateZipHash(string zipCode)
        {
            string json = JsonConvert.SerializeObject(zipCode);
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(json);
                byte[] hashBytes = sha256.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Like UpdateApplicationStepHash but without the qualifiers, so the result depends only on
        /// the postal code and the application id passed in.
        /// </summary>
        public string UpdateZipAndApplicationHash(string zipCode, string appId)
        {
            string json = JsonConvert.SerializeObject(new SelectApplicationStepHashObject
            {
                ZipCode = zipCode,
                SelectedApplicationId = appId
            });
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(json);
                byte[] hashBytes = sha256.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Collects document input components depth-first, descending into groups and ignoring
        /// visibility. A null or empty list yields an empty list.
        /// </summary>
        public List<FormComponentViewModel> GetUploadDocuments(List<FormComponentViewModel> formComponents)
        {
            var output = new List<FormComponentViewModel>();

            if (formComponents != null && formComponents.Count > 0)
            {
                formComponents.ForEach(component =>
                {
                    if (component._model is GroupFormComponentDto)
                    {
                        var subComponents = GetUploadDocuments(component.Components);
                        if (subComponents != null)
                        {
                            output.AddRange(subComponents);
                        }
                    }
                    else if (component._model is DocumentInputFormComponentDto)
                    {
                        output.Add(component);
                    }
                });
            }
            return output;
        }
        /// <summary>
        /// Returns the incoming result combined by AND with two checks. First, every visible
        /// required document component, including those in visible groups, must have a value;
        /// children of hidden groups are skipped. Second, every visible document qualifier whose
        /// application input is required must carry a document. Nothing sets result back to true,
        /// so passing false always returns false. The return statements inside the lambdas only end
        /// the current element.
        /// </summary>
        public bool ValidateAllRequiredDocuments(List<FormComponentViewModel> components, bool result)
        {
            components.Where(x => x.IsVisible).ToList().ForEach(x =>
            {
                if (x._model is GroupFormComponentDto)
                {
                    result = ValidateAllRequiredDocuments(x.Components, result);
                    return;
                }

                // Components that are neither groups nor document inputs give null here and pass
                // this check.
                var component = x._model as DocumentInputFormComponentDto;

                if (component != null && component.Required && !x.HasValue)
                {
                    result = false;
                    return;
                }
            });
            // A qualifier with no matching input definition, or whose input is optional, never
            // fails this part.
            ApplicationQualifiersOrderedByVisibility.Where(x => x.IsVisible).ToList().ForEach(qualifier =>
            {
                var applicationInput = ApplicationDetails.ApplicationInputs.FirstOrDefault(y => y.Name == qualifier.Name);

                if (qualifier is MultiDocumentQualifierDto multiDocumentQualifier)
                {
                    if (applicationInput != null && applicationInput.IsRequired)
                    {
                        if (multiDocumentQualifier.Documents.Any() == false)
                        {
                            result = false;
                            return;
                        }
                    }
                }
                else if (qualifier is DocumentQualifierDto documentQualifier)
                {
                    if (documentQualifier.IsVisible)
                    {
                        if (applicationInput != null && applicationInput.IsRequired)
                        {
                            if (string.IsNullOrEmpty(documentQualifier.Value))
                            {
                                result = false;
                            }
                        }
                    }
                }

            });
            return result;
        }
        /// <summary>
        /// Recomputes the selected application's input qualifiers after a field loses focus:
        /// visibility from each input's expression, display order, enum option subsets,
        /// completeness of required values and clearing of hidden values. The outcome is written to
        /// submittal.ApplicationQualifiers and AreVisibleApplicationQualifiersComplete. Single is
        /// used for the lookups, so each qualifier name must match exactly one entry in
        /// SelectedQualifiedApplication.ApplicationInputs and in
        /// ApplicationDetails.ApplicationInputs, and each placeholder must name exactly one
        /// qualifier. Passing forNonLogicForm as true skips the hash update.
        /// </summary>
        public void ApplicationQualifierOnBlurHandler(SubmittalDto submittal, Dictionary<string, List<string>> selectedInputOptionSubsets, bool forNonLogicForm = false)
        {

            bool requiredFormsAreComplete = true;

            var placeholderRegex = new Regex(Regex.Escape("[") + "([^]]*)" + Regex.Escape("]"));

            // On the first call after the list was emptied, qualifiers are taken from the
            // submittal and flagged as non-logic from the input definitions. That lookup ignores
            // case, while later lookups by name are exact.
            if (ApplicationQualifiersOrderedByVisibility.Any() == false)
            {

                ApplicationQualifiersOrderedByVisibility = new ObservableCollection<QualifierDto>(submittal.ApplicationQualifiers);
                ApplicationQualifiersOrderedByVisibility.ToList().ForEach(x =>
                {
                    var inputDetail = ApplicationDetails.ApplicationInputs.FirstOrDefault(y => y.Name.ToLower() == x.Name.ToLower());

                    if (inputDetail != null)
                    {
                        x.IsNonLogicInput = inputDetail.NotUsedForIncentiveLogic;
                    }
                });

            }

            // The whole pass runs Count + 1 times. One pass can change a parent's visibility after
            // a dependent input was already processed, and a later pass re-evaluates that input,
            // so changes spread through chains of dependent inputs. Completeness builds up across
            // all passes: once any pass finds a missing value, the flag stays false.
            for (int count = 0; count <= ApplicationQualifiersOrderedByVisibility.Count; count++)
            {
                // Each pass iterates a snapshot ordered visible-first, then by the input's Index
                // in the selected application, so replacing
                // ApplicationQualifiersOrderedByVisibility inside the loop does not disturb
                // enumeration.
                foreach (var qualifier in ApplicationQualifiersOrderedByVisibility.OrderByDescending(x => x.IsVisible).ThenBy(x => SelectedQualifiedApplication.ApplicationInputs.Single(y => y.Name == x.Name).Index).ToList())
                {
                    // Calculate the visibility of the qualifier
                    var isVisible = false;
                    var applicationInput = ApplicationDetails.ApplicationInputs.Single(x => x.Name == qualifier.Name);

                    // Managed qualifiers skip the calculation and end up hidden; the clearing step
                    // at the end leaves their values alone.
                    if (qualifier.IsManaged == false)
                    {
                        // No expression or no parent inputs means the input is always visible.
                        if (string.IsNullOrEmpty(applicationInput.VisibilityExpression) || !applicationInput.ParentInputs.Any())
                        {
                            isVisible = true;
                        }
                        else
                        {
                            var okToEvaluate = true;
                            var expression = applicationInput.VisibilityExpression;
                            var parentInputs = ApplicationDetails.ApplicationInputs.Where(x => applicationInput.ParentInputs.Contains(x.Name));
                            var matches = placeholderRegex.Matches(expression).ToList();
                            var globalOffset = 0;

                            // Each distinct placeholder is substituted once, with all its
                            // occurrences passed together in matchesForCurrentValue. A parent named twice in
                            // the expression is therefore not handled twice.
                            foreach (var match in matches.DistinctBy(x => x.Value).ToList())
                            {
                                var matchesForCurrentValue = matches.Where(x => x.Value == match.Value).ToList();

                                var parentInput = parentInputs.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]");
                                // Looked up in the full ordered list, so any qualifier of the
                                // application can act as the parent.
                                var parentQualifier = ApplicationQualifiersOrderedByVisibility.Single(x => match.Value == $"[Application.Inputs.{x.Name}]");

                                // The placeholder must name a declared parent of this input, and
                                // that parent's qualifier must be visible and hold a non-empty
                                // value; otherwise the input is hidden without evaluating. For
                                // example, [Application.Inputs.Age] is resolved only if Age is in
                                // ParentInputs and currently answered.
                                if (parentInput == null || parentQualifier.IsVisible == false || string.IsNullOrEmpty(parentQualifier.GetValueObject()?.ToString()))
                                {
                                    okToEvaluate = false;
                                    break;
                                }

                                var newexpression = ReformatExpression(expression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                // globalOffset is the running number of characters the expression has
                                // shrunk by. It is handed to ReformatExpression together with
                                // matches whose indexes come from the unedited expression. For
                                // example, replacing "[Application.Inputs.Age]" (24 characters)
                                // with "42" adds 22. A longer replacement makes it negative.
                                globalOffset += expression.Length - newexpression.Length;
                                expression = newexpression;
                            }

                            if (!okToEvaluate)
                            {
                                isVisible = false;
                            }
                            else
                            {
                                // An invalid or false result hides the input; the cast expects a
                                // valid result to carry a bool.
                                var result = Expression.Evaluate(expression, new Dictionary<string, object>());
                                isVisible = result.IsValid && (bool)result.Value;
                            }

                        }
                    }

                    // Reordering happens only when the qualifier was hidden or is now hidden; one
                    // that stays visible keeps its position.
                    var prevVis = qualifier.IsVisible;
                    qualifier.IsVisible = isVisible;

                    if (!prevVis || !isVisible)
                    {
                        List<QualifierDto> newList = ApplicationQualifiersOrderedByVisibility.ToList();
                        // Removes every entry sharing this FriendlyName and then adds this
                        // qualifier back. Hidden ones go to the end, and a newly visible one goes
                        // right after the last visible entry. Example: A visible, B hidden, C
                        // hidden, with C becoming visible, gives A, C, B. If no entry is visible,
                        // IndexOf(null) is -1 and C goes to the front.
                        newList.RemoveAll(x => x.FriendlyName == qualifier.FriendlyName);

                        ApplicationQualifiersOrderedByVisibility = new ObservableCollection<QualifierDto>(newList);

                        if (prevVis && !isVisible)
                        {
                            ApplicationQualifiersOrderedByVisibility.Add(qualifier);
                        }
                        else if (!isVisible)
                        {
                            ApplicationQualifiersOrderedByVisibility.Add(qualifier);
                        }
                        else if (!prevVis && isVisible)
                        {
                            var lastVisibleQualifier = ApplicationQualifiersOrderedByVisibility.LastOrDefault(x => x.IsVisible);
                            ApplicationQualifiersOrderedByVisibility.Insert(ApplicationQualifiersOrderedByVisibility.IndexOf(lastVisibleQualifier) + 1, qualifier);
                        }
                    }

                    // Calculate the options of the qualifier (on the enum)
                    if (qualifier.IsVisible)
                    {
                        if (qualifier is EnumerationQualifierDto enumQualifier)
                        {
                            // Options start as the full list. Subsets are tried in Index order and
                            // each one whose expression is true replaces them, so the last true
                            // subset wins. A subset that cannot be resolved stops the search and
                            // keeps the options chosen so far.
                            var options = enumQualifier.Options;
                            if (applicationInput.ParentInputs.Any())
                            {
                                foreach (var expressionOptionSubset in applicationInput.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList())
                                {

                                    var okToEvaluate = true;
                                    var expression = expressionOptionSubset.Expression;
                                    var parentInputs = ApplicationDetails.ApplicationInputs.Where(x => applicationInput.ParentInputs.Contains(x.Name));
                                    var matches = placeholderRegex.Matches(expression).ToList();
                                    var globalOffset = 0;

                                    foreach (var match in matches.DistinctBy(x => x.Value).ToList())
                                    {
                                        var matchesForCurrentValue = matches.Where(x => x.Value == match.Value).ToList();

                                        var parentInput = parentInputs.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]");
                                        var parentQualifier = ApplicationQualifiersOrderedByVisibility.Single(x => match.Value == $"[Application.Inputs.{x.Name}]");

                                        if (parentInput == null || parentQualifier.IsVisible == false || string.IsNullOrEmpty(parentQualifier.GetValueObject()?.ToString()))
                                        {
                                            okToEvaluate = false;
                                            break;
                                        }

                                        var newexpression = ReformatExpression(expression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                        globalOffset += expression.Length - newexpression.Length;
                                        expression = newexpression;

                                    }

                                    // sometimes the fcprop does not exist for the subset, and thus
                                    // skip the entire subset
                                    if (!okToEvaluate)
                                    {
                                        // break leaves the subset loop, so the subsets after this
                                        // one are not tried either.
                                        break;
                                    }

                                    var result = Expression.Evaluate(expression, new Dictionary<string, object>());
                                    if (result.IsValid && (bool)result.Value)
                                    {
                                        options = expressionOptionSubset.OptionSubset;
                                    }
                                }
                            }

                            // Written for every visible enum qualifier, whether or not it has
                            // parents, under a key of the same form as the expression
                            // placeholders, for example [Application.Inputs.Fuel].
                            selectedInputOptionSubsets[$"[Application.Inputs.{enumQualifier.Name}]"] = options;
                        }
                    }

                    // Validate required visible fields
                    if (qualifier.IsVisible && !applicationInput.NotUsedForIncentiveLogic)
                    {
                        // A visible logic input that takes several documents needs at least one
                        // document attached.
                        if (qualifier is MultiDocumentQualifierDto multiDocumentQualifier)
                        {
                            if (multiDocumentQualifier.Documents == null || multiDocumentQualifier.Documents.Count == 0)
                            {
                                requiredFormsAreComplete = false;
                            }
                        }
                    }
                    if (requiredFormsAreComplete && qualifier.IsVisible) 
                    {   
                        // Values are checked for visible inputs that feed incentive logic.
                        // Non-logic inputs are checked only when they are required non-utility
                        // dropdowns. Checking stops once a missing value has been found.
                        if (!applicationInput.NotUsedForIncentiveLogic || (applicationInput.IsRequired && applicationInput.Type == InputValueType.NonUtilityDropdown))
                        {
                            if (qualifier is StringQualifierDto stringQualifier)
                            {
                                if (string.IsNullOrEmpty(stringQualifier.Value))
                                {
                                    requiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is NumberQualifierDto numberQualifier)
                            {
                                if (numberQualifier.Value == null)
                                {
                                    requiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is DateQualifierDto dateQualifier)
                            {
                                if (dateQualifier.Value == null)
                                {
                                    requiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is BooleanQualifierDto booleanQualifier)
                            {
                                if (booleanQualifier.Value == null)
                                {
                                    requiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                            {
                                if (string.IsNullOrEmpty(enumerationQualifier.Value))
                                {
                                    requiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is DocumentQualifierDto documentQualifier)
                            {
                                if (string.IsNullOrEmpty(documentQualifier.Value))
                                {
                                    requiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is MultiDocumentQualifierDto multiDocumentQualifier)
                            {
                                if (multiDocumentQualifier.Documents != null && multiDocumentQualifier.Documents.Any())
                                {
                                    // A multi-document qualifier counts as filled when at least
                                    // one document has an Id; continue then moves on to the next
                                    // qualifier and skips the line that marks the form incomplete.
                                    if (!multiDocumentQualifier.Documents.All(x => string.IsNullOrEmpty(x.Id)))
                                    {
                                        continue;
                                    }
                                }
                                requiredFormsAreComplete = false;
                            }
                        }
                    }

                }
            }
            // Hidden, unmanaged qualifiers lose their values, so answers to inputs no longer shown
            // are not written to the submittal.
            ApplicationQualifiersOrderedByVisibility.ToList().ForEach(qualifier =>
            {
                if (!qualifier.IsVisible && !qualifier.IsManaged)
                {
                    if (qualifier is StringQualifierDto stringQualifier)
                    {
                        stringQualifier.Value = null;
                        return;
                    }
                    else if (qualifier is NumberQualifierDto numberQualifier)
                    {
                        numberQualifier.Value = null;
                        return;
                    }
                    else if (qualifier is DateQualifierDto dateQualifier)
                    {
                        dateQualifier.Value = null;
                        return;
                    }
                    else if (qualifier is BooleanQualifierDto booleanQualifier)
                    {
                        booleanQualifier.Value = null;
                        return;
                    }
                    else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                    {
                        enumerationQualifier.Value = null;
                        return;
                    }
                    else if (qualifier is DocumentQualifierDto documentQualifier)
                    {
                        documentQualifier.Value = null;
                        return;
                    }
                }
            });
            // A new collection instance is assigned before the list is copied into the submittal.
            ApplicationQualifiersOrderedByVisibility = new ObservableCollection<QualifierDto>(ApplicationQualifiersOrderedByVisibility);
            submittal.ApplicationQualifiers = ApplicationQualifiersOrderedByVisibility.ToList();

            // ApplicationQualifiers is refreshed only when every required value is present. The
            // step hash below therefore reflects the last fully answered set, and an incomplete
            // blur leaves the previous copy in place.
            AreVisibleApplicationQualifiersComplete = requiredFormsAreComplete;
            if (requiredFormsAreComplete)
            {
                ApplicationQualifiers = new List<QualifierDto>(submittal.ApplicationQualifiers);
            }
            if(!forNonLogicForm)
            {
                ApplicationStepHash = UpdateApplicationStepHash();

            }

        }

        /// <summary>
        /// Runs the same visibility, ordering, option and completeness logic over only the
        /// qualifiers whose input is marked NotUsedForIncentiveLogic, and only when
        /// DisplayCoreApplicationInputsWithPortalInputs is false. Qualifiers without an input
        /// definition are left out. The ordering finds the selected application in
        /// channel.Applications by SelectedApplicationId with Single, so exactly one channel entry
        /// must carry that id.
        /// </summary>
        public void NonLogicApplicationQualifierOnBlurHandler(UserChannelDto channel,  SubmittalDto submittal, Dictionary<string, List<string>> selectedInputOptionSubsets)
        {


            int count = 0;

            bool nonLogicRequiredFormsAreComplete = true;

            var placeholderRegex = new Regex(Regex.Escape("[") + "([^]]*)" + Regex.Escape("]"));

  
            // Just the non logic ones we need to check qualifiers that are in the core application and are either not logic inputs, but are required.  

            ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility = ApplicationQualifiersOrderedByVisibility.Where(x => (ApplicationDetails.ApplicationInputs.SingleOrDefault(y => y.Name == x.Name)?.NotUsedForIncentiveLogic ?? false)).ToList();


            // The subset is rebuilt from the main ordered list on every call, so its order starts
            // from that list each time.
            if (!DisplayCoreApplicationInputsWithPortalInputs && ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.Any())
            {


                // Repeated Count + 1 times for the same reason as in the main handler, so
                // visibility changes reach dependent inputs.
                for (count = 0; count <= ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.Count; count++)
                {
                    foreach (var qualifier in ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.OrderByDescending(x => x.IsVisible).ThenBy(x => channel.Applications.Single(y=> y.ApplicationId == SelectedApplicationId).ApplicationInputs.Single(y => y.Name == x.Name).Index).ToList())
                    {
                        // Calculate the visibility of the qualifier
                        var isVisible = false;
                        // There is no IsManaged check here, so every qualifier in the subset has
                        // its visibility calculated.
                        var applicationInput = ApplicationDetails.ApplicationInputs.Single(x => x.Name == qualifier.Name);

                            if (string.IsNullOrEmpty(applicationInput.VisibilityExpression) || !applicationInput.ParentInputs.Any())
                            {
                                isVisible = true;
                            }
                            else
                            {
                                var okToEvaluate = true;
                                var expression = applicationInput.VisibilityExpression;
                                var parentInputs = ApplicationDetails.ApplicationInputs.Where(x => applicationInput.ParentInputs.Contains(x.Name));
                                var matches = placeholderRegex.Matches(expression).ToList();
                                var globalOffset = 0;

                                foreach (var match in matches.DistinctBy(x => x.Value).ToList())
                                {
                                    var matchesForCurrentValue = matches.Where(x => x.Value == match.Value).ToList();

                                    var parentInput = parentInputs.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]");
                                    // Parents are still looked up in the full main list, so a
                                    // non-logic input can depend on a logic input.
                                    var parentQualifier = ApplicationQualifiersOrderedByVisibility.Single(x => match.Value == $"[Application.Inputs.{x.Name}]");

                                    if (parentInput == null || parentQualifier.IsVisible == false || string.IsNullOrEmpty(parentQualifier.GetValueObject()?.ToString()))
                                    {
                                        okToEvaluate = false;
                                        break;
                                    }

                                    var newexpression = ReformatExpression(expression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                    globalOffset += expression.Length - newexpression.Length;
                                    expression = newexpression;
                                }

                                if (!okToEvaluate)
                                {
                                    isVisible = false;
                                }
                                else
                                {

                                    var result = Expression.Evaluate(expression, new Dictionary<string, object>());
                                    isVisible = result.IsValid && (bool)result.Value;
                                }

                            }

                        var prevVis = qualifier.IsVisible;
                        qualifier.IsVisible = isVisible;

                        // Reordering affects only the subset list; the main list keeps its order.
                        if (!prevVis || !isVisible)
                        {
                            List<QualifierDto> newList = ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.ToList();
                            newList.RemoveAll(x => x.FriendlyName == qualifier.FriendlyName);

                            ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility = new List<QualifierDto>(newList);

                            if (prevVis && !isVisible)
                            {
                                ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.Add(qualifier);
                            }
                            else if (!isVisible)
                            {
                                ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.Add(qualifier);
                            }
                            else if (!prevVis && isVisible)
                            {
                                var lastVisibleQualifier = ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.LastOrDefault(x => x.IsVisible);
                                ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.Insert(ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.IndexOf(lastVisibleQualifier) + 1, qualifier);
                            }
                        }

                        // Calculate the options of the qualifier (on the enum)
                        if (qualifier.IsVisible)
                        {
                            if (qualifier is EnumerationQualifierDto enumQualifier)
                            {
                                // Here the first subset whose expression is true is used and the
                                // search stops, whereas in the main handler a later true subset
                                // overrides an earlier one.
                                var options = enumQualifier.Options;
                                if (applicationInput.ParentInputs.Any())
                                {
                                    foreach (var expressionOptionSubset in applicationInput.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList())
                                    {

                                        var okToEvaluate = true;
                                        var expression = expressionOptionSubset.Expression;
                                        var parentInputs = ApplicationDetails.ApplicationInputs.Where(x => applicationInput.ParentInputs.Contains(x.Name));
                                        var matches = placeholderRegex.Matches(expression).ToList();
                                        var globalOffset = 0;

                                        foreach (var match in matches.DistinctBy(x => x.Value).ToList())
                                        {
                                            var matchesForCurrentValue = matches.Where(x => x.Value == match.Value).ToList();

                                            var parentInput = parentInputs.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]");
                                            var parentQualifier = ApplicationQualifiersOrderedByVisibility.Single(x => match.Value == $"[Application.Inputs.{x.Name}]");

                                            if (parentInput == null || parentQualifier.IsVisible == false || string.IsNullOrEmpty(parentQualifier.GetValueObject()?.ToString()))
                                            {
                                                okToEvaluate = false;
                                                break;
                                            }

                                            var newexpression = ReformatExpression(expression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                            globalOffset += expression.Length - newexpression.Length;
                                            expression = newexpression;

                                        }

                                        // sometimes the parentQualifier prop does not exist for the subset, and thus
                                        // skip the entire subset
                                        if (!okToEvaluate)
                                        {
                                            break;
                                        }

                                        var result = Expression.Evaluate(expression, new Dictionary<string, object>());
                                        if (result.IsValid && (bool)result.Value)
                                        {
                                            options = expressionOptionSubset.OptionSubset;
                                            break;
                                        }
                                    }
                                }

                                selectedInputOptionSubsets[$"[Application.Inputs.{enumQualifier.Name}]"] = options;
                            }
                        }

     
                        // Completeness is checked for every visible qualifier in the subset, with
                        // no test of IsRequired or of the dropdown type.
                        if (nonLogicRequiredFormsAreComplete && qualifier.IsVisible)
                        {

                            if (qualifier is StringQualifierDto stringQualifier)
                            {
                                if (string.IsNullOrEmpty(stringQualifier.Value))
                                {
                                    nonLogicRequiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is NumberQualifierDto numberQualifier)
                            {
                                if (numberQualifier.Value == null)
                                {
                                    nonLogicRequiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is DateQualifierDto dateQualifier)
                            {
                                if (dateQualifier.Value == null)
                                {
                                    nonLogicRequiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is BooleanQualifierDto booleanQualifier)
                            {
                                if (booleanQualifier.Value == null)
                                {
                                    nonLogicRequiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                            {
                                if (string.IsNullOrEmpty(enumerationQualifier.Value))
                                {
                                    nonLogicRequiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is DocumentQualifierDto documentQualifier)
                            {
                                if (string.IsNullOrEmpty(documentQualifier.Value))
                                {
                                    nonLogicRequiredFormsAreComplete = false;
                                }
                            }
                            else if (qualifier is MultiDocumentQualifierDto multiDocumentQualifier)
                            {
                                if (multiDocumentQualifier.Documents != null && multiDocumentQualifier.Documents.Any())
                                {
                                    if (!multiDocumentQualifier.Documents.All(x => string.IsNullOrEmpty(x.Id)))
                                    {
                                        continue;
                                    }
                                }
                                nonLogicRequiredFormsAreComplete = false;
                            }

                        }
                    }
                }


                // Hidden qualifiers in the subset lose their values whether managed or not. They
                // are the same objects as in the main list, so the cleared values show there too.
                ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility.ToList().ForEach(qualifier =>
                {
                    if (!qualifier.IsVisible)
                    {
                        if (qualifier is StringQualifierDto stringQualifier)
                        {
                            stringQualifier.Value = null;
                            return;
                        }
                        else if (qualifier is NumberQualifierDto numberQualifier)
                        {
                            numberQualifier.Value = null;
                            return;
                        }
                        else if (qualifier is DateQualifierDto dateQualifier)
                        {
                            dateQualifier.Value = null;
                            return;
                        }
                        else if (qualifier is BooleanQualifierDto booleanQualifier)
                        {
                            booleanQualifier.Value = null;
                            return;
                        }
                        else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                        {
                            enumerationQualifier.Value = null;
                            return;
                        }
                        else if (qualifier is DocumentQualifierDto documentQualifier)
                        {
                            documentQualifier.Value = null;
                            return;
                        }
                    }
                });
                ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility = new List<QualifierDto>(ApplicationQualifiersCollectedWithPortalInputsOrderedByVisibility);
                // The submittal receives a copy of the full main list, whose qualifier objects
                // carry the visibility and value changes made above.
                submittal.ApplicationQualifiers = new List<QualifierDto>(ApplicationQualifiersOrderedByVisibility);
            }
        }


    }
}
