/*
 * Holds plain data classes for company records (addresses, company form, contact details,
 * lifetimes, participants and more) and a binary form for a few of them. CompanyInfo writes a flag
 * byte, the vat string, and then only the parts that are present, each through its own
 * saveFields/loadFields pair; each pair must read in exactly the order it writes. Localization is
 * a process-wide cache of per-language string tables loaded from embedded text resources.
 * SetLocalizationStrings must run first: it allocates the cache and picks the default table and
 * the English fallback. Lookups then try user labels, the language's own table, a base language
 * table and finally English, and return the key itself when nothing matches.
 */
using System;
using System.Collections.Generic;
using Torlatec.DataModel;
using Newtonsoft.Json;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using Torlatec.Common;
using System.Linq;
using Torlatec.ClientTools.Util;

namespace Torlatec.ClientTools
{
    /// <summary>
    /// Address record whose binary form holds only the ten address strings (street through
    /// cityname) and the country as one byte; altcityname, coname, freetext, municode, muniname,
    /// mailbox and countrycode are not streamed and come back null after loadFields.
    /// </summary>
    public class AddressCompany
    {
        public string street { get; set; }
        public string streetcode { get; set; }
        public string numberfrom { get; set; }
        public string numberto { get; set; }
        public string letterfrom { get; set; }
        public string letterto { get; set; }
        public string floor { get; set; }
        public string door { get; set; }
        public string zipcode { get; set; }
        public string cityname { get; set; }
        public string altcityname { get; set; }

        /// <summary>
        /// Reads and writes the _Country field directly, so saveFields can fill it in through
        /// TryParse's out parameter.
        /// </summary>
        public CountryCode Country
        {
            get
            {
                return _Country;
            }
            set
            {
                _Country = value;
            }
        }
        CountryCode _Country;
        public string coname { get; set; }
        public string freetext { get; set; }
        public string municode { get; set; }
        public string muniname { get; set; }
        public string mailbox { get; set; }
        public string countrycode { get; set; }

        /// <summary>
        /// Writes ten strings and then one country byte, in the exact order loadFields reads them
        /// back; any change here must be mirrored there.
        /// </summary>
        public void saveFields(CustomWriter w)
        {
            Streaming.writeString(street, w);
            Streaming.writeString(streetcode, w);
            Streaming.writeString(numberfrom, w);
            Streaming.writeString(numberto, w);
            Streaming.writeString(letterfrom, w);
            Streaming.writeString(letterto, w);
            Streaming.writeString(floor, w);
            Streaming.writeString(door, w);
            Streaming.writeString(zipcode, w);
            Streaming.writeString(cityname, w);

            // When no country enum is set but a textual code exists, the code is parsed
            // case-insensitively into the enum before writing. This fills Country on the object
            // itself, as a side effect of saving; a failed parse leaves it at 0.
            if (Country == 0 && countrycode != null)
                System.Enum.TryParse(countrycode, ignoreCase: true, out _Country);
            w.write((byte)Country);
        }

        /// <summary>
        /// Mirror of saveFields: ten strings, then the country byte cast back to CountryCode.
        /// </summary>
        public void loadFields(CustomReader r)
        {
            street = r.readString();
            streetcode = r.readString();
            numberfrom = r.readString();
            numberto = r.readString();
            letterfrom = r.readString();
            letterto = r.readString();
            floor = r.readString();
            door = r.readString();
            zipcode = r.readString();
            cityname = r.readString();
            _Country = (CountryCode)r.readByte();
        }

        /// <summary>
        /// Plain concatenation, so null parts become empty; with both null the result is a single
        /// space.
        /// </summary>
        public string ZipCity
        {
            get
            {
                return zipcode + " " + cityname;
            }
        }

        /// <summary>
        /// Number, letter, floor and door are appended only when numberfrom is non-empty. Example:
        /// street "Main", numberfrom "12", letterfrom "B", floor "3", door "tv" gives "Main 12B,
        /// 3tv". With numberfrom empty the result is just "Main", even if a floor is set.
        /// </summary>
        public string CompleteStreet
        {
            get
            {
                string complete;
                if (!string.IsNullOrEmpty(this.numberfrom))
                {
                    complete = this.street + " " + this.numberfrom + this.letterfrom;
                    if (!string.IsNullOrEmpty(this.floor))
                        complete += ", " + floor + door;
                }
                else
                    complete = this.street;
                return complete;
            }
        }
    }

    /// <summary>
    /// Company form with its own three-string binary form, written and read in the order code,
    /// description, longdescription.
    /// </summary>
    public class Companyform
    {
        public string code { get; set; }
        public string description { get; set; }
        public string longdescription { get; set; }


        public void saveFields(CustomWriter w)
        {
            Streaming.writeString(code, w);
            Streaming.writeString(description, w);
            Streaming.writeString(longdescription, w);
        }

        public void loadFields(CustomReader r)
        {
            code = r.readString();
            description = r.readString();
            longdescription = r.readString();
        }

    }
    public class Companystatus
    {
        public string text { get; set; }
        public string start { get; set; }

    }
    /// <summary>
    /// Contact strings streamed in the order email, www, phone, fax by both methods.
    /// </summary>
    public class ContactCVR
    {
        public string email { get; set; }
        public string www { get; set; }
        public string phone { get; set; }
        public string fax { get; set; }

        public void saveFields(CustomWriter w)
        {
            Streaming.writeString(email, w);
            Streaming.writeString(www, w);
            Streaming.writeString(phone, w);
            Streaming.writeString(fax, w);
        }

        public void loadFields(CustomReader r)
        {
            email = r.readString();
            www = r.readString();
            phone = r.readString();
            fax = r.readString();
        }
    }
    public class Status
    {
        public string code { get; set; }
        public string creditcode { get; set; }
        public string start { get; set; }
        public string end { get; set; }
    }
    public class Industrycode
    {
        public string code { get; set; }
        public string text { get; set; }
    }
    /// <summary>
    /// Lifetime entry streamed as four strings in the order start, end, name, adprotected.
    /// </summary>
    public class Life
    {

        public string start { get; set; }
        public string end { get; set; }
        public string name { get; set; }
        public string adprotected { get; set; }


        public void saveFields(CustomWriter w)
        {
            Streaming.writeString(start, w);
            Streaming.writeString(end, w);
            Streaming.writeString(name, w);
            Streaming.writeString(adprotected, w);
        }

        public void loadFields(CustomReader r)
        {
            start = r.readString();
            end = r.readString();
            name = r.readString();
            adprotected = r.readString();
        }

    }
    public class Period
    {
        public string start { get; set; }
        public string end { get; set; }
    }

    public class First
    {
        public string start { get; set; }
        public string end { get; set; }
    }

    /// <summary>
    /// Plain data only; none of these nested accounting, capital or employment types has a binary
    /// form in this file.
    /// </summary>
    public class Accounting
    {
        public Period period { get; set; }
        public First first { get; set; }
        public string revision { get; set; }
        public List<object> documents { get; set; }
        public List<object> tax { get; set; }
    }
    public class Capital
    {

        public string capital { get; set; }
        public string currency { get; set; }
        public string partial { get; set; }
        public string ipo { get; set; }
    }

    public class Shareholder
    {
        public string below_5_percent { get; set; }
        public string @public { get; set; }
    }


    public class Modes
    {
        public string legislation_money_laundering { get; set; }
        public string social_economic { get; set; }
        public string government { get; set; }
    }

    public class Info
    {
        public string articles_of_association { get; set; }
        public string purpose { get; set; }
        public string bind { get; set; }
        public Modes modes { get; set; }
    }

    public class Year
    {
        public string intervalAmountEmployees { get; set; }
        public string amountEmployeesLow { get; set; }
        public string amountEmployeesHigh { get; set; }
        public string year { get; set; }
    }

    public class Employment
    {
        public Year year { get; set; }
    }


    public class Life2
    {
        public string name { get; set; }
        public string profession { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string adprotected { get; set; }
    }
    public class Life3
    {
        public string start { get; set; }
        public object end { get; set; }
        public string title { get; set; }
        public string owner_percent { get; set; }
        public string owner_voting_percent { get; set; }
    }
    public class Companyform2
    {
        public string code { get; set; }
        public string description { get; set; }
        public string longdescription { get; set; }
    }

    public class Companystatus2
    {
        public string text { get; set; }
        public string start { get; set; }

    }

    /// <summary>
    /// Participant entry holding its own address, lifetime, roles and company data; it is not part
    /// of CompanyInfo's binary form.
    /// </summary>
    public class Participant
    {
        public string participantnumber { get; set; }
        public AddressCompany address { get; set; }
        public Life2 life { get; set; }
        public string participant { get; set; }
        public List<Role> roles { get; set; }
        public string vat { get; set; }
        public Companyform2 companyform { get; set; }
        public Companystatus2 companystatus { get; set; }
        public string company { get; set; }
    }

    public class Role
    {
        public string type { get; set; }
        public Life3 life { get; set; }
    }

    /// <summary>
    /// Streamable company entry whose binary form covers only vat, address, companyform, life,
    /// contact and Address2. CompanyId, Rights, Name and every other property are not written and
    /// are left untouched by loadFields.
    /// </summary>
    public class CompanyInfo : TorlatecStreamableEntity
    {
        /// <summary>
        /// Set when the class is used as an entry of the session's open-company list.
        /// </summary>
        public int CompanyId { get; set; }
        public long Rights { get; set; }
        public string Name { get; set; }

        public string vat { get; set; }
        public AddressCompany address { get; set; }
        public Companyform companyform { get; set; }
        public Companystatus companystatus { get; set; }
        public ContactCVR contact { get; set; }
        public Status status { get; set; }
        public Industrycode industrycode { get; set; }
        public Life life { get; set; }
        public Accounting accounting { get; set; }
        public Capital capital { get; set; }
        public Shareholder shareholder { get; set; }
        public Info info { get; set; }
        public List<object> secondarynames { get; set; }
        public List<object> industrycodes { get; set; }
        public List<string> subsidiaries { get; set; }
        public List<Employment> employment { get; set; }
        public AddressCompany Address2 { get; set; }
        public List<Participant> participants { get; set; }

        /// <summary>
        /// The format version is 1 whatever the client API version, and loadFields accepts only
        /// that version.
        /// </summary>
        public int Version(Int32 ClientAPIVersion) { return 1; }
        /// <summary>
        /// Fixed class identifier for this streamable type.
        /// </summary>
        public Int32 ClassId() { return 449; }

        /// <summary>
        /// Reads a flag byte, then vat, then each optional part whose bit is set, in bit order 1,
        /// 2, 4, 8, 16. A part whose bit is clear is left as it was before the call, not reset to
        /// null.
        /// </summary>
        public void loadFields(CustomReader r, Int32 SavedWithVersion)
        {
            // Any other saved version is handed to VersionException.Exit before a single byte is
            // read.
            if (SavedWithVersion != 1)
                VersionException.Exit(this, SavedWithVersion);

            var FieldDefinition = r.readByte();
            vat = r.readString();
            if ((FieldDefinition & 1) > 0)
            {
                address = new AddressCompany();
                address.loadFields(r);
            }
            if ((FieldDefinition & 2) > 0)
            {
                companyform = new Companyform();
                companyform.loadFields(r);
            }
            if ((FieldDefinition & 4) > 0)
            {
                life = new Life();
                life.loadFields(r);
            }
            if ((FieldDefinition & 8) > 0)
            {
                contact = new ContactCVR();
                contact.loadFields(r);
            }
            if ((FieldDefinition & 16) > 0)
            {
                Address2 = new AddressCompany();
                Address2.loadFields(r);
            }
        }

        /// <summary>
        /// Builds a bit mask of the non-null parts, writes it, writes vat, and then writes each
        /// present part in the same bit order loadFields reads. Example: with only address and
        /// contact set the mask is 1 + 8 = 9, so the output is the byte 9, vat, the address fields
        /// and the contact fields.
        /// </summary>
        public void saveFields(CustomWriter w, Int32 SaveVersion)
        {
            int FieldDefinition = 0;
            if (address != null)
                FieldDefinition += 1;
            if (companyform != null)
                FieldDefinition += 2;
            if (life != null)
                FieldDefinition += 4;
            if (contact != null)
                FieldDefinition += 8;
            if (Address2 != null)
                FieldDefinition += 16;

            // The mask fits in one byte because the five flags add up to at most 31.
            w.write((byte)FieldDefinition);
            Streaming.writeString(vat, w);
            if ((FieldDefinition & 1) > 0)
                address.saveFields(w);
            if ((FieldDefinition & 2) > 0)
                companyform.saveFields(w);
            if ((FieldDefinition & 4) > 0)
                life.saveFields(w);
            if ((FieldDefinition & 8) > 0)
                contact.saveFields(w);
            if ((FieldDefinition & 16) > 0)
                Address2.saveFields(w);
        }
    }

    /// <summary>
    /// Per-language string tables, cached in a static array indexed by the Language enum value. A
    /// language is loaded lazily the first time it is requested, and derived tables can fall back
    /// to a base language table and to English.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Cache of loaded tables with 28 slots, allocated by the first SetLocalizationStrings
        /// call; any lookup before that fails on the null array. Slot 0 is also overwritten with
        /// the current default table.
        /// </summary>
        static Localization[] languages;
        public static Torlatec.Common.Language LanguageCode;
        public static Torlatec.Common.Language InititalLanguageCode;

        /// <summary>
        /// Loaded key/text table. Wrapper instances created through the public constructor share
        /// this same dictionary with the cached instance.
        /// </summary>
        public readonly Dictionary<string, string> LanDict;
        public readonly Torlatec.Common.Language language;

        /// <summary>
        /// Table consulted when a key is missing here; only its LanDict is searched, not its user
        /// labels.
        /// </summary>
        private readonly Localization BaseLanguage;

        /// <summary>
        /// Per-thread localization that GetLocalization(Language) prefers when the language
        /// matches, so a thread can carry its own user labels.
        /// </summary>
        [ThreadStatic]
        static Localization ThreadLanguage;

        /// <summary>
        /// Current default table, used by the static lookup and by AddLabelOnCurrent. It is also
        /// the source of the shared key strings in ReadLocalizeFile.
        /// </summary>
        static Localization LocalizationStrings;
        /// <summary>
        /// English fallback used by _Lookup and _getLocalization; until English is resolved it
        /// holds the first table that was loaded.
        /// </summary>
        static Localization Eng;

        const string seperator = "===";

        private Dictionary<string, string> UserLanDict;

        /// <summary>
        /// Keys are compared through StringNoCaseCompare, so labels are matched regardless of case.
        /// </summary>
        public static Dictionary<string, string> CreateLanguageDictionary(int Capacity = 0)
        {
            return new Dictionary<string, string>(Capacity, StringNoCaseCompare.GetCompare());
        }

        public static void SetLocalizationStrings(string languageCode)
        {
            SetLocalizationStrings(languageCode, null);
        }

        /// <summary>
        /// Picks the default language and loads its table. Name, when given and different from the
        /// code, is tried first as an enum name; otherwise the normalized code is used, and English
        /// is used if that also fails to parse.
        /// </summary>
        public static void SetLocalizationStrings(string languageCode, string Name)
        {
            bool setDefaultValues = false;
            // Only the first call allocates the cache and later records the initial default; a
            // null code on that call means "en".
            if (languages == null)
            {
                languages = new Localization[28];

                setDefaultValues = true;
                if (languageCode == null)
                    languageCode = "en";
            }
            else
            {
                // On later calls a null code leaves everything unchanged.
                if (languageCode == null)
                    return;
            }
            languageCode = CheckLanguageCode(languageCode);

            Torlatec.Common.Language Lan = Torlatec.Common.Language.Default;
            // A hyphenated Name is turned into the enum's underscore form before parsing, for
            // example "en-sg" becomes "en_sg".
            if ((Name != null) && (languageCode != Name))
            {
                Name = Name.Replace('-', '_');
                if (!Enum.TryParse(Name, true, out Lan))
                    Lan = Torlatec.Common.Language.Default;
            }
            if ((Lan == Torlatec.Common.Language.Default) && !Enum.TryParse(languageCode, true, out Lan))
                Lan = Torlatec.Common.Language.en;

            LanguageCode = Lan;
            var loc = _getLocalization(Lan);
            // _getLocalization already falls back to Eng, so this branch runs only when no English
            // table exists either; it then forces English as the current code.
            if (loc == null)
            {
                var l = (int)Torlatec.Common.Language.en;
                Lan = (Torlatec.Common.Language)l;
                LanguageCode = (Torlatec.Common.Language)l;
                loc = _getLocalization(Torlatec.Common.Language.en);
            }
            // Eng is resolved explicitly, because during loading the private constructor may have
            // set it to whichever table loaded first.
            if (Lan != Torlatec.Common.Language.en)
                Eng = _getLocalization(Torlatec.Common.Language.en);
            else
                Eng = loc;

            // Only the first call sets the initial language, fills slot 0 and the default table,
            // and calls AppEnums.Init with false; later calls change LanguageCode and Eng only.
            if (setDefaultValues)
            {
                InititalLanguageCode = Lan;
                languages[0] = loc;
                languages[0] = LocalizationStrings = loc;
                AppEnums.Init(false, Lan);
            }
        }

        /// <summary>
        /// Maps alternate codes to the codes the tables use: "no", "nn" and "nob" become "nb", "se"
        /// becomes "sv", any casing of "is" becomes "Is", and en-my, en-au, en-nz and en-in become
        /// "en_sg". All other codes pass through unchanged.
        /// </summary>
        public static string CheckLanguageCode(string languageCode)
        {
            if (String.Compare(languageCode, "no", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(languageCode, "nn", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(languageCode, "nob", StringComparison.OrdinalIgnoreCase) == 0)
                languageCode = "nb";
            else if (String.Compare(languageCode, "se", StringComparison.OrdinalIgnoreCase) == 0)
                languageCode = "sv";
            else if (String.Compare(languageCode, "Is", StringComparison.OrdinalIgnoreCase) == 0)
                languageCode = "Is";
            else if (String.Compare(languageCode, "en-my", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(languageCode, "en-au", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(languageCode, "en-nz", StringComparison.OrdinalIgnoreCase) == 0 ||
                     String.Compare(languageCode, "en-in", StringComparison.OrdinalIgnoreCase) == 0)
                languageCode = "en_sg";
            return languageCode;
        }

        /// <summary>
        /// Switches the current default table; Default means the language chosen by the first
        /// SetLocalizationStrings call. Slot 0, the default table and AppEnums are refreshed only
        /// when the language actually changes.
        /// </summary>
        public static void SetDefault(Torlatec.Common.Language res)
        {
            if (res == Torlatec.Common.Language.Default)
                res = InititalLanguageCode;
            if (res != LanguageCode)
            {
                LanguageCode = res;
                languages[0] = LocalizationStrings = _getLocalization(res);
                AppEnums.Init(true, res);
            }
        }

        /// <summary>
        /// First tries the code as given, then its normalized form, for example "en-au" becomes
        /// "en_sg". If neither parses as a Language, the current default table is returned.
        /// </summary>
        public static Localization GetLocalization(string languageCode)
        {
            Torlatec.Common.Language Lan;
            if (Enum.TryParse(languageCode, true, out Lan))
                return _getLocalization(Lan);

            languageCode = CheckLanguageCode(languageCode);
            if (Enum.TryParse(languageCode, true, out Lan))
                return _getLocalization(Lan);

            return LocalizationStrings;
        }

        /// <summary>
        /// Returns the thread's own localization only when it is for the same language, so its user
        /// labels apply; otherwise it returns the shared cached table.
        /// </summary>
        public static Localization GetLocalization(Torlatec.Common.Language res)
        {
            var l = ThreadLanguage;
            if (l != null && l.language == res)
                return l;
            else
                return _getLocalization(res);
        }

        /// <summary>
        /// Always returns the shared cached table and ignores the thread's localization.
        /// </summary>
        public static Localization GetLocalizationBase(Torlatec.Common.Language res)
        {
            return _getLocalization(res);
        }

        /// <summary>
        /// Loads on demand: the base table is loaded first, then the constructor registers the new
        /// table in the cache itself. Base choice depends on enum order: values from it up to but
        /// not including ar use de, values from ar onward other than ro use en, and lower values
        /// have no base.
        /// </summary>
        static private Localization _getLocalization(Torlatec.Common.Language res)
        {
            Localization loc = languages[(int)res];
            if (loc == null)
            {
                Localization b = null;
                if (res >= Torlatec.Common.Language.it)
                {
                    if (res >= Torlatec.Common.Language.ar)
                    {
                        if (res != Torlatec.Common.Language.ro)
                            b = _getLocalization(Torlatec.Common.Language.en);
                    }
                    else
                        b = _getLocalization(Torlatec.Common.Language.de);
                }
                // The instance is not assigned here because the constructor stores itself in
                // languages only when its resource file was read.
                new Localization(res, b);
                loc = languages[(int)res];
            }
            // A language without a resource file leaves its slot empty, so every request for it
            // gets the English table.
            return loc ?? Eng;
        }

        /// <summary>
        /// Creates a wrapper that shares the cached table's dictionary and base table but carries
        /// its own user labels; it is not stored in the cache, so ResetAllUserLabels does not reach
        /// it.
        /// </summary>
        public Localization(Torlatec.Common.Language res, Dictionary<string, string> UserLanDict)
        {
            var l = _getLocalization(res);
            LanDict = l.LanDict;
            BaseLanguage = l.BaseLanguage;
            language = res;
            this.UserLanDict = UserLanDict;
        }

        /// <summary>
        /// Loads one language from its embedded resource, for example en_sg reads "App-en-sg.txt".
        /// The constructor registers itself only on success, and only languages without a base
        /// table get the computed labels below.
        /// </summary>
        private Localization(Torlatec.Common.Language language, Localization BaseLanguage)
        {
            var localizationFile = "/Torlatec.Xamarin.FormsAPI;component/ClientTools/LocalizationEntities/App-{0}.txt";
            var LanDict = ReadLocalizeFile(localizationFile, language.ToString().Replace('_', '-').ToLower());
            // A missing resource leaves the object unregistered with null fields; _getLocalization
            // then falls back to Eng.
            if (LanDict == null)
                return;

            this.BaseLanguage = BaseLanguage;
            this.LanDict = LanDict;
            this.language = language;
            languages[(int)language] = this;
            // The very first table loaded becomes both the default and the English fallback until
            // SetLocalizationStrings assigns them properly.
            if (LocalizationStrings == null)
                LocalizationStrings = Eng = this;

            // Derived languages skip the computed labels and reach those of their base table
            // through _Lookup, so their texts are built from the base language's strings.
            if (BaseLanguage != null)
                return;

            // Any failure here, such as a key the file already defines, which makes Add throw,
            // silently stops adding the remaining computed labels; the ones added before it stay.
            try
            {
                // computed Labels
                var localization = _getLocalization(language);
                // Labels built from other labels, for example ConcatParenthesis("Orders line",
                // "Column") gives "Orders line (Column)". Lookup returns the key itself when a
                // text is missing.
                LanDict.Add("PositionRowCol", string.Format("{0} ({1} & {2})", localization.Lookup("Position"), localization.Lookup("Row"), localization.Lookup("Column")));
                LanDict.Add("OrderLineCol", ConcatParenthesis(localization.Lookup("OrdersLine"), localization.Lookup("Column")));
                LanDict.Add("GridStartRow", ConcatParenthesis(localization.Lookup("OrdersLine"), localization.Lookup("First")));
                LanDict.Add("GridEndRow", ConcatParenthesis(localization.Lookup("OrdersLine"), localization.Lookup("Last")));

                LanDict.Add("InstallMelleza", string.Format(localization.Lookup("InstallOBJ"), "Torlatec"));
                LanDict.Add("VoucherEQInvoice", localization.Lookup("LedgerVoucher") + " = " + localization.Lookup("InvoiceNumber"));
                LanDict.Add("AllocAndAccruals", localization.Lookup("SetupAllocations") + " & " + localization.Lookup("Accruals"));
                LanDict.Add("GotoMainMenu", string.Format(localization.Lookup("GoTo"), localization.Lookup("MainMenu")));
                LanDict.Add("SelectTopLogo", ConcatParenthesis(localization.Lookup("CompanyLogo"), localization.Lookup("SmallSize")));
                LanDict.Add("SkipToLogin", ToLowerConditional("GoTo", "Login", localization));
                LanDict.Add("PhysicalVouchersInbox", ConcatParenthesis(localization.Lookup("PhysicalVouchers"), localization.Lookup("Inbox")));
                LanDict.Add("VoucherCannotBeZero", ToLowerConditional("CannotBeBlank", "Voucher", localization));
                LanDict.Add("CostPricePlusPct", localization.Lookup("CostPrice") + " + %");
                LanDict.Add("PurchasePricePlusPct", localization.Lookup("PurchasePrice") + " + %");
                LanDict.Add("BankAccountPos", ConcatParenthesis(localization.Lookup("Column"), localization.Lookup("AccountTypeBank")));
                LanDict.Add("WorkspaceIsMissing", ToLowerConditional("CannotBeBlank", "Workspace", localization));

                // The same local variable is reused for each unit word; "Years" becomes "2 Years"
                // through "5 Years".
                var delAddr = localization.Lookup("DeliveryAddr");
                LanDict.Add("DeliveryAddress1", delAddr + " 1");
                LanDict.Add("DeliveryAddress2", delAddr + " 2");
                LanDict.Add("DeliveryAddress3", delAddr + " 3");

                delAddr = localization.Lookup("CollectionLetter");
                LanDict.Add("CollectionLetter1", delAddr + " 1");
                LanDict.Add("CollectionLetter2", delAddr + " 2");
                LanDict.Add("CollectionLetter3", delAddr + " 3");

                delAddr = localization.Lookup("Years");
                LanDict.Add("TwoYears", "2 " + delAddr);
                LanDict.Add("ThreeYears", "3 " + delAddr);
                LanDict.Add("FourYears", "4 " + delAddr);
                LanDict.Add("FiveYears", "5 " + delAddr);

                delAddr = localization.Lookup("Months");
                LanDict.Add("TwoMonths", "2 " + delAddr);
                LanDict.Add("ThreeMonths", "3 " + delAddr);
                LanDict.Add("FourMonths", "4 " + delAddr);

                delAddr = localization.Lookup("Pcs");
                LanDict.Add("Pcs1000", "1000 " + delAddr);
                LanDict.Add("Pcs100", "100 " + delAddr);
                LanDict.Add("Pcs10", "10 " + delAddr);

                delAddr = localization.Lookup("Kg");
                LanDict.Add("Kg10", "10 " + delAddr);

                LanDict.Add("SaveLayout", ToLowerConditional("SaveOBJ", "Layout", localization));
                LanDict.Add("ExportLayout", ToLowerConditional("ExportOBJ", "Layout", localization));
                LanDict.Add("ImportLayout", ToLowerConditional("ImportOBJ", "Layout", localization));

                LanDict.Add("GroupByDate", ToLowerConditional("GroupByOBJ", "Date", localization));
                LanDict.Add("UpdateInventory", ToLowerConditional("UpdateOBJ", "ItemStockStatus", localization));
                LanDict.Add("CopyAttachments", ToLowerConditional("CopyOBJ", "Attachments", localization));
                LanDict.Add("HasLines", localization.Lookup("All") + "/" + localization.Lookup("Amount"));
                LanDict.Add("ItemConsumptionProject", ConcatParenthesis(localization.Lookup("ItemConsumption"), localization.Lookup("Project")));
                LanDict.Add("DebtorProspectList", localization.Lookup("Debtors") + " & " + localization.Lookup("Prospects"));
                LanDict.Add("SeriesBatchInBom", localization.Lookup("TransInBOM") + " / " + localization.Lookup("SerialBatchNumbers"));
                LanDict.Add("CollectionLetterCurrency", ConcatParenthesis(localization.Lookup("CollectionLetter"), localization.Lookup("Currency")));
                LanDict.Add("InterestNoteCurrency", ConcatParenthesis(localization.Lookup("InterestNote"), localization.Lookup("Currency")));
                LanDict.Add("CheckOnhold", string.Format(localization.Lookup("MarkOBJ"), localization.Lookup("OnHold")));
                LanDict.Add("IPAddressNotAllowed", string.Format(localization.Lookup("OBJNotAllowed"), localization.Lookup("IpAddress")));
                LanDict.Add("LedgerOffset", ToLowerConditional("OffsetAccountFor", "LedgerAccounts", localization));
                LanDict.Add("GenVATTrans", ToLowerConditional("GenerateOBJ", "VATTransaction", localization));
                LanDict.Add("IncludeAttachments", ToLowerConditional("IncludeOBJ", "Attachments", localization));
                LanDict.Add("InventoryJournal", localization.Lookup("InvJournal"));
                LanDict.Add("UpdateDeliveryDate", ToLowerConditional("UpdateOBJ", "DeliveryDate", localization));

                // The budget text is formatted once and then reused inside both parenthesised
                // labels.
                var budget = ToLowerConditional("CreateOBJ", "Budget", localization);
                LanDict.Add("CreateBudgetTask", ConcatParenthesis(budget, localization.Lookup("Tasks")));
                LanDict.Add("CreateBudgetRealized", ConcatParenthesis(budget, localization.Lookup("Actual")));
            }
            catch (Exception)
            {
            }
        }

        public static string ToLowerConditional(string text, string parameter, Torlatec.Common.Language lan)
        {
            return ToLowerConditional(text, parameter, Localization.GetLocalization(lan));
        }

        public static string ConcatParenthesis(string str1, string str2)
        {
            return str1 + " (" + str2 + ")";
        }

        /// <summary>
        /// Looks up the text and the parameter, and formats the parameter into the text's {0}.
        /// Outside German, when {0} starts after index 3 and the parameter is longer than one
        /// character and starts with A–Z or a character above code 128, the parameter is
        /// lowercased. Example: "Save {0}" with "Layout" gives "Save layout"; "{0} saved" keeps
        /// "Layout". With a null parameter the looked-up text is returned without formatting.
        /// </summary>
        public static string ToLowerConditional(string text, string parameter, Localization loc)
        {
            text = loc.Lookup(text);

            if (parameter != null)
            {
                parameter = loc.Lookup(parameter);
                if (loc.language != Torlatec.Common.Language.de && (parameter.Length > 1) && (text.IndexOf("{0}") > 3))
                {
                    char ch = parameter[0];
                    if ((ch >= 'A' && ch <= 'Z') || ch > 128)
                        parameter = parameter.ToLower();
                }

                return string.Format(text, parameter);
            }
            return text;
        }

        /// <summary>
        /// Parses one embedded language file into a case-insensitive dictionary, or returns null
        /// when no resource matches or reading fails. Keys matching a key of the current default
        /// table reuse that table's string instance.
        /// </summary>
        private static Dictionary<string, string> ReadLocalizeFile(string localizationFormat, string languageCode)
        {

            string[] baseKeys;
            // Sorted with the default string comparer so the BinarySearch below, which uses the
            // same comparer, can find keys.
            if (LocalizationStrings != null)
            {
                var keyCollection = LocalizationStrings.LanDict.Keys;
                baseKeys = new string[keyCollection.Count];
                keyCollection.CopyTo(baseKeys, 0);
                Array.Sort(baseKeys);
            }
            else
                baseKeys = null;

            string path = string.Format(localizationFormat, languageCode);

            try
            {
                var uri = new Uri(path, UriKind.Relative);

                var assembly = typeof(Localization).GetTypeInfo().Assembly;

                // The manifest resource is found by substring match on the dotted name; the first
                // match is used.
                var fileName = string.Format("Torlatec.Xamarin.FormsAPI.ClientTools.LocalizationEntities.App-{0}.txt", languageCode);
                foreach (string fn in assembly.GetManifestResourceNames())
                {
                    if (fn.IndexOf(fileName) > -1)
                    {
                        using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(fn)))
                        {
                            Dictionary<string, string> dict = CreateLanguageDictionary(3300);
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                // Lines starting with "//" or "<--" are comments, and lines
                                // without "===" are ignored.
                                if (line.StartsWith("//") || line.StartsWith("<--"))
                                    continue;
                                if (!line.Contains(seperator))
                                    continue;

                                // The text after the first "===" becomes the value, untrimmed,
                                // while the key is trimmed; anything after a second "===" is
                                // dropped. "===" contains no regex metacharacters, so it splits
                                // literally.
                                string[] split = Regex.Split(line, seperator);
                                var key = split[0].Trim();
                                // If a key appears more than once, in any casing, the first
                                // occurrence wins.
                                if (!dict.ContainsKey(key))
                                {
                                    var value = split[1];
                                    if (baseKeys != null)
                                    {
                                        var idx = Array.BinarySearch(baseKeys, key);
                                        if (idx >= 0 && idx < baseKeys.Length)
                                            key = baseKeys[idx]; // take the original string, since we will avoid one dictionary lookup
                                    }
                                    dict.Add(key, value);
                                }
                            }
                            return dict;
                        }
                    }
                }
                // No resource for this code means the language has no table.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the key in the current default table; an unknown key is returned unchanged and
        /// a null key gives null.
        /// </summary>
        static public string lookup(string key)
        {
            if (key == null)
                return null;

            return LocalizationStrings._Lookup(key) ?? key;
        }

        /// <summary>
        /// True only once the language has been loaded, not merely when a resource exists for it.
        /// </summary>
        static public bool hasLanguage(Torlatec.Common.Language lan)
        {
            return languages[(int)lan] != null;
        }

        /// <summary>
        /// Unlike the static lookup(string), a null key here is passed on to the dictionaries
        /// rather than returned early.
        /// </summary>
        static public string lookup(string key, Torlatec.Common.Language lan)
        {
            var loc = GetLocalization(lan);
            return loc._Lookup(key) ?? key;
        }

        public string Lookup(string key)
        {
            if (key == null)
                return null;

            return _Lookup(key) ?? key;
        }
        /// <summary>
        /// Search order: this instance's user labels, its own table, the base table, then English
        /// user labels and the English table. Null is returned only when all of them miss; the
        /// English steps are skipped when this instance is Eng.
        /// </summary>
        string _Lookup(string key)
        {
            string lang;
            if (UserLanDict != null && UserLanDict.TryGetValue(key, out lang))
                return lang;
            if (LanDict.TryGetValue(key, out lang))
                return lang;
            if (BaseLanguage != null)
            {
                if (BaseLanguage.LanDict.TryGetValue(key, out lang))
                    return lang;
            }

            if (Eng != this)
            {
                if (Eng.UserLanDict != null && Eng.UserLanDict.TryGetValue(key, out lang))
                    return lang;
                if (Eng.LanDict.TryGetValue(key, out lang))
                    return lang;
            }
            return null;
        }

        public static void SetThreadGlobalLanguage(Localization loc)
        {
            ThreadLanguage = loc;
        }

        public static Localization GetThreadGlobalLanguage()
        {
            return ThreadLanguage;
        }

        /// <summary>
        /// Adds or replaces a label in LanDict, which is shared with every wrapper of the same
        /// language, so the change is visible through all of them.
        /// </summary>
        public void AddLabel(string Label, string Text)
        {
            if (this.LanDict.ContainsKey(Label))
                this.LanDict[Label] = Text;
            else
                this.LanDict.Add(Label, Text);
        }

        public static void AddLabelOnCurrent(string Label, string Text)
        {
            LocalizationStrings.AddLabel(Label, Text);
        }

        public bool HasUserLabels { get { return UserLanDict != null; } }

        /// <summary>
        /// Creates the case-insensitive user dictionary on first use; Capacity only sizes that
        /// first allocation. An existing label is overwritten.
        /// </summary>
        public void AddUserLabel(string Label, string Text, int Capacity = 0)
        {
            if (this.UserLanDict == null)
                this.UserLanDict = Localization.CreateLanguageDictionary(Capacity);
            if (this.UserLanDict.ContainsKey(Label))
                this.UserLanDict[Label] = Text;
            else
                this.UserLanDict.Add(Label, Text);
        }

        /// <summary>
        /// Replaces the user labels wholesale; calling without an argument clears them.
        /// </summary>
        public void ResetUserLabels(Dictionary<string, string> UserLanDict = null)
        {
            this.UserLanDict = UserLanDict;
        }

        /// <summary>
        /// Clears user labels on every cached table, including the one in slot 0, which is the same
        /// object as its language slot.
        /// </summary>
        public static void ResetAllUserLabels()
        {
            foreach (var loc in Localization.languages)
            {
                if (loc != null)
                    loc.UserLanDict = null;
            }
        }
    }
}
