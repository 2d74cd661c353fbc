/*
 * Static client helpers covering several jobs: detecting a stream's text encoding and wrapping the
 * stream in a reader, building localized error texts and file dialog filters, resolving language,
 * culture and country names, localizing prompts, reading a distance out of a JSON reply, and
 * evaluating calculated fields. The methods share no static state. CountryName falls back to
 * PascalToSpace, and both culture getters build their names through GetCultureNameFromLanguage.
 * Most returned text passes through Localization.lookup. GetCalculatedFieldValue reads and writes
 * LastValue, HasException and expr on the TableProperty it is given.
 */
using System;
using Torlatec.ClientTools.DataModel;
using Torlatec.Common;
using Torlatec.Common.Enums;
using System.Collections.Generic;
using Torlatec.Common.Utility;
using ZenmeTor.GeneralLedger;
using ZenmeTor.Service;
using Torlatec.DataModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using ZenmeTor.Plugin;
using Torlatec.Script;
using Torlatec.ClientTools;
using ZenmeTor.DebtorCreditor;

#nullable enable

namespace Torlatec.ClientTools.Util
{
    public static class UtilFunctions
    {
        /// <summary>
        /// Takes a single Read of up to 512 KB into a pooled buffer, so a stream that returns fewer
        /// bytes per call is judged on that first chunk only. Unicode is tested before UTF-8, and
        /// anything else yields null, leaving the choice to the caller.
        /// </summary>
        public static Encoding? FindEncoding(Stream fileStream)
        {
            var buffer = ReuseBuffer.Get(512 * 1024, 1) ?? new byte[512 * 1024];
            var read = fileStream.Read(buffer, 0, 512 * 1024);
            Encoding? fileCodePage;
            if (ANSICodePage.IsUnicode(buffer,0, read))
                fileCodePage = Encoding.Unicode;
            else if (ANSICodePage.IsUTF8(buffer, 0, read))
                fileCodePage = Encoding.UTF8;
            else
                fileCodePage = null;
            ReuseBuffer.ReleaseConditionel(buffer);
            // The buffer has gone back to the pool, and the stream is rewound so the caller starts
            // again from byte 0; the stream therefore has to be seekable.
            fileStream.Seek(0, SeekOrigin.Begin);
            return fileCodePage;
        }

        public static StreamReader? CreateStreamReader(Stream fileStream)
        {
            return CreateStreamReader(fileStream, null);
        }

        /// <summary>
        /// Unlike FindEncoding, this loops on Read until the 10 MB buffer is full or the stream
        /// ends, then picks Unicode, UTF-8 or forUnknown.
        /// </summary>
        public static StreamReader? CreateStreamReader(Stream fileStream, Encoding? forUnknown)
        {
            Encoding? fileCodePage;
            var buffer = ReuseBuffer.Get(10 * 1024 * 1024, 1) ?? new byte[10 * 1024 * 1024];

            // find encoding
            var read = 0;
            int n;
            while (read < buffer.Length && (n = fileStream.Read(buffer, read, buffer.Length - read)) > 0)
                read += n;
            if (ANSICodePage.IsUnicode(buffer, 0, read))
                fileCodePage = Encoding.Unicode;
            else if (ANSICodePage.IsUTF8(buffer, 0, read))
                fileCodePage = Encoding.UTF8;
            else
                fileCodePage = forUnknown;

            // In this branch the buffer itself, cut to the bytes read, backs the returned reader,
            // so it is handed over rather than released to the pool. A stream of exactly 10 MB
            // fills the buffer and takes the rewind path below instead.
            if (read < buffer.Length) // if atmost 10MB, then release filestream and return that part
            {
                fileStream.Dispose();
                var str = new UnistreamDisposable(buffer);
                str.setLength(read);
                return new StreamReader(str, fileCodePage);
            }

            // else readjust to byte[0]
            ReuseBuffer.ReleaseConditionel(buffer);
            fileStream.Seek(0, SeekOrigin.Begin);
            // For larger input the reader reads the original stream and may still switch encoding
            // if it finds a byte order mark at the start.
            return new StreamReader(fileStream, fileCodePage, true);
        }

        /// <summary>
        /// Returns the argument unchanged; IsInterned below does the same, and no string interning
        /// takes place.
        /// </summary>
        public static string? Intern(string? text)
        {
            return text;
        }

        public static string? IsInterned(string? text)
        {
            return text;
        }

        /// <summary>
        /// Builds a three-line message: the localized error code, the function name taken from the
        /// error, and the source text.
        /// </summary>
        public static string FormatError(ErrorCodes errorCode, StandardError stndError)
        {
            string? msg = stndError.message;
            string? inProperty = stndError.inProperty;
            // A message of the form Property;a;b;c becomes "lookup(a)=lookup(b), lookup(c)", which
            // needs at least four ';'-separated parts.
            if (msg?.IndexOf("Property;", StringComparison.Ordinal) == 0)
            {
                var arr = stndError.message!.Split(';');
                msg = string.Format("{0}={1}, {2}", Localization.lookup(arr[1]), Localization.lookup(arr[2]), Localization.lookup(arr[3]));
            }
            // Only for the referred-record delete error is the property that holds the reference
            // appended on its own line.
            if (msg != null && inProperty != null && errorCode == ErrorCodes.CouldNotDeleteRecordThatIsReferred)
                msg = $"{msg}\r\n{Localization.lookup("RefInProperty")}: {inProperty}";
            return $"{Localization.lookup("Error")}: {Localization.lookup(errorCode.ToString())}\r\n{Localization.lookup("Function")}"
                + $": {stndError.inFunction}\r\n{Localization.lookup("Source")}: {msg}";
        }

        /// <summary>
        /// Returns an open/save dialog filter made of description|pattern pairs. HTML yields two
        /// pairs, and any type not listed falls back to all files.
        /// </summary>
        public static string GetFilteredExtensions(FileextensionsTypes docType)
        {
            switch (docType)
            {
                case FileextensionsTypes.BMP:
                    return "Bitmap Image (.bmp)|*.bmp";
                case FileextensionsTypes.GIF:
                    return "Gif Image (.gif)|*.gif";
                case FileextensionsTypes.IEF:
                    return "Image File (.ief)|*ief";
                case FileextensionsTypes.JFIF:
                    return "JPEG Image (.jiff)|*.jiff";
                case FileextensionsTypes.JPEG:
                    return "JPEG Image |*.jpg; *.jpeg; *.jpe";
                case FileextensionsTypes.PNG:
                    return "PNG Image (.png)|*.png";
                case FileextensionsTypes.SVG:
                    return "SVG Image (.svg)|*.svg";
                case FileextensionsTypes.TIFF:
                    return "TIF Image |*.tif; *.tiff";
                case FileextensionsTypes.TXT:
                    return "Text Files (.txt)|*.txt";
                case FileextensionsTypes.PDF:
                    return "PDF Files (.pdf)|*.pdf";
                case FileextensionsTypes.DOC:
                    return "MS-Word (.doc)|*.doc";
                case FileextensionsTypes.DOCX:
                    return "MS-Word (.docx)|*.docx";
                case FileextensionsTypes.XLS:
                    return "MS-Excel (.xls)|*.xls";
                case FileextensionsTypes.XLSX:
                    return "MS-Excel (.xlsx)|*.xlsx";
                case FileextensionsTypes.HTML:
                    return "HTML Webpage(.htm)|*.htm|HTML Complete(.html)|*.html";
                case FileextensionsTypes.MHT:
                    return "Web Archive,Single File(.mht)|*.mht";
                case FileextensionsTypes.ODT:
                    return "Open Document Text (.odt)|*.odt";
                case FileextensionsTypes.XML:
                    return "Word XML Document (.xml)|*.xml";
                case FileextensionsTypes.ENUB:
                    return "Electronic Publication (.enub)|*.enub";
                case FileextensionsTypes.CSV:
                    return "Comma Sepearated Values (.csv)|*.csv";
                case FileextensionsTypes.MSG:
                    return "Microsoft Outlook (.msg)|*.msg";
                case FileextensionsTypes.EML:
                    return "Email Files (.eml)|*.eml";
                case FileextensionsTypes.ODS:
                    return "Open Document Spreadsheet (.ods)|*.ods";
                default:
                    return "All Files (.*)|*.*";
            }
        }

        /// <summary>
        /// Resolves in this order: the account's own language, then the language of its country,
        /// then the company's country. The company is fetched by the account's CompanyId only when
        /// none was passed in. A null account goes straight to Comp, and with no company the result
        /// is Language.Default.
        /// </summary>
        public static Language GetLanguage(DCAccount debtor, Company? Comp = null)
        {
            if (debtor != null)
            {
                if (debtor._Language != Language.Default)
                    return debtor._Language;
                else if (debtor._Country != CountryCode.Unknown)
                    return Country2Language.Convert(debtor._Country);
                else if (Comp == null)
                    Comp = Company.Get(debtor.CompanyId);
            }

            if (Comp != null)
                return Country2Language.Convert((CountryCode)Comp._Country);

            return Language.Default;
        }

        /// <summary>
        /// Returns null for Unknown or for a code with no enum name. A lookup result that is a
        /// different string instance is taken as the translation; otherwise the enum name is split
        /// into words, so a name such as SouthAfrica becomes "South Africa".
        /// </summary>
        public static string? CountryName(CountryCode Country)
        {
            if (Country == CountryCode.Unknown)
                return null;

            var name = AppEnums.Countries.ToString((int)Country);
            if (name == null)
                return null;

            var name2 = Localization.lookup(name);
            if (!ReferenceEquals(name2, name))
                return name2;

            return PascalToSpace(name);
        }

        public static CountryCode SetCountry(string? value, CountryCode OrgValue)
        {
            if (value == null)
                return OrgValue;

            // Spaces are stripped and the name is matched case-insensitively, so "south africa"
            // and "SouthAfrica" parse alike; null input or no match keeps OrgValue.
            if (Enum.TryParse<CountryCode>(value.Replace(" ", ""), true, out var newValue))
                return newValue;

            return OrgValue;
        }

        /// <summary>
        /// Language.Default, or a culture name the runtime rejects (its exception is swallowed),
        /// falls back to the thread's current culture. GetUICultureInfo differs only in falling
        /// back to CurrentUICulture.
        /// </summary>
        public static CultureInfo GetCultureInfo(Language language)
        {
            try
            {
                if (language != Language.Default)
                    return new CultureInfo(GetCultureNameFromLanguage(language));
            }
            catch { }
            return CultureInfo.CurrentCulture;
        }

        public static CultureInfo GetUICultureInfo(Language language)
        {
            try
            {
                if (language != Language.Default)
                    return new CultureInfo(GetCultureNameFromLanguage(language));
            }
            catch { }
            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Builds a culture name from the lowercased enum name. en gives en-001 and da gives da-DK.
        /// The four region variants are split at the underscore, so pt_br gives pt-BR when br
        /// parses as a CountryISOCode; a region that does not parse leaves just the language part.
        /// Every other language returns its bare lowercased name.
        /// </summary>
        private static string GetCultureNameFromLanguage(Language language)
        {
            var langStr = language.ToString().ToLower();
            string? countryStr = null;
            switch (language)
            {
                case Language.en:
                    countryStr = "001";
                    break;
                case Language.da:
                    countryStr = CountryISOCode.DK.ToString();
                    break;
                case Language.en_uk:
                case Language.en_us:
                case Language.en_au:
                case Language.pt_br:
                    var split = new StringSplit('_');
                    var arr = split.Split(langStr);
                    langStr = arr[0];
                    if (Enum.TryParse<CountryISOCode>(arr[1], true, out var countryIso))
                        countryStr = countryIso.ToString();
                    break;
            }
            if (!string.IsNullOrEmpty(countryStr))
                return string.Format("{0}-{1}", langStr, countryStr);
            return langStr;
        }

        /// <summary>
        /// Inserts a space before each capital after the first character, unless the output already
        /// ends in a space, and turns underscores into spaces. For example, UnitedKingdom gives
        /// count 1 and a length of 14: "United Kingdom".
        /// </summary>
        public static unsafe string? PascalToSpace(string str)
        {
            if (str == null || str.Length <= 1)
                return str;

            // Twice the input length bounds the output, since each input character adds at most
            // one space.
            var arr = stackalloc char[str.Length * 2];

            int count = 0;
            // Input character i lands at i + count once count spaces have been inserted before it;
            // index 0 is copied after the loop.
            for (int i = 1; i < str.Length; i++)
            {
                var c = str[i];
                if (c >= 'A' && c <= 'Z')
                {
                    if (arr[i + count - 1] != ' ')
                    {
                        arr[i + count] = ' ';
                        count++;
                    }
                }
                else if (c == '_')
                    c = ' ';

                arr[i + count] = c;
            }
            // When no capital caused a space, the input is returned as is, so a name whose only
            // separators are underscores comes back with its underscores intact.
            if (count == 0)
                return str;
            arr[0] = str[0];
            return new String(arr, 0, str.Length + count);
        }

        /// <summary>
        /// Both strings are localized first. When the parameter is longer than one character and
        /// {0} sits past index 3 of the text, a parameter starting with A–Z or a character above
        /// 128 is lowercased as a whole. After lookup, "Delete {0}?" with "Account" gives "Delete
        /// account?", while "{0} deleted" keeps the capital because {0} is at index 0.
        /// </summary>
        public static string? ToLowerConditional(string text, string? parameter)
        {
            if (text == null)
                return null;

            text = Localization.lookup(text);

            if (parameter == null)
                return text;

            parameter = Localization.lookup(parameter);

            if (parameter.Length > 1 && text.IndexOf("{0}") > 3)
            {
                var first = parameter[0];
                if ((first >= 'A' && first <= 'Z') || first > 128 /* non-ascii */)
                    parameter = parameter.ToLower();
            }
            return string.Format(text, parameter);
        }

        static public char GetDefaultDeLimiter()
        {
            // Uses the current culture's list separator when it is a single character, and a comma
            // otherwise.
            var sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            return (sep.Length != 1) ? ',' : sep[0];
        }

        public static string? LocalizePrompt(string userFieldPrompt)
        {
            if (userFieldPrompt == null)
                return null;
            if (!userFieldPrompt.StartsWith("@"))
                return userFieldPrompt;

            string? lbl = null;
            var truncated = userFieldPrompt.Remove(0, 1);
            var regex = new Regex(@"[^a-zA-Z0-9]");
            var nonWord = regex.Match(truncated);
            if (nonWord.Success)
            {
                var suffix = truncated.Substring(0, nonWord.Index);
                var remaining = truncated.Remove(0, nonWord.Index);
                lbl = Localization.lookup(suffix.Trim()) + remaining;
            }
            else
                lbl = Localization.lookup(truncated.Trim());
            return lbl;
        }

        /// <summary>
        /// Reads rows[0].elements[0].distance.value as an int, divides it by 1000 and rounds to the
        /// requested decimals, so 12345 with 1 decimal gives 12.3. A missing token makes the cast
        /// throw and 0 is returned; malformed JSON throws from Parse, which sits outside the try.
        /// </summary>
        public static double GetDistance(string content, int decimals)
        {
            var obj = JObject.Parse(content);
            int value = 0;
            try
            {
                value = (int)obj.SelectToken("rows[0].elements[0].distance.value");
                return Math.Round(value / 1000.0, decimals);
            }
            catch { return value; }
        }

        /// <summary>
        /// Evaluates a calculated field for the record in value, using the compiled result on def.
        /// An interpreted expressionStart is bound to the record as rec and read through the getter
        /// that matches the property type; otherwise the compiled method is called with the record.
        /// A non-zero or non-null result equal to def.LastValue returns the stored object itself,
        /// and a different one replaces LastValue; zero and MinValue results are never stored. With
        /// no compiled result, or a method path with a null record, the result is null.
        /// </summary>
        public static object GetCalculatedFieldValue(TableProperty def, object value, out bool evaluating)
        {
            if (def.expr is TorlatecCompileResult expr)
            {
                try
                {
                    if (expr.expr is expressionStart exprStr)
                    {
                        if (value != null)
                            exprStr.SetExtern("rec", value);
                        // evaluating is the caller's own variable, so it reads true while the
                        // expression runs and false once a value is returned or an exception is
                        // caught.
                        evaluating = true;
                        object Val;
                        var lastVal = def.LastValue;
                        switch (def._PropertyType)
                        {
                            case Torlatec.DataModel.CustomTypeCode.String:
                            case Torlatec.DataModel.CustomTypeCode.Enum:
                                var svalue = exprStr.sValue();
                                if (svalue != null)
                                {
                                    if ((lastVal as string) == svalue)
                                        Val = lastVal;
                                    else
                                        def.LastValue = Val = svalue;
                                }
                                else
                                    Val = null;
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Money:
                            case Torlatec.DataModel.CustomTypeCode.Double:
                            case Torlatec.DataModel.CustomTypeCode.Single:
                                // Money, Double and Single all come back as double on this path;
                                // zero is returned as IdObject.get(0.0) and leaves LastValue
                                // untouched.
                                var dvalue = exprStr.Value();
                                if (dvalue != 0)
                                {
                                    if (lastVal != null && (double)lastVal == dvalue)
                                        Val = lastVal;
                                    else
                                        def.LastValue = Val = IdObject.get(dvalue);
                                }
                                else
                                    Val = IdObject.get(0.0);
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Integer:
                                var ivalue = exprStr.IntValue();
                                if (ivalue != 0)
                                {
                                    if (lastVal != null && (long)lastVal == ivalue)
                                        Val = lastVal;
                                    else
                                        def.LastValue = Val = IdObject.get(ivalue);
                                }
                                else
                                    Val = IdObject.get(0L);
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Boolean:
                                Val = exprStr.Evaluate() ? IdObject.get(true) : IdObject.get(false);
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Date:
                            case Torlatec.DataModel.CustomTypeCode.DateTime:
                                var date = exprStr.dValue();
                                if (date != DateTime.MinValue)
                                {
                                    if (lastVal != null && (DateTime)lastVal == date)
                                        Val = lastVal;
                                    else
                                        def.LastValue = Val = IdObject.get(date);
                                }
                                else
                                    Val = IdObject.get(DateTime.MinValue);
                                break;
                            default:
                                // Any other property type is read as an integer.
                                Val = IdObject.get(exprStr.IntValue());
                                break;
                        }
                        evaluating = false;
                        return Val;
                    }
                    else if (value != null)
                    {
                        evaluating = false;
                        // On this path a value whose runtime type does not match its case is
                        // returned as ReturnValue gave it, and property types with no case below
                        // pass through untouched.
                        var Val = expr.method?.ReturnValue(value);
                        if (Val == null)
                            return null;

                        var lastVal = def.LastValue;
                        switch (def._PropertyType)
                        {
                            case Torlatec.DataModel.CustomTypeCode.String:
                            case Torlatec.DataModel.CustomTypeCode.Enum:
                                if ((lastVal as string) == (Val as string))
                                    Val = lastVal;
                                else
                                    def.LastValue = Val;
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Money:
                            case Torlatec.DataModel.CustomTypeCode.Double:
                                if (Val is double)
                                {
                                    var dVal = (double)Val;
                                    if (dVal != 0)
                                    {
                                        // NaN is turned into null instead of being cached.
                                        if (!double.IsNaN(dVal))
                                        {
                                            if (lastVal != null && (double)lastVal == dVal)
                                                Val = lastVal;
                                            else
                                                def.LastValue = Val;
                                        }
                                        else
                                            Val = null;
                                    }
                                    else
                                        Val = IdObject.get(0.0);
                                }
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Integer:
                                if (Val is long)
                                {
                                    var iVal = (long)Val;
                                    if (iVal != 0)
                                    {
                                        if (lastVal != null && (long)lastVal == iVal)
                                            Val = lastVal;
                                        else
                                            def.LastValue = Val;
                                    }
                                    else
                                        Val = IdObject.get(0L);
                                }
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Boolean:
                                if (Val is bool)
                                    Val = IdObject.get((bool)Val);
                                break;
                            case Torlatec.DataModel.CustomTypeCode.Date:
                            case Torlatec.DataModel.CustomTypeCode.DateTime:
                                if (Val is DateTime)
                                {
                                    var date = (DateTime)Val;
                                    if (date != DateTime.MinValue)
                                    {
                                        if (lastVal != null && (DateTime)lastVal == date)
                                            Val = lastVal;
                                        else
                                            def.LastValue = Val;
                                    }
                                    else
                                        Val = IdObject.get(DateTime.MinValue);
                                }
                                break;
                            // Unlike the expression path, Single is expected as a float here.
                            case Torlatec.DataModel.CustomTypeCode.Single:
                                if (Val is float)
                                {
                                    var fVal = (float)Val;
                                    if (fVal != 0)
                                    {
                                        if (lastVal != null && (float)lastVal == fVal)
                                            Val = lastVal;
                                        else
                                            def.LastValue = Val;
                                    }
                                    else
                                        Val = IdObject.get(0f);
                                }
                                break;
                        }
                        return Val;
                    }
                }
                catch
                {
                    evaluating = false;
                    // Once flagged, the property yields a per-type sentinel: the text "Exception",
                    // NaN, long.MaxValue, false or DateTime.MaxValue, and null for any other type.
                    def.HasException = true;
                    def.expr = null; // we need to compile during next get
                    switch (def._PropertyType)
                    {
                        case Torlatec.DataModel.CustomTypeCode.String:
                        case Torlatec.DataModel.CustomTypeCode.Enum:
                            return "Exception";
                        case Torlatec.DataModel.CustomTypeCode.Money:
                        case Torlatec.DataModel.CustomTypeCode.Double:
                            return double.NaN;
                        case Torlatec.DataModel.CustomTypeCode.Integer:
                            return long.MaxValue;
                        case Torlatec.DataModel.CustomTypeCode.Boolean:
                            return IdObject.get(false);
                        case Torlatec.DataModel.CustomTypeCode.Date:
                        case Torlatec.DataModel.CustomTypeCode.DateTime:
                            return DateTime.MaxValue;
                        case Torlatec.DataModel.CustomTypeCode.Single:
                            return float.NaN;
                        default:
                            return null;
                    }
                }
            }

            evaluating = false;
            return null;
        }
    }
}
