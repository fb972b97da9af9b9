using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities
{
    public static class ExpressionValidator
    {
        /// <summary>
        /// One message per "[Name]" token that names none of the items (nor [Today]/[Now]), plus the
        /// syntax error, if any. An empty expression has no errors.
        /// </summary>
        public static List<string> GetExpressionErrors(string expression, List<IntellisenseItem> intellisenseItems)
        {
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(expression))
            {
                return errors;
            }
            var known = (intellisenseItems ?? new List<IntellisenseItem>())
                .Concat(StaticIntellisenseItems.StaticDateTimeIntellisenseItems)
                .Select(x => x.IntellisenceName)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            var text = Regex.Replace(expression, @"\[[^\[\]]*\]", m =>
            {
                if (string.Equals(m.Value, EvaluationInputDto.InComparison, StringComparison.OrdinalIgnoreCase))
                {
                    return m.Value;
                }
                if (!known.Contains(m.Value))
                {
                    errors.Add($"Unknown name {m.Value}.");
                }
                return "null";
            });
            var syntaxError = Expression.CheckSyntax(text);
            if (syntaxError != null)
            {
                errors.Add(syntaxError);
            }
            return errors;
        }

        /// <summary>
        /// Replaces each formula function call whose arguments are already values (innermost
        /// first) by its result, e.g. "MAX(2, 5) > 3" becomes "5 > 3". Calls that cannot be worked
        /// out yet stay as they are.
        /// </summary>
        public static string HandleAllFormulaFunctions(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return expression;
            }
            var names = string.Join("|", EvaluationInputDto.FormulaFunctions.Select(x => x.TrimEnd('(')));
            var call = new Regex(@"\b(" + names + @")\s*\(([^()]*)\)", RegexOptions.IgnoreCase);
            int start = 0;
            while (true)
            {
                var match = call.Match(expression, start);
                if (!match.Success)
                {
                    return expression;
                }
                var result = Expression.Evaluate(match.Value, new Dictionary<string, object>());
                if (result.IsValid && result.Value is decimal number)
                {
                    expression = expression.Substring(0, match.Index) + number.ToString(CultureInfo.InvariantCulture) + expression.Substring(match.Index + match.Length);
                    start = 0;
                }
                else
                {
                    start = match.Index + match.Length;
                }
            }
        }
    }
}
