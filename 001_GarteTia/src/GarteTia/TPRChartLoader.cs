using System;
using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    /// <summary>
    /// Container fuer Angebots- und Nachfragedaten
    /// </summary>
    public class TPRMarketDepth
    {
        #region Funktionen

        /// <summary>
        /// Wert Nr.
        /// </summary>
        public int SymbolNo { get; internal set; }

        /// <summary>
        /// Letzter Handel
        /// </summary>
        public TPRQuoteTick LastTrade { get; internal set; }

        /// <summary>
        /// Angebot
        /// </summary>
        public TPRQuoteTickList Ask { get; internal set; }

        /// <summary>
        /// Nachfrage
        /// </summary>
        public TPRQuoteTickList Bid { get; internal set; }

        #endregion
    }

    /// <summary>
    /// Klasse zum Laden von Chartdaten 
    /// </summary>
    public class TPRChartLoader
    {
        /// <summary>
        /// All Begin and Get methods below forward to this one request object. The loader adds no
        /// checks, conversions or state of its own.
        /// </summary>
        private readonly TPRChartRequest _request;

        #region Hilfsfunktionen

        private TPRChartRequest Request
        {
            get { return _request; }
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="servEndPoint">Server EndPoint</param>
        internal TPRChartLoader(int sessionId, IPEndPoint servEndPoint)
        {
            // Session id and endpoint are fixed for the loader's lifetime. The constructor is
            // internal, so instances are created inside the library.
            _request = new TPRChartRequest(sessionId, servEndPoint);
        }

        #endregion

        #region Functionen

        /// <summary>
        /// Anfordern von Chart-Daten zu einem Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="timeBase">Balkenzeitbasis</param>
        /// <param name="candleCount">Anzahl der Balken</param>
        /// <param name="startDate">Start-Datum (Format berücksichtigt kein Zeit-Anteil)</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginCandleChartLoadCandleCount(int symbolNo, int timeBase, int candleCount, DateTime startDate)
        {
            // No range checks on candleCount or timeBase are made here; zero or negative values
            // reach the request as given.
            return Request.BeginCandleChartLoadCandleCount(symbolNo, timeBase, candleCount, startDate);
        }

        /// <summary>
        /// Anfordern von Chart-Daten zu einem Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="timeBase">Balkenzeitbasis</param>
        /// <param name="dayCount">Anzahl der Tage</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginCandleChartLoadDayCount(int symbolNo, int timeBase, int dayCount)
        {
            // Forwards to the request's BeginCandleChartLoadDays. dayCount is not validated here.
            return Request.BeginCandleChartLoadDays(symbolNo, timeBase, dayCount);
        }

        /// <summary>
        /// Anfordern von EoD Chart-Daten zu einem Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="startDate">erster Handelstag, der zurueckgeliefert werden soll</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginCandleChartLoadEoD(int symbolNo, DateTime startDate)
        {
            return Request.BeginCandleChartLoadEoD(symbolNo, startDate);
        }

        /// <summary>
        /// Abfragen der naechten Balken
        /// </summary>
        /// <param name="candleChartData">Balken</param>
        /// <returns>Balken vorhanden?</returns>
        public bool GetCandleChartData(out TPRCandleList candleChartData)
        {
            // candleChartData is an out parameter, so the request must assign it on every normal
            // return, even when no bars remain.
            return Request.GetCandleChartData(out candleChartData);
        }

        /// <summary>
        /// Anfordern von Tick-Chart-Daten zu einem Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="dayCount">Anzahl der Tage</param>
        /// <param name="enableBriefGeld">Briefgeld-Kurse anfordern</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginIntradayTickChartLoadDays(int symbolNo, byte dayCount, bool enableBriefGeld)
        {
            // dayCount is a byte, so at most 255 days can be requested through this method.
            return Request.BeginIntradayTickChartLoadDays(symbolNo, dayCount, enableBriefGeld);
        }

        /// <summary>
        /// Anfordern der naechsten Ticks
        /// </summary>
        /// <param name="lastTradeData">Trade Ticks</param>
        /// <param name="lastAskData">Ask Ticks</param>
        /// <param name="lastBidData">Bid Ticks</param>
        /// <param name="chartDate">Zeitraum fuer die Ticks (bei Aufruf ungeprueft)</param>
        /// <param name="lastTradeTime">Zeit des letzten gelieferten Trade-Ticks</param>
        /// <param name="lastAskTime">Zeit des letzten gelieferten Ask-Ticks</param>
        /// <param name="lastBidTime">Zeit des letzten gelieferten Bid-Ticks</param>
        /// <returns>Ticks vorhanden?</returns>
        public bool GetIntradayTickChartData(out TPRQuoteTickList lastTradeData, out TPRQuoteTickList lastAskData, out TPRQuoteTickList lastBidData, DateTime chartDate, DateTime lastTradeTime, DateTime lastAskTime, DateTime lastBidTime)
        {
            // chartDate and the three time values are passed through unchecked. Trade, ask and bid
            // each carry their own last-delivered time, so the caller tracks the three streams
            // separately.
            return Request.GetIntradayTickChartData(out lastTradeData, out lastAskData, out lastBidData, chartDate, lastTradeTime, lastAskTime, lastBidTime);
        }

        /// <summary>
        /// Anfordern von Chart-Daten zu mehreren Werten
        /// </summary>
        /// <param name="bulkInfo">eine Liste von Bulkinfos (TPRCandleBulkInfo mit Wert-Nr, Zeitbasis, Anzahl der Balken und Start-Datum [bei EOD ein gültiges StartItem])</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginIntradayCandleChartLoadBulk(List<TPRCandleChartBulkRequestInfo> bulkInfo)
        {
            // The list is passed as given; nothing here checks for null, empty or duplicate symbol
            // entries.
            return Request.BeginIntradayCandleChartLoadBulk(bulkInfo);
        }

        /// <summary>
        /// Anfordern von BulkChart-Daten zu einem Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="StartDate">Start-Datum (Format berücksichtigt kein Zeit-Anteil)</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginIntradayChartLoadBulk(int symbolNo, DateTime StartDate)
        {
            return Request.BeginIntradayChartLoadBulk(symbolNo, StartDate);
        }

        /// <summary>
        /// Anfordern der naechsten Ticks
        /// </summary>
        /// <param name="lastTradeData">Trade Ticks</param>
        /// <param name="chartDate">Zeitraum fuer die Ticks (bei Aufruf ungeprueft)</param>
        /// <returns>Ticks vorhanden?</returns>
        public bool GetIntradayTickChartDataBulk(out TPRQuoteTickList lastTradeData, DateTime chartDate)
        {
            // Only trade ticks come back here. Unlike GetIntradayTickChartData, this call has no
            // ask or bid lists and no last-time arguments.
            return Request.GetIntradayTickChartDataBulk(out lastTradeData, chartDate);
        }

        /// <summary>
        /// Anfordern der naechsten ChartDaten
        /// </summary>
        /// <param name="symbolNo">Nr des Werts zu dem die Charts gehören</param>
        /// <param name="candleChartData">Liste von Chartdaten</param>
        /// <returns>Daten vorhanden?</returns>
        public bool GetCandleChartDataBulk(out int symbolNo, out TPRCandleList candleChartData)
        {
            // Bulk results can cover several symbols, so symbolNo tells which one each returned
            // candle list belongs to.
            return Request.GetCandleChartDataBulk(out symbolNo, out candleChartData);
        }

        /// <summary>
        /// Anfordern von EoDChart-Daten zu mehreren Werten
        /// </summary>
        /// <param name="bulkInfo">Liste von Bulkinfos (TPRCandleBulkInfo mit Wert-Nr, Zeitbasis, Anzahl der Balken und Start-Datum [bei EOD ein gültiges StartItem])</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginEodChartLoadBulk(List<TPREoDChartBulkRequestInfo> bulkInfo)
        {
            return Request.BeginEodChartLoadBulk(bulkInfo);
        }

        /// <summary>
        /// Anfordern der naechsten ChartDaten
        /// </summary>
        /// <param name="symbolNo">Nr des Werts zu dem die Charts gehören</param>
        /// <param name="candleChartData">Liste von Chartdaten</param>
        /// <returns>Daten vorhanden?</returns>
        public bool GetEodChartDataBulk(out int symbolNo, out TPRCandleList candleChartData)
        {
            // This has the same shape as GetCandleChartDataBulk, for the EoD bulk load. Group the
            // results by symbolNo.
            return Request.GetEodChartDataBulk(out symbolNo, out candleChartData);
        }
        
        /// <summary>
        /// Anfordern von Chart-Daten zu einem Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="timeBase">Balkenzeitbasis</param>
        /// <param name="startDateTime">Start-Datum</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginCandleChartLoad(int symbolNo, int timeBase, DateTime startDateTime)
        {
            return Request.BeginCandleChartLoad(symbolNo, timeBase, startDateTime);
        }

        /// <summary>
        /// Anfordern der letzten Boerse-, Brief- und Geld-Kurse
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginMarketDepthLoad(int symbolNo)
        {
            // Forwards to the request's BeginMarketDepth; the result is fetched with
            // GetMarketDepthData.
            return Request.BeginMarketDepth(symbolNo);
        }

        /// <summary>
        /// Abfragen der letzten Boerse-, Brief- und Geld-Kurse
        /// </summary>
        /// <param name="trade">letzter Handel</param>
        /// <param name="bid">Geldkurs</param>
        /// <param name="ask">Briefkurs</param>
        /// <returns>True wenn Kurse vorhanden</returns>
        public bool GetMarketDepthData(out TPRQuoteTick trade, out TPRQuoteTick bid, out TPRQuoteTick ask)
        {
            // Returns single ticks, not the tick lists held by TPRMarketDepth. The out order is
            // trade, bid, ask.
            return Request.GetMarketDepth(out trade, out bid, out ask);
        }

        /// <summary>
        /// Anfordern des Server-Ergebnisses
        /// </summary>
        /// <returns>Server-Ergebnis</returns>
        public int GetServerResult()
        {
            // The value's meaning comes from the server; it is passed through as a plain int.
            return Request.GetServerResult();
        }

        /// <summary>
        /// Anfordern der Jahresdaten des OS-Basiswertes, bei einem Leerstring wird das letzte Datum des letzten Tages geliefert
        /// </summary>
        /// <param name="WPKBasis">WPKBasis</param>
        /// <param name="chartInfo">Chartinfo</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgeführt?</returns>
        public bool GetOSBasisJahresDaten(string WPKBasis, ref TPRUnderlyingAssetChartInfo chartInfo)
        {
            // chartInfo is by ref, so the request can replace the caller's instance.
            return Request.GetOSBasisJahresDaten(WPKBasis, ref chartInfo);
        }

        /// <summary>
        /// Anfordern der Jahresdaten der OS-Basiswerte, bei einem Leerstring wird das letzte Datum des letzten Tages geliefert
        /// </summary>
        /// <param name="WPKBasis">Liste von WPKBasis</param>
        /// <param name="chartInfos">Liste von Chartinfos</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgeführt?</returns>
        public bool GetOSBasisJahresDaten(List<string> WPKBasis, ref List<TPRUnderlyingAssetChartInfo> chartInfos)
        {
            // One call covers many underlyings. The chart info list is by ref and may come back as
            // a different list instance.
            return Request.GetOSBasisJahresDaten(WPKBasis, ref chartInfos);
        }

        #endregion
    }
}
