/*
 * Holds the state of the utility-account step: the entered account type and number, their Backup
 * copies, the lookup lists, the address-search input and several UI flags.
 * ValidateNextButtonOnClick checks only that both values are present. UpdateHash turns the type
 * and number into a SHA-256 fingerprint stored in Hash. The setters do not refresh Hash, so it
 * reflects the two values only as of the last UpdateHash call.
 */
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    /// <summary>
    /// View model for the step where the applicant gives a utility account (type and number), or
    /// finds it by address. Hash covers the account type and number; BackupHash is the hash of the
    /// values last validated.
    /// </summary>
    public class CustomerEligibilityStepViewModel : ProcessStepViewModel
    {
        /// <summary>
        /// Only read by the constructor; the account fields below start empty rather than being
        /// filled from this DTO.
        /// </summary>
        public CustomerEligibilityStepDto _model;
        public bool IsFirst { get; set; }
        public string AccountNumber { get; set; } = string.Empty;
        public string BackupAccountNumber { get; set; } = string.Empty;
        public string UtilityAccountTypeId { get; set; } = string.Empty;
        public string BackupUtilityAccountTypeId { get; set; } = string.Empty;
        public string UtilityAccountDescription { get; set; } = string.Empty;
        public List<UtilityAccountTypeConfigurationDto> UtilityAccountTypes { get; set; } = new List<UtilityAccountTypeConfigurationDto>();
        public List<UtilityTypeDto> UtilityTypes { get; set; } = new List<UtilityTypeDto>();
        public ApplicationVersionDto SelectedApplication { get; set; } = new ApplicationVersionDto();
        public string ZipCode { get; set; } = string.Empty;
        public string AddressSearchErrorMessage { get; set; } = string.Empty;
        public bool IsAccountStatusDisplayed { get; set; }
        public bool IsValidatingAccountNumber { get; set; }
        public bool AccountNumberIsValid { get; set; }
        public bool ToggleEditAccountNumber { get; set; }
        public bool ToggleUndoAccountNumber { get; set; }
        public bool OverrideValidation { get; set; }
        public bool ReprocessMeasures { get; set; }
        public string Hash { get; set; } = string.Empty;
        public string? BackupHash { get; set; }

        /// <summary>
        /// The regions offered by the address search: two-letter key, name shown.
        /// </summary>
        public Dictionary<string, string> States { get; set; } = new Dictionary<string, string>
        {
            { "AL", "Alabama" }, { "AK", "Alaska" }, { "AZ", "Arizona" }, { "AR", "Arkansas" },
            { "CA", "California" }, { "CO", "Colorado" }, { "CT", "Connecticut" }, { "DE", "Delaware" },
            { "DC", "District of Columbia" }, { "FL", "Florida" }, { "GA", "Georgia" }, { "HI", "Hawaii" },
            { "ID", "Idaho" }, { "IL", "Illinois" }, { "IN", "Indiana" }, { "IA", "Iowa" },
            { "KS", "Kansas" }, { "KY", "Kentucky" }, { "LA", "Louisiana" }, { "ME", "Maine" },
            { "MD", "Maryland" }, { "MA", "Massachusetts" }, { "MI", "Michigan" }, { "MN", "Minnesota" },
            { "MS", "Mississippi" }, { "MO", "Missouri" }, { "MT", "Montana" }, { "NE", "Nebraska" },
            { "NV", "Nevada" }, { "NH", "New Hampshire" }, { "NJ", "New Jersey" }, { "NM", "New Mexico" },
            { "NY", "New York" }, { "NC", "North Carolina" }, { "ND", "North Dakota" }, { "OH", "Ohio" },
            { "OK", "Oklahoma" }, { "OR", "Oregon" }, { "PA", "Pennsylvania" }, { "RI", "Rhode Island" },
            { "SC", "South Carolina" }, { "SD", "South Dakota" }, { "TN", "Tennessee" }, { "TX", "Texas" },
            { "UT", "Utah" }, { "VT", "Vermont" }, { "VA", "Virginia" }, { "WA", "Washington" },
            { "WV", "West Virginia" }, { "WI", "Wisconsin" }, { "WY", "Wyoming" }
        };

        /// <summary>
        /// Copies Id, ExecutionOrder and DisplayTitle once, so later edits to the DTO do not reach
        /// these base properties.
        /// </summary>
        public CustomerEligibilityStepViewModel(CustomerEligibilityStepDto model)
        {
            _model = model;
            Id = _model.Id;
            ExecutionOrder = _model.ExecutionOrder;
            DisplayTitle = _model.DisplayTitle;
        }

        /// <summary>
        /// Disabled while the step or its account number is being validated.
        /// </summary>
        public override bool Enabled()
        {
            // For example, IsValidating false with IsValidatingAccountNumber true gives false, so
            // the step stays disabled until both flags are false.
            return !IsValidating && !IsValidatingAccountNumber;
        }

        /// <summary>
        /// A missing account number is reported before a missing account type.
        /// </summary>
        public override bool ValidateNextButtonOnClick()
        {
            // Cleared first so that a message from an earlier failed click does not survive a
            // successful one.
            ValidationErrorMessage = string.Empty;
            // IsNullOrEmpty lets a whitespace-only number such as " " through; only null or ""
            // fails here.
            if (string.IsNullOrEmpty(AccountNumber))
            {
                ValidationErrorMessage = "An account number was not entered.";
                IsValid = false;
                return IsValid;
            }
            // Reached only when a number is present, so with both values missing the user sees
            // just the account-number message.
            if (string.IsNullOrEmpty(UtilityAccountTypeId))
            {
                ValidationErrorMessage = "Utility account has not been selected.";
                IsValid = false;
                return IsValid;
            }
            IsValid = true;
            return IsValid;
        }

        public override void ClearErrorMessages()
        {
            // Leaves IsValid untouched; only the two message strings are reset.
            ValidationErrorMessage = string.Empty;
            AddressSearchErrorMessage = string.Empty;
        }

        public void UpdateHash()
        {
            // Serializes the number and type into a small JSON object, so a change to either
            // string, even one added space, changes the hash.
            string json = JsonConvert.SerializeObject(new CustomerEligibilityHashObject
            {
                AccountNumber = AccountNumber,
                UtilityAccountTypeId = UtilityAccountTypeId
            });
            // The using block disposes the hasher once the digest is taken.
            using (SHA256 sha256 = SHA256.Create())
            {
                // Encoding.ASCII turns every non-ASCII character of the JSON into '?' before
                // hashing.
                byte[] bytes = Encoding.ASCII.GetBytes(json);
                byte[] hashBytes = sha256.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // X2 writes each byte as two uppercase hex digits, so 10 becomes "0A" and the
                    // 32-byte digest gives a 64-character Hash.
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                Hash = sb.ToString();
            }
        }
    }
}
