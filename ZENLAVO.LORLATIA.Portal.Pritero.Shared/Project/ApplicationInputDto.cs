/*
 * Describes one application input: its value type, names, index, visibility expression with parent
 * inputs, help content, options and option subsets, and the limits on document uploads.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ApplicationInputDto
    {
        public bool AllowMultidocUpload { get; set; }
        /// <summary>
        /// The upload limits are plain ints that default to 0 when the input is built without them.
        /// </summary>
        public int MaxNumberOfDocuments { get; set; }
        public int MaxFileSizeMB { get; set; }
        /// <summary>
        /// RestrictedFileExtensions, Options and ExpressionOptionSubsets start as empty lists, but
        /// ParentInputs starts null, so any code reading ParentInputs has to allow for null.
        /// </summary>
        public List<string> RestrictedFileExtensions { get; set; } = new List<string>();
        public bool IsRequired { get; set; }
        public bool ShowHelpContent { get; set; }
        public string HelpContentHTML { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        public bool NotUsedForIncentiveLogic { get; set; }
        public InputValueType Type { get; set; }
        public List<ExpressionOptionSubsetDto> ExpressionOptionSubsets { get; set; } = new List<ExpressionOptionSubsetDto>();
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public int Index { get; set; }
        public List<string> ParentInputs { get; set; }
        public string VisibilityExpression { get; set; }
        public string ControlId { get; set; }
    }
}
