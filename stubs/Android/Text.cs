// Stand-in for the Android host: Html.FromHtml (HTML to plain text with line breaks) and key listeners.
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => new Spanned(ToText(source));

        static string ToText(string html)
        {
            var text = Regex.Replace(html, @"<(head|style|script|title)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|li|h\d|tr)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = Regex.Replace(WebUtility.HtmlDecode(text), @" *\n *", "\n");
            // Runs of line breaks collapse to one here, whereas Android's FromHtml leaves a blank
            // line between paragraphs.
            return Regex.Replace(text, @"\n{2,}", "\n").Trim();
        }

        sealed class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string text;

            internal Spanned(string text)
            {
                this.text = text;
            }

            public override string ToString() => text;
        }
    }
}

namespace Android.Text.Method
{
    public interface IKeyListener
    {
    }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        protected internal virtual char[] GetAcceptedChars() => "0123456789".ToCharArray();
    }
}
