/*
 * Wraps a form step DTO for a workflow page. Many properties read and write straight through to
 * that DTO. The constructor copies the id, execution order and title, and wraps each top-level
 * form component in a FormComponentViewModel. Validation walks these components, recursing into
 * group components when it clears errors, collects document inputs or checks required documents.
 * UpdateFormHash serializes the component view models to JSON and stores a SHA-256 hex digest in
 * CurrentFormHash, first during construction; FormHash is never written here.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    public class FormStepViewModel : ProcessStepViewModel
    {
        public FormStepDto _model = null!;

        public List<FormComponentViewModel> FormComponents { get; set; } = new();
        public List<FormComponentViewModel> DocumentComponents { get; set; } = new();
        /// <summary>
        /// FormTitle and the scope and link properties below have no storage of their own. Setting
        /// them changes the wrapped DTO, so _model must be assigned before any of them is used.
        /// </summary>
        public string FormTitle { get { return _model.Form.Title; } set { _model.Form.Title = value; } }
        public ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.InputAccessDto GuestAccessScope { get { return _model.GuestAccessScope; } set { _model.GuestAccessScope = value; } }
        public ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.InputAccessDto FirmAccessScope { get { return _model.FirmAccessScope; } set { _model.FirmAccessScope = value; } }
        public bool AssignCollectOnlyCoreApplicationInputs { get { return _model.AssignCollectOnlyCoreApplicationInputs; } set { _model.AssignCollectOnlyCoreApplicationInputs = value; } }
        public List<string> CollectOnlyInputCoreApplicationList { get { return _model.CollectOnlyInputCoreApplicationList; } set { _model.CollectOnlyInputCoreApplicationList = value; } }
        public List<string> Applications { get { return _model.Applications; } set { _model.Applications = value; } }
        public bool LinkToCoreApplicationForms { get { return _model.LinkToCoreApplicationForms; } set { _model.LinkToCoreApplicationForms = value; } }
        public List<LinkedCoreApplicationFormDto> LinkedCoreApplicationForms { get { return _model.LinkedCoreApplicationForms; } set { _model.LinkedCoreApplicationForms = value; } }
        public bool CanEditForm { get; set; }
        public string FormHash { get; set; } = string.Empty;
        public string CurrentFormHash { get; set; } = string.Empty;
        public string FormId { get; set; } = string.Empty;
        public string LinkedCoreFirmId { get; set; } = string.Empty;

        public FormStepViewModel(FormStepDto model)
        {
            _model = model;
            BuildVM();
        }

        public void AddLinkedCoreApplicationForms(LinkedCoreApplicationFormDto linkedForm) => LinkedCoreApplicationForms.Add(linkedForm);

        public void BuildVM()
        {
            Id = _model.Id;
            ExecutionOrder = _model.ExecutionOrder;
            DisplayTitle = _model.DisplayTitle;
            // Only top-level components are wrapped here; nested ones are reached through each
            // wrapper's Components list. Wrappers are appended, so calling BuildVM a second time
            // duplicates them.
            _model.Form.Components.ForEach((x) => FormComponents.Add(new FormComponentViewModel(x)));

            // Hashing after the list is filled makes CurrentFormHash reflect the initial component
            // state.
            UpdateFormHash();
        }

        public override bool ValidateNextButtonOnClick()
        {
            ValidationErrorMessage = string.Empty;
            IsValid = true;

            // The checks run in order and only the first failing one sets the message. When
            // CanEditForm is false the required-input pass is skipped and the non-logic and
            // error-message checks still run.
            if (CanEditForm && !ValidateAllRequiredFormInputsAreComplete())
            {
                ValidationErrorMessage = "All required fields must be filled in.";
                IsValid = false;
            }
            else if (FormComponents.Any(x => x.IsNonLogicInput) && !ValidateNonLogicInputs(FormComponents))
            {
                ValidationErrorMessage = "All required fields must be filled in.";
                IsValid = false;
            }
            else if (FormComponents.Where(x => x.IsVisible).Any(x => !string.IsNullOrEmpty(x.ComponentErrorMessage)))
            {
                ValidationErrorMessage = "Incomplete or incorrect input found. Please correct all issues before continuing.";
                IsValid = false;
            }

            return IsValid;
        }

        public override bool Enabled()
        {
            // Returns false only while a validation is in progress.
            if (IsValidating)
            {
                return false;
            }
            return true;
        }
        public override void ClearErrorMessages()
        {
            ValidationErrorMessage = string.Empty;
            ClearFormErrors(FormComponents);
        }

        public bool ValidateAllRequiredFormInputsAreComplete()
        {
            bool isValid = true;
            // Every component is validated even after a failure, so each component's
            // ValidateComponent runs instead of the loop stopping at the first invalid input.
            foreach (var component in FormComponents)
            {
                if (!component.ValidateComponent())
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        public void ClearFormErrors(List<FormComponentViewModel> formComponents)
        {
            formComponents.ForEach((x) =>
            {
                // Groups are always recursed into, whatever their visibility. Leaf components keep
                // their message when they are hidden.
                if (x._model is GroupFormComponentDto)
                {
                    ClearFormErrors(x.Components);
                }
                else
                {
                    if (x.IsVisible && !string.IsNullOrEmpty(x.ComponentErrorMessage))
                    {
                        x.ComponentErrorMessage = string.Empty;
                    }
                }
            });
        }

        public List<FormComponentViewModel> GetUploadDocuments(List<FormComponentViewModel> formComponents)
        {
            List<FormComponentViewModel> result = new List<FormComponentViewModel>();
            // A null or empty list yields an empty result instead of throwing, which also ends the
            // recursion on empty groups.
            if (formComponents != null && formComponents.Count > 0)
                formComponents.ForEach((component) =>
                {
                    // Flattens nested groups depth-first, keeping document input components in the
                    // order they are met and ignoring visibility. For example, [doc A, group[doc
                    // B, text], doc C] gives [A, B, C].
                    if (component._model is GroupFormComponentDto)
                    {
                        List<FormComponentViewModel>? tempResult = GetUploadDocuments(component.Components);
                        if (tempResult != null)
                        {
                            result.AddRange(tempResult);
                        }
                    }
                    else if (component._model is DocumentInputFormComponentDto)
                    {
                        result.Add(component);
                    }
                });
            return result;
        }

        /// <summary>
        /// The incoming result is threaded through the recursion and is only ever set to false.
        /// Once any visible required document input lacks a value, the answer stays false; passing
        /// true gives a plain check.
        /// </summary>
        public bool ValidateAllRequiredDocuments(List<FormComponentViewModel> components, bool result)
        {
            // Hidden components are skipped, and a hidden group removes all of its children from
            // the check.
            components.Where(x => x.IsVisible).ToList().ForEach((x) =>
            {
                if (x._model is GroupFormComponentDto)
                {
                    result = ValidateAllRequiredDocuments(x.Components, result);
                }
                else
                {
                    if (x._model is DocumentInputFormComponentDto documentInputFormComponent && documentInputFormComponent.Required && !x.HasValue)
                    {
                        result = false;
                    }
                }
            });
            return result;
        }

        public bool ValidateNonLogicInputs(List<FormComponentViewModel> components)
        {
            bool result = true;
            if (components != null && components.Count > 0)
            {
                // Only visible non-logic inputs at this level are checked, with no recursion into
                // groups.
                components.Where(x => x.IsNonLogicInput && x.IsVisible).ToList().ForEach((component) =>
                {
                    // Each return leaves only this component's lambda, so the loop moves on to the
                    // next component. A component whose qualifier matches none of these types
                    // passes.
                    if (component.Qualifier is BooleanQualifierDto booleanQualifier)
                    {
                        if (!booleanQualifier.Value.HasValue) { result = false; return; }
                    }
                    if (component.Qualifier is NumberQualifierDto numberQualifier)
                    {
                        if (!numberQualifier.Value.HasValue) { result = false; return; }
                    }
                    if (component.Qualifier is EnumerationQualifierDto enumerationQualifier)
                    {
                        if (string.IsNullOrEmpty(enumerationQualifier.Value)) { result = false; return; }
                    }
                    if (component.Qualifier is StringQualifierDto stringQualifier)
                    {
                        if (string.IsNullOrEmpty(stringQualifier.Value)) { result = false; return; }
                    }
                    if (component.Qualifier is DateQualifierDto dateQualifier)
                    {
                        if (!dateQualifier.Value.HasValue) { result = false; return; }
                    }
                });
            }
            return result;
        }
        public void UpdateFormHash()
        {
            // The whole component view model list is serialized, so a change to any serialized
            // property of any component changes the digest.
            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(FormComponents);
            //Compute the hash
            using System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create();
            //Compute hash - returns byte array 
            //Convert byte array to a string 
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(jsonString);
            byte[] hash = sha.ComputeHash(bytes);
            System.Text.StringBuilder builder = new();
            // Produces the same 64-character uppercase hex form as the document checklist step's
            // Hash.
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("X2"));
            }
            CurrentFormHash = builder.ToString();
        }
    }
}
