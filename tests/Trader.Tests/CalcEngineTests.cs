/*
 * Checks that CalcEngine evaluates logical, string and statistical functions. It checks that IF
 * evaluates only the branch it takes and AND and OR only the arguments they need. It also checks
 * that the FormatException Parse throws for a bad formula names the fault.
 */
using System;
using Common.Util.CalcEngine;
using Xunit;

namespace Trader.Tests
{
    public class CalcEngineTests
    {
        private readonly CalcEngine _engine = new CalcEngine();

        [Fact]
        public void EvaluatesLogicalAndStatisticalFunctions()
        {
            // AND is true only if "a"="A" is true, so string equality here ignores case;
            // SUM(1,2,3)*2 then gives 12.
            Assert.Equal(12.0, _engine.Evaluate("IF(AND(1<2, \"a\"=\"A\"), SUM(1,2,3)*2, 0)"));
            // -2^2 gives 4, so unary minus binds tighter than ^; 4 + 7 gives 11 before & joins it
            // to "x", so & binds looser than +.
            Assert.Equal("x11", _engine.Evaluate("\"x\" & -2^2 + 7"));
            // Mean 3, squared deviations 1 + 1 = 2, divided by n − 1 = 1 gives 2: the sample
            // variance, under a lower-case name.
            Assert.Equal(2.0, _engine.Evaluate("var(2, 4)"));
        }

        [Fact]
        public void IfAndOrEvaluateOnlyWhatTheyNeed()
        {
            // The branch and the arguments that are not taken would throw if evaluated.
            Assert.Equal(1.0, _engine.Evaluate("IF(TRUE(), 1, NOT(\"x\"))"));
            Assert.Equal(false, _engine.Evaluate("AND(FALSE(), \"x\")"));
            Assert.Equal(true, _engine.Evaluate("OR(1, \"x\")"));
        }

        [Theory]
        [InlineData("FOO(1)", "Unknown function")]
        [InlineData("IF(1, 2)", "Wrong number of arguments for IF")]
        [InlineData("NOT()", "Wrong number of arguments for NOT")]
        [InlineData("(1 + 2", "Syntax error")]
        [InlineData("1 + * 2", "Syntax error")]
        public void ParseErrorsSayWhich(string formula, string message)
        {
            var e = Assert.Throws<FormatException>(() => _engine.Parse(formula));
            Assert.Contains(message, e.Message);
        }

        [Fact]
        public void AValueThatIsNoBoolThrows()
        {
            Assert.Throws<InvalidCastException>(() => _engine.Evaluate("NOT(\"maybe\")"));
        }
    }
}
