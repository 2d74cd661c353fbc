/*
 * Prints a for loop back as script text. The loop's parts are held by loopExpression; this type
 * writes the header "for (init; (compare); step" and then hands the body to ToStringBody.
 */
using System.Text;

namespace Torlatec.Script
{
    public class ForExpression : loopExpression, expression
    {
        public ForExpression(expression init, expression compare, expression step, expression body, Jump codeJump) :
            base(init, compare, step, body, codeJump)
        {
        }
        public StringBuilder ToString(StringBuilder s, int space)
        {
            expressionFormat.Append(s, "for (", space);
            // When init is missing, a separator is still written, so the header keeps the same
            // shape.
            if (init != null)
                init.ToString(s, 0).Append("; (");
            else
                s.Append(" ; (");
            this.compare.ToString(s, 0);
            s.Append("); ");
            if (this.step != null)
                step.ToString(s, 0);
            return base.ToStringBody(s, space);
        }
    }
}
