/*
 * Holds named lists of display strings for the application's choice lists, such as account types,
 * payment terms and VAT zones, and maps between a list position and its text. Each instance stores
 * lookup keys and a cache of localized texts that Values fills on first use. The static
 * constructor creates most lists from keys. Init must run to create the remaining lists, including
 * some built from enum names or from the current culture, and Init(true, ...) clears cached texts
 * so they are localized again after a language change. Lists whose text array is the same array as
 * their key array are final text: a reset leaves them alone, and they are rebuilt by their own
 * builder methods instead.
 */
using System;

namespace Torlatec.ClientTools
{
    /// <summary>
    /// Each list entry's meaning is its position, so callers that store an index (as returned by
    /// IndexOf) depend on the order of the arrays below; inserting or reordering entries shifts
    /// what stored numbers refer to.
    /// </summary>
    public class AppEnums
    {
        /// <summary>
        /// Lookup keys for each position, or already final text when the same array is also
        /// assigned to Text. Every instance is created with this set, and Count, Label and the
        /// fallback search in TryIndexOf read it directly.
        /// </summary>
        private string[] Labels;
        /// <summary>
        /// Cache of localized texts filled lazily by Values. It is null until first use and is set
        /// back to null by Init(true, ...) when it is a separate array from Labels. When it is the
        /// same reference as Labels, the reset check in Init treats the list as fixed.
        /// </summary>
        private string[] Text;

        /// <summary>
        /// When true, ToString(int) runs Localization.lookup on the key at every call instead of
        /// reading the cached Values. Values, TryIndexOf and IndexOf still use the cache.
        /// </summary>
        public static bool LookupEachCall;

        /// <summary>
        /// Each public static AppEnums field is one choice list. Init(true, ...) finds them by
        /// reflection over public static fields, so a new list added here as a public static field
        /// is reset along with the others without further changes.
        /// </summary>
        public static AppEnums Weekdays;
        public static AppEnums GLVatCalculationMethod;
        public static AppEnums GrossNetMethod;
        public static AppEnums AmountPct;
        public static AppEnums GLVatTypes;
        public static AppEnums GLAccountTypes;
        public static AppEnums SystemAccounts;
        public static AppEnums DimActive;
        public static AppEnums PaymentMethodTypes;
        public static AppEnums PaymentMethod;
        public static AppEnums BankAccountType;
        public static AppEnums PaymentCodeOption;
        public static AppEnums ProductionRegister;
        public static AppEnums StorageRegister;
        public static AppEnums StorageRegisterPurchage;
        public static AppEnums InvReservationType;
        public static AppEnums CostDistribution;
        public static AppEnums PaymentDayMonth;
        public static AppEnums GLAccountType;
        public static AppEnums GLTransRefType;
        public static AppEnums DebtorCreditor;
        public static AppEnums DebtorCreditorProspect;
        public static AppEnums DebtorCreditorProspectContact;
        public static AppEnums FollowItemDebtor;
        public static AppEnums FollowItemCreditor;
        public static AppEnums GLJournalDate;
        public static AppEnums AssignVoucher;
        public static AppEnums GLFinancePeriodeState;
        public static AppEnums DCPostType;
        public static AppEnums ItemType;
        public static AppEnums CompanyTasks;
        public static AppEnums CompanyPermissions;
        public static AppEnums VatLedger;
        public static AppEnums VatZones;
        public static AppEnums CompanyDocLayout;
        public static AppEnums CompanyDoc;
        public static AppEnums ContactTitle;
        public static AppEnums Language;
        public static AppEnums Theme;
        public static AppEnums SplitType;
        public static AppEnums AccountSide;
        public static AppEnums InvMovementType;
        public static AppEnums InvJournalMovementType;
        public static AppEnums InventCostModel;
        public static AppEnums GLDailyJournalPostedReference;
        public static AppEnums Menus;
        public static AppEnums SubMenus;
        public static AppEnums ControlTypes;
        public static AppEnums SupportType;
        public static AppEnums DepreciationPeriod;
        public static AppEnums AccrualInterval;
        public static AppEnums RecurringMethod;
        public static AppEnums VatPeriod;
        public static AppEnums BOMMoveType;
        public static AppEnums BOMQtyType;
        public static AppEnums SettleValueType;
        public static AppEnums DebitCreditType;
        public static AppEnums DebetCreditPref;
        public static AppEnums BankImportInto;
        public static AppEnums PayrollType;
        public static AppEnums ItemPriceCalcMethods;
        public static AppEnums CategoryType;
        public static AppEnums GLTemplateType;
        public static AppEnums PctChargeType;
        public static AppEnums ProjectPhase;
        public static AppEnums Package;
        public static AppEnums DebtorEmailType;
        public static AppEnums SerieBatch;
        public static AppEnums DateFormat;
        public static AppEnums TotalOrLine;
        public static AppEnums MarginOrRevenue;
        public static AppEnums MapType;
        public static AppEnums PagePos;
        public static AppEnums DockingPosition;
        public static AppEnums AutoSettlement;
        public static AppEnums NumberSerieType;
        public static AppEnums UseAlternative;
        public static AppEnums CostRecognitionType;
        public static AppEnums RevenueRecognitionType;
        public static AppEnums AssetStatusType;
        public static AppEnums FAMTransCodes;
        public static AppEnums AssetDepreciationMethodType;
        public static AppEnums PaymentStatus;
        public static AppEnums MandateStatus;
        public static AppEnums OrderType;
        public static AppEnums NoneBankDayAction;
        public static AppEnums Banks;
        public static AppEnums DebtorPaymentStatus;
        public static AppEnums SenderProvidor;
        public static AppEnums RegistrationType;
        public static AppEnums DCBalanceMethod;
        public static AppEnums DutyCalculation;
        public static AppEnums DutyShowOnInvoice;
        public static AppEnums WIPValue;
        public static AppEnums UserType;
        public static AppEnums CrudAction;
        public static AppEnums InternalType;
        public static AppEnums InvoicingMethod;
        public static AppEnums FixedProfiles;
        public static AppEnums VATCalcMethod;
        public static AppEnums VATRateType;
        public static AppEnums VATMOSSType;
        public static AppEnums TransToShow;
        public static AppEnums StatusType;
        public static AppEnums ViewBin;
        public static AppEnums Bank;
        public static AppEnums IntraUnknownCountry;
        public static AppEnums DocumentStatus;
        public static AppEnums ItemOrService;
        public static AppEnums BalanceMethod;
        public static AppEnums BalanceFormat;
        public static AppEnums DirectDebitScheme;
        public static AppEnums DateType;
        public static AppEnums IntSize;
        public static AppEnums PartnerCat;
        public static AppEnums Months;
        public static AppEnums Countries;
        public static AppEnums Currencies;
        public static AppEnums ItemUnit;
        public static AppEnums FollowUpAction;
        public static AppEnums CustomTypeCodes;
        public static AppEnums CampaignStatus;
        public static AppEnums CampaignType;
        public static AppEnums ContentTypes;
        public static AppEnums PaymentGroupingType;
        public static AppEnums WarehouseType;
        public static AppEnums TransLogActions;
        public static AppEnums TableBaseType;
        public static AppEnums TMRounding;
        public static AppEnums TriggerType;
        public static AppEnums CompanyTypeType;

        /// <summary>
        /// Count comes from Labels, not Text. The two have the same length wherever Text is built
        /// by Values or assigned from the same array.
        /// </summary>
        public int Count { get { return Labels.Length; } }
	    /// <summary>
	    /// Returns the raw key, not the localized text, and throws for an index outside 0..Count-1.
	    /// </summary>
	    public string Label(int index) { return Labels[index]; }
        /// <summary>
        /// Maps false to position 0 and true to position 1, so it only suits two-entry lists
        /// ordered as false, true.
        /// </summary>
        public string Label(bool isSet) { return Labels[isSet ? 1 : 0]; }
	    /// <summary>
	    /// Unlike Label, this returns null for an out-of-range index instead of throwing. For
	    /// example, index 5 on the two-entry DebitCreditType gives null.
	    /// </summary>
	    public string ToString(int index)
    	{
    	    var labelsConst = Labels;
    	    // The per-call path runs only when the flag is set and keys exist; otherwise the
    	    // cached Values array is used, building it on first access.
    	    if (LookupEachCall && labelsConst != null)
    		{
    			// A range failure on this path falls through to the final return null; it does not
    			// try the cached texts.
    			if (index >= 0 && index < labelsConst.Length)
    				return Localization.lookup(labelsConst[index]);
    		}
    		else
    		{
                // Reading Values here may build and store the Text cache as a side effect.
                var textConst = Values;
                if (index >= 0 && index < textConst.Length)
                    return textConst[index];
    		}
    		return null;
    	}
        /// <summary>
        /// Uses the same false-to-0, true-to-1 mapping as Label(bool), but returns localized text.
        /// </summary>
        public string ToString(bool isSet) { return ToString(isSet ? 1 : 0); }
        /// <summary>
        /// Lazily localizes every key once and keeps the result in Text, so later reads reuse the
        /// same array until Init clears it. Callers receive the cached array itself, not a copy.
        /// </summary>
        public string[] Values
    	{
    	    get
    		{
                // An already set Text is returned as it stands, including lists whose Text is the
                // Labels array. Those are never passed through Localization.lookup here.
                if (Text != null)
                    return Text;
    			// Keys are read once into a local, and the finished array is stored only after all
    			// lookups are done, so Text never holds a partly filled array.
    			var labelsConst = Labels;
    			var textConst = new string[labelsConst.Length];
                for (int i = 0; i < labelsConst.Length; i++)
                    textConst[i] = Localization.lookup(labelsConst[i]);
    			Text = textConst;
    			return textConst;
    		}
    	}
    
        /// <summary>
        /// Resolves user input to a position, or -1, trying in order: exact text, an all-digit
        /// number, text prefix, and exact key. Text comparisons ignore case under the current
        /// culture. Each text search scans from the last entry down, so with duplicates the highest
        /// position wins. Example with texts {"Debit","Credit"} and input "cred": there is no exact
        /// match, and 'c' is not a digit, so the number step is skipped. The prefix scan then
        /// checks position 1 first, and the first four characters of "Credit" equal "cred", so the
        /// method returns 1.
        /// </summary>
        public int TryIndexOf(string value)
        {
            // Null and empty input skip every step and return -1.
            if (value != null)
            { 
                int n = value.Length;
            
                if (n > 0)
                {
                    // Uses the localized cache, building it if needed, so matching follows the
                    // current language.
                    var v = Values;
                    int i = v.Length;
                    while (--i >= 0)
                    {
                        if (string.Compare(v[i], value, StringComparison.CurrentCultureIgnoreCase) == 0)
                            return i;
                    }

                    // Parses the input as a non-negative decimal number only if every character is
                    // 0-9. Any other character, including a sign or a space, sets -1 and stops.
                    // Example: "12" gives 1, then 1*10+2 = 12.
                    int number = 0;
                    for (i = 0; i < n; i++)
                    {
                        var c = value[i];
                        if (c >= '0' && c <= '9')
                            number = number * 10 + (c - '0');
                        else
                        {
                            number = -1;
                            break;
                        }
                    }
                    // A numeric input is returned as the position directly, without comparing it
                    // to Count. For example, "40" returns 40 even on a three-entry list.
                    if (number >= 0)
                        return number;

                    // Prefix step: compares the first n characters of each text with the whole
                    // input. A text shorter than the input compares unequal, so only texts at
                    // least as long as the input can match. Example: "Deb" matches "Debtor".
                    i = v.Length;
                    while (--i >= 0)
                    {
                        if (string.Compare(v[i], 0, value, 0, n, StringComparison.CurrentCultureIgnoreCase) == 0)
                            return i;
                    }
                    // Last resort: matches the untranslated keys. This lets stored or typed key
                    // names resolve even when the localized text differs.
                    v = Labels;
                    i = v.Length;
                    while (--i >= 0)
                    {
                        if (string.Compare(v[i], value, StringComparison.CurrentCultureIgnoreCase) == 0)
                            return i;
                    }
                }
            }
            // Also reached when every search fails, so -1 means the input is null, empty or
            // unknown.
            return -1;
        }
    
        /// <summary>
        /// Same search as TryIndexOf, but any failure becomes position 0. Null, empty and unknown
        /// input therefore cannot be told apart from a real match on the first entry.
        /// </summary>
        public int IndexOf(string value)
        {
            int idx = TryIndexOf(value);
            if (idx >= 0)
                return idx;
            return 0;
        }

        /// <summary>
        /// Builds the 11 balance-method texts from localized words. Several entries are formula
        /// strings around the localized word for column, e.g. entry 2 becomes "&lt;Column&gt;_A -
        /// &lt;Column&gt;_B". Entries 3 and 4 are percentage formulas, and entries 9 and 10 append
        /// the localized quantity word in brackets.
        /// </summary>
        static void InitBalanceMethod()
        {
            var methodsText = new string[11];
            methodsText[0] = Localization.lookup("Transactions");
            methodsText[1] = Localization.lookup("Budget");
            var column = Localization.lookup("Column");
            methodsText[2] = string.Format("{0}_A - {0}_B", column);
            methodsText[3] = string.Format("({0}_A - {0}_B) / {0}_B * 100", column);
            methodsText[4] = string.Format("100 + ({0}_A - {0}_B) / {0}_B * 100", column);
            methodsText[5] = Localization.lookup("100Account");
            methodsText[6] = string.Format("{0}_A + {0}_B", column);
            methodsText[7] = string.Format("{0}: {1}", Localization.lookup("Summation"), string.Format(Localization.lookup("FromTo"), "A", "B"));
            methodsText[8] = Localization.lookup("JournalEntry");
            methodsText[9] = string.Format("{0} ({1})", Localization.lookup("Transactions"), Localization.lookup("Qty"));
            methodsText[10] = string.Format("{0} ({1})", Localization.lookup("Budget"), Localization.lookup("Qty"));
            // The same array is used for Text and Labels, so Values and reset leave it as it is.
            // Init rebuilds it on every call to pick up the current language.
            BalanceMethod = new AppEnums{ Text = methodsText, Labels = methodsText };
        }

        /// <summary>
        /// Builds four format texts. Positions 0 to 2 give 2, 1 and 0 decimals, with the singular
        /// word used for 1, and position 3 is shown in thousands.
        /// </summary>
        static void InitBalanceFormat()
        {
            var formatsText = new string[4];
            var decimalText = Localization.lookup("Decimals");
            formatsText[0] = "2 " + decimalText;
            formatsText[1] = "1 " + Localization.lookup("Decimal");
            formatsText[2] = "0 " + decimalText;
            formatsText[3] = Localization.lookup("InThousands");
            // Shares one array for Text and Labels, like BalanceMethod, so it is final text and
            // Init recreates it on each call.
            BalanceFormat = new AppEnums { Text = formatsText, Labels = formatsText};
        }

	    /// <summary>
	    /// Must run before any list created here is used, since those fields stay null until then.
	    /// Later calls with reset true re-localize after a language change. The lists built by the
	    /// later null-guarded helpers are created once, and later calls keep them. TransLogActions
	    /// and TMRounding are built only when the given language is available to Localization.
	    /// </summary>
	    public static void Init(bool reset, Common.Language res)
	    {
		    if (reset)
		    {
			    // Reflection returns every public static field, including the bool flag.
			    // GetAppEnumObject returns null for that field, so it is skipped.
			    var fields = typeof(AppEnums).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
				foreach (var field in fields)
			    {
                    var r = GetAppEnumObject(field.Name);
					// Clears only caches that are separate arrays. Lists where Text is the Labels
					// array are final text and keep it, because clearing them would make Values
					// run their text through Localization.lookup again. A cleared cache is rebuilt
					// in the new language the next time Values is read.
					if (r != null && r.Labels != r.Text)
                        r.Text = null;
			    }
		    }
            // These two lists are rebuilt on every call, with or without reset, since their text
            // mixes several localized words and cannot be produced from the keys alone.
            InitBalanceMethod();
            InitBalanceFormat();
            // Points Text at the key array, so these codes are never localized, and the reset
            // check skips this list on later resets.
            VATMOSSType.Text = VATMOSSType.Labels; // No localized texts
            // ContentTypes being null marks the first call, so these four lists are created once
            // and keep their keys on later calls.
            if (ContentTypes == null)
            {
                // Keys come from the data-model enum names, in the order Enum.GetNames returns
                // them (sorted by underlying value). Their texts are localized lazily through
                // Values.
                ContentTypes = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.ContentTypes)) };
                PaymentGroupingType = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.PaymentGroupingType)) };
                WarehouseType = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.WarehouseType)) };
                // Months uses the culture's month names as keys. DateTimeFormatInfo.MonthNames has
                // 13 entries, so Count here is 13.
                Months = new AppEnums { Labels = System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthNames };
            }
            // Runs on every call, so a reset always ends with month names from the current
            // culture. The reset loop cleared this Text because it is a separate array from
            // Labels.
            Months.Text = System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthNames;
            // Each of these helpers is guarded by one field it creates, but some also create other
            // lists: InitCurrencies also sets Countries, and InitIntSize also sets DateType,
            // PartnerCat and DirectDebitScheme. InitCrm also sets CampaignStatus, CampaignType,
            // TriggerType and CompanyTypeType.
            if (Currencies == null)
                InitCurrencies();
            if (ItemUnit == null)
                InitItemUnit();
            if (FollowUpAction == null)
                InitCrm();
            if (CustomTypeCodes == null)
                InitCustomTypeCode();
            if (IntSize == null)
                InitIntSize();
            if (TableBaseType == null)
                InitTableBaseType();

            // Both lists are localized with the explicit language res instead of the current one,
            // and are rebuilt whenever that language is available. Otherwise they stay null, or
            // keep their texts from an earlier call.
            if (Localization.hasLanguage(res))
            {
                initTransLogActions(res);
                TMRoundingSet(res);
            }
	    }

        /// <summary>
        /// Builds nine log-action texts for language res. Positions 2 to 8 combine an action key
        /// with an object key through Localization.ToLowerConditional.
        /// </summary>
        static void initTransLogActions(Common.Language res)
        {
            var labels = new string[9];
            labels[0] = Localization.lookup("Cancel", res);
            labels[1] = Localization.lookup("InvertSign", res);
            labels[2] = Localization.ToLowerConditional("ChangeOBJ", "Account", res);
            labels[3] = Localization.ToLowerConditional("DeleteOBJ", "Voucher", res);
            labels[4] = Localization.ToLowerConditional("DeleteOBJ", "Journal", res);
            labels[5] = Localization.ToLowerConditional("ChangeOBJ", "Date", res);
            labels[6] = Localization.ToLowerConditional("RemoveOBJ", "Vat", res);
            labels[7] = Localization.ToLowerConditional("AddOBJ", "Vat", res);
            labels[8] = Localization.ToLowerConditional("ChangeOBJ", "DebtorAndCreditor", res);

			// Text and Labels share the array, so the reset loop in Init skips this list, and it
			// only changes when this method runs again.
			TransLogActions = new AppEnums () { Text = labels, Labels = labels };
        }


        /// <summary>
        /// Builds eight rounding texts: positions 0 to 3 round up and 4 to 7 round down, in 5, 10,
        /// 15 and 30 minute steps. For example, position 5 formats as "&lt;RoundingDown&gt;
        /// 10-&lt;Minutes&gt;".
        /// </summary>
        static void TMRoundingSet(Common.Language res)
        {
            var labels = new string[8];
            var roundUp = Localization.lookup("RoundingUp", res);
            var minute = Localization.lookup("Minutes", res);
            labels[0] = string.Format("{0} {1}-{2}", roundUp, "5", minute);
            labels[1] = string.Format("{0} {1}-{2}", roundUp, "10", minute);
            labels[2] = string.Format("{0} {1}-{2}", roundUp, "15", minute);
            labels[3] = string.Format("{0} {1}-{2}", roundUp, "30", minute);
            // The same variable is reused for the round-down word, so positions 4 to 7 must be
            // formatted after this reassignment.
            roundUp = Localization.lookup("RoundingDown", res);
            labels[4] = string.Format("{0} {1}-{2}", roundUp, "5", minute);
            labels[5] = string.Format("{0} {1}-{2}", roundUp, "10", minute);
            labels[6] = string.Format("{0} {1}-{2}", roundUp, "15", minute);
            labels[7] = string.Format("{0} {1}-{2}", roundUp, "30", minute);

            // Shared Text and Labels mark the list as final text, so the reset loop in Init leaves
            // it unchanged.
            TMRounding = new AppEnums() { Text = labels, Labels = labels };
        }

        /// <summary>
        /// Builds Currencies and Countries from the enum names, in Enum.GetNames order. Position 0
        /// is replaced with "-" in both.
        /// </summary>
        static void InitCurrencies()
        {
            var list = Enum.GetNames(typeof(Common.Currencies));
            // Enum.GetNames returns a new array on each call, so overwriting entry 0 here does not
            // affect the enum's own names.
            list[0] = "-";
            // Shared Text and Labels keep these names untranslated and unaffected by a reset.
            // Countries below is set up the same way.
            Currencies = new AppEnums() { Labels = list, Text = list };
            list = Enum.GetNames(typeof(Common.CountryCode));
            list[0] = "-";
            Countries = new AppEnums() { Labels = list, Text = list };
        }

        /// <summary>
        /// Only ItemUnit is created here, and its first name is replaced by an empty string. With
        /// no Text assigned, Values localizes every name, including that empty entry.
        /// </summary>
        static void InitItemUnit()
        {
            var list = Enum.GetNames(typeof(Torlatec.DataModel.ItemUnit));
            list[0] = string.Empty;
            ItemUnit = new AppEnums() { Labels = list };
        }

        /// <summary>
        /// Creates the five CRM-related lists from data-model enum names. Their texts are localized
        /// lazily through Values and cleared on reset. InitCrm runs only while FollowUpAction is
        /// null.
        /// </summary>
        static void InitCrm()
        {
            FollowUpAction = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.FollowUpAction)) };
            CampaignStatus = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.CampaignStatus)) };
            CampaignType = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.CampaignType)) };
            TriggerType = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.TriggerType)) };
            CompanyTypeType = new AppEnums { Labels = Enum.GetNames(typeof(Torlatec.DataModel.CompanyTypeType)) };
        }

        /// <summary>
        /// The first name is blanked, and the list shares Text with Labels, so its codes show as
        /// enum names without localization.
        /// </summary>
        static void InitCustomTypeCode()
        {
            var list = Enum.GetNames(typeof(Torlatec.DataModel.CustomTypeCode));
            list[0] = string.Empty;
            CustomTypeCodes = new AppEnums() { Labels = list, Text = list };
        }

        /// <summary>
        /// The names are used as keys only, so Values localizes them and a reset clears them like
        /// the lists from the static constructor.
        /// </summary>
        static void InitTableBaseType()
        {
            var list = Enum.GetNames(typeof(Torlatec.DataModel.TableBaseType));
            TableBaseType = new AppEnums() { Labels = list };
        }
        
        /// <summary>
        /// Looks up a public field by exact, case-sensitive name. It returns null when no such
        /// field exists or when the field is not an AppEnums, such as the bool flag. The reset loop
        /// in Init relies on this null to skip non-list fields.
        /// </summary>
        public static AppEnums GetAppEnumObject(string name)
        {
            var field = typeof(AppEnums).GetField(name);
            return field != null ? field.GetValue(null) as AppEnums : null;
        }

        /// <summary>
        /// Creates four fixed lists of literal strings. All share Text with Labels, so none of them
        /// is localized or cleared on reset. Only IntSize is checked before this runs, so the other
        /// three are assumed to be created together with it.
        /// </summary>
        static void InitIntSize()
        {
            var list = new string[] { "64", "32", "16", "8" };
            IntSize = new AppEnums { Text = list, Labels = list };

            list = new string[] { "Datetime", "SmallDatetime", "Date" };
            DateType = new AppEnums { Text = list, Labels = list };

            list = new string[] { "A", "B", "C", "D", "X" };
            PartnerCat = new AppEnums { Text = list, Labels = list };

            list = new string[] { "-", "CORE", "B2B" };
            DirectDebitScheme = new AppEnums { Text = list, Labels = list };
        }

        /// <summary>
        /// Runs before any static member is used, and fills lists with keys only. Their localized
        /// texts appear when Values is first read, through Localization.lookup, which reads the
        /// language in effect at that time. The lists created in Init are still null after this
        /// runs.
        /// </summary>
        static AppEnums()
        {
            // Position 0 is the first listed key, "Monday"; this ordering differs from
            // System.DayOfWeek, where Sunday has value 0.
            Weekdays = new AppEnums { Labels = new string[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" } };
            GLVatCalculationMethod = new AppEnums { Labels = new string[] { "GrossAmount", "NetAmount", "Automatic" } };
            GrossNetMethod = new AppEnums { Labels = new string[] { "GrossAmount", "NetAmount" } };
            AmountPct = new AppEnums { Labels = new string[] { "Amount", "%" } };
            GLVatTypes = new AppEnums { Labels = new string[] { "AccountTypeSalesTaxPayable", "AccountTypeSalesTaxReceive" } };
            GLAccountTypes = new AppEnums
            {
                Labels = new string[] { "AccountTypeHeader", "Sum", "CalculationExpression", "AccountTypePL", "AccountTypeRevenue", "AccountTypeOtherIncome",
                    "AccountTypeCost", "AccountTypeCostOfGoods", "AccountTypeExpenses", "AccountTypeDepreciasions", "AccountTypeBalance", "AccountTypeActive",
                    "AccountTypeFixedAsset", "AccountTypeCurrentAsset", "Inventory", "Debtors", "AccountTypeLiquidAsset", "AccountTypeBank", "AccountTypeLiability",
                    "AccountTypeEquity", "Creditors", "ShareCapital", "LongTermDebt", "ShortTermDebt", "Provisions" }
            };
            // Position 0 is an empty key, so the first real entry is at position 1. Any stored 0
            // (which IndexOf also returns for unknown input) points at the empty entry.
            SystemAccounts = new AppEnums
            {
                Labels = new string[] { string.Empty, "None", "AccountTypeYearResultTransfer", "DutyAccount", "AccountTypeSalesTaxPayable", "AccountTypeSalesTaxReceive",
                    "ExchangeRateDif", "PennyDif", "VatRounding", "InvRevaluation", "InvLossProfit", "WithholdingSales", "WithholdingBuy", "SalesTaxOffset",
                    "ExpenseFixedAssets", "ErrorAccount" }
            };
            DimActive = new AppEnums { Labels = new string[] { "NotActive", "Active", "Mandatory" } };
            PaymentMethodTypes = new AppEnums { Labels = new string[] { "NetCash", "Days", "CurrWeek", "RunningMonth", "Prepaid", "Creditcard", "Factoring" } };
            PaymentMethod = new AppEnums { Labels = new string[] { "VenderBankAccount", "IBAN", "PaymentMethod3", "PaymentMethod4", "PaymentMethod5", "+04", "None" } };
            BankAccountType = new AppEnums { Labels = new string[] { "BankAccount", "IBAN" } };
            PaymentCodeOption = new AppEnums { Labels = new string[] { "+71", "+73", "+75", "+04" } };
            ProductionRegister = new AppEnums { Labels = new string[] { "Nothing", "Reserved", "Deducted" } };
            StorageRegister = new AppEnums { Labels = new string[] { "Nothing", "Reserved", "Movement" } };
            StorageRegisterPurchage = new AppEnums { Labels = new string[] { "Nothing", "Ordered", "Received" } };
            InvReservationType = new AppEnums { Labels = new string[] { "Movement", "Reserved", "Ordered" } };
            CostDistribution = new AppEnums { Labels = new string[] { "CostValue", "Weight", "Volume", "Cartons" } };
            PaymentDayMonth = new AppEnums { Labels = new string[] { "Days", "Months" } };
            GLAccountType = new AppEnums { Labels = new string[] { "Ledger", "Debtor", "Creditor" } };
            GLTransRefType = new AppEnums { Labels = new string[] { "Ledger", "Debtor", "Creditor", "Asset" } };
            // Several lists start with "-" as position 0, which gives them a placeholder first
            // entry that IndexOf's fallback of 0 also lands on.
            DebtorCreditor = new AppEnums { Labels = new string[] { "-", "Debtor", "Creditor" } };
            DebtorCreditorProspect = new AppEnums { Labels = new string[] { "-", "Debtor", "Creditor", "Prospect" } };
            DebtorCreditorProspectContact = new AppEnums { Labels = new string[] { "-", "Debtor", "Creditor", "Prospect", "Contact", "Project" } };
            FollowItemDebtor = new AppEnums { Labels = new string[] { "InventoryGroups", "Debtorgroups" } };
            FollowItemCreditor = new AppEnums { Labels = new string[] { "InventoryGroups", "Creditorgroups" } };
            GLJournalDate = new AppEnums { Labels = new string[] { "LineDate", "PostingDateToday", "PostingDateJob" } };
            AssignVoucher = new AppEnums { Labels = new string[] { "ZeroBalance", "OneVoucherOnly", "PerLine" } };
            GLFinancePeriodeState = new AppEnums { Labels = new string[] { "NotActive", "Open", "Blocked", "Closed" } };
            DCPostType = new AppEnums
            {
                Labels = new string[] { "OtherDCcode", "Payment", "Prepayment", "PartialPayment", "Invoice", "Creditnote", "Fee", "Discount", "InterestFee",
                    "CollectionLetter", "Collection", "WriteOff", "RoundOff", "ExchangeRateDif", "PennyDif", "VatRounding", "Cancellation", "PaymentCharge", "Primo" }
            };
            ItemType = new AppEnums { Labels = new string[] { "Item", "Service", "BOM", "ProductionBOM" } };
            CompanyTasks = new AppEnums
            {
                Labels = new string[] { "Owner", "BaseData", "FinancialYear", "GeneralLedger", "LedgerDailyJournal", "PhysicalVoucher", "Debtor", "Sales",
                    "Inventory", "Project", "ProjectJournal", "UserTables", "Run User table Grp 1", "Run User table Grp 2", "Run User table Grp 3", "CRM",
                    "InventoryJournal", "Creditor", "Purchase", "Production", "Tools", "Company" }
            };
            CompanyPermissions = new AppEnums { Labels = new string[] { "NoAccess", "Readaccess", "Writeaccess", "Fullaccess" } };
            VatLedger = new AppEnums { Labels = new string[] { "Optional", "MandatoryTax", "Fixed", "NoVATcode" } };
            VatZones = new AppEnums { Labels = new string[] { "Domestic", "EUMember", "Abroad", "NoVATRegistration", "ExemptVat" } };
            CompanyDocLayout = new AppEnums
            {
                Labels = new string[] { "Invoice", "Creditnote", "Packnote", "OrderConfirmation", "Offer", "PurchaseOrder", "Requisition", "PurchaseInvoice",
                    "PurchasePacknote", "PickingList" }
            };
            CompanyDoc = new AppEnums { Labels = new string[] { "Toolbar", "Icon", "CompanyLogo" } };
            ContactTitle = new AppEnums
            {
                Labels = new string[] { "Contact", "SalesRep", "PurchaseRep", "Finance", "Support", "LegalRep", "MarketingRep", "Secretary", "Manager", "Owner",
                    "Supervisor", "Employee", "Technician", "Apprentice", "ProjectResponsible", "Freelance", "Management", "ProjectManager", "CEO", "Chairman",
                    "BoardMember", "SkilledWorker", "UnskilledWorker" }
            };
            Language = new AppEnums
            {
                Labels = new string[] { "Default", "English", "Danish", "Swedish", "Norwegian", "Finnish", "German", "Spanish", "Portugal", "French", "Russian",
                    "Dutch", "Turkish", "Italian", "Icelandic", "Poland", "CzechRepublic", "Latvia", "Estonia", "Lithuania", "Hungary", "Thailand", "Austria",
                    "Switzerland", "UnitedStates", "Singapore", "Romania", "Arabic" }
            };
            Theme = new AppEnums { Labels = new string[] { "Blue", "Dark", "Light", "Gray" } };
            SplitType = new AppEnums { Labels = new string[] { "Allocation", "Accrual" } };
            AccountSide = new AppEnums { Labels = new string[] { "Account", "OffsetAccount" } };
            InvMovementType = new AppEnums
            {
                Labels = new string[] { "Movement", "Debtor", "Creditor", "Adjustment", "Counting", "ProfitLoss", "Obsolete", "ReportAsFinished", "IncludedInBOM",
                    "Opening", "Project", "WarehouseMovement" }
            };
            InvJournalMovementType = new AppEnums
            {
                Labels = new string[] { "Movement", "Sales", "Purchase", "Adjustment", "Counting", "ProfitLoss", "Obsolete", "ReportAsFinished", "IncludedInBOM",
                    "Opening", "WarehouseMovement" }
            };
            InventCostModel = new AppEnums { Labels = new string[] { "FixedCostPrice", "Average", "FIFO" } };
            GLDailyJournalPostedReference = new AppEnums
            {
                Labels = new string[] { "External", "LedgerDailyJournal", "DebtorInvoice", "CreditorInvoice", "ClosingSheet", "InvJournal", "ProjectJournal",
                    "RecalcStorage", "Production", "TimeRegistration", "FixedAsset", "WIP", "ProjectOrder" }
            };
            Menus = new AppEnums { Labels = new string[] { "GeneralLedger", "Debtor", "Creditor", "Inventory", "Project", "Company", "Tools", "None", "CRM" } };
            SubMenus = new AppEnums
            {
                Labels = new string[] { "None", "QueriesandReports", "Maintenance", "AuditActivities", "Internal", "UserFields", "UserTables", "UserRights",
                    "ReportGenerator", "Sales", "Production", "Assets", "Data", "Menus", "Labels", "JournalEntry", "InvoiceProposal" }
            };
            ControlTypes = new AppEnums { Labels = new string[] { "ReportPreview", "UserDefinedTableControl", "ExportControl", "ImportControl", "ExternalCommand", "Plugin", "Form" } };
            SupportType = new AppEnums { Labels = new string[] { "Question", "Help", "Remark", "Suggestion", "Error" } };
            DepreciationPeriod = new AppEnums { Labels = new string[] { "PerMonth", "Quarter", "ThreeMonths", "HalfYear", "Yearly" } };
            AccrualInterval = new AppEnums
            {
                Labels = new string[] { "PerDay", "PerMonth", "TwoMonths", "Quarter", "FourMonths", "HalfYear", "Yearly", "TwoYears", "ThreeYears", "FourYears", "FiveYears" }
            };
            RecurringMethod = new AppEnums
            {
                Labels = new string[] { "-", "PerMonth", "TwoMonths", "Quarter", "FourMonths", "HalfYear", "Yearly", "TwoYears", "ThreeYears", "FourYears", "FiveYears", "Week" }
            };
            VatPeriod = new AppEnums { Labels = new string[] { "-", "PerMonth", "TwoMonths", "Quarter", "FourMonths", "HalfYear", "Yearly" } };
            BOMMoveType = new AppEnums { Labels = new string[] { "SalesAndBuy", "Sales", "Buy", "ReportAsFinished" } };
            BOMQtyType = new AppEnums { Labels = new string[] { "Proportional", "Fixed", "PerUnit" } };
            SettleValueType = new AppEnums { Labels = new string[] { "Invoice", "Voucher", "RowId" } };
            DebitCreditType = new AppEnums { Labels = new string[] { "Debit", "Credit" } };
            DebetCreditPref = new AppEnums { Labels = new string[] { "-", "Debit", "Credit" } };
            BankImportInto = new AppEnums { Labels = new string[] { "Journal", "BankReconciliation" } };
            PayrollType = new AppEnums { Labels = new string[] { "MiscCharges", "Salery", "Piecework", "AdvancePayment" } };
            ItemPriceCalcMethods = new AppEnums { Labels = new string[] { "GeneralPriceSetup", "ItemSalesPrice", "CostPricePlusPct", "PurchasePricePlusPct" } };
            CategoryType = new AppEnums
            {
                Labels = new string[] { "Sum", "Revenues", "Materials", "ExternalWork", "Labour", "Expenses", "Miscellaneous", "Other", "AccountTypeHeader",
                    "Adjustment", "OnAccountInvoicing" }
            };
            GLTemplateType = new AppEnums { Labels = new string[] { "Accounts", "CalculationExpression" } };
            PctChargeType = new AppEnums { Labels = new string[] { "PctOnCost", "PctOnSales", "AmountOnCost", "AmountOnSales" } };
            ProjectPhase = new AppEnums { Labels = new string[] { "Created", "Offer", "Accepted", "InProgress", "ReportedAsFinished", "CompletedTask", "Pause" } };
            Package = new AppEnums { Labels = new string[] { "StarterPackage", "BusinessPackage", "EnterprisePackage", "Univisor" } };
            DebtorEmailType = new AppEnums
            {
                Labels = new string[] { "Invoice", "AccountStatement", "InterestNote", "CollectionLetter1", "CollectionLetter2", "CollectionLetter3", "Collection",
                    "Packnote", "OrderConfirmation", "Offer", "PurchaseOrder", "Requisition", "PurchaseInvoice", "PaymentReminder", "PurchasePacknote" }
            };
            SerieBatch = new AppEnums { Labels = new string[] { "None", "SerialNumber", "BatchNumber" } };
            DateFormat = new AppEnums { Labels = new string[] { "Default", "dmy", "ymd", "mdy" } };
            TotalOrLine = new AppEnums { Labels = new string[] { "Invoice", "InvoiceLines" } };
            MarginOrRevenue = new AppEnums { Labels = new string[] { "DB", "Revenue" } };
            MapType = new AppEnums { Labels = new string[] { "Account", "Invoice" } };
            PagePos = new AppEnums { Labels = new string[] { "Bottom", "Top", "None" } };
            DockingPosition = new AppEnums { Labels = new string[] { "NextTabPage", "Left", "Right", "Top", "Bottom" } };
            AutoSettlement = new AppEnums { Labels = new string[] { "Matching", "Never", "Always" } };
            NumberSerieType = new AppEnums { Labels = new string[] { "LedgerVoucher", "GenerateKey" } };
            UseAlternative = new AppEnums { Labels = new string[] { "Never", "Always", "ZeroOnStock" } };
            CostRecognitionType = new AppEnums { Labels = new string[] { "Expense", "WIP" } };
            RevenueRecognitionType = new AppEnums { Labels = new string[] { "NonBillable", "Chargeable", "BillableSubtotals" } };
            AssetStatusType = new AppEnums { Labels = new string[] { "Created", "InUse", "Hold", "Sold", "Disposed", "WrittenOff" } };
            FAMTransCodes = new AppEnums { Labels = new string[] { "-", "Depreciation", "WriteUp", "WriteDown", "WriteOff", "Acquisition", "Sale", "ReversedDepreciation" } };
            AssetDepreciationMethodType = new AppEnums
            {
                Labels = new string[] { "StraightLinePct", "StraightLineLife", "ReducingBalancePct", "ReducingBalanceLife", "ReducingBalanceMonthPct",
                    "ImmediateWriteDown", "Manual", "FullyDepreciated" }
            };
            PaymentStatus = new AppEnums
            {
                Labels = new string[] { "-", "FileSent", "InProcess", "Unsubscribed", "Rejected", "Reversed", "Error", "Received", "Resend", "Stop", "OnHold", "Dif", "Information" }
            };
            MandateStatus = new AppEnums { Labels = new string[] { "-", "Register", "Unregister", "FileSent", "Registered", "Unregistered", "Error", "Change" } };
            OrderType = new AppEnums { Labels = new string[] { "-", "SalesOrder", "PurchaseOrder", "Offer", "ProductionOrder" } };
            NoneBankDayAction = new AppEnums { Labels = new string[] { "-", "Before", "After" } };
            Banks = new AppEnums { Labels = new string[] { "Arion", "Landsbanki", "Íslandbanki" } };
            DebtorPaymentStatus = new AppEnums { Labels = new string[] { "Pending", "Ok", "Error" } };
            SenderProvidor = new AppEnums { Labels = new string[] { "Default", "Microsoft", "EmailManager" } };
            RegistrationType = new AppEnums { Labels = new string[] { "Hours", "Transport" } };
            DCBalanceMethod = new AppEnums { Labels = new string[] { "OpenTransaction", "CurBalance" } };
            DutyCalculation = new AppEnums { Labels = new string[] { "AmountPerQty", "FixedAmount", "PctSalesValue", "PctCostValue", "Weight", "Volume" } };
            DutyShowOnInvoice = new AppEnums { Labels = new string[] { "Orderline", "IncludeInPrice", "Hide", "OnceOnly" } };
            WIPValue = new AppEnums { Labels = new string[] { "SalesValue", "CostValue" } };
            UserType = new AppEnums { Labels = new string[] { "Standard", "Server" } };
            CrudAction = new AppEnums { Labels = new string[] { "Add", "Update", "Delete" } };
            // An empty first key, as here, leaves position 0 as a blank entry ahead of the real
            // choices.
            InternalType = new AppEnums { Labels = new string[] { "", "Vacation", "OtherVacation", "FlexTime", "OverTime", "Sickness", "OtherAbsence", "Mileage" } };
            InvoicingMethod = new AppEnums { Labels = new string[] { "Project", "MasterProject", "NotInvoiceable" } };
            FixedProfiles = new AppEnums { Labels = new string[] { "None", "Invoice", "TimeRegistration" } };
            VATCalcMethod = new AppEnums { Labels = new string[] { "GenVATTrans", "None", "EnteredVatAmount" } };
            VATRateType = new AppEnums { Labels = new string[] { "Normal", "Reduced", "VeryReduced", "None", "Temporary" } };
            // The keys are code strings. Init replaces Text with this same array, so after Init
            // these codes are shown as written and are not passed through Localization.lookup.
            VATMOSSType = new AppEnums
            {
                Labels = new string[] { "", "001", "002", "003", "004", "005", "006", "007", "008", "009", "020", "021", "022", "030", "031", "032" }
            };
            TransToShow = new AppEnums { Labels = new string[] { "All", "OnlyOpen", "OnlyDueInvoices" } };
            StatusType = new AppEnums
            {
                Labels = new string[] { "ThisWeek", "ReportedAsReady", "Approved", "MissingEmpty", "ApprovedClosed", "ClosedEmpty", "ApprovedEmpty", "Missing" }
            };
            ViewBin = new AppEnums { Labels = new string[] { "Inbox", "ToApprove", "Approved", "Rejected", "Waiting" } };
            // The keys are institution names with an empty first entry. Their texts are still
            // produced by Localization.lookup via Values, because Init assigns no Text for this
            // list.
            Bank = new AppEnums
            {
                Labels = new string[] { "", "Alm.Brand Bank", "Andelskassen Fælleskassen", "Arbejdernes Landsbank", "BankNordik P/F", "Basisbank",
                    "Nordoya Sparikassi", "Broager Sparekasse", "Danske Andelskassers Bank", "Den Jyske Sparekasse", "Djurslands Bank", "Dragsholm Sparekasse",
                    "Dronninglund Sparekasse", "Betri", "Fanø Sparekasse", "Faster Andelskasse", "Folkesparekassen", "Frørup Andelskasse", "Frøs Sparekasse",
                    "Frøslev-Mollerup Sparekasse", "Fynske Bank", "Grønlandsbanken", "Handelsbanken", "Hvidbjerg Bank", "Ikano Bank", "Jutlander Bank",
                    "Jyske Bank", "Klim Sparekasse", "Københavns Andelskasse", "Kreditbanken", "Langå Sparekasse", "Lollands Bank", "Lægernes Bank",
                    "Lån og Spar Bank", "Merkur Andelskasse", "Middelfart Sparekasse", "Møns Bank", "Nordfyns Bank", "Nykredit Bank", "Ringkjøbing Landbobank",
                    "Rise Flemløse Sparekasse", "Rønde Sparekasse", "Salling Bank", "Saxo Privatbank", "Skjern Bank", "Spar Nord Bank", "Sparekassen Balling",
                    "Sparekassen Bredebro", "Sparekassen Den Lille Bikube", "Sparekassen Djursland", "Spks. for Nr.Nebel og Omegn", "Sparekassen Fyn",
                    "Sparekassen Kronjylland", "Sparekassen Sjælland", "Sparekassen Thy", "Sparekassen Vendsyssel", "Suduroyar Sparikassi", "Swedbank",
                    "Sydbank", "Sønderhå-Hørsted Sparekasse", "Totalbanken", "VestjyskBANK", "Nordjyske Bank" }
            };
            // Like ItemOrService below, this list uses an empty key at position 0 and real choices
            // at positions 1 and 2.
            IntraUnknownCountry = new AppEnums { Labels = new string[] { "", "EUCountry", "ThirdCountry" } };
            DocumentStatus = new AppEnums { Labels = new string[] { "DocSent", "Error", "Attempt" } };
            ItemOrService = new AppEnums { Labels = new string[] { "", "Item", "Service" } };
        }
    }
}
