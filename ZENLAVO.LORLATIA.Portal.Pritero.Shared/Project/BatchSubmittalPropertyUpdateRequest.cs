/*
 * Sets one submittal property, typed by DataType but sent as text, on the listed submittals of a
 * batch. SubmittalIds starts empty.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchSubmittalPropertyUpdateRequest
    {
        public string BatchId { get; set; }
        public string SubmittalPropertyId { get; set; }
        public EvaluationInputTypeDto DataType { get; set; }
        public string Value { get; set; }
        public List<string> SubmittalIds { get; set; } = new List<string>();
    }
}
