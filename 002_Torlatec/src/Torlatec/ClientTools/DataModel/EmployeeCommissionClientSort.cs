/*
 * Orders EmployeeCommission rows by Employee, Item, ItemGroup, Account, DebGroup, FromDate and
 * FixedPrice, comparing a later key only when all earlier ones tie. The object overload casts and
 * delegates, so generic and non-generic sorts agree.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using System.Collections.Generic;
using System;

namespace Torlatec.ClientTools.DataModel
{
    public class EmployeeCommissionClientSort : IComparer<EmployeeCommission>, System.Collections.IComparer
    {
        /// <summary>
        /// Null sorts before any string, and two nulls compare equal through string.Compare.
        /// </summary>
        static int Cmp(string x, string y)
        {
            if (x == null && y != null)
                return -1;
            if (x != null && y == null)
                return 1;
            return string.Compare(x, y);
        }

        public int Compare(EmployeeCommission _x, EmployeeCommission _y)
        {
            int c = string.Compare(_x._Employee, _y._Employee);
            if (c != 0) return c;
            // Unlike Cmp, a set Item sorts before a null one, so a row for item A comes before a
            // row with no item. Account follows the same rule, while ItemGroup and DebGroup keep
            // Cmp's null-first order.
            if (_x._Item == null && _y._Item != null) return 1;
            if (_x._Item != null && _y._Item == null) return -1;
            c = Cmp(_x._Item, _y._Item);
            if (c != 0) return c;
            c = Cmp(_x._ItemGroup, _y._ItemGroup);
            if (c != 0) return c;
            if (_x._Account == null && _y._Account != null) return 1;
            if (_x._Account != null && _y._Account == null) return -1;
            c = Cmp(_x._Account, _y._Account);
            if (c != 0) return c;
            c = Cmp(_x._DebGroup, _y._DebGroup);
            if (c != 0) return c;
            if (_x._FromDate == DateTime.MinValue && _y._FromDate != DateTime.MinValue) return -1;
            if (_x._FromDate != DateTime.MinValue && _y._FromDate == DateTime.MinValue) return 1;
            c = DateTime.Compare(_x._FromDate, _y._FromDate);
            if (c != 0) return c;
            if (_x._FixedPrice < _y._FixedPrice) return -1;
            if (_x._FixedPrice > _y._FixedPrice) return 1;
            return 0;
        }

        public int Compare(object _x, object _y)
        {
            // A non-EmployeeCommission argument throws on the cast; a null one fails on member
            // access in the typed overload.
            return Compare((EmployeeCommission)_x, (EmployeeCommission)_y);
        }
    }
}
