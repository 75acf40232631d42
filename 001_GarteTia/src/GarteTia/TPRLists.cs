/*
 * Declares named List and Dictionary subclasses for the library's record types; two of them add a
 * member.
 */
using System;
using System.Collections.Generic;

namespace GarteTia
{
    public class TPRSymbolList : List<TPRSymbol>
    {
        /// <summary>
        /// Copies each symbol's SymbolNo in list order; an empty list gives an empty result.
        /// </summary>
        internal List<int> GetSymbolNoList()
        {
            List<int> symbolNoList = new List<int>();
            foreach (TPRSymbol symbol in this)
            {
                symbolNoList.Add(symbol.SymbolNo);
            }
            return symbolNoList;
        }
    }

    public class TPRQuoteTickList : List<TPRQuoteTick>
    {
    }

    public class TPRCandleList : List<TPRCandle>
    {
    }

    public class TPRBulkResultList : List<TPRBulkResult>
    {
    }

    internal class TPRAlertList : List<TPRAlert>
    {
    }

    public class TPRWatchListDict : Dictionary<int, TPRWatchList>
    {
        /// <summary>
        /// A weak reference does not keep its target alive.
        /// </summary>
        internal WeakReference _connection;
    }
}
