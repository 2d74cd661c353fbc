/*
 * Keeps one company financial year: its date range, a flag byte with the year's state and a
 * current mark, and a packed table of month states for up to 24 periods. Period numbers count
 * months from the month of _FromDate, and the date overloads convert a date to that number before
 * calling the integer ones. saveFields and loadFields stream the fields in the same order, with
 * the company id taken from the reader.
 */
using Torlatec.Common;
using System;
using System.ComponentModel.DataAnnotations;

#nullable disable
namespace Torlatec.DataModel
{
    public class CompanyFinanceYear : TorlatecBaseEntity, TorlatecStreamableEntity
    {
        private int _CompanyId;
        public DateTime _FromDate;
        public DateTime _ToDate;
        /// <summary>
        /// The low two bits hold the year's state, read by _State, Blocked, Open and Closed; bit 16
        /// marks the current year.
        /// </summary>
        private byte _Flags;
        /// <summary>
        /// Two bits per period: period n sits at bits 2n and 2n+1, so period 5 is at bits 10 and
        /// 11, and 24 periods fill the low 48 bits.
        /// </summary>
        private long _MonthStatus;
        public int _PrimoVoucher;
        public string _PrimoSerie;
        public string _BalanceText;
        public string _PLText;

        public bool _Current
        {
            get => ((int) this._Flags & 16) != 0;
            set => this._Flags = (byte) ((int) this._Flags & -17 | (value ? 16 : 0));
        }

        public FinancePeriodeState _State
        {
            get => (FinancePeriodeState) ((int) this._Flags & 3);
            set => this._Flags = (byte) ((int) this._Flags & -4 | (int) value & 3);
        }

        public bool Blocked => ((int) this._Flags & 3) >= 2;

        public bool Open => ((int) this._Flags & 3) == 1;

        public bool Closed => ((int) this._Flags & 3) == 3;

        private static FinancePeriodeState StateValue(long MonthStatus, int PeriodNo)
        {
            // Periods 24 and above always read as Closed; otherwise the period's two bits are
            // shifted down and masked to 0–3.
            return PeriodNo >= 24 ? FinancePeriodeState.Closed : (FinancePeriodeState) (int) (MonthStatus >> PeriodNo * 2 & 3L);
        }

        public FinancePeriodeState PeriodStateGet(int PeriodNo)
        {
            return CompanyFinanceYear.StateValue(this._MonthStatus, PeriodNo);
        }

        public void PeriodStateSet(int PeriodNo, FinancePeriodeState State)
        {
            if (PeriodNo >= 24)
                return;
            // Clears the period's two bits, then ORs in the new state, leaving the other periods
            // untouched.
            this._MonthStatus = this._MonthStatus & ~(3L << PeriodNo * 2) | (long) (int) State << PeriodNo * 2;
        }

        public FinancePeriodeState PeriodStateGet(DateTime Date)
        {
            // Month difference from _FromDate, ignoring days: a year starting in month 7 and a
            // date in month 2 of the next year give 12 + 2 − 7 = 7.
            int PeriodNo = (Date.Year - this._FromDate.Year) * 12 + Date.Month - this._FromDate.Month;
            // Dates before the start, or 24 or more months after it, read as Closed.
            return PeriodNo >= 0 && PeriodNo < 24 ? this.PeriodStateGet(PeriodNo) : FinancePeriodeState.Closed;
        }

        public void PeriodStateSet(DateTime Date, FinancePeriodeState State)
        {
            int PeriodNo = (Date.Year - this._FromDate.Year) * 12 + Date.Month - this._FromDate.Month;
            if (PeriodNo < 0 || PeriodNo >= 24)
                return;
            this.PeriodStateSet(PeriodNo, State);
        }

        public DateTime PeriodeStart(int PeriodNo) => this._FromDate.AddMonths(PeriodNo);

        public DateTime PeriodeEnd(int PeriodNo)
        {
            // One day before the next period starts, so with a _FromDate on the first of a month
            // this is the period's last day.
            return this._FromDate.AddMonths(PeriodNo + 1).AddDays(-1.0);
        }

        public int NumberOfPeriods
        {
            get
            {
                // Counts months inclusively: month 1 to month 12 of one year gives 12. A _ToDate
                // not after _FromDate gives 0.
                return this._ToDate > this._FromDate ? (this._ToDate.Year - this._FromDate.Year) * 12 + this._ToDate.Month - this._FromDate.Month + 1 : 0;
            }
        }

        public void OpenAll() => this.SetAll(FinancePeriodeState.Open);

        public void SetAll(FinancePeriodeState value)
        {
            long num = 0;
            // Shifts in the same two-bit value 24 times, so every period slot receives it.
            for (int period = 0; period < 24; ++period)
                num = (num << 2) + (long) (int) value;
            this._MonthStatus = num;
        }

        public int CompanyId
        {
            get => this._CompanyId;
            set
            {
                if (this._CompanyId != 0)
                    return;
                this._CompanyId = value;
            }
        }

        public Type BaseEntityType()
        {
            return typeof (CompanyFinanceYear);
        }

        public override bool Equals(object obj)
        {
            // Years are equal when their end dates match, regardless of company or state; the hash
            // uses the same date.
            return obj is CompanyFinanceYear companyFinanceYear ? this._ToDate == companyFinanceYear._ToDate : this == obj;
        }

        public override int GetHashCode() => this._ToDate.GetHashCode();

        public int Version(int ClientAPIVersion) => 2;

        public int ClassId() => 31;

        public void saveFields(CustomWriter w, int SaveVersion)
        {
            Streaming.writeSmallDate(this._FromDate, w);
            Streaming.writeSmallDate(this._ToDate, w);
            w.write(this._Flags);
            StreamingManager.writeNum(this._MonthStatus, w);
            Streaming.writeNum(this._PrimoVoucher, w);
            Streaming.writeString(this._BalanceText, w);
            Streaming.writeString(this._PLText, w);
            Streaming.writeString(this._PrimoSerie, w);
        }

        public void loadFields(CustomReader r, int SavedWithVersion)
        {
            // Only version 2 is handled; any other version goes to VersionException.Exit before
            // the fields are read in saveFields order.
            if (SavedWithVersion != 2)
                VersionException.Exit((TorlatecStreamableEntity) this, SavedWithVersion);
            this._CompanyId = r.CompanyId;
            this._FromDate = Streaming.readSmallDate(r);
            this._ToDate = Streaming.readSmallDate(r);
            this._Flags = r.readByte();
            this._MonthStatus = r.readNum();
            this._PrimoVoucher = Streaming.readNum32Null(r);
            this._BalanceText = Streaming.readString(r, this._BalanceText, 40);
            this._PLText = Streaming.readString(r, this._PLText, 40);
            this._PrimoSerie = Streaming.ReadKeyStr(r, typeof (NumberSerie));
        }
    }
}
