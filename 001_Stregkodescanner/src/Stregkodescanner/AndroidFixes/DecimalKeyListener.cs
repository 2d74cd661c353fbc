/*
 * Limits typed input to the digits, a minus sign and the decimal separator of the current ICU
 * locale, which is looked up again on each request.
 */
using Android.Text.Method;
using Android.Icu.Text;

namespace Stregkodescanner.AndroidFixes
{
    class DecimalKeyListener : DigitsKeyListener
    {
        protected override char[] GetAcceptedChars()
        {
            return new[]
            {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-',
            new DecimalFormatSymbols().DecimalSeparator
        };
        }

        public int GetInputType()
        {
            return 0x0002 | 0x0010;
        }

    }
}
