using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers
{
    public class DocumentQualifierDto : QualifierDto
    {
        public string Value { get; set; }
        public string FileName { get; set; }

        public override object GetValueObject()
        {
            return Value;
        }

        /// <summary>
        /// True when a document is attached and, if extensions are given, its file name ends in one of them.
        /// </summary>
        public bool HasValidValue(List<string> allowedFileExtensions)
        {
            if (string.IsNullOrEmpty(Value))
            {
                return false;
            }
            return allowedFileExtensions == null || allowedFileExtensions.Count == 0
                || allowedFileExtensions.Any(x => (FileName ?? string.Empty).EndsWith(x, StringComparison.OrdinalIgnoreCase));
        }
    }
}
