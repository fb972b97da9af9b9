/*
 * Single-choice qualifier: a string value plus an options list that starts empty. GetValueObject
 * returns the string as it is, null included.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class EnumerationQualifierDto : QualifierDto
    {
        public string Value { get; set; }
        public List<string> Options { get; set; } = new List<string>();

        public override object GetValueObject()
        {
            return Value;
        }
    }
}
