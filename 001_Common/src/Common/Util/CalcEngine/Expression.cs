using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Util.CalcEngine
{
    /// <summary>
    /// A parsed formula node. The base class holds a constant (number, string or bool); the
    /// subclasses below compute theirs when evaluated.
    /// </summary>
    public class Expression
    {
        private readonly object _value;

        internal Expression(object value)
        {
            _value = value;
        }

        public virtual object Evaluate()
        {
            return _value;
        }

        /// <summary>
        /// Evaluates and converts to bool: a bool as it is, a number as non-zero, "TRUE" or
        /// "FALSE" by text; anything else throws InvalidCastException.
        /// </summary>
        public static explicit operator bool(Expression x)
        {
            object v = x.Evaluate();
            if (v is bool) return (bool)v;
            if (v is double) return (double)v != 0;
            bool b;
            if (v is string && bool.TryParse((string)v, out b)) return b;
            throw new InvalidCastException(string.Format("Cannot convert '{0}' to a boolean", v));
        }

        /// <summary>
        /// Evaluates and converts to a number: a bool is 1 or 0, a string must read as a number.
        /// </summary>
        public static explicit operator double(Expression x)
        {
            return ToDouble(x.Evaluate());
        }

        internal static double ToDouble(object v)
        {
            if (v is double) return (double)v;
            if (v is bool) return (bool)v ? 1 : 0;
            double d;
            if (v is string && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            throw new InvalidCastException(string.Format("Cannot convert '{0}' to a number", v));
        }

        internal static string ToText(object v)
        {
            if (v is bool) return (bool)v ? "TRUE" : "FALSE";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Unary minus.</summary>
    internal class NegateExpression : Expression
    {
        private readonly Expression _operand;

        public NegateExpression(Expression operand) : base(null)
        {
            _operand = operand;
        }

        public override object Evaluate()
        {
            return -(double)_operand;
        }
    }

    /// <summary>An operator between two operands: arithmetic, text join or comparison.</summary>
    internal class BinaryExpression : Expression
    {
        private readonly string _op;
        private readonly Expression _left, _right;

        public BinaryExpression(string op, Expression left, Expression right) : base(null)
        {
            _op = op;
            _left = left;
            _right = right;
        }

        public override object Evaluate()
        {
            switch (_op)
            {
                case "+": return (double)_left + (double)_right;
                case "-": return (double)_left - (double)_right;
                case "*": return (double)_left * (double)_right;
                case "/": return (double)_left / (double)_right;
                case "^": return Math.Pow((double)_left, (double)_right);
                case "&": return ToText(_left.Evaluate()) + ToText(_right.Evaluate());
            }
            int c = Compare(_left.Evaluate(), _right.Evaluate());
            switch (_op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                default: return c >= 0;
            }
        }

        /// <summary>Two strings compare as text, ignoring case; anything else as numbers.</summary>
        private static int Compare(object a, object b)
        {
            if (a is string && b is string)
                return string.Compare((string)a, (string)b, StringComparison.OrdinalIgnoreCase);
            return ToDouble(a).CompareTo(ToDouble(b));
        }
    }

    /// <summary>A call of a registered function; its arguments go to it unevaluated.</summary>
    internal class FunctionExpression : Expression
    {
        private readonly FunctionDefinition _fn;
        private readonly List<Expression> _parms;

        public FunctionExpression(FunctionDefinition fn, List<Expression> parms) : base(null)
        {
            _fn = fn;
            _parms = parms;
        }

        public override object Evaluate()
        {
            return _fn.Function(_parms);
        }
    }
}
