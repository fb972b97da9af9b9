using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class BooleanQualifierDto : QualifierDto
    {
        public bool? Value { get; set; }

        public override object GetValueObject()
        {
            return Value;
        }

        /// <summary>
        /// The two choices a drop-down offers for this qualifier. Computed, so it is not serialized.
        /// </summary>
        [JsonIgnore]
        public List<BooleanDropDownDataDto> Options => new List<BooleanDropDownDataDto>
        {
            new BooleanDropDownDataDto { Text = "Yes", Value = true },
            new BooleanDropDownDataDto { Text = "No", Value = false }
        };
    }
}
