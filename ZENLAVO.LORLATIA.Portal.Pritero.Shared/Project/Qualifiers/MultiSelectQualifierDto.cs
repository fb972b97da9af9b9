using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class MultiSelectQualifierDto : QualifierDto
    {
        public List<string> Value { get; set; } = new List<string>();
        public List<string> Options { get; set; } = new List<string>();

        /// <summary>
        /// The selected options joined with ", ", or null when none is selected.
        /// </summary>
        public override object GetValueObject()
        {
            return Value == null || Value.Count == 0 ? null : string.Join(", ", Value);
        }
    }
}
