/*
 * Holds per-symbol parameter records that TPRServerConnection builds for bulk chart loads, one
 * record per symbol number. The candle variant is used for intraday candles and the EoD variant
 * for end-of-day data.
 */
using System;

namespace GarteTia
{
    public class TPRCandleChartBulkRequestInfo
    {
        public int SymbolNo { get; set; }
        public int Amount { get; set; }
        public int TimeBaseInMinutes { get; set; }
        /// <summary>
        /// The count-based GetCandleChart overload sets this to DateTime.MinValue and puts the
        /// count into Amount instead.
        /// </summary>
        public DateTime MinimumStartDate { get; set; }

        public TPRCandleChartBulkRequestInfo(int _SymbolNo, int _Amount, int _TimeBaseInMinutes, DateTime _MinimumStartDate)
        {
            SymbolNo = _SymbolNo;
            Amount = _Amount;
            TimeBaseInMinutes = _TimeBaseInMinutes;
            MinimumStartDate = _MinimumStartDate;
        }

    }
    
    public class TPREoDChartBulkRequestInfo
    {
        public int SymbolNo { get; set; }
        public int Amount { get; set; }
        public DateTime StartDate { get; set; }

        public TPREoDChartBulkRequestInfo(int _SymbolNo, int _Amount, DateTime _StartDate)
        {
            SymbolNo = _SymbolNo;
            Amount = _Amount;
            StartDate = _StartDate;
        }

    }
}
