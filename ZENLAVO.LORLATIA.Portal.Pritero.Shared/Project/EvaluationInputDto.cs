/*
 * Describes one evaluation input: its type, options and subsets, default value, visibility rule
 * with parent inputs, help content, per-type validation (regular expressions, number and date
 * bounds) and user-facing display flags. It also holds static operator, function and comparison
 * tokens and preset validators that every instance shares. The static fields are readonly
 * references, but the lists they point to stay mutable, so a change to them is seen everywhere.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EvaluationInputDto
    {
        public string Name { get; set; }
        public EvaluationInputValidatorDto Validator { get; set; }
        public int MaxNumberOfDocuments { get; set; }
        public bool ShowHelpContent { get; set; }
        public string HelpContentHTML { get; set; }
        public bool Required { get; set; }
        public EvaluationInputTypeDto Type { get; set; }
        /// <summary>
        /// Options, ExpressionOptionSubsets and StringInputRegularExpressions start as empty lists,
        /// while ParentInputs starts null.
        /// </summary>
        public List<string> Options { get; set; } = new List<string>();
        public string FriendlyName { get; set; }
        public string Constraints { get; set; }
        public string DefaultValue { get; set; }
        public List<string> ParentInputs { get; set; }
        public string VisibilityExpression { get; set; }
        public List<ExpressionOptionSubsetDto> ExpressionOptionSubsets { get; set; } = new List<ExpressionOptionSubsetDto>();
        public List<string> StringInputRegularExpressions { get; set; } = new List<string>();
        /// <summary>
        /// The bounds are non-nullable and default to 0 and DateTime.MinValue, so an unset bound
        /// cannot be told from a real one by its value alone.
        /// </summary>
        public decimal NumberInputMax { get; set; }
        public decimal NumberInputMin { get; set; }
        public DateTime DateInputMax { get; set; }
        public DateTime DateInputMin { get; set; }
        /// <summary>
        /// These flags sit beside the fixed date bounds, so a bound can track the current date
        /// instead of a stored date.
        /// </summary>
        public bool DateInputMaxIsCurrentDate { get; set; }
        public bool DateInputMinIsCurrentDate { get; set; }
        public bool HasMin { get; set; }
        public bool HasMax { get; set; }
        public int DisplayOrder { get; set; }
        public bool HideViewFromUser { get; set; }
        public bool HideEditFromUser { get; set; }

        /// <summary>
        /// Arithmetic operator tokens, each a single character.
        /// </summary>
        public static readonly List<string> NumericFormulaOperators = new List<string> { "+", "-", "*", "/" };
        /// <summary>
        /// Two-character tokens contain one-character ones: &gt;= holds &gt;, and != begins with !.
        /// A scan that tries &gt; before &gt;= would split "&gt;=" into &gt; and a stray =.
        /// </summary>
        public static readonly List<string> BooleanFormulaOperators = new List<string> { "==", "!=", ">", "<", ">=", "<=", "&&", "||", "!" };
        /// <summary>
        /// Each function token includes its opening parenthesis, so MAX( matches MAX(a, b) but not
        /// a name such as MAXIMUM.
        /// </summary>
        public static readonly List<string> FormulaFunctions = new List<string> { "MIN(", "MAX(", "ABS(", "ROUND(" };
        /// <summary>
        /// The bracketed token marking an IN comparison, kept as one constant string.
        /// </summary>
        public const string InComparison = "[IN]";

        /// <summary>
        /// Validators an administrator can pick instead of writing a regular expression.
        /// </summary>
        public static readonly List<EvaluationInputValidatorDto> PreconfiguredEvaluationInputValidators = new List<EvaluationInputValidatorDto>
        {
            new EvaluationInputValidatorDto { Name = "Email", RegularExpression = @"^[^@\s]+@[^@\s]+\.[^@\s]+$" },
            new EvaluationInputValidatorDto { Name = "Phone Number", RegularExpression = @"^\+?[0-9 ()\-]{7,}$" },
            new EvaluationInputValidatorDto { Name = "Zip Code", RegularExpression = @"^\d{5}(-\d{4})?$" }
        };
    }
}
