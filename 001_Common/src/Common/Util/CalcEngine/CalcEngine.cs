/*
 * Turns formula text into a tree of Expression nodes by recursive descent. Parse keeps the text
 * and its cursor in _text and _pos. The Parse* helpers, Match and SkipSpaces all advance that
 * cursor, so only one Parse may run on an engine at a time. Function names are looked up while
 * parsing, so a function must be registered before a formula that uses it is parsed. Evaluate
 * takes its tree from _cache, keyed by the formula text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Util.CalcEngine
{
    /// <summary>
    /// A function of the engine. It receives its arguments unevaluated, so it decides which of
    /// them to evaluate.
    /// </summary>
    public delegate object CalcEngineFunction(List<Expression> parms);

    /// <summary>
    /// Parses and evaluates Excel-like formulas: numbers, "strings", parentheses, unary minus,
    /// + - * / ^, &amp; (text join), comparisons = &lt;&gt; &lt; &gt; &lt;= &gt;= and calls
    /// NAME(a, b, ...) of the registered functions (names are not case-sensitive).
    /// </summary>
    public class CalcEngine
    {
        /// <summary>
        /// Keys ignore case, so "sum" and "SUM" are one entry. Registering a name again replaces
        /// the earlier definition, including those the constructor adds.
        /// </summary>
        private readonly Dictionary<string, FunctionDefinition> _functions =
            new Dictionary<string, FunctionDefinition>(StringComparer.OrdinalIgnoreCase);
        private readonly ExpressionCaching.ExpressionCache _cache;

        private string _text;
        private int _pos;

        public CalcEngine()
        {
            _cache = new ExpressionCaching.ExpressionCache(this);
            CalcFunctions.LogicalFunctions.RegisterLogicalFunctions(this);
            Statistics.RunningStatistics.RegisterStatisticalFunctions(this);
        }

        /// <summary>
        /// parmMin and parmMax are inclusive bounds that ParseCall checks, so a call with a bad
        /// argument count fails to parse rather than at evaluation.
        /// </summary>
        public void RegisterFunction(string name, int parmMin, int parmMax, CalcEngineFunction fn)
        {
            _functions[name] = new FunctionDefinition(parmMin, parmMax, fn);
        }

        public void RegisterFunction(string name, int parmCount, CalcEngineFunction fn)
        {
            RegisterFunction(name, parmCount, parmCount, fn);
        }

        /// <summary>Evaluates a formula's text, parsing it once through the cache.</summary>
        public object Evaluate(string expression)
        {
            return _cache[expression].Evaluate();
        }

        /// <summary>
        /// Parses a formula. Bad syntax, an unknown function and a wrong number of arguments throw
        /// FormatException with a message that says which.
        /// </summary>
        public Expression Parse(string expression)
        {
            // A null formula is parsed as an empty one, which fails in ParseAtom with "unexpected
            // end of formula" at position 0.
            _text = expression ?? "";
            _pos = 0;
            Expression x = ParseCompare();
            // Anything left after a whole comparison is an error: "1 2" stops after the 1 and
            // throws "unexpected '2'" at position 2.
            SkipSpaces();
            if (_pos < _text.Length)
                throw SyntaxError("unexpected '" + _text[_pos] + "'");
            return x;
        }

        /// <summary>
        /// The two-character operators come first, so "&lt;=" is not taken as "&lt;" followed by a
        /// stray "=".
        /// </summary>
        private static readonly string[] CompareOps = { "<>", "<=", ">=", "=", "<", ">" };

        private Expression ParseCompare()
        {
            Expression x = ParseBinary(0);
            string op;
            // Comparisons chain from left to right: 1<2<3 is (1<2)<3, and the true on the left
            // compares as the number 1.
            while ((op = Match(CompareOps)) != null)
                x = new BinaryExpression(op, x, ParseBinary(0));
            return x;
        }

        // Operator levels from the loosest: text join, sums, products, powers.
        private static readonly string[][] Levels = { new[] { "&" }, new[] { "+", "-" }, new[] { "*", "/" }, new[] { "^" } };

        /// <summary>
        /// Each level parses the next, tighter level for its operands and then loops, so operators
        /// of one level group to the left: 8-3-2 is (8-3)-2 = 3, and 2^3^2 is (2^3)^2 = 64.
        /// </summary>
        private Expression ParseBinary(int level)
        {
            if (level == Levels.Length)
                return ParseUnary();
            Expression x = ParseBinary(level + 1);
            string op;
            while ((op = Match(Levels[level])) != null)
                x = new BinaryExpression(op, x, ParseBinary(level + 1));
            return x;
        }

        private Expression ParseUnary()
        {
            // ParseBinary reaches ParseUnary only below the power level, so signs bind tighter
            // than ^: -2^2 is (-2)^2 = 4. A leading + is dropped, and "--3" negates twice.
            if (Match("-") != null)
                return new NegateExpression(ParseUnary());
            if (Match("+") != null)
                return ParseUnary();
            return ParseAtom();
        }

        private Expression ParseAtom()
        {
            SkipSpaces();
            if (_pos >= _text.Length)
                throw SyntaxError("unexpected end of formula");
            char c = _text[_pos];
            if (c == '(')
            {
                _pos++;
                Expression x = ParseCompare();
                Expect(")");
                return x;
            }
            if (c == '"')
            {
                // A string runs to the next quote; a quote inside a string cannot be written.
                int end = _text.IndexOf('"', _pos + 1);
                if (end < 0)
                    throw SyntaxError("unterminated string");
                string s = _text.Substring(_pos + 1, end - _pos - 1);
                _pos = end + 1;
                return new Expression(s);
            }
            if (char.IsDigit(c) || c == '.')
            {
                int start = _pos;
                // Digits and dots are taken greedily and then checked as a whole by TryParse, so
                // "1.2.3" throws "bad number". A letter ends the number, so in "1e5" the "e5" is
                // left over and Parse rejects it.
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                    _pos++;
                double d;
                if (!double.TryParse(_text.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw SyntaxError("bad number");
                return new Expression(d);
            }
            if (char.IsLetter(c))
                return ParseCall();
            throw SyntaxError("unexpected '" + c + "'");
        }

        private Expression ParseCall()
        {
            int start = _pos;
            // A name is the letters, digits and underscores after a first letter. A name that is
            // not registered throws "Unknown function" with no position, even when no "(" follows
            // it.
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
                _pos++;
            string name = _text.Substring(start, _pos - start);
            FunctionDefinition fn;
            if (!_functions.TryGetValue(name, out fn))
                throw new FormatException("Unknown function: " + name);
            Expect("(");
            var parms = new List<Expression>();
            // A ")" straight after "(" gives an empty list, so F() passes zero arguments.
            // Otherwise each argument is a full comparison, and commas separate them.
            if (Match(")") == null)
            {
                do parms.Add(ParseCompare());
                while (Match(",") != null);
                Expect(")");
            }
            // The count is checked only after the closing parenthesis, so the message covers the
            // whole call, such as "3 given, 1 to 2 expected".
            if (parms.Count < fn.ParmMin || parms.Count > fn.ParmMax)
                throw new FormatException(string.Format("Wrong number of arguments for {0}: {1} given, {2} to {3} expected",
                    name, parms.Count, fn.ParmMin, fn.ParmMax));
            return new FunctionExpression(fn, parms);
        }

        private void SkipSpaces()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        /// <summary>Takes the first of the tokens that comes next, or returns null.</summary>
        private string Match(params string[] tokens)
        {
            SkipSpaces();
            foreach (string t in tokens)
            {
                if (string.CompareOrdinal(_text, _pos, t, 0, t.Length) == 0)
                {
                    _pos += t.Length;
                    return t;
                }
            }
            return null;
        }

        private void Expect(string token)
        {
            if (Match(token) == null)
                throw SyntaxError("'" + token + "' expected");
        }

        private FormatException SyntaxError(string what)
        {
            // _pos is zero-based and marks where the cursor stood when the error was found: "1+"
            // reports position 2.
            return new FormatException(string.Format("Syntax error at position {0}: {1}", _pos, what));
        }
    }
}
