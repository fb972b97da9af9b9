/*
 * Turns rule text into a value in two stages: HandleDateTimes rewrites dates as tick numbers, then
 * a private recursive descent Parser reads the result. The parser has one method per precedence
 * level, from ParseOr down to ParsePrimary; each calls the next tighter level and loops over its
 * own operators, so operators of one level group from the left. Its only moving state is _pos,
 * which Peek and Accept advance and nothing moves back. Evaluate and CheckSyntax run the same
 * parser with evaluation on or off and turn its FormatException into a result, while
 * FormatExpressionValue is a separate text helper for token substitution.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities
{
    /// <summary>
    /// Evaluates the expressions of visibility rules, option subsets and short circuits, after the
    /// caller has put values in place of the "[Name]" tokens. The language: numbers, "text" or
    /// 'text', true, false, null, names from the parameters, ( ), the operators of
    /// EvaluationInputDto (! not, * /, + -, &lt; &gt; &lt;= &gt;=, == = != &lt;&gt;, &amp;&amp; and, || or),
    /// "x IN (a, b)" or "x [IN] (a, b)" (also with 'a, b' as one text), and MIN, MAX, ABS, ROUND. Word operators and function
    /// names ignore case. Dates become numbers (ticks) first, see HandleDateTimes.
    /// </summary>
    public static class Expression
    {
        /// <summary>
        /// IsValid is false when the text does not parse or a value cannot be used with its
        /// operator; Value is then null.
        /// </summary>
        public static EquationResult Evaluate(string expression, Dictionary<string, object> parameters)
        {
            // Only FormatException becomes an invalid result; other exceptions, such as
            // OverflowException from decimal arithmetic on very large numbers, reach the caller.
            try
            {
                // A null expression becomes empty text, which fails with 'The expression ends too
                // early.', so IsValid is false; null parameters act as an empty set, so any name
                // then fails its lookup.
                var parser = new Parser(HandleDateTimes(expression ?? string.Empty), parameters, true);
                // IsValid can be true with a null Value, for example for the text null, so callers
                // must test IsValid rather than Value.
                return new EquationResult { IsValid = true, Value = parser.ParseAll() };
            }
            catch (FormatException)
            {
                return new EquationResult { IsValid = false };
            }
        }

        /// <summary>
        /// Null when the text parses, else the parse error. Names are not looked up.
        /// </summary>
        internal static string CheckSyntax(string expression)
        {
            try
            {
                // With evaluation off, Lookup returns null without searching, so unknown names
                // pass; dates are rewritten here too, so an unquoted 5/1/2024 3:00 PM reads as one
                // number instead of failing after 2024.
                new Parser(HandleDateTimes(expression ?? string.Empty), null, false).ParseAll();
                return null;
            }
            catch (FormatException ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Two forms: four-digit year, month and day with dashes and an optional T or space and
        /// h:mm or h:mm:ss, or d/d/yyyy with an optional time and AM/PM; 2024-05-01T08:30 and
        /// 5/1/2024 3:00 PM both match, and the invariant culture reads the second as month first.
        /// </summary>
        private const string DatePattern =
            @"\d{4}-\d{1,2}-\d{1,2}(?:[T ]\d{1,2}:\d{2}(?::\d{2})?)?|\d{1,2}/\d{1,2}/\d{4}(?: \d{1,2}:\d{2}(?::\d{2})?(?: ?[AaPp][Mm])?)?";

        /// <summary>
        /// Replaces dates, quoted or not ("2024-05-01", 5/1/2024 3:00:00 PM), by their ticks, so
        /// dates compare as numbers. Text that does not parse as a date stays as it is.
        /// </summary>
        public static string HandleDateTimes(string expression)
        {
            // Null and empty text come back unchanged.
            if (string.IsNullOrEmpty(expression))
            {
                return expression;
            }
            // Tries the invariant culture, then the current one; if both fail it returns the whole
            // match, so a quoted date that does not parse keeps its quotes. For 2024-05-01 the
            // result is 638501184000000000.
            string ToTicks(Match m, string text)
            {
                return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                    || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
                    ? date.Ticks.ToString(CultureInfo.InvariantCulture)
                    : m.Value;
            }
            // Quoted dates first: the backreference needs the same quote on both sides, and the
            // quotes are dropped along with the date, so the value compares as a number, not as
            // text.
            expression = Regex.Replace(expression, "([\"'])(" + DatePattern + ")\\1", m => ToTicks(m, m.Groups[2].Value));
            // Then bare dates; the lookarounds skip digits touching a letter, digit, dot or quote,
            // so a date inside a name or a longer number, or a quoted one left by the first pass,
            // stays. An unquoted 2024-5-1 is a date here, not a subtraction.
            return Regex.Replace(expression, "(?<![\\w.\"'])(" + DatePattern + ")(?![\\w\"'])", m => ToTicks(m, m.Value));
        }

        /// <summary>
        /// Called once per token after the token's value was put in the expression; the value sits
        /// near match.Index minus lengthDifference. Boolean values are written in lower case there
        /// so they read as true/false; other values are left as they are.
        /// </summary>
        public static string FormatExpressionValue(string valueType, string expression, string value, Match match, int lengthDifference)
        {
            // Nothing changes for empty text or value, a missing match, or a type other than the
            // name of InputValueType.Boolean in any case.
            if (string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(value) || match == null
                || !string.Equals(valueType, InputValueType.Boolean.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return expression;
            }
            // Search start, clamped so IndexOf never gets an index outside the text: with Index
            // 20, lengthDifference 4 and value True, the search starts at 12.
            int start = Math.Clamp(match.Index - lengthDifference - value.Length, 0, expression.Length);
            // Ordinal and case-sensitive, so only the value exactly as written is found, the first
            // copy at or after start.
            int at = expression.IndexOf(value, start, StringComparison.Ordinal);
            // Only that one copy is lower-cased, True to true, keeping its length so later offsets
            // in the text do not shift; if no copy is found the text is returned as is.
            return at < 0 ? expression : expression.Substring(0, at) + value.ToLowerInvariant() + expression.Substring(at + value.Length);
        }

        /// <summary>
        /// Recursive descent over the text; computes values when evaluate is set, else only checks
        /// the syntax. Errors are thrown as FormatException.
        /// </summary>
        private class Parser
        {
            /// <summary>
            /// Input after date rewriting; it is never changed, only read at _pos.
            /// </summary>
            private readonly string _text;
            private readonly Dictionary<string, object> _parameters;
            /// <summary>
            /// False in syntax-check mode: every level then returns null instead of a value, and
            /// names are not looked up.
            /// </summary>
            private readonly bool _evaluate;
            /// <summary>
            /// Index of the next unread character; it only moves forward, so the parser never
            /// backtracks and each successful Accept is final.
            /// </summary>
            private int _pos;

            public Parser(string text, Dictionary<string, object> parameters, bool evaluate)
            {
                _text = text;
                // A null dictionary becomes empty, so a lookup in evaluate mode fails with Unknown
                // name rather than a null reference.
                _parameters = parameters ?? new Dictionary<string, object>();
                _evaluate = evaluate;
            }

            public object ParseAll()
            {
                var value = ParseOr();
                SkipSpaces();
                // Text left after a full expression is an error: '1 2' reads 1, then fails with
                // Unexpected '2' at position 3, positions counting from 1.
                if (_pos < _text.Length)
                {
                    throw new FormatException($"Unexpected '{_text[_pos]}' at position {_pos + 1}.");
                }
                return value;
            }

            /// <summary>
            /// Lowest precedence, so 'a or b and c' is a or (b and c).
            /// </summary>
            private object ParseOr()
            {
                var left = ParseAnd();
                while (Accept("||") || AcceptWord("or"))
                {
                    var right = ParseAnd();
                    // Both sides are parsed and evaluated before combining, so every name on the
                    // right must exist; only the bool conversion of the right side is skipped by
                    // C# short-circuiting, so 'true or 5' is true but 'false or 5' fails.
                    left = _evaluate ? (object)(ToBool(left) || ToBool(right)) : null;
                }
                return left;
            }

            private object ParseAnd()
            {
                var left = ParseEquality();
                while (Accept("&&") || AcceptWord("and"))
                {
                    var right = ParseEquality();
                    // Same rule as or: 'false and 5' is false, while 'true and 5' fails because 5
                    // is not true or false.
                    left = _evaluate ? (object)(ToBool(left) && ToBool(right)) : null;
                }
                return left;
            }

            private object ParseEquality()
            {
                var left = ParseRelational();
                while (true)
                {
                    bool notEqual;
                    // == is tried before the single =, so it is not read as = followed by =; a
                    // lone = also means equal, but => is refused, ending the level and later
                    // failing in ParseAll.
                    if (Accept("==")) notEqual = false;
                    else if (Accept("!=") || Accept("<>")) notEqual = true;
                    else if (Peek("=") && !Peek("=>")) { _pos++; notEqual = false; }
                    else return left;
                    var right = ParseRelational();
                    // The result is flipped for != and <>; chains group left, so '1 == 1 == true'
                    // is (1 == 1) == true, which is true.
                    left = _evaluate ? (object)(AreEqual(left, right) != notEqual) : null;
                }
            }

            private object ParseRelational()
            {
                var left = ParseAdditive();
                while (true)
                {
                    // <= and >= are tried before < and >, and <> is left for ParseEquality, so '1
                    // <> 2' is not taken as < followed by >.
                    string op = Accept("<=") ? "<=" : Accept(">=") ? ">=" : Peek("<>") ? null : Accept("<") ? "<" : Accept(">") ? ">" : null;
                    if (op != null)
                    {
                        var right = ParseAdditive();
                        if (_evaluate)
                        {
                            int c = Compare(left, right);
                            // Numbers, or text holding numbers, compare by value, the rest as
                            // ordinal text: '10' > '9' is true, but 'abc' < 5 is false since 'a'
                            // sorts after '5'.
                            left = op == "<" ? c < 0 : op == ">" ? c > 0 : op == "<=" ? c <= 0 : c >= 0;
                        }
                        continue;
                    }
                    // The word in needs a boundary after it, so a following name such as index is
                    // not split; the bracketed form from EvaluationInputDto.InComparison is
                    // matched as given, ignoring case.
                    if (AcceptWord("in") || AcceptIgnoreCase(EvaluationInputDto.InComparison))
                    {
                        var right = ParseAdditive();
                        if (_evaluate)
                        {
                            // A parenthesised list is used as it is; any other value is read as
                            // text split on commas and trimmed, so 'a, b' gives a and b, and
                            // '(1)', being the single value 1, becomes the list of "1".
                            var items = right is List<object> list ? list
                                : (right?.ToString() ?? string.Empty).Split(',').Select(x => (object)x.Trim()).ToList();
                            // Items match by AreEqual, so '2' in (1, 2) is true through number
                            // comparison.
                            left = items.Any(x => AreEqual(left, x));
                        }
                        continue;
                    }
                    return left;
                }
            }

            private object ParseAdditive()
            {
                var left = ParseMultiplicative();
                while (true)
                {
                    char op = Accept("+") ? '+' : Accept("-") ? '-' : '\0';
                    if (op == '\0')
                    {
                        return left;
                    }
                    var right = ParseMultiplicative();
                    if (!_evaluate)
                    {
                        continue;
                    }
                    // + joins as text only when a side is not a number and at least one side is a
                    // string: 'a' + 1 gives a1, '2' + 3 gives 5, null + 'x' gives x, and true + 1
                    // fails because a bool is neither.
                    if (op == '+' && (!TryNumber(left, out _) || !TryNumber(right, out _)) && (left is string || right is string))
                    {
                        left = left?.ToString() + right?.ToString();
                    }
                    else
                    {
                        // - is always numeric, so 'a' - 1 fails.
                        left = op == '+' ? ToNumber(left) + ToNumber(right) : ToNumber(left) - ToNumber(right);
                    }
                }
            }

            private object ParseMultiplicative()
            {
                var left = ParseUnary();
                while (true)
                {
                    char op = Accept("*") ? '*' : Accept("/") ? '/' : '\0';
                    if (op == '\0')
                    {
                        return left;
                    }
                    var right = ParseUnary();
                    if (_evaluate)
                    {
                        // The divisor is converted first for both * and /, so a bad right operand
                        // is reported before a bad left one.
                        decimal divisor = ToNumber(right);
                        if (op == '/' && divisor == 0)
                        {
                            throw new FormatException("Division by zero.");
                        }
                        // Decimal arithmetic, not double: 1 / 3 gives
                        // 0.3333333333333333333333333333 and 0.1 * 3 is exactly 0.3.
                        left = op == '*' ? ToNumber(left) * divisor : ToNumber(left) / divisor;
                    }
                }
            }

            private object ParseUnary()
            {
                // The != check leaves != to the equality level, and not needs a word boundary.
                // Unary binds tighter than every binary operator, so 'not 1 = 1' fails, as not
                // applies to 1; write not (1 = 1).
                if ((!Peek("!=") && Accept("!")) || AcceptWord("not"))
                {
                    var value = ParseUnary();
                    return _evaluate ? (object)!ToBool(value) : null;
                }
                if (Accept("-"))
                {
                    // Numbers are read without a sign, so negatives come only from here: '-2 * 3'
                    // is (-2) * 3.
                    var value = ParseUnary();
                    return _evaluate ? (object)-ToNumber(value) : null;
                }
                return ParsePrimary();
            }

            private object ParsePrimary()
            {
                SkipSpaces();
                if (_pos >= _text.Length)
                {
                    // Reached when an operand is missing, as in empty text or '1 +'.
                    throw new FormatException("The expression ends too early.");
                }
                char c = _text[_pos];
                if (c == '(')
                {
                    _pos++;
                    var items = new List<object> { ParseOr() };
                    while (Accept(","))
                    {
                        items.Add(ParseOr());
                    }
                    Expect(")");
                    // A single parenthesised value is itself, and several become a List<object>,
                    // which only IN unpacks.
                    return items.Count == 1 ? items[0] : items;
                }
                if (c == '"' || c == '\'')
                {
                    // Text has no escapes and ends at the next quote of the same kind, so text
                    // holding an apostrophe must use double quotes.
                    int end = _text.IndexOf(c, _pos + 1);
                    if (end < 0)
                    {
                        throw new FormatException($"Text starting at position {_pos + 1} is not closed.");
                    }
                    var text = _text.Substring(_pos + 1, end - _pos - 1);
                    _pos = end + 1;
                    return text;
                }
                if (char.IsDigit(c) || (c == '.' && _pos + 1 < _text.Length && char.IsDigit(_text[_pos + 1])))
                {
                    int start = _pos;
                    // Digits and dots are taken together, so '1.2.3' is read whole and then fails
                    // as not a number; '.5' is accepted, but there is no sign or exponent.
                    while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                    {
                        _pos++;
                    }
                    var number = _text.Substring(start, _pos - start);
                    if (!decimal.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var value))
                    {
                        throw new FormatException($"'{number}' is not a number.");
                    }
                    return value;
                }
                if (c == '[')
                {
                    // No nesting: the token ends at the first ], and Lookup gets both '[Name]' and
                    // 'Name', so a parameter key may use either form.
                    int end = _text.IndexOf(']', _pos);
                    if (end < 0)
                    {
                        throw new FormatException($"'[' at position {_pos + 1} is not closed.");
                    }
                    var token = _text.Substring(_pos, end - _pos + 1);
                    _pos = end + 1;
                    return Lookup(token, token.Trim('[', ']'));
                }
                if (char.IsLetter(c) || c == '_')
                {
                    int start = _pos;
                    // Names may hold letters, digits, _ and dots, so a.b is one name.
                    while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_' || _text[_pos] == '.'))
                    {
                        _pos++;
                    }
                    var name = _text.Substring(start, _pos - start);
                    // true, false and null are keywords in any case and are never looked up as
                    // parameters.
                    switch (name.ToLowerInvariant())
                    {
                        case "true": return true;
                        case "false": return false;
                        case "null": return null;
                    }
                    // Accept skips spaces, so 'MAX (1, 2)' is a call too.
                    if (Accept("("))
                    {
                        return CallFunction(name);
                    }
                    return Lookup(name, name);
                }
                throw new FormatException($"Unexpected '{c}' at position {_pos + 1}.");
            }

            private object CallFunction(string name)
            {
                var args = new List<object>();
                if (!Accept(")"))
                {
                    do
                    {
                        // Arguments are parsed even in check mode, so an error inside them is
                        // reported before an unknown function name.
                        args.Add(ParseOr());
                    } while (Accept(","));
                    Expect(")");
                }
                var function = name.ToUpperInvariant();
                // Upper bounds on argument count: ROUND takes 1 or 2, ABS exactly 1, every other
                // listed name any number from 1 up.
                int max = function == "ROUND" ? 2 : function == "ABS" ? 1 : int.MaxValue;
                // The name is upper-cased and looked up with a trailing '(' in
                // EvaluationInputDto.FormulaFunctions.
                if (!EvaluationInputDto.FormulaFunctions.Contains(function + "("))
                {
                    throw new FormatException($"Unknown function {name}.");
                }
                if (args.Count < 1 || args.Count > max)
                {
                    throw new FormatException($"{function} does not take {args.Count} argument(s).");
                }
                if (!_evaluate)
                {
                    return null;
                }
                // All arguments must be numbers or numeric text, even for MIN and MAX, so MAX('a',
                // 1) fails.
                var numbers = args.Select(ToNumber).ToList();
                switch (function)
                {
                    case "MIN": return numbers.Min();
                    case "MAX": return numbers.Max();
                    case "ABS": return Math.Abs(numbers[0]);
                    // Any listed name other than MIN, MAX or ABS takes this branch. The digit
                    // count is cast to int, dropping any fraction, and must lie from 0 to 28, or
                    // Math.Round throws ArgumentOutOfRangeException, which Evaluate does not
                    // catch. Halves go away from zero: ROUND(2.5) is 3, ROUND(-2.5) is -3.
                    default: return Math.Round(numbers[0], numbers.Count > 1 ? (int)numbers[1] : 0, MidpointRounding.AwayFromZero);
                }
            }

            private object Lookup(string token, string name)
            {
                if (!_evaluate)
                {
                    return null;
                }
                // Linear scan ignoring case that accepts a key equal to either the bracketed token
                // or the bare name; if several keys match, the dictionary's enumeration order
                // decides. A key holding null yields a valid null value.
                foreach (var pair in _parameters)
                {
                    if (string.Equals(pair.Key, token, StringComparison.OrdinalIgnoreCase) || string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return pair.Value;
                    }
                }
                // A missing name makes the whole Evaluate result invalid.
                throw new FormatException($"Unknown name {token}.");
            }

            private void SkipSpaces()
            {
                // Every Peek and Accept calls this, so spaces may sit between any tokens but not
                // inside an operator: '1 < = 2' fails at the =.
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                {
                    _pos++;
                }
            }

            private bool Peek(string symbol)
            {
                SkipSpaces();
                // Compares at most the symbol's length and stops at the end of the text, so a
                // symbol longer than what remains does not match; nothing is consumed.
                return string.CompareOrdinal(_text, _pos, symbol, 0, symbol.Length) == 0;
            }

            private bool Accept(string symbol)
            {
                // Case-sensitive with no word check, meant for symbols; words go through
                // AcceptWord.
                if (!Peek(symbol))
                {
                    return false;
                }
                _pos += symbol.Length;
                return true;
            }

            private bool AcceptIgnoreCase(string symbol)
            {
                SkipSpaces();
                // Length is checked first; unlike AcceptWord, nothing is required after the match.
                if (_pos + symbol.Length > _text.Length || string.Compare(_text, _pos, symbol, 0, symbol.Length, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return false;
                }
                _pos += symbol.Length;
                return true;
            }

            private bool AcceptWord(string word)
            {
                SkipSpaces();
                int end = _pos + word.Length;
                // The character after the word must not be a letter, digit or _, so 'or' does not
                // match the start of 'order'; the end of the text also counts as a boundary.
                if (end > _text.Length || string.Compare(_text, _pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0
                    || (end < _text.Length && (char.IsLetterOrDigit(_text[end]) || _text[end] == '_')))
                {
                    return false;
                }
                _pos = end;
                return true;
            }

            private void Expect(string symbol)
            {
                if (!Accept(symbol))
                {
                    // Positions in messages count from 1.
                    throw new FormatException($"'{symbol}' expected at position {_pos + 1}.");
                }
            }

            private static bool TryNumber(object value, out decimal number)
            {
                // Only decimal, int, long, double and numeric text count; float, bool, null and
                // lists do not. A double outside decimal's range, or NaN, throws OverflowException
                // in the cast instead of returning false.
                switch (value)
                {
                    case decimal d: number = d; return true;
                    case int i: number = i; return true;
                    case long l: number = l; return true;
                    case double db: number = (decimal)db; return true;
                    // NumberStyles.Number allows a sign, spaces and thousands separators, so '
                    // -1,000 ' is -1000.
                    case string s: return decimal.TryParse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number);
                    default: number = 0; return false;
                }
            }

            private static decimal ToNumber(object value)
            {
                if (TryNumber(value, out var number))
                {
                    return number;
                }
                // A null value shows as '' in the message, since interpolation writes null as
                // empty text.
                throw new FormatException($"'{value}' is not a number.");
            }

            private static bool ToBool(object value)
            {
                switch (value)
                {
                    case bool b: return b;
                    // bool.TryParse accepts true or false in any case, but numbers such as 1 are
                    // not booleans.
                    case string s when bool.TryParse(s.Trim(), out var parsed): return parsed;
                    default: throw new FormatException($"'{value}' is not true or false.");
                }
            }

            private static string AsText(object value)
            {
                // bool.ToString gives True, so bools are written lower-case here to equal the text
                // true; null becomes empty text.
                return value is bool b ? (b ? "true" : "false") : value?.ToString() ?? string.Empty;
            }

            /// <summary>
            /// Numbers (or text holding numbers) compare by value, everything else as text; null
            /// equals the empty text.
            /// </summary>
            private static bool AreEqual(object left, object right)
            {
                // For example '1.0' equals 1, but 'abc' and 'ABC' differ, and true equals 'true'
                // but not 'True'.
                if (TryNumber(left, out var a) && TryNumber(right, out var b))
                {
                    return a == b;
                }
                return string.Equals(AsText(left), AsText(right), StringComparison.Ordinal);
            }

            private static int Compare(object left, object right)
            {
                // '10' and '9' compare as 10 and 9, but '10' and '9x' compare as text, where '10'
                // sorts first; null sorts as empty text, before any non-empty text.
                if (TryNumber(left, out var a) && TryNumber(right, out var b))
                {
                    return a.CompareTo(b);
                }
                return string.CompareOrdinal(AsText(left), AsText(right));
            }
        }
    }
}
