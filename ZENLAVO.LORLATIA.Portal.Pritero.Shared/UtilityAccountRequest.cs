/*
 * DTOs for looking up and validating utility accounts. A request carries an account type, a number
 * and input parameters, and each parameter describes how one input is typed, chosen and entered.
 * An account type holds its parameters, rebate data sources and property definitions. The
 * validation request and response come last. UtilityAccountTypeDto also builds the names offered
 * for autocompletion, with fixed account and location fields first and then one entry per property
 * definition.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UtilityAccountRequest
    {
        public string UtilityAccountTypeId { get; set; }
        public string AccountNumber { get; set; }
        /// <summary>
        /// No initializer, so this is null until set, unlike the same list on
        /// UtilityAccountTypeDto.
        /// </summary>
        public List<UtilityAccountRequestParameterDto> RequestParameters { get; set; }
    }

    public class UtilityAccountRequestParameterDto
    {
        public bool Required { get; set; }
        public string Name { get; set; }
        public RequestParameterDataTypeDto DataType { get; set; }
        public List<string> Options { get; set; }
        public ValueInputModeDto ValueInputMode { get; set; }
        /// <summary>
        /// Typed as object, so a value of any kind can be stored here.
        /// </summary>
        public object SelectedValue { get; set; }
        public List<DisplayedOptionDto> DisplayedOptions { get; set; }
        public bool IsAccountNumber { get; set; }
    }

    public class UtilityAccountTypeDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string OperatingCompanyId { get; set; }
        public List<UtilityAccountRequestParameterDto> RequestParameters { get; set; } = new List<UtilityAccountRequestParameterDto>();
        public AccountQueryType QueryType { get; set; }
        public List<ExternalRebateDataSourceDto> ExternalRebateDataSources { get; set; } = new List<ExternalRebateDataSourceDto>();
        public List<AccountPropertyDefinitionDto> PropertyDefinitions { get; set; } = new List<AccountPropertyDefinitionDto>();
        public System.DateTime LastProcessedDate { get; set; }

        /// <summary>
        /// Returns twelve fixed items, then one item named after each property definition, in list
        /// order. The location fields appear as eight separate items, each a Location parent with a
        /// single Child, not as one parent holding all children. With two definitions named A and
        /// B, the result has fourteen items and ends A, B. Duplicate names are kept, so a
        /// definition named Utility Type appears twice.
        /// </summary>
        public List<Utilities.IntellisenseItem> GetPropertyDefinitionIntellisenseItems()
        {
            var items = new List<Utilities.IntellisenseItem>
            {
                new Utilities.IntellisenseItem() { Name = "Account Number" },
                new Utilities.IntellisenseItem() { Name = "Masked Account Number" },
                new Utilities.IntellisenseItem() { Name = "Utility Type" },
                new Utilities.IntellisenseItem() { Name = "Location Search" },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "Name" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "Latitude" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "Longitude" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "Street" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "City" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "Region" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "Postal Code" }  },
                new Utilities.IntellisenseItem() { Name = "Location", Child = new Utilities.IntellisenseItem() { Name = "ISO Country Code" }  },
            };

            // The null-conditional skips the loop when PropertyDefinitions has been set to null,
            // so the fixed items are still returned.
            PropertyDefinitions?.ForEach(propertyDefinition =>
            {
                items.Add(new Utilities.IntellisenseItem() { Name = propertyDefinition.Name });
            });

            return items;
        }
    }

    public class ValidateAccountRequest
    {
        public string SubmittalId { get; set; }
        public string AccountNumber { get; set; }
        public string UtilityAccountTypeId { get; set; }
    }

    public class ValidateAccountResponseDto
    {
        /// <summary>
        /// False by default, so a response that is never marked valid reads as invalid.
        /// </summary>
        public bool IsValidAccount { get; set; } = false;
        public string InvalidAccountErrorMessage { get; set; }
    }
}
