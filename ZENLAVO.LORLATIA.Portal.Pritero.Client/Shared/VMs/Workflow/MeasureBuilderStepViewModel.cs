/*
 * Holds the state of a workflow step in which the user adds measures, picks an opportunity for
 * each and fills in their qualifiers. OpportunitySelectionChanged creates the measure on the
 * server unless loading, builds its incentive qualifiers from the selected application's incentive
 * templates, and hands off to OpportunityQualifierOnBlurHandler. That handler re-evaluates
 * bracketed visibility and option-subset expressions and writes completeness flags onto the
 * measure. StageValidSteps and AvailableSteps turn those flags into shown, hidden and disabled
 * wizard steps. ValidateNextButtonOnClick, ValidateAllRequiredDocuments, BuildUpdateMeasureRequest
 * and UpdateHash then read SelectedMeasures.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    public partial class MeasureBuilderStepViewModel : ProcessStepViewModel
    {
        /// <summary>
        /// Receives equipmentless measures from BuildMeasureConstraintsForEquipmentlessMeasures,
        /// which assigns a new list each time; _measures projects this list to its models.
        /// </summary>
        public List<MeasureViewModel> Measures { get; set; } = new();
        /// <summary>
        /// Measures the user is working on; validation, document collection, hashing and update
        /// requests all read this list. A lone entry with an empty Guid counts as no measure in
        /// ValidateNextButtonOnClick, and AddMeasureTemplateToList swaps such a first entry for the
        /// first real measure.
        /// </summary>
        public List<MeasureViewModel> SelectedMeasures { get; set; } = new();
        /// <summary>
        /// Opportunities the measures may use; the selection, blur and staging handlers find a
        /// measure's opportunity here by matching Guid to the measure's ProductOpportunityGuid.
        /// </summary>
        public List<OpportunityViewModel> QualifiedOpportunities { get; set; } = new();
        /// <summary>
        /// Set by OpportunitySelectionChanged to the incentive qualifier of the measure whose
        /// opportunity was chosen last.
        /// </summary>
        public IncentiveQualifierDto PostEquipmentIncentiveQualifier { get; set; } = new();
        public bool IsPostEquipmentWindowVisible { get; set; } = false;
        public List<QualifierViewModel> ChannelQualifiers { get; set; } = new();
        /// <summary>
        /// Uppercase hex SHA-256 of the selected measures' serialized models, written only by
        /// UpdateHash.
        /// </summary>
        public string Hash { get; set; } = string.Empty;
        /// <summary>
        /// Step data this view model was built from; BuildVM copies its Id, ExecutionOrder and
        /// DisplayTitle onto the base class.
        /// </summary>
        public MeasureBuilderStepDto _model;
        /// <summary>
        /// Visible document and multi-document qualifiers of the selected measures, replaced as a
        /// whole by GetDocumentUploads.
        /// </summary>
        public List<QualifierViewModel> DocumentUploadVMs { get; set; } = new();
        public string MeasureDataStorageMetaDataConfigurations { get; set; }
        /// <summary>
        /// Being expression-bodied, each read of this property creates a new Lazy, so its Value
        /// projects whatever Measures holds when Value is first read on that instance.
        /// </summary>
        public Lazy<List<MeasureDto>> _measures => new(() => Measures.Select(x => x._model).ToList());

        public MeasureBuilderStepViewModel(MeasureBuilderStepDto model)
        {
            // The model is stored before BuildVM runs because BuildVM reads every copied value
            // from it.
            this._model = model;
            BuildVM();
        }

        public void BuildVM()
        {
            // Only these three values are copied; measures and opportunities are not taken from
            // the model here.
            Id = _model.Id;
            ExecutionOrder = _model.ExecutionOrder;
            DisplayTitle = _model.DisplayTitle;
        }

        public override bool ValidateNextButtonOnClick()
        {
            // Cleared first so a passing check leaves no message from an earlier click.
            ValidationErrorMessage = string.Empty;
            // && binds tighter than ||, so the last part means Count is 1 and that one measure has
            // no Guid: a lone empty-Guid entry counts as no measure, while two entries pass this
            // test even if the first has no Guid.
            if (SelectedMeasures == null || SelectedMeasures.Count == 0 || SelectedMeasures.Count == 1 && string.IsNullOrEmpty(SelectedMeasures.First().Guid))
            {
                ValidationErrorMessage = "A measure must be added in order to continue.";
                IsValid = false;
            }
            else
            {
                // With at least one real measure, every selected measure must have IsComplete set;
                // a single incomplete measure fails the whole step.
                if (SelectedMeasures.Count > 0 && SelectedMeasures.Any(x => !x.IsComplete))
                {
                    ValidationErrorMessage = "All measures must be completed in order to proceed.";
                    IsValid = false;
                }
                else
                {
                    IsValid = true;
                }
            }
            // The result is also kept in the base-class IsValid, so it stays readable after the
            // call.
            return IsValid;
        }

        public override bool Enabled()
        {
            // The step is disabled for as long as IsValidating is set.
            return !IsValidating;
        }

        public override void ClearErrorMessages()
        {
            ValidationErrorMessage = string.Empty;
        }

        public void UpdateHash()
        {
            // Create a hash of all measure data in the current state to check against at the end of the measure builder process
            var serializedMeasures = JsonConvert.SerializeObject(
                SelectedMeasures.Select(x => x._model).ToList()
            );
            // SHA-256 yields 32 bytes and X2 writes each as two uppercase hex digits, so Hash is
            // always 64 characters; a byte of value 10 becomes 0A.
            using (SHA256 mySHA256 = SHA256.Create())
            {
                // The JSON text is encoded as ASCII bytes and hashed, so identical model data
                // gives an identical Hash and any change to a serialized field changes it.
                var stringBytes = Encoding.ASCII.GetBytes(serializedMeasures);
                var computedHashBytes = mySHA256.ComputeHash(stringBytes);
                StringBuilder sBuilder = new StringBuilder();
                for (int i = 0; i < computedHashBytes.Length; i++)
                {
                    sBuilder.Append(computedHashBytes[i].ToString("X2"));
                }
                Hash = sBuilder.ToString();
            }
        }

        public void GetDocumentUploads()
        {
            // A new list is built and assigned at the end, so DocumentUploadVMs is replaced rather
            // than appended to, and ends up empty when SelectedMeasures is empty.
            var result = new List<QualifierViewModel>();
            SelectedMeasures.ForEach(measure =>
            {
                // Hidden qualifiers are skipped; of the visible ones only DocumentQualifierDto and
                // MultiDocumentQualifierDto models are collected, in measure order and then
                // qualifier order.
                measure.Qualifiers.Where(x => x._model.IsVisible).ToList().ForEach(qualifier =>
                {
                    if (qualifier._model is DocumentQualifierDto ||
                        qualifier._model is MultiDocumentQualifierDto)
                    {
                        result.Add(qualifier);
                    }
                });
            });
            DocumentUploadVMs = result;
        }

        public bool ValidateAllRequiredDocuments(List<MeasureViewModel> measureVMs, SelectApplicationStepViewModel appStepVM)
        {
            // Starts true and is only ever set false, so every measure and qualifier is still
            // checked after the first gap; true means no visible required document is missing.
            var result = true;
            measureVMs.ForEach(x =>
            {
                // Measure Qualifiers
                x.Qualifiers.Where(a => a._model.IsVisible).ToList().ForEach(qualifier =>
                {
                    // A multi-document qualifier counts as missing when its evaluation input is
                    // Required and it holds no documents.
                    if (qualifier._model is MultiDocumentQualifierDto multi)
                    {
                       if(qualifier.EvaluationInput.Required && !multi.Documents.Any())
                        {
                            result = false;
                        }
                    }
                    else if(qualifier._model is DocumentQualifierDto doc)
                    {
                        // A single document counts as missing when it is visible, required and its
                        // Value string is null or empty.
                        if(doc.IsVisible && qualifier.EvaluationInput.Required && string.IsNullOrEmpty(doc.Value))
                        {
                            result = false;
                        }
                    }
                });
                // Incentive Qualifiers
                if (x.IncentiveQualifier != null)
                {
                    // Requiredness of incentive qualifiers comes from the application's incentive
                    // template with the same Id, matched by input Name; with no such template the
                    // measure's incentive documents are not checked at all.
                    var incentive = appStepVM.ApplicationDetails.IncentiveTemplates.FirstOrDefault(y => y.Id == x.IncentiveQualifier.Id);
                    if(incentive != null)
                    {
                        x.IncentiveQualifier.Qualifiers.Where(d => d.IsVisible).ToList().ForEach(qualifier =>
                        {
                            var matchingIncentiveInput = incentive.IncentiveInputs.FirstOrDefault(y => y.Name == qualifier.Name);
                            if (qualifier is MultiDocumentQualifierDto multi)
                            {
                                // A qualifier with no template input of the same Name is never
                                // treated as required here.
                                if(matchingIncentiveInput != null && matchingIncentiveInput.IsRequired == true && !multi.Documents.Any()) 
                                {
                                    result = false;
                                }
                            }
                            else if (qualifier is DocumentQualifierDto doc)
                            {
                                if (doc.IsVisible && matchingIncentiveInput != null && matchingIncentiveInput.IsRequired == true
                                    && string.IsNullOrEmpty(doc.Value))
                                {
                                    result = false;
                                }
                            }
                        });
                    }
                }
            });
            return result;
        }

        public List<UpdateMeasureRequest> BuildUpdateMeasureRequest(string submittalId)
        {
            // One request per selected measure; a null or empty SelectedMeasures gives an empty
            // list, never null.
            var result = new List<UpdateMeasureRequest>();
            if (SelectedMeasures != null && SelectedMeasures.Count > 0)
            {
                SelectedMeasures.ForEach(x =>
                {
                    // Equipment is sent as the SystemType of the model's pre and post equipment,
                    // qualifier view models are unwrapped to their DTOs, and incentive fields go
                    // through null-conditionals, so a measure without an IncentiveQualifier sends
                    // null IncentiveQualifiers and SystemTypeId.
                    result.Add(new UpdateMeasureRequest
                    {
                        ConstraintQualifiers = x.ConstraintQualifiers,
                        IncentiveQualifiers = x.IncentiveQualifier?.Qualifiers,
                        MeasureGuid = x.Guid,
                        OpportunityGuid = x.ProductOpportunityGuid,
                        PostEquipment = x._model.PostEquipment?.SystemType,
                        PreEquipment = x._model.PreEquipment?.SystemType,
                        Qualifiers = x.Qualifiers.Select(a => a._model).ToList(),
                        Quantity = x.Quantity,
                        SubmittalId = submittalId,
                        SystemTypeId = x.IncentiveQualifier?.SystemTypeId
                    });
                });
            }
            return result;
        }

        /// <summary>
        /// Sets the opportunity on a measure and rebuilds its incentive qualifiers, visibility and
        /// completeness. Any exception is caught and shown through ValidationErrorMessage, and
        /// the card is taken out of its loading state.
        /// </summary>
        public async Task OpportunitySelectionChanged(string poGuid, MeasureViewModel measure, UserChannelDto channel, ApiClientService apiClient
            , SelectApplicationStepViewModel selectApplicationProcess, SubmittalDto submittal, Dictionary<string, List<string>> selectedInputOptionSubsets, bool isLoading)
        {          
            try
            {
                // The Guid is stored before the check, so clearing the selection also clears it on
                // the measure.
                measure.ProductOpportunityGuid = poGuid;
                // An empty selection marks the measure as lacking inputs and returns at once;
                // loading flags, visibility and qualifiers are left as they were.
                if (string.IsNullOrEmpty(measure.ProductOpportunityGuid))
                {
                    measure.IsAllNecessaryInputsSupplied = false;
                    return;
                }
                else
                {
                    // Flags are reset and the ordered incentive list emptied so the card shows a
                    // loading state and the blur handler rebuilds the order from nothing.
                    measure.IsComplete = false;
                    measure.IsQualifiersVisible = false;
                    measure.IsOpportunityCardDataLoading = true;
                    measure.IncentiveQualifiersOrderedByVisibility = new List<QualifierDto>();
         
                    // When not loading, the server creates a new measure for this opportunity and
                    // its model replaces the measure's; when loading, the current model is kept
                    // and SelectedMeasures is not touched.
                    if (!isLoading)
                    {
                        measure._model = await apiClient.WorkflowCreateMeasure(new CreateMeasureRequest { SubmittalId = submittal.Id, OpportunityGuid =  measure.ProductOpportunityGuid });
                        AddMeasureTemplateToList(measure); // add measure to measure builder vm
                    }                                  

                    // Incentive qualifiers are built only when the measure has an
                    // IncentiveQualifier whose list is empty, so qualifiers already present keep
                    // their values.
                    if (measure.IncentiveQualifier != null && !measure.IncentiveQualifier.Qualifiers.Any())
                    {
                        var incentiveQualifiers = new List<QualifierDto>();
                        // With no template of the IncentiveQualifier's Id the ?. skips the
                        // ForEach, and the empty list is assigned below.
                        selectApplicationProcess.ApplicationDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == measure.IncentiveQualifier.Id)?
                            .IncentiveInputs.ForEach(input =>
                        {
                            // A template input gets a qualifier only if the opportunity maps it
                            // for this template: an input named Size is included when some
                            // mapping's InputMap has Name Size with this template's Id, and
                            // skipped otherwise. First throws when the opportunity is not in
                            // QualifiedOpportunities, and the catch below turns that into
                            // ValidationErrorMessage.
                            var virtualInput =
                                QualifiedOpportunities.First(y => y.Guid == measure.ProductOpportunityGuid).IncentiveTemplateInputMappings.FirstOrDefault(x => {
                                    return x.InputMap.Any(y =>
                                    {
                                        return y.Name == input.Name && y.IncentiveTemplateId == measure.IncentiveQualifier.Id;
                                    });
                            }); 

                            if (virtualInput != null)
                            {
                                QualifierDto incentiveQualifier;
                                // The template input type chooses the DTO; each carries the
                                // mapping Id as InputMappingId, the mapping's name as FriendlyName
                                // and the template input's name as Name, and types not listed fall
                                // back to a string qualifier.
                                switch (input.Type)
                                {
                                    case InputValueType.Number:
                                        incentiveQualifier = new NumberQualifierDto { InputMappingId = virtualInput.Id, FriendlyName = virtualInput.Name, Name = input.Name };
                                        break;
                                    case InputValueType.Boolean:
                                        incentiveQualifier = new BooleanQualifierDto { InputMappingId = virtualInput.Id, FriendlyName = virtualInput.Name, Name = input.Name };
                                        break;
                                    case InputValueType.Date:
                                        incentiveQualifier = new DateQualifierDto { InputMappingId = virtualInput.Id, FriendlyName = virtualInput.Name, Name = input.Name };
                                        break;
                                    case InputValueType.Enumeration:
                                        // Enumeration options are only those option mappings whose
                                        // OptionMap refers to this template, so options mapped for
                                        // other templates are left out.
                                        incentiveQualifier = new EnumerationQualifierDto { InputMappingId = virtualInput.Id, FriendlyName = virtualInput.Name, Name = input.Name, Options = virtualInput.InputOptionMappings.Where(x => x.OptionMap.Any(y => {
                                            return y.IncentiveTemplateId == measure.IncentiveQualifier.Id ;
                                        })).Select(x => x.Option).ToList() };
                                        break;
                                    case InputValueType.Document:
                                        // Document inputs take the template input's name as Name,
                                        // like the other types.
                                        incentiveQualifier = new MultiDocumentQualifierDto { InputMappingId = virtualInput.Id, FriendlyName = virtualInput.Name, Name = input.Name };
                                        break;
                                    default:
                                        incentiveQualifier = new StringQualifierDto { InputMappingId = virtualInput.Id, FriendlyName = virtualInput.Name, Name = input.Name };
                                        break;
                                }
                                incentiveQualifiers.Add(incentiveQualifier);
                            }
                        });
                        measure.IncentiveQualifier.Qualifiers = incentiveQualifiers;
                    }

                    // Only qualifiers whose template input matches by Name or FriendlyName,
                    // ignoring case, and whose InputMappingId is among the opportunity's display
                    // inputs take IsNonLogicInput from the template; the rest keep their current
                    // flag.
                    var opp = QualifiedOpportunities.FirstOrDefault(y => y.Guid == measure.ProductOpportunityGuid);
                    measure.IncentiveQualifier.Qualifiers.ForEach(x =>
                    {
                        if (opp != null)
                        {
                            var incentive = selectApplicationProcess.ApplicationDetails.IncentiveTemplates.FirstOrDefault(y => y.Id == measure.IncentiveQualifier.Id);
                            if (incentive != null
                                && incentive.IncentiveInputs.FirstOrDefault(y => y.Name.ToLower() == x.Name?.ToLower() || y.Name.ToLower() == x.FriendlyName?.ToLower()) != null
                                && opp.DisplayInputs.FirstOrDefault(y => y.Guid == x.InputMappingId) != null)
                            {
                                x.IsNonLogicInput = incentive.IncentiveInputs.First(y => y.Name.ToLower() == x.Name?.ToLower() || y.Name.ToLower() == x.FriendlyName?.ToLower()).NotUsedForIncentiveLogic;
                            }
                        }
                    });

                    PostEquipmentIncentiveQualifier = measure.IncentiveQualifier;

                    // Once an opportunity is set the dropdown is locked and the base value reset
                    // to .00 before the card is refreshed.
                    measure.IsOpportunityDropDownEnabled = false;
                    measure.MeasureBaseValue = ".00";
                    var opportunity = QualifiedOpportunities.FirstOrDefault(y => y.Guid == measure.ProductOpportunityGuid);
                    // CardTitle becomes null when the opportunity is not in
                    // QualifiedOpportunities.
                    measure.CardTitle = opportunity?.Name;
                    // Child view models are refreshed from the opportunity before the blur handler
                    // recomputes visibility and completeness for this measure.
                    measure.RefreshChildViewModels(opportunity);
                    OpportunityQualifierOnBlurHandler(measure, selectApplicationProcess, submittal, channel, selectedInputOptionSubsets);
                    // Visibility and the loading flag are restored only after the handler has
                    // finished.
                    measure.IsQualifiersVisible = true;
                    measure.IsOpportunityCardDataLoading = false;
                }
            }
            catch (Exception ex)
            {
                ValidationErrorMessage = ex.Message;
                measure.IsQualifiersVisible = true;
                measure.IsOpportunityCardDataLoading = false;
            }
        }

        /// <summary>
        /// Recomputes visibility, ordering, option subsets, cleared values and completeness flags
        /// for one measure. allNecessaryInputsSupplied ends up as IsAllNecessaryInputsSupplied, and
        /// isCoreIncentiveInputsComplete as IsAllIncentiveInputsComplete.
        /// </summary>
        public void OpportunityQualifierOnBlurHandler(MeasureViewModel measure, SelectApplicationStepViewModel selectApplicationProcess, SubmittalDto submittal, UserChannelDto channel, Dictionary<string, List<string>> selectedInputOptionSubsets)
        {
            // Both flags start true and are only ever cleared; allNecessaryInputsSupplied also
            // covers opportunity qualifiers, constraints, equipment and quantity, while
            // isCoreIncentiveInputsComplete covers incentive qualifiers and managed enumeration
            // options.
            bool allNecessaryInputsSupplied = true;
            bool isCoreIncentiveInputsComplete = true;
            // [^]]* takes any run of characters other than ], so in [Incentive.Inputs.Size] > 5
            // the single match is [Incentive.Inputs.Size], brackets included.
            var regex = new Regex(Regex.Escape("[") + "([^]]*)" + Regex.Escape("]")); // Regex for finding matches of forumla inputs like [Job.Project]
            // Null when the measure's opportunity is not in QualifiedOpportunities.
            var opportunity = QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid);

            var requiredOpportunityQualifiers = new List<QualifierViewModel>();
            // Required opportunity qualifiers are those whose opportunity input of the same Name
            // is Required; with no opportunity the list stays empty, and First throws when a
            // qualifier has no input of its Name.
            requiredOpportunityQualifiers.AddRange(measure.Qualifiers.Where(x =>
                opportunity == null ? false :
                opportunity.ProjectOpportunityInputs.First(y => y.Name == x.Name).Required
                ).ToList());

            // Runs Count + 1 passes over all incentive qualifiers, so a qualifier whose parent
            // turns visible in one pass is re-evaluated in the next; three qualifiers give four
            // passes. With a null IncentiveQualifier the lifted comparison against null is false
            // and the loop is skipped.
            for (int incIndex = 0; incIndex <= measure.IncentiveQualifier?.Qualifiers.Count; incIndex++)
            {
                // For each incentive qualifier, order them by IsVisible, and then index (if set). This will 
                // allow our dependency handling to be ordered and worked through properly.
                var incentiveTemplate = selectApplicationProcess.ApplicationDetails.IncentiveTemplates.SingleOrDefault(x => x.Id == measure.IncentiveQualifier.Id);
                // Visible qualifiers sort first, then by template input Index, where a null Index
                // sorts before any number; ToList fixes that order before the ForEach changes
                // IsVisible.
                measure.IncentiveQualifier?.Qualifiers.OrderByDescending(x => x.IsVisible).ThenBy(x =>
                {
                    return incentiveTemplate?.IncentiveInputs.SingleOrDefault(y => y.Name == x.FriendlyName)?.Index;
                }).ToList().ForEach(incentiveQualifier =>
                {
                    // Template inputs are matched here by the qualifier's FriendlyName.
                    var incentiveInput = incentiveTemplate?.IncentiveInputs.SingleOrDefault(x => x.Name == incentiveQualifier.FriendlyName);
                    if (incentiveInput != null)
                    {
                        incentiveQualifier.IsNonLogicInput = incentiveInput.NotUsedForIncentiveLogic;
                    }

                    // With no template input, no expression or no parents the qualifier is always
                    // visible; it is inserted just after the last visible entry, and when none is
                    // visible IndexOf(null) returns -1, so it goes in at index 0.
                    if (incentiveInput == null || string.IsNullOrEmpty(incentiveInput.VisibilityExpression) || !incentiveInput.ParentInputs.Any())
                    {
                        incentiveQualifier.IsVisible = true;
                        if (!measure.IncentiveQualifiersOrderedByVisibility.Any(x => x.FriendlyName == incentiveQualifier.FriendlyName)) // If it doesn't already exist in the new list
                        {
                            var lastVisibleQualifier = measure.IncentiveQualifiersOrderedByVisibility.LastOrDefault(x => x.IsVisible);
                            measure.IncentiveQualifiersOrderedByVisibility.Insert(measure.IncentiveQualifiersOrderedByVisibility.IndexOf(lastVisibleQualifier) + 1, incentiveQualifier);
                        }
                    }
                    else
                    {
                        var visibilityValid = true;
                        var visibilityExpression = incentiveInput.VisibilityExpression;
                        // Candidate parents are the application inputs, plus the template's inputs
                        // when a template exists, kept only if named in ParentInputs.
                        var parentInputs = (incentiveTemplate == null
                                ? selectApplicationProcess.ApplicationDetails.ApplicationInputs
                                : selectApplicationProcess.ApplicationDetails.ApplicationInputs.Union(incentiveTemplate.IncentiveInputs))
                            .Where(x => incentiveInput.ParentInputs.Contains(x.Name));
                        // Matches come from the original expression, while visibilityExpression is
                        // the copy rewritten as tokens are replaced.
                        var matches = regex.Matches(incentiveInput.VisibilityExpression).ToList();
                        var globalOffset = 0;
                        // Each distinct token is replaced in all its occurrences at once;
                        // globalOffset accumulates how much shorter the expression has become and
                        // goes to ReformatExpression with the original matches. Replacing a
                        // 23-character token with a 1-character value adds 22, and a longer value
                        // makes the offset negative.
                        foreach (var match in matches.DistinctBy(x => x.Value).ToList())
                        {
                            var matchesForCurrentValue = matches.Where(x => x.Value == match.Value).ToList();
                            // The token must name the parent exactly with its prefix: an input
                            // named Size matches [Application.Inputs.Size] or
                            // [Incentive.Inputs.Size].
                            var parentInput = parentInputs.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]" || match.Value == $"[Incentive.Inputs.{x.Name}]");
                            // The value is taken from the measure's own incentive qualifier of
                            // that Name first, and from the application step's ordered qualifiers
                            // otherwise.
                            var parentQualifier = measure.IncentiveQualifier.Qualifiers.SingleOrDefault(x => match.Value == $"[Incentive.Inputs.{x.Name}]") ??
                                                  selectApplicationProcess.ApplicationQualifiersOrderedByVisibility.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]");
                            // Any unresolved, hidden or null-valued parent hides the qualifier
                            // without evaluating anything, and break skips the remaining tokens.
                            if (parentInput == null || parentQualifier?.IsVisible == false || parentQualifier == null || parentQualifier.GetValueObject() == null)
                            {
                                visibilityValid = false;
                                break;
                            }
                            else
                            {
                                var beforeLength = visibilityExpression.Length;
                                visibilityExpression = ReformatExpression(visibilityExpression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                globalOffset += (beforeLength - visibilityExpression.Length);
                            }
                        }
                        if (!visibilityValid)
                        {
                            incentiveQualifier.IsVisible = false;
                        }
                        else
                        {
                            // All tokens are substituted by now, so evaluation needs no
                            // parameters; an invalid result or false hides the qualifier.
                            var evaluationResult = Expression.Evaluate(visibilityExpression, new Dictionary<string, object>());
                            incentiveQualifier.IsVisible = evaluationResult.IsValid && (bool)evaluationResult.Value;
                        }
                    }

                    // Reorder based on visibility - if already in the right spot, do nothing with it.
                    var wasVisible = measure.IncentiveQualifiersOrderedByVisibility.FirstOrDefault(x => x.FriendlyName == incentiveQualifier.FriendlyName)?.IsVisible ?? false;
                    // A qualifier that was visible and still is stays in place. One now hidden is
                    // removed and appended at the end. One newly visible is removed and inserted
                    // after the last visible entry, and a qualifier not yet listed counts as not
                    // visible before. With [A visible, B hidden] and B turning visible, B is
                    // removed and then reinserted right after A.
                    if (!wasVisible || !incentiveQualifier.IsVisible)
                    {
                        measure.IncentiveQualifiersOrderedByVisibility.RemoveAll(x => x.FriendlyName == incentiveQualifier.FriendlyName);
                        if (!incentiveQualifier.IsVisible)
                        {
                            measure.IncentiveQualifiersOrderedByVisibility.Add(incentiveQualifier);
                        }
                        else if (!wasVisible && incentiveQualifier.IsVisible)
                        {
                            var lastVisibleQualifier = measure.IncentiveQualifiersOrderedByVisibility.LastOrDefault(x => x.IsVisible);
                            measure.IncentiveQualifiersOrderedByVisibility.Insert(measure.IncentiveQualifiersOrderedByVisibility.IndexOf(lastVisibleQualifier) + 1, incentiveQualifier);
                        }
                    }

                    // Visible enumerations may have their options narrowed by option subsets tried
                    // in Index order; each subset that evaluates true replaces the options, so a
                    // later true subset wins, and one whose tokens cannot be resolved ends the
                    // search, keeping what earlier subsets chose.
                    if (incentiveQualifier.IsVisible && incentiveQualifier is EnumerationQualifierDto enumerationQualifier)
                    {
                        var options = enumerationQualifier.Options;
                        if (incentiveInput?.ParentInputs.Any() == true)
                        {
                            foreach (var subset in incentiveInput.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList())
                            {
                                bool subsetValidationResult = true;
                                string subsetExpression = subset.Expression;
                                // incentiveInput was found in incentiveTemplate, so the template
                                // is known to exist here.
                                var subsetParentInputs = selectApplicationProcess.ApplicationDetails.ApplicationInputs.Union(incentiveTemplate.IncentiveInputs)
                                    .Where(x => incentiveInput.ParentInputs.Contains(x.Name));
                                var subsetMatches = regex.Matches(subsetExpression).ToList();
                                var globalOffset = 0;
                                foreach (var match in subsetMatches.DistinctBy(x => x.Value).ToList())
                                {
                                    var matchesForCurrentValue = subsetMatches.Where(x => x.Value == match.Value).ToList();
                                    var parentInput = subsetParentInputs.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]" || match.Value == $"[Incentive.Inputs.{x.Name}]");
                                    var parentQualifier = measure.IncentiveQualifier.Qualifiers.SingleOrDefault(x => match.Value == $"[Incentive.Inputs.{x.Name}]") ??
                                        selectApplicationProcess.ApplicationQualifiersOrderedByVisibility.SingleOrDefault(x => match.Value == $"[Application.Inputs.{x.Name}]");
                                    if (parentInput == null || parentQualifier?.IsVisible == false || parentQualifier == null || parentQualifier.GetValueObject() == null)
                                    {
                                        subsetValidationResult = false;
                                        break;
                                    } else
                                    {
                                        var beforeLength = subsetExpression.Length;
                                        subsetExpression = ReformatExpression(subsetExpression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                        globalOffset += (beforeLength - subsetExpression.Length);
                                    }
                                }
                                if (!subsetValidationResult)
                                {
                                    break;
                                }
                                var evaluationResult = Expression.Evaluate(subsetExpression, new Dictionary<string, object>());
                                if (evaluationResult.IsValid && (bool)evaluationResult.Value)
                                {
                                    options = subset.OptionSubset;
                                    // A current value not among the subset's options is cleared;
                                    // Value Gas with subset [Electric] becomes empty.
                                    if (!string.IsNullOrEmpty(enumerationQualifier.Value) && !options.Contains(enumerationQualifier.Value))
                                    {
                                        enumerationQualifier.Value = string.Empty;
                                    }
                                }
                            }
                        }
                        // The chosen options are written back through the caller's dictionary
                        // under the incentive token, such as [Incentive.Inputs.Fuel], overwriting
                        // any earlier entry.
                        selectedInputOptionSubsets[$"[Incentive.Inputs.{enumerationQualifier.Name}]"] = options;
                    }

                    // Requiredness comes from the template input matched by Name, not
                    // FriendlyName.
                    var requiredInput = selectApplicationProcess?.ApplicationDetails.IncentiveTemplates.FirstOrDefault(x => x.Id == measure.IncentiveQualifier.Id)?
                        .IncentiveInputs.FirstOrDefault(x => x.Name == incentiveQualifier.Name);
                    // A visible empty qualifier clears both flags only when its input is required;
                    // return ends just this qualifier's lambda, so ForEach moves on and the
                    // document check below is skipped for it.
                    if (incentiveQualifier.IsVisible && string.IsNullOrEmpty(incentiveQualifier.GetValueObject()?.ToString()))
                    {
                        if (requiredInput != null && requiredInput.IsRequired)
                        {
                            allNecessaryInputsSupplied = false;
                            isCoreIncentiveInputsComplete = false;
                        }
                        return;
                    }

                    // A visible required multi-document qualifier with null or no Documents also
                    // counts as missing.
                    if (incentiveQualifier.IsVisible && incentiveQualifier is MultiDocumentQualifierDto multiDocumentQualifier
                        && (multiDocumentQualifier.Documents == null || multiDocumentQualifier.Documents.Count == 0)
                        && requiredInput != null && requiredInput.IsRequired)
                    {
                        allNecessaryInputsSupplied = false;
                        isCoreIncentiveInputsComplete = false;
                    }
                });
            }

            // Runs once after the passes: an enumeration whose opportunity display input is found
            // but whose value is not among its ManagedOptions marks core incentive inputs
            // incomplete, as with options [A, B] and value C.
            foreach (var qualifier in measure.IncentiveQualifier?.Qualifiers ?? Enumerable.Empty<QualifierDto>())
            {
                var opportunityInput = opportunity.DisplayInputs.FirstOrDefault(x => x.Guid == qualifier.InputMappingId);
                if (qualifier is EnumerationQualifierDto enumQualifier)
                {
                    if(opportunityInput != null && !opportunityInput.ManagedOptions.Contains(enumQualifier.Value))
                    {
                        isCoreIncentiveInputsComplete = false;
                    }
                }
            }

            // Same Count + 1 passes for opportunity qualifiers; they run after the incentive
            // passes, so parents found among incentive qualifiers already have their visibility
            // set.
            for (int opIndex = 0; opIndex <= measure.Qualifiers.Count; opIndex++)
            {
                // The ordering key is the Index of the same-named opportunity display input that
                // is neither managed nor from application qualification.
                measure.Qualifiers.OrderByDescending(x => x._model.IsVisible).ThenBy(x =>
                {
                    return opportunity.DisplayInputs.FirstOrDefault(y => y.DisplayInputSource != DisplayInputSource.ApplicationQualification && y.IsManaged == false && y.Name == x.Name)?.Index;
                }).ToList().ForEach(qualifierVM =>
                {
                    // The same unconditional-visibility rule and insertion after the last visible
                    // entry apply as for incentive qualifiers.
                    if (qualifierVM.EvaluationInput == null || string.IsNullOrEmpty(qualifierVM.EvaluationInput.VisibilityExpression) || !qualifierVM.EvaluationInput.ParentInputs.Any())
                    {
                        qualifierVM._model.IsVisible = true;
                        if (!measure.OpportunityQualifiersOrderedByVisibility.Any(x => x.FriendlyName == qualifierVM.FriendlyName)) // If it doesn't already exist in the new list
                        {
                            var lastVisibleQualifierVM = measure.OpportunityQualifiersOrderedByVisibility.LastOrDefault(x => x._model.IsVisible);
                            measure.OpportunityQualifiersOrderedByVisibility.Insert(measure.OpportunityQualifiersOrderedByVisibility.IndexOf(lastVisibleQualifierVM) + 1, qualifierVM);
                        }
                    }
                    else
                    {
                        var visibilityValid = true;
                        var visibilityExpression = qualifierVM.EvaluationInput.VisibilityExpression;
                        // Template inputs are reshaped as EvaluationInputDto so they can be
                        // unioned with the opportunity's inputs; the Type enum is cast by numeric
                        // value.
                        var parentIncentiveInputs = selectApplicationProcess.ApplicationDetails.IncentiveTemplates.SingleOrDefault(x => x.Id == measure.IncentiveQualifier.Id)?.IncentiveInputs
                                .Select(x => new EvaluationInputDto
                                {
                                    Name = x.Name,
                                    FriendlyName = x.FriendlyName,
                                    Type = (EvaluationInputTypeDto)x.Type,
                                    Options = x.Options,
                                    ParentInputs = x.ParentInputs,
                                    VisibilityExpression = x.VisibilityExpression,
                                    ExpressionOptionSubsets = x.ExpressionOptionSubsets
                                });
                        // Parents are opportunity inputs listed by FriendlyName, plus template
                        // inputs listed as Core.MappedIncentiveInputs.FriendlyName when the
                        // template has inputs.
                        var opportunityInputs = parentIncentiveInputs != null && parentIncentiveInputs.Any() ? opportunity.ProjectOpportunityInputs.Where(x => qualifierVM.EvaluationInput.ParentInputs.Contains(x.FriendlyName)).Union(parentIncentiveInputs.Where(y => qualifierVM.EvaluationInput.ParentInputs.Contains($"Core.MappedIncentiveInputs.{y.FriendlyName}"))).ToList() : opportunity.ProjectOpportunityInputs.Where(x => qualifierVM.EvaluationInput.ParentInputs.Contains(x.FriendlyName)).ToList();
                        var matches = regex.Matches(qualifierVM.EvaluationInput.VisibilityExpression).ToList();
                        var globalOffset = 0;
                        foreach (var match in matches.DistinctBy(x => x.Value).ToList())
                        {
                            var matchesForCurrentValue = matches.Where(x => x.Value == match.Value).ToList();
                            // Tokens take the form [Opportunity.FriendlyName] or
                            // [Core.MappedIncentiveInputs.FriendlyName].
                            var parentInput = opportunityInputs.SingleOrDefault(x => match.Value == $"[Opportunity.{x.FriendlyName}]" || match.Value == $"[Core.MappedIncentiveInputs.{x.FriendlyName}]");
                            // The parent's value is found by Name among the opportunity qualifiers
                            // first, then among the incentive qualifiers ordered above.
                            var parentQualifier = measure.Qualifiers.SingleOrDefault(x => x.Name == parentInput?.Name)?._model ??
                                                  measure.IncentiveQualifiersOrderedByVisibility.SingleOrDefault(x => x.Name == parentInput?.Name);
                            // Here a value whose text is empty also counts as missing, not only a
                            // null one.
                            if (parentInput == null || parentQualifier == null || !parentQualifier.IsVisible || string.IsNullOrEmpty(parentQualifier.GetValueObject()?.ToString()))
                            {
                                visibilityValid = false;
                                break;
                            }
                            else
                            {
                                var beforeLength = visibilityExpression.Length;
                                visibilityExpression = ReformatExpression(visibilityExpression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                globalOffset += (beforeLength - visibilityExpression.Length);
                            }
                        }
                        if (!visibilityValid)
                        {
                            qualifierVM._model.IsVisible = false;
                        }
                        else
                        {
                            var evaluationResult = Expression.Evaluate(visibilityExpression, new Dictionary<string, object>());
                            qualifierVM._model.IsVisible = evaluationResult.IsValid && (bool)evaluationResult.Value;
                        }
                    }

                    // Reorder based on visibility - if already in the right spot, do nothing with it.
                    var wasVisible = measure.OpportunityQualifiersOrderedByVisibility.FirstOrDefault(x => x.FriendlyName == qualifierVM.FriendlyName)?._model.IsVisible ?? false;
                    if (!wasVisible || !qualifierVM._model.IsVisible)
                    {
                        measure.OpportunityQualifiersOrderedByVisibility.RemoveAll(x => x.Name == qualifierVM.Name);
                        if (!qualifierVM._model.IsVisible)
                        {
                            measure.OpportunityQualifiersOrderedByVisibility.Add(qualifierVM);
                        }
                        else if (!wasVisible && qualifierVM._model.IsVisible)
                        {
                            var lastVisibleQualifierVM = measure.OpportunityQualifiersOrderedByVisibility.LastOrDefault(x => x._model.IsVisible);
                            measure.OpportunityQualifiersOrderedByVisibility.Insert(measure.OpportunityQualifiersOrderedByVisibility.IndexOf(lastVisibleQualifierVM) + 1, qualifierVM);
                        }
                    }

                    // Option subsets work as for incentive enumerations, except that a matching
                    // subset only swaps the offered options and leaves the current Value as is;
                    // the result is stored under [Opportunity.Name].
                    if (qualifierVM._model.IsVisible)
                    {
                        if (qualifierVM._model is EnumerationQualifierDto enumerationQualifier)
                        {
                            var options = enumerationQualifier.Options;
                            if (qualifierVM.EvaluationInput?.ParentInputs.Any() == true)
                            {
                                foreach (var subset in qualifierVM.EvaluationInput.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList())
                                {
                                    bool subsetValidationResult = true;
                                    string subsetExpression = subset.Expression;                                            
                                    var subsetParentIncentiveInputs = selectApplicationProcess.ApplicationDetails.IncentiveTemplates.SingleOrDefault(x => x.Id == measure.IncentiveQualifier.Id)?.IncentiveInputs
                                                                    .Select(x => new EvaluationInputDto
                                                                    {
                                                                        Name = x.Name,
                                                                        FriendlyName = x.FriendlyName,
                                                                        Type = (EvaluationInputTypeDto)x.Type,
                                                                        Options = x.Options,
                                                                        ParentInputs = x.ParentInputs,
                                                                        VisibilityExpression = x.VisibilityExpression,
                                                                        ExpressionOptionSubsets = x.ExpressionOptionSubsets
                                                                    });
                                    var subsetOpportunityInputs = subsetParentIncentiveInputs != null && subsetParentIncentiveInputs.Any() ?
                                        (opportunity.ProjectOpportunityInputs.Where(x => qualifierVM.EvaluationInput.ParentInputs.Contains(x.FriendlyName))
                                        .Union(subsetParentIncentiveInputs.Where(x => qualifierVM.EvaluationInput.ParentInputs.Contains($"Core.MappedIncentiveInputs.{x.FriendlyName}")))).ToList() :
                                        (opportunity.ProjectOpportunityInputs.Where(x => qualifierVM.EvaluationInput.ParentInputs.Contains(x.FriendlyName))).ToList();
                                    var subsetMatches = regex.Matches(subsetExpression).ToList();
                                    var globalOffset = 0;
                                    foreach (var match in subsetMatches.DistinctBy(x => x.Value).ToList())
                                    {
                                        var matchesForCurrentValue = subsetMatches.Where(x => x.Value == match.Value).ToList();
                                        var parentInput = subsetOpportunityInputs.SingleOrDefault(x => match.Value == $"[Opportunity.{x.FriendlyName}]" || match.Value == $"[Core.MappedIncentiveInputs.{x.FriendlyName}]");
                                        var parentQualifier = measure.Qualifiers.SingleOrDefault(x => x.Name == parentInput?.Name)?._model ??
                                            measure.IncentiveQualifiersOrderedByVisibility.SingleOrDefault(x => x.FriendlyName == parentInput?.FriendlyName);
                                        if (parentInput == null || parentQualifier == null || !parentQualifier.IsVisible || string.IsNullOrEmpty(parentQualifier.GetValueObject()?.ToString()))
                                        {
                                            subsetValidationResult = false;
                                            break;
                                        } else
                                        {
                                            var beforeLength = subsetExpression.Length;
                                            subsetExpression = ReformatExpression(subsetExpression, matchesForCurrentValue, parentInput.Type.ToString(), parentQualifier, globalOffset);
                                            globalOffset += (beforeLength - subsetExpression.Length);
                                        }
                                    }
                                    if (!subsetValidationResult)
                                    {
                                        break;
                                    }
                                    var evaluationResult = Expression.Evaluate(subsetExpression, new Dictionary<string, object>());
                                    if (evaluationResult.IsValid && (bool)evaluationResult.Value)
                                    {
                                        options = subset.OptionSubset;
                                    }
                                }
                            }
                            selectedInputOptionSubsets[$"[Opportunity.{enumerationQualifier.Name}]"] = options;
                        }
                    }                            

                    // Any visible opportunity qualifier without a value clears
                    // allNecessaryInputsSupplied, whether or not its input is required.
                    if (qualifierVM._model.IsVisible)
                    {
                        if (string.IsNullOrEmpty(qualifierVM._model.GetValueObject()?.ToString()))
                        {
                            allNecessaryInputsSupplied = false;
                        }
                    }
                });
            }

            // Clear the values of qualifiers that are no longer visible
            measure.IncentiveQualifiersOrderedByVisibility.ForEach(qualifier =>
            {
                // Only string, number, date, boolean and enumeration qualifiers are cleared;
                // document values are kept.
                if (!qualifier.IsVisible)
                {
                    if (qualifier is StringQualifierDto stringQualifier)
                    {
                        stringQualifier.Value = null;
                    }
                    else if (qualifier is NumberQualifierDto numberQualifier)
                    {
                        numberQualifier.Value = null;
                    }
                    else if (qualifier is DateQualifierDto dateQualifier)
                    {
                        dateQualifier.Value = null;
                    }
                    else if (qualifier is BooleanQualifierDto boolQualifier)
                    {
                        boolQualifier.Value = null;
                    }
                    else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                    {
                        enumerationQualifier.Value = null;
                    }
                }
            });
            // Hidden opportunity qualifiers are cleared the same way, through their models.
            measure.OpportunityQualifiersOrderedByVisibility.ForEach(qualifierVM =>
            {
                var qualifier = qualifierVM._model;
                if (!qualifier.IsVisible)
                {
                    if (qualifier is StringQualifierDto stringQualifier)
                    {
                        stringQualifier.Value = null;
                    }
                    else if (qualifier is NumberQualifierDto numberQualifier)
                    {
                        numberQualifier.Value = null;
                    }
                    else if (qualifier is DateQualifierDto dateQualifier)
                    {
                        dateQualifier.Value = null;
                    }
                    else if (qualifier is BooleanQualifierDto boolQualifier)
                    {
                        boolQualifier.Value = null;
                    }
                    else if (qualifier is EnumerationQualifierDto enumerationQualifier)
                    {
                        enumerationQualifier.Value = null;
                    }
                }
            });

            // Logic inputs are the incentive qualifiers not flagged IsNonLogicInput; every visible
            // one must hold a value, with documents needing a non-empty Value or at least one
            // entry in Documents.
            var areLogicInputsComplete = true;
            var logicInputs = measure.IncentiveQualifiersOrderedByVisibility.Where(x => x.IsNonLogicInput == false).ToList();
            logicInputs.ForEach(x =>
            {
                if (x.IsVisible)
                {
                    if (x is StringQualifierDto stringQualifier && string.IsNullOrEmpty(stringQualifier.Value))
                    {
                        areLogicInputsComplete = false;
                        return;
                    }
                    else if (x is NumberQualifierDto numberQualifier && numberQualifier.Value == null)
                    {
                        areLogicInputsComplete = false;
                        return;
                    }
                    else if (x is DateQualifierDto dateQualifier && dateQualifier.Value == null)
                    {
                        areLogicInputsComplete = false;
                        return;
                    }
                    else if (x is BooleanQualifierDto boolQualifier && boolQualifier.Value == null)
                    {
                        areLogicInputsComplete = false;
                        return;
                    }
                    else if (x is EnumerationQualifierDto enumerationQualifier && string.IsNullOrEmpty(enumerationQualifier.Value))
                    {
                        areLogicInputsComplete = false;
                        return;
                    }
                    else if (x is DocumentQualifierDto documentQualifier && string.IsNullOrEmpty(documentQualifier.Value))
                    {
                        areLogicInputsComplete = false;
                        return;
                    }
                    else if (x is MultiDocumentQualifierDto multiDocumentQualifier)
                    {
                        if (multiDocumentQualifier.Documents == null || multiDocumentQualifier.Documents.Count == 0)
                        {
                            areLogicInputsComplete = false;
                            return;
                        }
                    }
                }
            });

            // Check for no equipment situations, aka 'Equipmentless Measures'.
            if (areLogicInputsComplete && !SelectedMeasureUsesEquipment(channel, submittal, selectApplicationProcess, measure))
            {
                // Constraint dropdowns are added only once the logic inputs are complete and
                // SelectedMeasureUsesEquipment is false.
                BuildMeasureConstraintsForEquipmentlessMeasures(channel, submittal, measure, selectApplicationProcess);
            }

            // Every constraint qualifier, including those just added empty, must hold a value, so
            // newly added constraints clear allNecessaryInputsSupplied until filled.
            measure.ConstraintQualifiers.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.Qualifier.GetValueObject()?.ToString()))
                {
                    allNecessaryInputsSupplied = false;
                }
            });

            // Check to see if the opp page qualifier is visible, and has a value - we can only use select equipment window if we have had a complete opp page.
            foreach (var oppQualifier in requiredOpportunityQualifiers.Where(x => x.EvaluationInput.HideEditFromUser == false && x._model.IsVisible == true).ToList())
            {
                // Only required opportunity qualifiers that are visible and editable are checked,
                // through HasValidValue.
                if (oppQualifier.HasValidValue() == false)
                {
                    allNecessaryInputsSupplied = false;
                }
            }

            // Because of the else-if, post-equipment is checked only when pre-equipment is not
            // required or is already set.
            var incentive = measure.IncentiveQualifier;
            // Make sure to only use the equipment window if we have selected the equipment we should from the opp screen
            if (incentive is not null && incentive.PreEquipmentRequiredStatus == RequiredStatusDto.Required &&
                string.IsNullOrEmpty(measure.IncentiveQualifier.PreEquipment))
            {
                allNecessaryInputsSupplied = false;
            }
            else if (SelectedMeasureUsesEquipment(channel, submittal, selectApplicationProcess, measure))
            {
                if (string.IsNullOrEmpty(measure.IncentiveQualifier?.PostEquipment))
                {
                    allNecessaryInputsSupplied = false;
                }
            }

            // Quantity must lie between 0 and 1000 inclusive; 1000 passes, while 1001 or -1 fails.
            if (measure.Quantity < 0 || measure.Quantity > 1000)
            {
                allNecessaryInputsSupplied = false;
            }

            // Short circuits are tried in order; the first that evaluates true sets
            // ShortCircuitDescription and stops the loop, each false one resets it to null, and
            // with no short circuits the description is left unchanged.
            foreach (var shortCircuit in opportunity?.MeasureQualificationShortCircuits)
            {
                var expression = shortCircuit.Expression.Trim();
                var matches = regex.Matches(expression).ToList();
                matches.ForEach(match =>
                {
                    // Static date tokens become DateTime.ToString text, and the InComparison token
                    // is left in place for the evaluator.
                    var dateTimeIntellisenseItem = StaticIntellisenseItems.StaticDateTimeIntellisenseItems.FirstOrDefault(x => x.IntellisenceName == match.Value);
                    if (dateTimeIntellisenseItem != null && dateTimeIntellisenseItem.ObjectReference is DateTime date)
                    {
                        expression = expression.Replace(match.Value, date.ToString());
                    }
                    else if (match.Value != EvaluationInputDto.InComparison)
                    {
                        // Application qualifiers are matched first by FriendlyName, ignoring case,
                        // bare or with the Application.Inputs prefix; incentive qualifiers, bare
                        // or with Incentive.Inputs, are used only when none matches.
                        var qualifier = submittal.ApplicationQualifiers.FirstOrDefault(x => $"[{x.FriendlyName}]".ToLower() == match.Value.ToLower() || $"[Application.Inputs.{x.FriendlyName}]".ToLower() == match.Value.ToLower());
                        var matchingIncentiveQualifier = measure.IncentiveQualifier.Qualifiers.FirstOrDefault(x => $"[{x.FriendlyName}]".ToLower() == match.Value.ToLower() || $"[Incentive.Inputs.{x.FriendlyName}]".ToLower() == match.Value.ToLower());

                        if (qualifier == null)
                        {
                            qualifier = matchingIncentiveQualifier;
                        }

                        if (qualifier is not null)
                        {
                            // Document qualifiers and any other type yield a null value.
                            object value = qualifier switch
                            {
                                NumberQualifierDto valueQualifier => valueQualifier.Value,
                                StringQualifierDto valueQualifier => valueQualifier.Value,
                                BooleanQualifierDto valueQualifier => valueQualifier.Value,
                                DateQualifierDto valueQualifier => valueQualifier.Value,
                                EnumerationQualifierDto valueQualifier => valueQualifier.Value,
                                _ => null
                            };
                            // Booleans become lower case, strings and enumerations are quoted, and
                            // numbers and dates go in as plain text: True becomes true, Gas
                            // becomes "Gas". A null value removes the token or leaves an empty
                            // quoted string, and Replace hits every occurrence.
                            expression = expression.Replace(match.Value,
                                                            qualifier is BooleanQualifierDto ? value?.ToString().ToLower() :
                                                            qualifier is StringQualifierDto || qualifier is EnumerationQualifierDto ? $"\"{value?.ToString()}\"" : $"{value?.ToString()}");
                        }
                    }
                });
                // Formula functions are expanded before evaluation; only a valid, non-null true
                // result triggers the short circuit.
                expression = ExpressionValidator.HandleAllFormulaFunctions(expression);
                var shortCircuitResult = Expression.Evaluate(expression, new Dictionary<string, object>());
                if (shortCircuitResult.IsValid && shortCircuitResult.Value != null && (bool)shortCircuitResult.Value == true)
                {
                    measure.ShortCircuitDescription = shortCircuit.Description;
                    break;
                }
                else
                {
                    measure.ShortCircuitDescription = null; // Setting this back to null when we don't have a short circuit description
                }
            }

            // The ordered lists are copied into new list objects before the completeness flags are
            // written.
            measure.IncentiveQualifiersOrderedByVisibility = new List<QualifierDto>(measure.IncentiveQualifiersOrderedByVisibility);
            measure.OpportunityQualifiersOrderedByVisibility = new List<QualifierViewModel>(measure.OpportunityQualifiersOrderedByVisibility);
            measure.AreAllIncentiveLogicInputsComplete = areLogicInputsComplete;
            measure.IsAllIncentiveInputsComplete = isCoreIncentiveInputsComplete;
            measure.IsAllNecessaryInputsSupplied = allNecessaryInputsSupplied;
            // Select equipment is enabled once logic inputs are complete, but this method never
            // disables it.
            if (measure.AreAllIncentiveLogicInputsComplete)
            {
                measure.DisableSelectEquipment = false;
            }
        }

        /// <summary>
        /// Determines whether every incentive template of the selected opportunity has a SystemType or ProductType, i.e. whether the measure uses equipment.
        /// </summary>
        public bool SelectedMeasureUsesEquipment(UserChannelDto channel, SubmittalDto submittal, SelectApplicationStepViewModel selectApplicationProcess, MeasureViewModel measure)
        {
            // Ids of the incentives on the measure's opportunity within the submittal's
            // application for this channel; any missing link in the chain gives null and the
            // method returns false.
            var opportunityIncentiveIds = channel?.Applications?
                .SingleOrDefault(y => y.ApplicationId == submittal.ApplicationId)?
                .ProjectOpportunities.SingleOrDefault(y => y.Guid == measure?.ProductOpportunityGuid)?
                .Incentives.Select(z => z.Id).ToList();

            if (measure != null && opportunityIncentiveIds != null)
            {
                // All is true on an empty set, so if none of the opportunity's incentive Ids
                // appears among the templates the measure still counts as using equipment; one
                // matching template with neither SystemTypeName nor ProductType makes it false.
                return selectApplicationProcess.ApplicationDetails.IncentiveTemplates
                    .Where(x => opportunityIncentiveIds.Contains(x.Id))
                    .All(x => !string.IsNullOrEmpty(x.SystemTypeName) || !string.IsNullOrEmpty(x.ProductType));
            }
            return false;
        }

        /// <summary>
        /// Handles all logic around scenarios where the user has selected an Opportunity with an IncentiveTemplate that
        /// doesn't have a ProductType or SystemType, aka. 'Non-Equipment Measures'. This will handle building out the qualifier objects needed to
        /// add the user supplied constraints to the currentSelectedMeasure object.
        /// </summary>
        /// <param name="submittal">SubmittalDto</param>
        protected void BuildMeasureConstraintsForEquipmentlessMeasures(UserChannelDto channel, SubmittalDto submittal, MeasureViewModel measure, SelectApplicationStepViewModel selectApplicationProcess)
        {
            // A missing submittal, measure or template list ends the call with no change.
            if (submittal is null || measure is null || selectApplicationProcess.ApplicationDetails.IncentiveTemplates is null)
                return;

            // Picks the template with neither SystemTypeName nor ProductType that the measure's
            // opportunity lists; SingleOrDefault throws if two qualify, and each Single throws
            // when the application or opportunity is not in the channel.
            var incentiveTemplate = selectApplicationProcess.ApplicationDetails.IncentiveTemplates.SingleOrDefault(x =>
                                                                                                        string.IsNullOrEmpty(x.SystemTypeName) &&
                                                                                                        string.IsNullOrEmpty(x.ProductType) &&
                                                                                                        channel.Applications.Single(y => y.ApplicationId == submittal.ApplicationId)
                                                                                                        .ProjectOpportunities.Single(y => y.Guid == measure.ProductOpportunityGuid).Incentives.Any(y => y.Id == x.Id));

            if (incentiveTemplate is null)
                return;

            // Construct the constraints that need to be added as dropdowns to the equipment step.
            incentiveTemplate.Constraints.Where(x => x.Inputs != null && x.Inputs.Any()).ToList().ForEach(constraint =>
            {
                // Constraints without inputs are skipped, and each input becomes one constraint
                // qualifier.
                constraint.Inputs.ForEach(input =>
                {
                    // Constraint Id plus input Name identify an entry, so repeated calls from the
                    // blur handler add nothing twice and keep entered values.
                    if (!measure.ConstraintQualifiers.Any(x => x.Id == constraint.Id && x.Qualifier.Name == input.Name))
                    {
                        var constraintQualifier = new ConstraintQualifierDto { Description = constraint.Description, Id = constraint.Id };
                        // The input type picks the DTO, defaulting to string; Name and
                        // FriendlyName are both the input name, and enumerations copy the input's
                        // options.
                        constraintQualifier.Qualifier = input.Type switch
                        {
                            InputValueType.String => new StringQualifierDto { Name = input.Name, FriendlyName = input.Name },
                            InputValueType.Number => new NumberQualifierDto { Name = input.Name, FriendlyName = input.Name },
                            InputValueType.Date => new DateQualifierDto { Name = input.Name, FriendlyName = input.Name },
                            InputValueType.Boolean => new BooleanQualifierDto { Name = input.Name, FriendlyName = input.Name },
                            InputValueType.Enumeration => new EnumerationQualifierDto { Name = input.Name, FriendlyName = input.Name, Options = input.Options },
                            _ => new StringQualifierDto { Name = input.Name, FriendlyName = input.Name }
                        };
                        measure.ConstraintQualifiers.Add(constraintQualifier);
                    }
                });
            });

            // Add our equipmentless measures to the Measures List
            var measures = new List<MeasureViewModel>();
            // Measures is copied, every entry with this Guid removed and the measure appended, so
            // afterwards it appears exactly once, at the end of a new list.
            Measures.ToList().ForEach(x =>
            {
                measures.Add(x);
            });
            measures.RemoveAll(x => x.Guid == measure.Guid);

            measures.Add(measure);
            Measures = new List<MeasureViewModel>(measures);
        }

        /// <summary>
        /// Puts a measure returned by the server in place of the selected measure with its Guid, or
        /// appends it when none has it.
        /// </summary>
        public void AssignUpdateMeasure(MeasureViewModel measure)
        {
            var index = SelectedMeasures.FindIndex(x => x.Guid == measure.Guid);
            if (index < 0) SelectedMeasures.Add(measure);
            else SelectedMeasures[index] = measure;
        }

        private void AddMeasureTemplateToList(MeasureViewModel measure)
        {
            // Works on a copy and assigns a new list, so SelectedMeasures is replaced rather than
            // changed in place.
            var selectedMeasureList = new List<MeasureViewModel>(SelectedMeasures);
            if (selectedMeasureList != null && selectedMeasureList.Count > 0)
            {
                var firstMeasure = selectedMeasureList.First();
                // Only the first entry is checked for an empty Guid: a list holding just such an
                // entry becomes [measure], while [A, B] becomes [A, B, measure].
                if (string.IsNullOrEmpty(firstMeasure.Guid))
                {
                    selectedMeasureList.Remove(firstMeasure);
                    selectedMeasureList.Add(measure);
                }
                else
                {
                    selectedMeasureList.Add(measure);
                }
                SelectedMeasures = new List<MeasureViewModel>(selectedMeasureList);
            }
            else
            {
                SelectedMeasures = new List<MeasureViewModel> { measure };
            }
        }

        /// <summary>
        /// Helper function that allows us to communicate with the child component to let it know how many possible steps its working with, for styling purposes.
        /// </summary>
        /// <param name="measure"></param>
        /// <returns>The number of available steps for the Select and Set Equipment child component</returns>
        public int AvailableSteps(MeasureViewModel measure)
        {
            // The base step always counts, so the result is 1 to 3: both extra steps hidden gives
            // 1, both shown gives 3.
            int steps = 1;
            if (!measure.HideSelectEquipment)
            {
                steps += 1;
            }

            if (!measure.HideAdditionalInfo)
            {
                steps += 1;
            }
            return steps;
        }

        /// <summary>
        /// Reads the ordered qualifier lists and AreAllIncentiveLogicInputsComplete set by
        /// OpportunityQualifierOnBlurHandler, so it reflects that handler's last run.
        /// </summary>
        public void StageValidSteps(MeasureViewModel measure)
        {
            // Validate conditions that need to be true to display each step.
            if (QualifiedOpportunities.First(x => x.Guid == measure.ProductOpportunityGuid).DisplayInputs.Any(x => x.IsManaged == false &&
                    x.DisplayInputSource == DisplayInputSource.IncentiveEvaluationRequest))
            {
                // Select equipment is shown only when the opportunity has an unmanaged display
                // input sourced from an incentive evaluation request; First throws when the
                // opportunity is not in QualifiedOpportunities.
                measure.HideSelectEquipment = false;
            }
            else
            {
                measure.HideSelectEquipment = true;
            }

            if (QualifiedOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid).DisplayInputs.Where(x => x.IsManaged == false && (x.DisplayInputSource == DisplayInputSource.CustomerInput ||
                   (x.DisplayInputSource == DisplayInputSource.CoreQualification && (measure.OpportunityQualifiersOrderedByVisibility.FirstOrDefault(y => y.Name == x.Guid)?._model.IsVisible ?? false))))
                   .Count() > 0 || measure.IncentiveQualifiersOrderedByVisibility.Any(y => y.IsNonLogicInput == true && y.IsVisible == true))
            {
                // Additional info shows for an unmanaged customer input, an unmanaged core
                // qualification whose ordered opportunity qualifier, matched by Name to the
                // display input's Guid, is visible, or any visible non-logic incentive qualifier.
                measure.HideAdditionalInfo = false;
            }
            else
            {
                measure.HideAdditionalInfo = true;
            }

            // Once valid steps are determined, we will disalbe access to following steps if objects in the previous step don't have their data are incomplete
            if (AvailableSteps(measure) == 2)
            {
                // With two steps only the shown extra step is gated on logic-input completeness;
                // with one step nothing below runs, so CanShowWizard and IsOnDefaultStep keep
                // their earlier values.
                if (!measure.HideSelectEquipment)
                {
                    measure.DisableSelectEquipment = !measure.AreAllIncentiveLogicInputsComplete;
                    measure.CanShowWizard = true;
                    measure.IsOnDefaultStep = false;
                    return;
                }
                else if (!measure.HideAdditionalInfo)
                {
                    measure.DisableAdditionalInfo = !measure.AreAllIncentiveLogicInputsComplete;
                    measure.CanShowWizard = true;
                    measure.IsOnDefaultStep = false;
                    return;
                }
            }
            else if (AvailableSteps(measure) == 3)
            {
                // With three steps select equipment is gated on logic inputs, and additional info
                // also needs PostEquipment to be set.
                measure.CanShowWizard = true;
                measure.IsOnDefaultStep = false;
                measure.DisableSelectEquipment = !measure.AreAllIncentiveLogicInputsComplete;
                // Disable plus tax should be set to true if our post equipment isn't set.
                measure.DisableAdditionalInfo = !measure.AreAllIncentiveLogicInputsComplete || (measure.IncentiveQualifier is null || string.IsNullOrEmpty(measure.IncentiveQualifier.PostEquipment));
            }
        }
    }
}
