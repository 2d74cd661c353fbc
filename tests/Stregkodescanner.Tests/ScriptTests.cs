/*
 * Script text is compiled with parse, which returns null on a syntax error and leaves the error
 * type and position in px. The expression is read with the accessor for the requested ValueType,
 * or, for record scripts, evaluated against an object. Each test builds a new TorlatecScript.
 */
using Torlatec.ClientTools.DataModel;
using Torlatec.Script;
using ValueType = Torlatec.Script.ValueType;
using ZenmeTor.Plugin;
using Xunit;

namespace Stregkodescanner.Tests
{
    public class ScriptTests
    {
        [Fact]
        public void ArithmeticAndStringExpressionsEvaluate()
        {
            var script = new TorlatecScript(false);
            // Multiplication binds first: 3 × 4 = 12, plus 2 gives 14.
            Assert.Equal(14, script.parse("2 + 3 * 4", ValueType.Int).expr.IntValue());
            Assert.Equal("abcd", script.parse("\"ab\" + \"cd\"", ValueType.String).expr.sValue());
            // After the declaration, the value of the last expression is returned: −2 × 3 = −6.
            Assert.Equal(-6, script.parse("double a = -2; a*3", ValueType.Double).expr.Value());
            Assert.Equal(new DateTime(1900, 1, 2), script.parse("Debug.Log(86400)", ValueType.Date).expr.dValue());
        }

        [Fact]
        public void MathFunctionsKeepTheFraction()
        {
            var script = new TorlatecScript(false);
            Assert.Equal(2, script.parse("Math.Truncate(2.3)", ValueType.Double).expr.Value());
            // Compared to 9 decimal places, since 2.3 − 2 is not exactly 0.3 in binary floating
            // point.
            Assert.Equal(0.3, script.parse("Math.Fraction(2.3)", ValueType.Double).expr.Value(), 9);
            Assert.Equal(2.828427125, script.parse("Math.Sqrt(2) * 2", ValueType.Double).expr.Value(), 9);
        }

        [Fact]
        public void ScriptOverRecordFieldsSetsRecord()
        {
            // RecordType is set before parse, so rec resolves to the fields of DebtorClient, and
            // Evaluate then writes into the debtor passed in.
            var script = new TorlatecScript(false) { RecordType = typeof(DebtorClient) };
            var compiled = script.parse("rec.Name = \"Kunde \" + rec.Account;", ValueType.Int);
            var debtor = new DebtorClient { Account = "1001" };
            compiled.Evaluate(debtor, null);
            Assert.Equal("Kunde 1001", debtor.Name);
        }

        [Fact]
        public void ScriptWithSyntaxErrorIsReported()
        {
            var script = new TorlatecScript(false);
            Assert.Null(script.parse("int a;\na = (1 + 2;", ValueType.Int));
            Assert.Equal(CompileError.RightParenthesisExpected, script.px.ErrorType);
            script.px.ErrorPos(out var line, out var col);
            // The missing parenthesis is on the second line, after the \n.
            Assert.Equal(2, line);

            // A function that fails to parse leaves no locals behind for the next script.
            Assert.Null(script.parse("function int f(double b) { return b +; }", ValueType.Int));
            // b is declared fresh as int, so 3.5 is stored as 3. The double parameter b of the
            // failed function would have kept 3.5.
            Assert.Equal(3, script.parse("int b; b = 3.5; b", ValueType.Double).expr.Value());
        }
    }
}
