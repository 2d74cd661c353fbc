/*
 * Computes ledger balances for sum, header and calculation-expression accounts, and defines
 * balance-report settings that stream themselves in a versioned binary form.
 * AccountSumContext.Update makes three passes over the cached accounts. First it totals posting
 * accounts into numbered sum slots. Then it fills sum and header accounts from account-range
 * filters checked by AccountSum. Last it evaluates expression accounts with a parser whose Account
 * and Sum methods read the balances and slots filled earlier. The shared CurIndex picks the
 * current (0) or previous (1) balance for both methods. Balance and BalanceColumn pack settings
 * into bit fields and write and read their fields in one fixed order, gated by save version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.Script;
namespace Torlatec.DataModel
{
    /// <summary>
    /// Expression context that exposes the Account and Sum methods to the script parser. Update
    /// must run before any parsed expression is evaluated, because it sets the account cache that
    /// AccountMethod reads.
    /// </summary>
    public class AccountSumContext : ExpessionContext
    {
        /// <summary>
        /// Set by Update. It stays null until Update runs, so AccountMethod lookups need Update
        /// first.
        /// </summary>
        internal SQLCache accounts;

        public AccountSumContext() : base()
        {
            // SumSize 2 gives each slot one current and one previous total, which match CurIndex
            // values 0 and 1. Update casts MethodList[1] to SumMethod, so this order must be kept.
            MethodList = new UserMethod[] { new AccountMethod(this), new SumMethod(this, 2) };
        }

        public void Update(SQLCache accounts)
        {
            this.accounts = accounts;
            // Entries may be null, so every pass below checks each account before using it.
            var allAccounts = (GLAccount[])accounts.GetKeyStrRecords;
            int n = allAccounts.Length;

            var SumMethod = (SumMethod)MethodList[1];
            // Zeroes the existing slots but keeps their keys, so running Update again does not add
            // onto the totals of the last run.
            SumMethod.ClearSum();

            // Scratch pair of (current, previous) that is reused for every AddSum call. AddSum
            // only adds its elements into its own stored array, so overwriting the pair afterwards
            // is harmless.
            var tmp = new long[2];

            for (int i = 0; i < n; i++)
            {
                var acc = allAccounts[i];
                // Pass 1 takes only accounts whose type is above Sum in the enum and whose
                // SaveTotalInIndex is nonzero. Example: two such accounts in slot 3 with balances
                // 100/80 and 50/20 leave slot 3 holding {150, 100}.
                if (acc != null
                    && acc.SaveTotalInIndex != 0
                    && acc.AccountTypeEnum > GLAccountTypes.Sum)
                {

                    tmp[0] = acc._CurBalance;
                    tmp[1] = acc._PrevBalance;
                    SumMethod.AddSum(acc.SaveTotalInIndex, tmp);
                }
            }

            // Pass 2 rebuilds each sum or header account that has SumInfo. Its balance is the
            // total of every account typed above Sum whose number passes the filter, so sum
            // accounts never add other sum accounts and their order in the array does not matter.
            for (int i = 0; i < n; i++)
            {
                var acc = allAccounts[i];
                if (acc?.SumInfo != null)
                {
                    if (acc.AccountTypeEnum == GLAccountTypes.Sum || acc.AccountTypeEnum == GLAccountTypes.Header)
                    {
                        // A null filter leaves this account's stored balances as they were.
                        var pvp = AccountSum.Generate(acc.SumInfo);
                        if (pvp != null)
                        {
                            long CurBalance = 0;
                            long PrevBalance = 0;
                            // Scans the whole account array once for each sum or header account,
                            // so the cost grows with the square of the account count.
                            for (int j = 0; j < n; j++)
                            {
                                var sumacc = allAccounts[j];
                                if (sumacc == null || sumacc.AccountTypeEnum <= GLAccountTypes.Sum)
                                    continue;
                                if (AccountSum.IsIncluded(pvp, sumacc.AccountNumber))
                                {
                                    CurBalance += sumacc._CurBalance;
                                    PrevBalance += sumacc._PrevBalance;
                                }
                            }
                            // Overwrites the stored balances, so this pass replaces them rather
                            // than adding to them.
                            acc._CurBalance = CurBalance;
                            acc._PrevBalance = PrevBalance;
                            // Adds to any slot total already built in pass 1, so one slot can mix
                            // posting and sum accounts.
                            if (acc.SaveTotalInIndex != 0)
                            {
                                tmp[0] = CurBalance;
                                tmp[1] = PrevBalance;
                                SumMethod.AddSum(acc.SaveTotalInIndex, tmp);
                            }
                        }
                    }
                }
            }

            // Pass 3 parses each expression account's SumInfo as a script. The accounts are
            // handled in array order, so an Account() or Sum() reference sees another expression
            // account's new value only if that account comes earlier in the array.
            var parser = new parser(this);
            for (int i = 0; i < n; i++)
            {
                var acc = allAccounts[i];
                if (acc?.AccountTypeEnum == GLAccountTypes.CalculationExpression)
                {
                    long CurBalance;
                    long PrevBalance;
                    // Parsed once and evaluated twice. The CurIndex switch alone makes Value()
                    // return the current-year result and then the previous-year result.
                    var ce = parser.parse(acc.SumInfo, Torlatec.Script.ValueType.Double);
                    if (ce != null)
                    {
                        this.CurIndex = 0;
                        // The double result is converted to a long before it is stored.
                        CurBalance = NumberConvert.ToLong(ce.Value());
                        this.CurIndex = 1;
                        PrevBalance = NumberConvert.ToLong(ce.Value());
                    }
                    else
                        CurBalance = PrevBalance = 0;

                    acc._CurBalance = CurBalance;
                    acc._PrevBalance = PrevBalance;
                    if (acc.SaveTotalInIndex != 0)
                    {
                        tmp[0] = CurBalance;
                        tmp[1] = PrevBalance;
                        SumMethod.AddSum(acc.SaveTotalInIndex, tmp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves Account(...) references. FindToken turns an account key into a RowId at parse time,
    /// IntValue reads that RowId at evaluation time, and Index looks up a numeric account key.
    /// </summary>
    internal class AccountMethod : UserMethod
    {
        readonly AccountSumContext AccExp;
        public override string Name { get { return "Account"; } }
        public AccountMethod(AccountSumContext AccExp) { this.AccExp = AccExp; }
        public override long FindToken(string Token)
        {
            // Returns 0 for an unknown account key, so 0 stands for not found.
            var gl = AccExp.accounts.Get(Token);
            return gl == null ? 0 : gl.RowId;
        }

        public override long IntValue(long TokenValue)
        {
            var CurrentYear = AccExp.CurIndex == 0;
            // Looks up by row id. A missing account yields 0 for both years.
            GLAccount gl = (GLAccount)AccExp.accounts.Get((int)TokenValue);
            if (gl == null)
                return 0;
            return CurrentYear ? gl._CurBalance : gl._PrevBalance;
        }

        public override long Index(long IndexValue)
        {
            var CurrentYear = AccExp.CurIndex == 0;
            // The numeric index is turned back into key text, so index 1010 looks up the account
            // keyed "1010".
            GLAccount gl = (GLAccount)AccExp.accounts.Get(NumberConvert.ToString(IndexValue));
            if (gl == null)
                return 0;
            return CurrentYear ? gl._CurBalance : gl._PrevBalance;
        }
    }

    /// <summary>
    /// Keeps numbered total slots, each an array of SumSize longs. Sum(n) reads element CurIndex of
    /// slot n, and a slot that does not exist reads as 0.
    /// </summary>
    public class SumMethod : UserMethod
    {
        /// <summary>
        /// Keyed by slot number, which Update takes from SaveTotalInIndex.
        /// </summary>
        readonly Dictionary<int, long[]> sums;
        readonly ExpessionContext AccExp;
        readonly int SumSize;
        public override string Name { get { return "Sum"; } }

        public SumMethod(ExpessionContext AccExp, int SumSize)
        {
            sums = new Dictionary<int, long[]>();
            this.AccExp = AccExp;
            this.SumSize = SumSize;
        }
        /// <summary>
        /// Cleared slots keep their keys but read as 0, the same as missing slots.
        /// </summary>
        public void ClearSum()
        {
            int len = SumSize;
            foreach (var tmp in sums.Values)
                Array.Clear(tmp, 0, len);
        }
        /// <summary>
        /// The token is the slot number written as text, so "3" selects slot 3.
        /// </summary>
        public override long FindToken(string Token)
        {
            return NumberConvert.ToInt(Token);
        }

        /// <summary>
        /// Creates the slot on first use, then adds Values element by element. Values must hold at
        /// least SumSize elements.
        /// </summary>
        public void AddSum(int SumId, long[] Values)
        {
            long[] sum;
            if (!sums.TryGetValue(SumId, out sum))
            {
                sum = new long[SumSize];
                sums.Add(SumId, sum);
            }

            var n = SumSize;
            // Walks from SumSize-1 down to 0, so with SumSize 2 it adds element 1 first and then
            // element 0.
            while (--n >= 0)
                sum[n] += Values[n];
        }

        public override long Index(long IndexValue)
        {
            return IntValue(IndexValue);
        }

        public override long IntValue(long TokenValue)
        {
            long[] sum;
            if (sums.TryGetValue((int)TokenValue, out sum))
            {
                // CurIndex must be below SumSize, or this index is out of range.
                return sum[AccExp.CurIndex];
            }
            return 0;
        }
    }

    /// <summary>
    /// Builds account filters from SumInfo text and tests account numbers against them.
    /// </summary>
    public static class AccountSum
    {
        public static PropValuePair Generate(GLAccount acc)
        {
            return AccountSum.Generate(acc.SumInfo);
        }

        /// <summary>
        /// A null SumInfo gives null. Otherwise the text becomes OR-ed conditions on a string
        /// property named "Account".
        /// </summary>
        public static PropValuePair Generate(string SumInfo)
        {
            if (SumInfo != null)
                return PropValuePair.GenereteWhereElements("Account", typeof(string), SumInfo);
            return null;
        }

        /// <summary>
        /// Tests the conditions one by one and returns true at the first one satisfied. An empty
        /// OrList gives false. Comparisons use current-culture rules and ignore case, except
        /// Contains, which keeps case.
        /// </summary>
        public static bool IsIncluded(PropValuePair Accounts, string Account)
        {
            bool match = false;
            foreach (var p in Accounts.OrList)
            {
                switch (p.Opr)
                {
                    case CompareOperator.Equal: match = String.Equals(Account, p.Value, StringComparison.CurrentCultureIgnoreCase); break;
                    case CompareOperator.NotEqual: match = !String.Equals(Account, p.Value, StringComparison.CurrentCultureIgnoreCase); break;
                    case CompareOperator.GreaterThan: match = string.Compare(Account, p.Value, StringComparison.CurrentCultureIgnoreCase) > 0; break;
                    case CompareOperator.GreaterThanOrEqual: match = string.Compare(Account, p.Value, StringComparison.CurrentCultureIgnoreCase) >= 0; break;
                    case CompareOperator.LessThan: match = string.Compare(Account, p.Value, StringComparison.CurrentCultureIgnoreCase) < 0; break;
                    case CompareOperator.LessThanOrEqual: match = string.Compare(Account, p.Value, StringComparison.CurrentCultureIgnoreCase) <= 0; break;
                    case CompareOperator.StartsWith: match = Account.StartsWith(p.Value, StringComparison.CurrentCultureIgnoreCase); break;
                    case CompareOperator.EndsWith: match = Account.EndsWith(p.Value, StringComparison.CurrentCultureIgnoreCase); break;
                    case CompareOperator.Contains: match = Account.Contains(p.Value); break;
                    default: match = false; break;
                }
                if (match)
                {
                    // With no SecundaryValue, the single comparison decides the match.
                    if (p.SecundaryValue == null)
                        return true;

                    // With a SecundaryValue the condition is a range. Example: GreaterThanOrEqual
                    // "1000" with SecundaryValue "1999" includes "1500" and excludes "2000". With
                    // IsNot set, the account must instead sort above SecundaryValue.
                    if (p.IsNot)
                        match = string.Compare(Account, p.SecundaryValue, StringComparison.CurrentCultureIgnoreCase) > 0;
                    else
                        match = string.Compare(Account, p.SecundaryValue, StringComparison.CurrentCultureIgnoreCase) <= 0;
                    if (match)
                        return true;
                }
            }
            return match;
        }
    }

    /// <summary>
    /// Balance report definition. Identity rests on _RowId, and child columns are held in
    /// ColumnList.
    /// </summary>
    public class Balance : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        int _CompanyId;
        int _RowId;
        public string _Name;
        public byte _Columns;
        /// <summary>
        /// Bit layout: bits 0-4 mark dimensions 1-5 as used, bits 5-9 are the boolean options
        /// below, bits 10-11 hold ShowType, and bit 12 is the inverted PrintFrontPage flag.
        /// </summary>
        short _Flags;
        public string _FromAccount;
        public string _ToAccount;
        public string _Template;
        public string _FrontPage;
        public string _ReportFrontPage;
        /// <summary>
        /// Packed layout settings: bytes at bits 0, 8, 16, 24 and 32, the InclDimName flag at bit
        /// 40, a 7-bit margin at bit 41 and the font size at bit 48.
        /// </summary>
        long _ColumnSize;
        public List<BalanceColumn> ColumnList;

        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
        }

        public bool GetDimUsed(int DimX)
        {
            // DimX 1 maps to bit 0. DimX 0 or below returns false. DimX 6 and above would reach
            // the option bits, such as bit 5 used by _SkipSumAccounts.
            return DimX > 0 ? (_Flags & (1 << (DimX - 1))) != 0 : false;
        }

        public void SetDimUsed(int DimX, bool value)
        {
            if (DimX > 0)
            {
                var tmp = 1 << (DimX - 1);
                // Clears the bit first, then sets it only when value is true.
                _Flags = (short)(_Flags & ~tmp | (value ? tmp : 0));
            }
        }

        public bool _SkipSumAccounts { get { return (_Flags & (1 << 5)) != 0; } set { _Flags = (short)(_Flags & ~(1 << 5) | (value ? 1 << 5 : 0)); } }
        public bool _Landscape { get { return (_Flags & (1 << 6)) != 0; } set { _Flags = (short)(_Flags & ~(1 << 6) | (value ? 1 << 6 : 0)); } }
        public bool _Skip0Accounts { get { return (_Flags & (1 << 7)) != 0; } set { _Flags = (short)(_Flags & ~(1 << 7) | (value ? 1 << 7 : 0)); } }
        public bool _UseExternal { get { return (_Flags & (1 << 8)) != 0; } set { _Flags = (short)(_Flags & ~(1 << 8) | (value ? 1 << 8 : 0)); } }
        public bool _OnlySumAccounts { get { return (_Flags & (1 << 9)) != 0; } set { _Flags = (short)(_Flags & ~(1 << 9) | (value ? 1 << 9 : 0)); } }
        /// <summary>
        /// Two bits, so values 0-3. Setting 5 stores 1, because the value is masked with 0x03.
        /// </summary>
        public int _ShowType { get { return (int)(((uint) _Flags >> 10) & 0x3) ; } set { _Flags = (short)((_Flags & ~(3 << 10) | (value & 0x03) << 10)); } }
        /// <summary>
        /// Inverted bit: when the bit is clear the front page prints, so zeroed flags mean print.
        /// </summary>
        public bool _PrintFrontPage { get { return (_Flags & (1 << 12)) == 0; } set { _Flags = (short)(_Flags & ~(1 << 12) | (value ? 0 : 1 << 12)); } }

        public Type BaseEntityType()
        {
            return typeof(Balance);
        }

        /// <summary>
        /// Saved objects compare by RowId. When both RowIds are 0, only the same instance is equal,
        /// and a null or non-Balance argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var comp = obj as Balance;
            if (comp != null && (comp._RowId != 0 || _RowId != 0))
                return _RowId == comp._RowId;
            return ReferenceEquals(this, comp);
        }

        public override int GetHashCode()
        {
            // Every unsaved Balance hashes to 0.
            return _RowId;
        }

        /// <summary>
        /// Maps client API version to save version: 73 and up gives 6, 68-72 gives 5, 64-67 gives
        /// 4, 54-63 gives 3, and anything lower gives 2. Example: API 70 saves as version 5.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion >= 73 ? 6 : (ClientAPIVersion >= 68 ? 5 : (ClientAPIVersion >= 64 ? 4 : (ClientAPIVersion >= 54 ? 3 : 2)))); }
        public int ClassId() { return 85; }

        /// <summary>
        /// The write order must match loadFields exactly. Each version check here has a matching
        /// check there.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_RowId);
            Streaming.writeString(_Name, w);
            w.writeByte(_Columns);
            // Before version 5 only the low byte of _Flags is written, so bits 8-12 (UseExternal,
            // OnlySumAccounts, ShowType and the front-page flag) are dropped for older clients.
            if (SaveVersion >= 5)
                StreamingManager.writeNum(_Flags, w);
            else
                w.writeByte((byte)(_Flags));
            Streaming.writeNum(_ColumnSize, w);
            Streaming.writeString(_FromAccount, w);
            Streaming.writeString(_ToAccount, w);
            if (SaveVersion >= 4)
                w.ToStream(ColumnList, false);
            Streaming.writeString(_Template, w);
            if (SaveVersion >= 3)
                Streaming.writeString(_FrontPage, w);
            if (SaveVersion >= 6)
                Streaming.writeString(_ReportFrontPage, w);
            }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 2 to 6 are read. Any other version goes to VersionException.Exit.
            if (SavedWithVersion < 2 || SavedWithVersion > 6)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _RowId = (int)r.readNum();
            _Name = Streaming.readStringClientOrg(r, _Name, 50);
            _Columns = r.readByte();
            if (SavedWithVersion >= 5)
                _Flags = (short) r.readNum();
            else
                _Flags = (short)r.readByte();
            _ColumnSize = Streaming.readNum64Null(r);
            _FromAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            _ToAccount = Streaming.ReadKeyStr(r, typeof(GLAccount));
            // Data saved before version 4 carries no column list, so ColumnList keeps its current
            // value.
            if (SavedWithVersion >= 4)
                ColumnList = ((BalanceColumn[])r.ToArray(typeof(BalanceColumn))).ToList();
            _Template = Streaming.readStringClientOrg(r, _Template, 40);
            if (SavedWithVersion >= 3)
                _FrontPage =  Streaming.readStringClientOrg(r, _FrontPage, 4000);
            if (SavedWithVersion >= 6)
                _ReportFrontPage = Streaming.readStringClientOrg(r, _ReportFrontPage, 40);
        }

        /// <summary>
        /// The setter takes effect only while CompanyId is still 0, while SetMaster and loadFields
        /// overwrite it directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int RowId { get { return _RowId; } set { _RowId = value; } }
        public string Name { get { return _Name; } }

        /// <summary>
        /// Each setter clears its own byte of _ColumnSize before setting it, so the other packed
        /// fields keep their values.
        /// </summary>
        public byte ColumnSizeAccount { get { return (byte)_ColumnSize; } set { _ColumnSize = (_ColumnSize & ~0xFFL) | value; } }
        public byte ColumnSizeName { get { return (byte)(_ColumnSize >> 8); } set { _ColumnSize = (_ColumnSize & ~(0xFFL << 8)) | ((long)value << 8); } }
        public byte ColumnSizeDim { get { return (byte)(_ColumnSize >> 16); } set { _ColumnSize = (_ColumnSize & ~(0xFFL << 16)) | ((long)value << 16); } }
        public byte ColumnSizeAmount { get { return (byte)(_ColumnSize >> 24); } set { _ColumnSize = (_ColumnSize & ~(0xFFL << 24)) | ((long)value << 24); } }
        public byte LineSpace { get { return (byte)(_ColumnSize >> 32); } set { _ColumnSize = (_ColumnSize & ~(0xFFL << 32)) | ((long)value << 32); } }
        /// <summary>
        /// Only 7 bits are kept, so setting 200 stores 200 &amp; 0x7F = 72.
        /// </summary>
        public byte LeftMargin { get { return (byte)((_ColumnSize >> 41) & 0x7F); } set { _ColumnSize = (_ColumnSize & ~(0x7FL << 41)) | ((long)(value & 0x7F) << 41); } }
        public bool _InclDimName { get { return (_ColumnSize & (1L << 40)) != 0; } set { _ColumnSize = (_ColumnSize & ~(1L << 40)) | (value ? 1L << 40 : 0L); } }
        public byte FontSize { get { return (byte)(_ColumnSize >> 48); } set { _ColumnSize = (_ColumnSize & ~(0xFFL << 48)) | ((long)value << 48); } }
    }
    /// <summary>
    /// One column of a Balance report, linked to its parent through _BalanceRowId and ordered by
    /// _ColumnNo.
    /// </summary>
    public class BalanceColumn : TorlatecChildEntity, TorlatecBaseEntity, TorlatecStreamableEntity
    {
        /// <summary>
        /// 0 means the column's own company. loadFields turns the own company id into 0, and
        /// saveFields writes a zero byte when it equals the writer's company.
        /// </summary>
        public int _ForCompanyId;
        int _CompanyId;
        int _BalanceRowId;
        public byte _ColumnNo;
        /// <summary>
        /// Bits 0-1 hold the format, bits 2-4 the debit/credit, invert-sign and hide options, and
        /// bit 5 is the inverted InclPrimo flag.
        /// </summary>
        byte _Flags;
        public byte _Method;
        public byte _ColA;
        public byte _ColB;
        public string _Name;
        public string _InclJournal;
        public string _BudgetId;
        public string _Account100;
        public DateTime _FromDate;
        public DateTime _ToDate;
        /// <summary>
        /// These single dimension values are streamed only before version 4. From version 4 on, the
        /// Dims lists are streamed instead.
        /// </summary>
        public short _Dim1;
        public short _Dim2;
        public short _Dim3;
        public short _Dim4;
        public short _Dim5;
        public List<int> Dims1;
        public List<int> Dims2;
        public List<int> Dims3;
        public List<int> Dims4;
        public List<int> Dims5;

        public bool HasValues()
        {
            return true;
        }

        public Type GetMaster()
        {
            return typeof(Balance);
        }

        public bool MasterIsSet()
        {
            return _BalanceRowId != 0;
        }

        /// <summary>
        /// Copies the company and, when the master is a Balance, its RowId. MasterIsSet turns true
        /// only once that RowId is nonzero.
        /// </summary>
        public void SetMaster(TorlatecBaseEntity MasterEntity)
        {
            _CompanyId = MasterEntity.CompanyId;
            var master = MasterEntity as Balance;
            if (master != null)
                _BalanceRowId = master.RowId;
        }

        public BalanceColumnMethod ColumnMethodEnum { get { return (BalanceColumnMethod)_Method; } set { _Method = (byte)value; } }
        public BalanceColumnFormat ColumnFormatEnum { get { return (BalanceColumnFormat)(_Flags & 0x03); } set { _Flags = (byte)((_Flags & ~0x03) | (((int)value) & 0x03)); } }
        public bool _ShowDebitCredit { get { return (_Flags & (1 << 2)) != 0; } set { _Flags = (byte)(_Flags & ~(1 << 2) | (value ? 1 << 2 : 0)); } }
        public bool _InvertSign { get { return (_Flags & (1 << 3)) != 0; } set { _Flags = (byte)(_Flags & ~(1 << 3) | (value ? 1 << 3 : 0)); } }
        public bool _Hide { get { return (_Flags & (1 << 4)) != 0; } set { _Flags = (byte)(_Flags & ~(1 << 4) | (value ? 1 << 4 : 0)); } }
        /// <summary>
        /// Inverted bit: a clear bit means primo is included, which is the default.
        /// </summary>
        public bool _InclPrimo { get { return (_Flags & (1 << 5)) == 0; } set { _Flags = (byte)(_Flags & ~(1 << 5) | (value ? 0 : 1 << 5)); } }

        public override bool Equals(object obj)
        {
            var comp = obj as BalanceColumn;
            // Compares by parent row and column number when the other column's parent row and this
            // column's number are nonzero. Otherwise only the same instance is equal.
            if (comp != null && comp._BalanceRowId != 0 && _ColumnNo != 0)
                return _BalanceRowId == comp._BalanceRowId && _ColumnNo == comp._ColumnNo;
            return ReferenceEquals(this, comp);
        }

        public override int GetHashCode()
        {
            // The +1 keeps column 0 from zeroing the hash. Example: column 2 of row 10 hashes to
            // 30.
            return (_ColumnNo + 1) * _BalanceRowId;
        }

        public Type BaseEntityType()
        {
            return typeof(BalanceColumn);
        }

        /// <summary>
        /// Client API 70 and up saves version 5, 64-69 saves version 4, and anything lower saves
        /// version 3.
        /// </summary>
        public int Version(int ClientAPIVersion) { return (ClientAPIVersion >= 70 ? 5 : (ClientAPIVersion >= 64 ? 4 : 3)); }
        public int ClassId() { return 86; }

        static void WriteDim(short dim, CustomWriter w)
        {
            StreamingManager.writeNum(dim, w);
        }
        static short ReadDim(CustomReader r)
        {
            return (short)r.readNum();
        }

        /// <summary>
        /// A null list is written as a single zero byte. Otherwise the count and each value are
        /// written as shorts, so values outside the short range wrap.
        /// </summary>
        static void streamInDimension(CustomWriter w, List<int> InValues)
        {
            if (InValues == null)
            {
                w.writeByte0();
                return;
            }
            var len = InValues.Count;
            StreamingManager.writeShortId((short)len, w);
            for (int n = 0; n < len; n++)
                StreamingManager.writeShortId((short)InValues[n], w);
        }

        /// <summary>
        /// A count of 0 is read back as null.
        /// </summary>
        static List<int> unstreamInDimension(CustomReader r)
        {
            var len = StreamingManager.readShortId(r);
            if (len == 0)
                return null;
            var list = new List<int>(len);
            for (int n = 0; n < len; n++)
                list.Add(StreamingManager.readShortId(r));
            return list;
        }

        /// <summary>
        /// The write order must match loadFields field for field, including each version branch.
        /// </summary>
        public void saveFields(CustomWriter w, int SaveVersion)
        {
            w.writeNum(_BalanceRowId);
            w.writeByte(_ColumnNo);
            w.write(_Name);
            Streaming.writeSmallDate(_FromDate, w);
            Streaming.writeSmallDate(_ToDate, w);

            w.writeByte(_Flags);
            Streaming.writeNum(_Method, w);
            Streaming.writeNum(_ColA, w);
            Streaming.writeNum(_ColB, w);
            if (SaveVersion < 4)
            {
                WriteDim(_Dim1, w);
                WriteDim(_Dim2, w);
                WriteDim(_Dim3, w);
                WriteDim(_Dim4, w);
                WriteDim(_Dim5, w);
            }
            if (SaveVersion >= 5)
            {
                // The company id is written only when it differs from the writer's company. A zero
                // byte otherwise keeps the stream short.
                if (w.CompanyId != _ForCompanyId)
                    w.writeNum(_ForCompanyId);
                else
                    w.writeByte0();
            }
            Streaming.writeString(_InclJournal, w);
            Streaming.writeString(_BudgetId, w);
            Streaming.writeString(_Account100, w);
            if (SaveVersion >= 4)
            {
                // The five dimension lists go in a nested buffer that starts with marker 1 and is
                // written as one byte array. If all five are null, a single zero byte is written
                // instead.
                if (Dims1 != null || Dims2 != null || Dims3 != null || Dims4 != null || Dims5 != null)
                {
                    StreamingManagerReuse reUse = StreamingManagerReuse.Create();
                    var ww = reUse.WriteStream;
                    ww.writeByte(1);
                    streamInDimension(ww, Dims1);
                    streamInDimension(ww, Dims2);
                    streamInDimension(ww, Dims3);
                    streamInDimension(ww, Dims4);
                    streamInDimension(ww, Dims5);
                    w.writeBytes(reUse);
                    // Returns the reusable buffer once its bytes have been written to w.
                    reUse.Release();
                }
                else
                    w.writeByte0();
            }
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only versions 3 to 5 are read. Any other version goes to VersionException.Exit.
            if (SavedWithVersion < 3 || SavedWithVersion > 5)
                VersionException.Exit(this, SavedWithVersion);
            _CompanyId = r.CompanyId;
            _BalanceRowId = (int)r.readNum();
            _ColumnNo = r.readByte();
            _Name = r.readString(30);
            _FromDate = Streaming.readSmallDate(r);
            _ToDate = Streaming.readSmallDate(r);

            _Flags = r.readByte();
            _Method = Streaming.readByteNull(r);
            _ColA = Streaming.readByteNull(r);
            _ColB = Streaming.readByteNull(r);
            if (SavedWithVersion < 4)
            {
                _Dim1 = ReadDim(r);
                _Dim2 = ReadDim(r);
                _Dim3 = ReadDim(r);
                _Dim4 = ReadDim(r);
                _Dim5 = ReadDim(r);
            }
            if (SavedWithVersion >= 5)
            {
                _ForCompanyId = (int)r.readNum();
                // Keeps the rule that 0 means the column's own company.
                if (_ForCompanyId == _CompanyId)
                    _ForCompanyId = 0;
            }
            _InclJournal = r.readString();
            _BudgetId = Streaming.ReadKeyStr(r, typeof(GLBudget));
            _Account100 = Streaming.ReadKeyStr(r, typeof(GLAccount));
            if (SavedWithVersion >= 4)
            {
                var arr = Streaming.readBytes(r);
                // A null byte array leaves Dims1-Dims5 as they were.
                if (arr != null)
                {
                    StreamingManagerReuse reUse = StreamingManagerReuse.Create(arr, r.CompanyId);
                    var b = reUse.readByte();
                    // Marker 1 must lead the nested buffer. Without it, no lists are read.
                    if (b == 1)
                    {
                        Dims1 = unstreamInDimension(reUse);
                        Dims2 = unstreamInDimension(reUse);
                        Dims3 = unstreamInDimension(reUse);
                        Dims4 = unstreamInDimension(reUse);
                        Dims5 = unstreamInDimension(reUse);
                    }
                    reUse.Release();
                }
            }
        }

        /// <summary>
        /// The setter takes effect only while CompanyId is still 0. SetMaster and loadFields assign
        /// the field directly.
        /// </summary>
        public int CompanyId { get { return _CompanyId; } set { if (_CompanyId == 0) _CompanyId = value; } }
        public int BalanceRowId { get { return _BalanceRowId; } }
    }
}
