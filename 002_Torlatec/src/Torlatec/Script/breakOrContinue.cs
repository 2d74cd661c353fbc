/*
 * Implements break and continue. Any accessor raises DoBreak on the Jump given at construction and
 * records which of the two it is. The value read back is true, 1 or "1" for continue, and false, 0
 * or null for break.
 */
using System.Text;
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.Script
{
    public class BreakOrContinue : expression
    {
        private readonly bool cont;
        private readonly Jump codeJump;

        public BreakOrContinue(Operator opr, Jump codeJump)
        {
            cont = opr == Operator.CONTINUE;
            this.codeJump = codeJump;
        }

        public bool Evaluate()
        {
            codeJump.DoBreak = true;
            codeJump.breakType = cont ? JumpType.Continue : JumpType.Break;
            return cont;
        }

        public ValueType expType
        {
            get { return ValueType.Double; }
        }

        public long IntValue()
        {
            return Evaluate() ? 1 : 0;
        }

        public double Value()
        {
            return Evaluate() ? 1d : 0d;
        }

        public string sValue()
        {
            return Evaluate() ? "1" : null;
        }

        public System.DateTime dValue()
        {
            // Continue reads as the current UTC time and break as DateTime.MinValue, matching the
            // true and false readings of other date accessors.
            return Evaluate() ? System.DateTime.UtcNow : System.DateTime.MinValue;
        }

        public StringBuilder ToString(StringBuilder s, int space)
        {
            expressionFormat.ConditionalAppendLine(s);
            return expressionFormat.AppendLine(s, cont ? "continue;" : "break;", space);
        }
    }
}
