/*
 * Registers boolean functions with the calculation engine. Each handler gets its arguments as a
 * list of expressions and converts or evaluates them itself.
 */
using System.Collections.Generic;

namespace CalcFunctions
{
    internal static class LogicalFunctions
    {
        public static void RegisterLogicalFunctions(Common.Util.CalcEngine.CalcEngine c)
        {
            c.RegisterFunction("AND", 1, int.MaxValue, And);
            c.RegisterFunction("OR", 1, int.MaxValue, Or);
            c.RegisterFunction("NOT", 1, Not);
            c.RegisterFunction("IF", 3, If);
            c.RegisterFunction("TRUE", 0, True);
            c.RegisterFunction("FALSE", 0, False);
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, the remaining expressions are not converted to bool
        /// once b becomes false. An empty list returns true.
        /// </summary>
        private static object And(List<Common.Util.CalcEngine.Expression> p)
        {
            bool b = true;

            foreach (var e in p)
            {
                b = b && (bool)e; // may throw
            }
            return b;
        }

        /// <summary>
        /// Works like And in reverse: once b becomes true, || skips the conversion of the later
        /// expressions.
        /// </summary>
        private static object Or(List<Common.Util.CalcEngine.Expression> p)
        {
            bool b = false;

            foreach (var e in p)
            {
                b = b || (bool)e; // may throw
            }
            return b;
        }

        private static object Not(List<Common.Util.CalcEngine.Expression> p)
        {
            return !(bool)p[0]; // may throw
        }

        private static object If(List<Common.Util.CalcEngine.Expression> p)
        {
            // Only the chosen branch is evaluated, so an error in the other branch never surfaces.
            return (bool)p[0] ? p[1].Evaluate() : p[2].Evaluate(); // may throw
        }

        private static object True(List<Common.Util.CalcEngine.Expression> p)
        {
            return true;
        }

        private static object False(List<Common.Util.CalcEngine.Expression> p)
        {
            return false;
        }
    }
}
