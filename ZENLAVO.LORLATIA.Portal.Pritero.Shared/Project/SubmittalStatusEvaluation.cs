using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public static class SubmittalStatusEvaluation
    {
        /// <summary>
        /// Evaluates a channel expression such as SubmittalEditableQualifyingExpression against the
        /// submittal. Each "[Name]" becomes the submittal property value with that id (or friendly
        /// name), else the submittal's own property of that name, as quoted text. An empty
        /// expression is true; an expression that does not evaluate to true is false.
        /// </summary>
        public static bool EvaluateSubmittalPropertyExpression(string expression, SubmittalDto submittal)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return true;
            }
            if (submittal == null)
            {
                return false;
            }
            var text = Regex.Replace(expression, @"\[([^\[\]]*)\]", m =>
            {
                var name = m.Groups[1].Value;
                var value = submittal.CurrentSubmittalPropertyValues?
                    .FirstOrDefault(x => x.SubmittalPropertyId == name || x.FriendlyName == name)?.Value
                    ?? typeof(SubmittalDto).GetProperty(name)?.GetValue(submittal);
                return "\"" + (value?.ToString() ?? string.Empty).Replace("\"", string.Empty) + "\"";
            });
            var result = Expression.Evaluate(text, new Dictionary<string, object>());
            return result.IsValid && result.Value is bool b && b;
        }
    }
}
