/*
 * Keeps dated exchange rates per ordered currency pair and converts amounts between currencies
 * using them. Each pair is keyed by the first currency's byte shifted left eight bits plus the
 * second's byte. Each key maps to an array of packed-date/rate entries held in ascending date
 * order. Add and Delete maintain those arrays under a lock on the dictionary, while GetLatest,
 * Exchange and ExchangeRate read them to find the rate on or before a date. ExchangeRate tries a
 * direct or inverted pair first, then routes through EUR, USD, or both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torlatec.Common.Utility;

namespace Torlatec.Common
{
    /// <summary>
    /// This class is used to hold exchange rates.
    /// Adding and deleting rates is done under a lock on the dictionary.
    /// </summary>
    public class CurrencyUtil
    {
        /// <summary>
        /// Raw byte codes used as pivot currencies in ExchangeRate and as the targets of the
        /// ToUSD/ToEUR shortcuts; they must equal the matching Currencies values cast to byte.
        /// </summary>
        public const byte USD_id = 1;
        public const byte EUR_id = 2;
        /// <summary>
        /// Maps a pair key to its rate entries sorted by packed date; lookups assume ascending
        /// order and treat the last entry as the newest.
        /// </summary>
        readonly Dictionary<int, DateRateIntern[]> ccDict;

        /// <summary>
        /// returns true if the currency has decimals
        /// </summary>
        public static bool HasDecimals(Currencies cy)
        {
            return HasDecimals((byte)cy);
        }
        /// <summary>
        /// returns true if the currency has decimals
        /// </summary>
        public static bool HasDecimals(byte cy)
        {
            // Below HUF only JPY lacks decimals; from HUF upward the switch lists the exceptions,
            // and any other value, including one outside the enum, counts as having decimals.
            if (cy < (byte)Currencies.HUF) // must be changed if the enum changes far out in the list
                return cy != (byte)Currencies.JPY;
            switch (cy)
            {
                case (byte)Currencies.HUF:
                case (byte)Currencies.ISK:
                case (byte)Currencies.INR:
                case (byte)Currencies.IDR:
                case (byte)Currencies.MZM:
                case (byte)Currencies.NGN:
                case (byte)Currencies.THB:
                case (byte)Currencies.UGS:
                    return false;
                default:
                    return true;
            }
        }

        public static string GetStringFromId(Currencies CurrencyId)
        {
            return CurrencyId.ToString();
        }

        public CurrencyUtil()
        {
            ccDict = new Dictionary<int, DateRateIntern[]>();
        }
        /// <summary>
        /// Keys are pair codes, not currencies: a pair whose currencies have byte values 2 and 1
        /// gives 2*256+1 = 513.
        /// </summary>
        public IEnumerable<int> Symbols { get { return ccDict.Keys; } }

        /// <summary>
        /// Replaces the pair's entries wholesale and keeps the list's order, so Rates should
        /// already ascend by date, because GetLatest takes the last entry and Exchange
        /// binary-searches.
        /// </summary>
        public void Add(Currencies CCY1, Currencies CCY2, List<DateRate> Rates)
        {
            var symb = (((byte)CCY1) << 8) + ((byte)CCY2);
            var arr = new DateRateIntern[Rates.Count];
            for (int i = 0; i < Rates.Count; i++)
            {
                var r = Rates[i];
                arr[i] = new DateRateIntern(SmallDate.Pack(r.Date), r.Rate);
            }
            if (ccDict.ContainsKey(symb))
                ccDict[symb] = arr;
            else
                ccDict.Add(symb, arr);
        }

        /// <summary>
        /// used to add a new exchange rate
        /// </summary>
        public void Add(Currencies CCY1, Currencies CCY2, DateTime Date, double Rate)
        {
            var symb = (((byte)CCY1) << 8) + ((byte)CCY2);
            var n = SmallDate.Pack(Date);

            DateRateIntern[] arr;
            lock (ccDict) // when parallels
            {
                if (ccDict.TryGetValue(symb, out arr))
                {
                    int len = arr.Length;

                    // Scans from the newest end for the same packed date; a match is overwritten
                    // in place, so each date appears at most once per pair.
                    var i = len;
                    while (--i >= 0)
                    {
                        if (arr[i].Date == n)
                        {
                            arr[i] = new DateRateIntern(n, Rate);
                            return;
                        }
                    }
                    // Otherwise grows a copy by one and sorts it before storing it, so the
                    // dictionary only ever holds a sorted array; anyone still holding the old
                    // reference keeps the old contents.
                    Array.Resize(ref arr, len + 1);
                    arr[len] = new DateRateIntern(n, Rate);
                    Array.Sort(arr);
                    ccDict[symb] = arr;
                }
                else
                {
                    arr = new DateRateIntern[] { new DateRateIntern(n, Rate) };
                    ccDict.Add(symb, arr);
                }
            }
        }

        /// <summary>
        /// delete an existing exchange rate.
        /// </summary>
        public void Delete(Currencies CCY1, Currencies CCY2, DateTime Date)
        {
            var symb = (((byte)CCY1) << 8) + ((byte)CCY2);
            var n = SmallDate.Pack(Date);

            DateRateIntern[] arr;
            lock (ccDict) // when parallels
            {
                if (ccDict.TryGetValue(symb, out arr))
                {
                    var found = false;
                    int len = arr.Length;
                    for (int i = 0; i < len; i++)
                    {
                        if (arr[i].Date == n)
                        {
                            found = true;
                            // Once the date is found, this loop shifts every later entry left by
                            // one and leaves i at len, which ends the outer loop; the last slot
                            // then holds a duplicate that the resize below drops.
                            while ((++i) < len)
                                arr[i - 1] = arr[i];
                        }
                    }
                    if (found)
                    {
                        // A pair whose only entry is deleted is removed entirely, so Delete never
                        // leaves an empty array behind.
                        if (len > 1)
                        {
                            Array.Resize(ref arr, len - 1);
                            ccDict[symb] = arr;
                        }
                        else ccDict.Remove(symb);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the latest exchange rates
        /// </summary>
        public double GetLatest(Currencies CCY1, Currencies CCY2)
        {
            // Uses the key exactly as given, with no inverted fallback; 0 means the pair is not
            // stored.
            var symb = (((byte)CCY1) << 8) + ((byte)CCY2);
            DateRateIntern[] arr;
            if (ccDict.TryGetValue(symb, out arr))
            {
                int len = arr.Length;
                if (len > 0)
                    return arr[len - 1].Rate;
            }
            return 0;
        }


        /// <summary>
        /// Returns the exchange rate from one currency to another.
        /// Pass 0 as Time to return todays exchange rate. 
        /// Be carefull, since it is only what is stored that we use. 
        /// NOTE: This method can also be used with reversed parameters if the reverse currency is updated.
        /// </summary>
        /// <param name="from">the currency that you want to convert from</param>
        /// <param name="to">the currency that you want to convert to</param>
        /// <param name="Time">Date/Time that you want to convert from</param>
        private double Exchange(byte from, byte to, DateTime Time)
        {
            // Looks up the key stored as (to, from) first and inverts its rate, then the key
            // (from, to) and uses its rate directly. Example: with bytes 2 and 1 stored as pair
            // (2, 1) at 1.1, Exchange(2, 1) misses 258, finds 513 and returns 1.1, while
            // Exchange(1, 2) finds 513 first and returns 1/1.1.
            var symb = to * 256 + from;
            DateRateIntern[] arr;
            bool normal;
            if (ccDict.TryGetValue(symb, out arr))
                normal = true;
            else
            {
                symb = from * 256 + to;
                if (ccDict.TryGetValue(symb, out arr))
                    normal = false;
                else
                    return 0;
            }
            double rate;
            // DateTime.MinValue selects the newest entry without searching.
            if (Time == DateTime.MinValue) // handle todays exchange rate correct
                rate = arr[arr.Length - 1].Rate;
            else
            {
                var n = SmallDate.Pack(Time);
                int low = 0;
                int high = arr.Length - 1;
                // Lower-bound search: high ends at the first entry whose date is at or after n, or
                // at the last entry if n is later than all of them.
                while (low < high)
                {
                    var mid = ((high - low) >> 1) + low;
                    if (n <= arr[mid].Date)
                        high = mid;
                    else
                        low = mid + 1;
                }

                // Picks the latest entry on or before n. With dates 10, 20, 30: n = 25 ends at
                // high 2 and steps back to 20; n = 35 ends at 2 and keeps 30; n = 5 ends at 0 with
                // no earlier entry, so it returns 0 for no rate.
                if (n < arr[high].Date)
                {
                    if (high > 0)
                        rate = arr[high - 1].Rate;
                    else
                        return 0;
                }
                else
                    rate = arr[high].Rate;
            }
            if (normal)
                return 1 / rate;
            else
                return rate;
        }

        public double ExchangeRate(Currencies from, Currencies to)
        {
            return ExchangeRate((byte)from, (byte)to, DateTime.MinValue);
        }

        public double ExchangeRate(byte from, byte to, DateTime Time)
        {
            // A currency converted to itself gives 1 without lookups; elsewhere a zero from
            // Exchange means that leg has no rate.
            if (from == to)
                return 1;

            double rate = Exchange(from, to, Time);
            if (rate != 0)
                return rate; // fastest method first;

            // Routes are tried in order: through EUR, then through USD, then across both pivots
            // with the EUR/USD rate as the middle leg. Rate2 is reassigned to the from-to-USD leg
            // before the cross routes use it.
            double Rate1 = Exchange(from, EUR_id, Time);
            double Rate2;

            if (Rate1 != 0)
            {
                Rate2 = Exchange(EUR_id, to, Time);
                if (Rate2 != 0)
                    return Rate1 * Rate2;
            }
            Rate2 = Exchange(from, USD_id, Time);
            if (Rate2 != 0)
            {
                var lastRate = Exchange(USD_id, to, Time);
                if (lastRate != 0)
                    return Rate2 * lastRate;
            }
            // not nice. We need to go another softer route
            if (Rate1 != 0)
            {
                // The legs from-to-EUR, EUR-to-USD and USD-to-target multiply into from-to-target;
                // a missing EUR/USD rate makes the product 0.
                var lastRate = Exchange(USD_id, to, Time);
                if (lastRate != 0)
                    return Rate1 * lastRate * Exchange(EUR_id, USD_id, Time);
            }
            if (Rate2 != 0)
            {
                var lastRate = Exchange(EUR_id, to, Time);
                if (lastRate != 0)
                    return Rate2 * lastRate * Exchange(USD_id, EUR_id, Time);
            }
            // Returns 0 to tell callers that no route exists.
            return 0;
        }

        /// <summary>
        /// convert a value to USD
        /// </summary>
        public double ExchangeToUSD(double amount, Currencies from)
        {
            return ExchangeToUSD(amount, (byte)from);
        }

        internal double ExchangeToUSD(double amount, byte from)
        {
            // The amount is multiplied by the rate, so a missing route yields 0 rather than an
            // error.
            if (from == USD_id)
                return amount;
            var Rate = ExchangeRate(from, USD_id, DateTime.MinValue);
            return amount * Rate;
        }

        /// <summary>
        /// convert a value to EUR
        /// </summary>
        public double ExchangeToEUR(double amount, Currencies from)
        {
            return ExchangeToEUR(amount, (byte)from);
        }

        internal double ExchangeToEUR(double amount, byte from)
        {
            if (from == EUR_id)
                return amount;
            var Rate = ExchangeRate(from, EUR_id, DateTime.MinValue);
            return amount * Rate;
        }

        /// <summary>
        /// Public input form of a rate; Add packs its Date into the 16-bit internal form.
        /// </summary>
        public class DateRate
        {
            public DateTime Date;
            public double Rate;

            public DateRate() { }
        }


        struct DateRateIntern : IComparable<DateRateIntern>
        {
            /// <summary>
            /// Packed by SmallDate.Pack into 16 bits, which keeps entries small and lets the arrays
            /// sort by a plain number.
            /// </summary>
            public Int16 Date;
            public double Rate;
            public DateRateIntern(Int16 date, double rate)
            {
                Date = date;
                Rate = rate;
            }

            public int CompareTo(DateRateIntern other)
            {
                // Subtracting two Int16 values cannot overflow an int, so the difference gives a
                // valid ordering for Array.Sort.
                return Date - other.Date;
            }
        }
    }
}
