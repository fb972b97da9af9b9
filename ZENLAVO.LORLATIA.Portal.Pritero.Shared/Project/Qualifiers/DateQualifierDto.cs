/*
 * Date qualifier whose GetValueObject returns the nullable date boxed, or null when it is unset.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class DateQualifierDto : QualifierDto
    {
        public DateTime? Value { get; set; }

        public override object GetValueObject()
        {
            return Value;
        }
    }
}
