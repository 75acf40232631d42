/*
 * Holds one server session and is the entry point for the data requests. The constructor only
 * stores the developer ID. Login builds the server IP list, picks an endpoint and logs in; when it
 * gets a positive session id, it loads the user info and links it back to this object. Most other
 * methods then create a fresh loader or request from SessionId and _servEndPoint, so no request
 * object is reused between calls. Logout disconnects the cached push feed and resets the session
 * state.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    public class TPRServerConnection
    {
        #region private members
        /// <summary>
        /// A public field that starts at Offline; Login sets it from the session id and endpoint,
        /// and Logout sets it back to Offline.
        /// </summary>
        public TPRPushFeedOnlineStatusTypes OnlineStatus = TPRPushFeedOnlineStatusTypes.Offline;

        /// <summary>
        /// Zero means no session. Login sets it from the server and Logout clears it.
        /// </summary>
        private int _sessionId;
        /// <summary>
        /// Raw login code read by LoginResult and LoginResultText; -20 is set locally for the two
        /// endpoint failures.
        /// </summary>
        private int _loginResult;

        private TPRUserInfo _userInfo = null;

        /// <summary>
        /// The text LoginResultText shows for code -20: either a local message for an endpoint
        /// failure or the request's Status after a server login.
        /// </summary>
        private string _sLoginResult = "";
        /// <summary>
        /// Starts at local time and is passed by ref to the login call, which can replace it; each
        /// new push feed also receives it.
        /// </summary>
        private DateTime _serverDate = DateTime.Now;

        /// <summary>
        /// Starts as address 0, port 0. TestConnectionAndSetServEndPoint receives it by ref and can
        /// set the chosen server endpoint.
        /// </summary>
        internal IPEndPoint _servEndPoint = new IPEndPoint(0, 0);

        private string LoginName { get; set; }
        private string LoginPassword { get; set; }
        private string DeveloperID { get; set; }
        public TPRClientLanguages ClientLanguage { get; set; }

        /// <summary>
        /// Push feed cached by GetPushFeed; Logout disconnects it and clears it, so the next
        /// session gets a new one.
        /// </summary>
        private TPRPushFeed _PushFeedLoader { get; set; }
        #endregion

        #region public functions
        /// <summary>
        /// GarteTia initialisieren
        /// </summary>
        /// <remarks>
        /// Um auf die TPR Datenbanken zugreifen zu können, muss zuvor API-Klasse initialisiert werden.
        /// </remarks>
        /// <param name="developerID">Entwickler-ID</param>
        public TPRServerConnection(string developerID)
        {
            // German is the default language. It is sent as the LanguageId of user requests, so it
            // must be changed through ClientLanguage before Login to take effect there.
            ClientLanguage = TPRClientLanguages.German;
            DeveloperID = developerID;
        }

        /// <summary>
        /// Fills connectionClientInfo without logging in. Unlike Login, it does not rebuild the IP
        /// list first. Any exception is swallowed, and the method then returns false.
        /// </summary>
        public bool GetConnectionClientInfo(ref TPRConnectionClientInfo connectionClientInfo)
        {
            var bRet = false;
            try
            {
                // The helper reports OK, IPListEmpty or ConnectTestFail and can rewrite
                // _servEndPoint through the ref argument.
                var result = TPRConnectionHelper.TestConnectionAndSetServEndPoint(ref _servEndPoint);

                switch (result)
                {
                    case TPRConnectionHelper.ServerEndPointResult.OK:
                        {
                            var userRequest = new TPRUserRequest(_servEndPoint, DeveloperID);
                            userRequest.LanguageId = (int)ClientLanguage;

                            // The request receives connectionClientInfo by ref, and its bool
                            // result becomes the return value.
                            bRet = userRequest.GetConnectionClientInfo(ref connectionClientInfo);
                        }
                        break;
                    // Both failure results leave bRet false.
                    case TPRConnectionHelper.ServerEndPointResult.IPListEmpty:
                    case TPRConnectionHelper.ServerEndPointResult.ConnectTestFail:
                        break;
                }
            }
            catch (Exception)
            {
            }

            return bRet;
        }

        /// <summary>
        /// Read by every loader getter and by GetPushFeed; zero or less means there is no session.
        /// </summary>
        internal Int32 SessionId
        {
            get { return _sessionId; }
        }

        /// <summary>
        /// Login
        /// </summary>
        /// <remarks>
        /// Zu den TPR Datenbanken muss zunächst eine Benutzeranmeldung erfolgen. 
        /// Hierzu muss in der Funktion Login der Benutzername (Kennung) und das 
        /// Kennwort angegeben werden. Die Funktion liefert als Rückgabewert TRUE
        /// wenn die Anmeldung erfolgreich war, andernfalls FALSE.
        /// </remarks>
        /// <param name="kennung">Benutzername</param>
        /// <param name="kennwort">Kennwort</param>
        /// <returns>Erfolg war wahr/falsch</returns>
        public bool Login(string kennung, string kennwort)
        {
            // State is cleared first, so a failed attempt leaves no session id or message from an
            // earlier login.
            _loginResult = 0;
            _sLoginResult = "";
            _sessionId = 0;
            try
            {
                // The IP list is rebuilt on every login, before any endpoint is tested.
                TPRConnectionHelper.BuildTPRServerIPList();
                var result = TPRConnectionHelper.TestConnectionAndSetServEndPoint(ref _servEndPoint);

                switch (result)
                {
                    case TPRConnectionHelper.ServerEndPointResult.OK:
                        {
                            // The login itself runs on a request built from the endpoint and the
                            // developer ID, without a session.
                            var usrReq = new TPRUserRequest(_servEndPoint, DeveloperID);
                            usrReq.LanguageId = (int)ClientLanguage;
                            // The server date comes back through the ref argument, so ServerDate
                            // reflects the last login.
                            _loginResult = usrReq.Login(kennung, kennwort, ref _serverDate);
                            _sLoginResult = usrReq.Status;
                            _sessionId = usrReq.SessionId;
                        }
                        break;
                    case TPRConnectionHelper.ServerEndPointResult.IPListEmpty:
                        {
                            // Endpoint failures are reported as -20, so LoginResultText returns
                            // the local message set here.
                            _loginResult = -20;
                            _sLoginResult = "IP-List fail";
                        }
                        break;
                    case TPRConnectionHelper.ServerEndPointResult.ConnectTestFail:
                        {
                            _loginResult = -20;
                            _sLoginResult = "Keine Verbindung zum Server möglich";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is rethrown wrapped, with the current LoginResult code in the
                // message and the caught exception as the inner exception.
                throw new Exception(string.Format("Login fehlgeschlagen. Der Server meldete einen Fehler ({0}).", LoginResult), ex);
            }

            // Name and password are stored even when the login failed; Logout clears them.
            LoginName = kennung;
            LoginPassword = kennwort;

            // Example: session 0 gives Offline. A positive session on an endpoint that
            // IsServEndPointOnBackup reports as backup gives OnBackup; any other positive session
            // gives Online.
            OnlineStatus = _sessionId <= 0 ? TPRPushFeedOnlineStatusTypes.Offline : 
                TPRConnectionHelper.IsServEndPointOnBackup(_servEndPoint) ? 
                    TPRPushFeedOnlineStatusTypes.OnBackup : TPRPushFeedOnlineStatusTypes.Online;

            if (_sessionId > 0)
            {
                // A second request, now built from the new session id, fetches the user info.
                var usrReq = new TPRUserRequest(_sessionId, _servEndPoint);
                // User info is fetched only for a valid session, and is then stamped with the
                // session id and the credentials.
                _userInfo = usrReq.GetUserInfo();

                _userInfo.SessionID = _sessionId;
                _userInfo.Username = LoginName;
                _userInfo.Password = LoginPassword;
                // Weak references let the user info and watch lists call back into this connection
                // without keeping it from being garbage-collected.
                _userInfo._connection = new WeakReference(this);
                _userInfo.WatchLists._connection = new WeakReference(this);

                // Each watch list gets the same back reference, so all of them reach this
                // connection.
                foreach (var item in _userInfo.WatchLists)
                {
                    item.Value._connection = new WeakReference(this);
                }
            }

            return _sessionId > 0;
        }

        /// <summary>
        /// Logout
        /// </summary>
        /// <remarks>
        /// Nach Beendigung der Datenbankabfragen empfiehlt TPR sich beim Server abzumelden, um den Benutzerkonto freizugeben.
        /// </remarks>
        public void Logout()
        {
            // The feed is disconnected before the server logout and set to null, so GetPushFeed
            // creates a new one after the next Login.
            if (_PushFeedLoader != null)
            {
                _PushFeedLoader.DisconnectFeed();
                _PushFeedLoader = null;
            }

            // Logout is sent with whatever session id is current; after that, all local session
            // state is reset.
            TPRUserRequest usrReq = new TPRUserRequest(_sessionId, _servEndPoint);
            usrReq.Logout();
            LoginName = String.Empty;
            LoginPassword = String.Empty;

            _userInfo = null;
            _sessionId = 0;
            OnlineStatus = TPRPushFeedOnlineStatusTypes.Offline;
        }

        /// <summary>
        /// Liefert LoginResult
        /// </summary>
        public int LoginResult
        {
            get
            {
                return _loginResult;
            }
        }
        /// <summary>
        /// Liefert LoginResult als Text
        /// </summary>
        public string LoginResultText
        {
            get
            {
                string strResult = "";
                // Codes not listed here, including positive ones, give an empty string; -20
                // returns the message stored by Login.
                switch (_loginResult)
                {
                    case 0:
                        strResult = "ungültiges Datum vom Server";
                        break;
                    case -1:
                        strResult = "interner Fehler";
                        break;
                    case -2:
                        strResult = "ungültige Angaben";
                        break;
                    case -16:
                        strResult = "veraltete Programmversion";
                        break;
                    case -18:
                        strResult = "Demo abgelaufen";
                        break;
                    case -19:
                        strResult = "Zugang gesperrt";
                        break;
                    case -20:
                        strResult = _sLoginResult;
                        break;
                }
                return strResult;

            }
        }
        /// <summary>
        /// liefert das letzte Serverdatum
        /// </summary>
        /// <returns>Serverdatum</returns>
        public System.DateTime ServerDate
        {
            get
            {
                return _serverDate;
            }
        }
        /// <summary>
        /// Returns null before the first successful Login and after Logout.
        /// </summary>
        public TPRUserInfo GetUserInfo()
        {
            return _userInfo;
        }
        /// <summary>
        /// Search
        /// Führt eine Stapelsuche nach Symbolen aus.
        /// </summary>
        /// <param name="batchSearchInfos">Suchanfragen</param>
        public bool Search(ref List<TPRBatchSearchRequestInfo> batchSearchInfos)
        {
            // Returns false both without a session and when the batch search fails; the list is
            // handed by ref to DoBatchSymbolSearch.
            TPRSymbolListContentLoader slcLoader = GetSymbolListContentLoader();
            if (slcLoader != null)
            {
                if (slcLoader.DoBatchSymbolSearch(ref batchSearchInfos))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Diese Funktion kann dazu verwendet werden im kompletten 
        /// Datenstamm zu suchen.
        /// </summary>
        /// <param name="searchText">Suchtext</param>
        /// <param name="searchTyp">Suchtyp</param>
        /// <param name="sectypeID"> default 0</param>
        /// <param name="exchangeID">default 0</param>
        public TPRSymbolList Search(TPRSearchTypes searchTyp, String searchText, long sectypeID = 0, long exchangeID = 0)
        {
            // The result is null when there is no session or the search cannot start. It is an
            // empty list when the search starts but GetNextSymbol returns false at once.
            TPRSymbolListContentLoader slcLoader = GetSymbolListContentLoader();

            TPRSymbolList symList = null;

            if (slcLoader != null)
            {
                // sectypeID and exchangeID default to 0 and go to BeginSymbolSearch unchanged.
                if (slcLoader.BeginSymbolSearch(searchTyp, searchText, sectypeID, exchangeID))
                {
                    symList = new TPRSymbolList();

                    TPRSymbol sym;
                    while (slcLoader.GetNextSymbol(out sym))
                    {
                        symList.Add(sym);
                    }
                }
            }
            return symList;
        }

        /// <summary>
        /// Same null-or-list contract as Search: symbols are read with GetNextSymbol until it
        /// returns false.
        /// </summary>
        public TPRSymbolList GetSymbols(List<int> arrSymbolNo)
        {
            TPRSymbolListContentLoader slcLoader = GetSymbolListContentLoader();

            TPRSymbolList symList = null;

            if (slcLoader != null)
            {
                if (slcLoader.BeginSymbolLoad(arrSymbolNo))
                {
                    symList = new TPRSymbolList();

                    TPRSymbol sym;
                    while (slcLoader.GetNextSymbol(out sym))
                    {
                        symList.Add(sym);
                    }
                }
            }
            return symList;
        }

        /// <summary>
        /// Loads the symbols of a watch list by its ID; the result is null without a session or
        /// when the load cannot begin.
        /// </summary>
        public TPRSymbolList GetWatchListContent(int nWatchListID)
        {
            TPRSymbolListContentLoader slcLoader = GetSymbolListContentLoader();

            TPRSymbolList symList = null;

            if (slcLoader != null)
                if (slcLoader.BeginGetSymbolListContent(nWatchListID))
                {
                    symList = new TPRSymbolList();
                    TPRSymbol sym;
                    while (slcLoader.GetNextSymbol(out sym))
                    {
                        symList.Add(sym);
                    }
                }
            return symList;
        }

        /// <summary>
        /// Returns false and a null symbol when there is no session; otherwise the loader's result
        /// and symbol are passed back.
        /// </summary>
        internal bool AddToWatchListContent(int listenId, int symbolNo, out TPRSymbol symbol)
        {
            symbol = null;
            var bRet = false;

            var slcLoader = this.GetSymbolListContentLoader();
            if (slcLoader != null)
            {
                bRet = slcLoader.AddSymbolToList(listenId, symbolNo, out symbol);
            }

            return bRet;
        }
        /// <summary>
        /// List form of the add; addedSymbols stays null without a session.
        /// </summary>
        internal bool AddToWatchListContent(int listenId, List<int> symbolNoList, out TPRSymbolList addedSymbols)
        {
            addedSymbols = null;
            var bRet = false;

            var slcLoader = this.GetSymbolListContentLoader();
            if (slcLoader != null)
            {
                bRet = slcLoader.AddSymbolToList(listenId, symbolNoList, out addedSymbols);
            }

            return bRet;
        }

        /// <summary>
        /// Removes one entry by its entry id; returns false when there is no session.
        /// </summary>
        internal bool DeleteFromWatchListContent(int listenId, long entryId)
        {
            var bRet = false;
            var slcLoader = GetSymbolListContentLoader();

            if (slcLoader != null)
            {
                bRet = slcLoader.DeleteEntryFromList(listenId, entryId);
            }

            return bRet;
        }
        /// <summary>
        /// Removes several entries in one loader call; returns false when there is no session.
        /// </summary>
        internal bool DeleteFromWatchListContent(int listenId, List<long> entryIds)
        {
            var bRet = false;
            var slcLoader = GetSymbolListContentLoader();

            if (slcLoader != null)
            {
                bRet = slcLoader.DeleteEntryFromList(listenId, entryIds);
            }

            return bRet;
        }
        /// <summary>
        /// Clears a list in one loader call; returns false without a session.
        /// </summary>
        internal bool DeleteAllWatchListContent(int listenId)
        {
            var bRet = false;
            var slcLoader = GetSymbolListContentLoader();

            if (slcLoader != null)
            {
                bRet = slcLoader.DeleteAllEntriesFromList(listenId);
            }
            return bRet;
        }

        /// <summary>
        /// GetCandleChart
        /// Ermöglicht das Laden eines EOD-Chart
        /// </summary>
        /// <param name="symbolList">Symbole zum Laden der Daten</param>
        ///<param name="startDate">Start Datum der Daten</param>
        /// <returns>liefert die Charts getrennt nach Symbol</returns>
        public TPRBulkResultList GetCandleChart(TPRSymbolList symbolList, DateTime startDate)
        {
            // Converts the symbol list to symbol numbers and uses the end-of-day bulk overload.
            return GetCandleChart(symbolList.GetSymbolNoList(), startDate);
        }

        /// <summary>
        /// GetCandleChart
        /// Ermöglicht das Laden eines EOD-Chart
        /// </summary>
        /// <param name="symbolNoList">Die SymbolNo's zum laden der Daten</param>
        ///<param name="startDate">Start Datum der Daten</param>
        /// <returns>liefert die Charts getrennt nach Symbol</returns>
        public TPRBulkResultList GetCandleChart(List<int> symbolNoList, DateTime startDate)
        {
            TPRChartLoader chLoader = GetChartLoader();

            // Created before the session check, so the result is an empty list rather than null
            // when nothing can be loaded.
            TPRBulkResultList candleChartBulkList = new TPRBulkResultList();

            if (chLoader != null)
            {
                //ich baue die Liste für den BulkRequest
                List<TPREoDChartBulkRequestInfo> BulkRequestInfo = new List<TPREoDChartBulkRequestInfo>();
                foreach (int symbolNo in symbolNoList)
                {
                    // Adds one request info per symbol number, each with Amount 0 and the shared
                    // start date; duplicates in the input are kept.
                    BulkRequestInfo.Add(new TPREoDChartBulkRequestInfo(symbolNo, 0, startDate));
                }

                if (chLoader.BeginEodChartLoadBulk(BulkRequestInfo))
                {
                    int symNo = 0;
                    TPRCandleList candleChart;
                    // Reads results until the loader reports no more. Each call yields a symbol
                    // number and its candles, so the result order follows the loader.
                    while (chLoader.GetCandleChartDataBulk(out symNo, out candleChart))
                    {
                        candleChartBulkList.Add(new TPRBulkResult(symNo, candleChart));
                    }
                }
            }
            return candleChartBulkList;
        }
        public TPRBulkResultList GetCandleChart(List<int> symbolNoList, int timeBaseInMinutes, DateTime startDate)
        {
            TPRChartLoader chLoader = GetChartLoader();

            TPRBulkResultList candleChartBulkList = new TPRBulkResultList();

            if (chLoader != null)
            {
                //ich baue die Liste für den BulkRequest
                List<TPRCandleChartBulkRequestInfo> BulkRequestInfo = new List<TPRCandleChartBulkRequestInfo>();
                foreach (int symbolNo in symbolNoList)
                {
                    // Amount is fixed at 1 and startDate is passed. The count-based overload
                    // passes the count with DateTime.MinValue instead.
                    BulkRequestInfo.Add(new TPRCandleChartBulkRequestInfo(symbolNo, 1, timeBaseInMinutes, startDate));
                }

                if (chLoader.BeginIntradayCandleChartLoadBulk(BulkRequestInfo))
                {
                    int symNo = 0;
                    TPRCandleList candleChart;
                    while (chLoader.GetCandleChartDataBulk(out symNo, out candleChart))
                    {
                        candleChartBulkList.Add(new TPRBulkResult(symNo, candleChart));
                    }
                }
            }
            return candleChartBulkList;
        }
        public TPRBulkResultList GetCandleChart(TPRSymbolList SymbolList, int timeBaseInMinutes, DateTime startDate)
        {
            return GetCandleChart(SymbolList.GetSymbolNoList(), timeBaseInMinutes, startDate);
        }
        /// <summary>
        /// Forwards to the List&lt;int&gt; overload below, which sends the count as Amount.
        /// </summary>
        public TPRBulkResultList GetCandleChart(TPRSymbolList SymbolList, int timeBaseInMinutes, int amount)
        {
            return GetCandleChart(SymbolList.GetSymbolNoList(), timeBaseInMinutes, amount);
        }

        public TPRBulkResultList GetCandleChart(List<int> symbolNoList, int timeBaseInMinutes, int amount)
        {
            TPRChartLoader chLoader = GetChartLoader();

            TPRBulkResultList candleChartBulkList = new TPRBulkResultList();

            if (chLoader != null)
            {
                //ich baue die Liste für den BulkRequest
                List<TPRCandleChartBulkRequestInfo> BulkRequestInfo = new List<TPRCandleChartBulkRequestInfo>();
                foreach (int symbolNo in symbolNoList)
                {
                    // With a count, every request gets DateTime.MinValue as its start date.
                    BulkRequestInfo.Add(new TPRCandleChartBulkRequestInfo(symbolNo, amount, timeBaseInMinutes, DateTime.MinValue));
                }

                if (chLoader.BeginIntradayCandleChartLoadBulk(BulkRequestInfo))
                {
                    int symNo = 0;
                    TPRCandleList candleChart;
                    while (chLoader.GetCandleChartDataBulk(out symNo, out candleChart))
                    {
                        candleChartBulkList.Add(new TPRBulkResult(symNo, candleChart));
                    }
                }
            }
            return candleChartBulkList;
        }

        /// <summary>
        /// GetCandleChart
        /// Ermöglicht das Laden eines EOD-Chart
        /// </summary>
        /// <param name="symbolNo">SymbolNo zum laden der Daten</param>
        ///<param name="startDate">Start Datum der Daten</param>
        /// <returns>liefert ein Chart als TPRCandleList</returns>
        public TPRCandleList GetCandleChart(int symbolNo, DateTime startDate)
        {
            TPRChartLoader chLoader = GetChartLoader();
            // There are three outcomes. The result is an empty list without a session or when the
            // load cannot begin, null when the load began but GetCandleChartData failed, and the
            // loaded candles otherwise.
            TPRCandleList candleChart = new TPRCandleList();

            if (chLoader != null)
            {
                if (chLoader.BeginCandleChartLoadEoD(symbolNo, startDate))
                {
                    if (!chLoader.GetCandleChartData(out candleChart))
                    {
                        candleChart = null;
                    }
                }
            }
            return candleChart;
        }
        /// <summary>
        /// GetCandleChart
        /// Ermöglicht das Laden eines Candle-Chart
        /// </summary>
        /// <param name="symbolNo">SymbolNo zum laden der Daten</param>
        ///<param name="timeBaseInMinutes">Timebase für den IntradayChart</param>
        ///<param name="startDate">Start Datum der Daten</param>
        /// <returns>liefert ein Chart als TPRCandleList</returns>
        public TPRCandleList GetCandleChart(int symbolNo, int timeBaseInMinutes, DateTime startDate)
        {
            TPRChartLoader chLoader = GetChartLoader();
            // Same three outcomes as the end-of-day overload above, here for candles of
            // timeBaseInMinutes.
            TPRCandleList candleChart = new TPRCandleList();

            if (chLoader != null)
            {
                if (chLoader.BeginCandleChartLoad(symbolNo, timeBaseInMinutes, startDate))
                {
                    if (!chLoader.GetCandleChartData(out candleChart))
                        candleChart = null;
                }
            }
            return candleChart;
        }
        public TPRCandleList GetCandleChart(int symbolNo, int timeBaseInMinutes, int RequestedBars)
        {
            TPRChartLoader chLoader = GetChartLoader();
            TPRCandleList candleChart = new TPRCandleList();

            if (chLoader != null)
            {
                // Asks for RequestedBars candles with DateTime.MinValue as the start date; the
                // next overload passes a real start date instead.
                if (chLoader.BeginCandleChartLoadCandleCount(symbolNo, timeBaseInMinutes, RequestedBars, DateTime.MinValue))
                {
                    if (!chLoader.GetCandleChartData(out candleChart))
                        candleChart = null;
                }
            }
            return candleChart;
        }
        
        public TPRCandleList GetCandleChart(int symbolNo, int timeBaseInMinutes, int RequestedBars, DateTime startDate)
        {
            TPRChartLoader chLoader = GetChartLoader();
            TPRCandleList candleChart = new TPRCandleList();

            if (chLoader != null)
            {
                if (chLoader.BeginCandleChartLoadCandleCount(symbolNo, timeBaseInMinutes, RequestedBars, startDate))
                {
                    if (!chLoader.GetCandleChartData(out candleChart))
                        candleChart = null;
                }
            }
            return candleChart;
        }
        public TPRQuoteTickList GetIntradayChart(int symbolNo, DateTime startDate, int RequestedDays = -1)
        {
            TPRChartLoader chLoader = GetChartLoader();
            TPRQuoteTickList TickList = null;

            if (chLoader != null)
            {
                //Falls der gesuchte Tag kein Börsentag ist, suche ich den vorhergehenden Börsentag.
                if (!startDate.IsStockMarketDay())
                    startDate = startDate.PrecedingStockMarketDay();

                // Counts calendar days from the start date through today, inclusive. Example: a
                // start three days ago gives 3 + 1 = 4. A start date in the future gives zero or
                // less, which is raised to 1.
                TimeSpan ts = DateTime.Now.Date - startDate.Date;
                int daysCoverd = ts.Days + 1;
                if (daysCoverd <= 0)
                    daysCoverd = 1;

                //sollten Tage übergeben bekommen (Requested), dann habe ich den Wert im API per Default auf -1 gesetzt.
                if (RequestedDays > 0 && RequestedDays < daysCoverd)
                {
                    daysCoverd = RequestedDays;
                }

                //Wenn der Client 30 oder mehr Tage haben will, dann als Bulk laden (bei 30 Tagen bekommt man den Timeout)
                if(daysCoverd >= 30)
                {
                    // The bulk load is begun once with the start date; the days are then fetched
                    // one at a time.
                    if (chLoader.BeginIntradayChartLoadBulk(symbolNo, startDate.Date))
                    {
                        TickList = new TPRQuoteTickList();

                        var loadStartDate = startDate.Date;
                        // Makes one GetIntradayTickChartDataBulk call per counted day, stepping
                        // the date with NextStockMarketDay. A null day is skipped rather than
                        // ending the loop. Example: 40 covered days give 40 calls starting at
                        // startDate.
                        while (daysCoverd > 0)
                        {
                            TPRQuoteTickList TradeTicks;
                            chLoader.GetIntradayTickChartDataBulk(out TradeTicks, loadStartDate);
                            if(TradeTicks != null)
                            {
                                TickList.AddRange(TradeTicks);
                            }
                            loadStartDate = loadStartDate.NextStockMarketDay();
                            daysCoverd--;
                        }
                    }
                }
                else
                {
                    // In this branch daysCoverd is between 1 and 29, so the byte cast keeps its
                    // value.
                    if (chLoader.BeginIntradayTickChartLoadDays(symbolNo, (byte)daysCoverd, false))
                    {
                        TickList = new TPRQuoteTickList();

                        // Day dates start at startDate, which was already moved to a market day
                        // above.
                        DateTime date = startDate.Date;

                        // Stops when the count reaches zero or the loader returns false. Only the
                        // trade ticks are kept; the bid and ask ticks are discarded.
                        while (daysCoverd > 0 && chLoader.GetIntradayTickChartData(out var tradeTicks, out var bidTicks, out var askTicks, date, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue))
                        {
                            TickList.AddRange(tradeTicks);
                            date = date.NextStockMarketDay();
                            daysCoverd--;
                        }
                    }
                }
            }

            // Null without a session or when the chosen load cannot begin.
            return TickList;
        }
        public TPRMarketDepth GetMarketDepth(int symbolNo)
        {
            TPRChartLoader chLoader = GetChartLoader();
            // Null without a session, when the load cannot begin, or when the server result is
            // negative after reading. Otherwise it is a depth holding every row read.
            TPRMarketDepth result = null;

            if (chLoader != null)
            {
                if (chLoader.BeginMarketDepthLoad(symbolNo))
                {
                    // Ask and Bid are created before reading, so a load with no rows gives empty
                    // lists and leaves LastTrade unset.
                    result = new TPRMarketDepth();

                    result.Ask = new TPRQuoteTickList();
                    result.Bid = new TPRQuoteTickList();

                    TPRQuoteTick lastTrade, bid, ask;
                    int i = 0;
                    while (chLoader.GetMarketDepthData(out lastTrade, out bid, out ask))
                    {
                        // Only the first row's last trade is kept. Every row adds one ask and one
                        // bid, so Ask and Bid stay the same length.
                        if (i == 0)
                            result.LastTrade = lastTrade;

                        result.Ask.Add(ask);
                        result.Bid.Add(bid);
                        i++;
                    }

                    // Checked after the loop, so rows already read are dropped when the server
                    // reports a negative result.
                    if (chLoader.GetServerResult() < 0)
                    {
                        result = null;
                    }
                }
                else
                    result = null;
            }

            return result;
        }
        /// <summary>
        /// Collects trade, ask and bid ticks into three lists and returns true once the load
        /// begins. It returns false without a session, when the load cannot begin, or when 180 or
        /// more days would be covered; in those cases all three outputs stay null.
        /// </summary>
        public bool GetIntradayChart(int symbolNo, DateTime startDate, out TPRQuoteTickList TradeData, out TPRQuoteTickList AskData, out TPRQuoteTickList BidData, int RequestedDays = -1)
        {
            TPRChartLoader chLoader = GetChartLoader();
            TradeData = null; AskData = null; BidData = null;
            if (chLoader != null)
            {
                if (!startDate.IsStockMarketDay())
                    startDate = startDate.PrecedingStockMarketDay();

                TimeSpan ts = DateTime.Now.Date - startDate.Date;
                int daysCoverd = ts.Days + 1;
                if (daysCoverd <= 0)
                    daysCoverd = 1;

                //sollten Tage übergeben bekommen (Requested), dann habe ich den Wert im API per Default auf -1 gesetzt.
                if (RequestedDays > 0 && RequestedDays < daysCoverd)
                {
                    daysCoverd = RequestedDays;
                }

                // This limit keeps daysCoverd between 1 and 179, so the byte cast below cannot
                // wrap.
                if (daysCoverd >= 180)
                    return false;


                // Passes true as the third argument, while the trade-only overload above passes
                // false.
                if (chLoader.BeginIntradayTickChartLoadDays(symbolNo, (byte)daysCoverd, true))
                {
                    TradeData = new TPRQuoteTickList();
                    AskData = new TPRQuoteTickList();
                    BidData = new TPRQuoteTickList();
                    DateTime date = startDate.Date;
                    TPRQuoteTickList tradeTicks, askTicks, bidTicks;
                    // Each successful day appends to all three lists and steps the date with
                    // NextStockMarketDay. A false return ends the loop early, but the method still
                    // returns true.
                    while (daysCoverd > 0 && chLoader.GetIntradayTickChartData(out tradeTicks, out askTicks, out bidTicks, date, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue))
                    {
                        TradeData.AddRange(tradeTicks);
                        AskData.AddRange(askTicks);
                        BidData.AddRange(bidTicks);
                        date = DateTimeExtensions.NextStockMarketDay(date);
                        daysCoverd--;
                    }

                    return true;

                }
            }

            return false;
        }

        /// <summary>
        /// GetPushFeed
        /// Gibt eine Instanz von TPRPushFeed zurück. 
        /// </summary>
        /// <returns>
        /// PushFeed-Instanz
        /// </returns>
        public TPRPushFeed GetPushFeed()
        {
            // The feed is created once per session and cached. Without a session the method
            // returns null and caches nothing, so a call after Login builds the feed.
            return _PushFeedLoader ?? (_PushFeedLoader = SessionId <= 0 ? null : new TPRPushFeed(SessionId, _servEndPoint, _serverDate, this));
        }
        /// <summary>
        /// GetSymbol
        /// </summary>
        /// <param name="symbolNo">SymbolNo an der Datenbank</param>
        /// <param name="symbol">das TPRSymbol Object</param>
        /// <returns>true gesetzt auf true wenn Erfolg</returns>
        public bool GetSymbol(int symbolNo, out TPRSymbol symbol)
        {
            // Wraps the single-argument overload and reports whether a symbol was found.
            symbol = this.GetSymbol(symbolNo);
            return symbol != null;
        }
        /// <summary>
        /// GetSymbol
        /// </summary>
        /// <param name="symbolNo">SymbolNo an der Datenbank</param>
        /// <returns>
        /// das TPRSymbol Object</returns>
        public TPRSymbol GetSymbol(int symbolNo)
        {
            TPRSymbol symbol = null;

            var slcLoader = this.GetSymbolListContentLoader();
            if (slcLoader != null)
            {
                // The loader's bool result is ignored; symbol stays null without a session.
                slcLoader.GetSymbol(symbolNo, out symbol);
            }
            return symbol;
        }

        public bool GetCatalogStructure(ref List<TPRCatalogEntry> CatStuct, ref Dictionary<Int64, TPRCatalogFolder> CatFolder, ref Dictionary<Int64, TPRCatalogItem> CatItems)
        {

            TPRCatalogLoader TreeLoader = this.GetCatalogLoader();
            // False without a session; otherwise the three ref collections go to the catalog
            // loader, and its result is returned.
            return TreeLoader != null && TreeLoader.GetCatalogStructure(ref CatStuct, ref CatFolder, ref CatItems);
        }
        /// <summary>
        /// GetHeadlines
        /// Gibt eine Liste der News ab dtFrom aus. Sind keine vorhanden dann wird eine leere Liste
        /// zurückgegeben.
        /// </summary>
        /// <param name="dtFrom">Datum von Laden</param>
        /// <returns>
        /// List<TPRNews> Liste der News</returns>
        public List<TPRNews> GetHeadlines(DateTime dtFrom)
        {
            List<TPRNews> aNews = new List<TPRNews>();

            TPRNewsLoader nLoader = this.GetNewsLoader();
            if (nLoader != null)
            {
                // The list is created before the loader call, so an empty list is also returned
                // when there is no session.
                nLoader.GetHeadlines(ref aNews, dtFrom);
            }

            return aNews;
        }
        /// <summary>
        /// GetHeadlines
        /// Diese Funtkion lädt alle Schlagzeilen ab der TPRNews.Id (die News mit dieser Id ist also nicht dabei)
        /// </summary>
        /// <param name="lastNewsID">Alle News größer als ID wollen wir haben</param>
        /// <returns>
        /// List<TPRNews></returns>
        public List<TPRNews> GetHeadlines(Int64 lastNewsID)
        {
            List<TPRNews> aNews = new List<TPRNews>();

            TPRNewsLoader nLoader = this.GetNewsLoader();
            if (nLoader != null)
            {
                nLoader.GetHeadlines(ref aNews, lastNewsID);
            }

            return aNews;
        }
        /// <summary>
        /// GetNewsBody
        /// Lädt den News-Body für eine News.
        /// </summary>
        /// <param name="NewsID">
        /// Id der News</param>
        /// <returns>
        /// string</returns>
        public string GetNewsBody(Int64 NewsID)
        {
            // Starts empty and is passed by ref, so no session gives an empty string.
            string sNewsBody = "";
            TPRNewsLoader nLoader = this.GetNewsLoader();
            if (nLoader != null)
            {
                nLoader.GetNewsBody(NewsID, ref sNewsBody);
            }
            return sNewsBody;
        }

        public TPRSymbolList GetCatalogContent(Int64 catalogueID)
        {
            TPRCatalogLoader cLoader = this.GetCatalogLoader();
            if (cLoader != null)
            {
                // Null without a session; otherwise whatever the catalog loader returns.
                return cLoader.GetCatalogContent(catalogueID);
            }

            return null;
        }

        public TPROptionsMatrix GetOptionsMatrix(int symbolNo)
        {
            var slcLoader = GetSymbolListContentLoader();

            if (slcLoader != null)
            {
                // Needs _userInfo from Login. A positive session id is set only by Login, which
                // then also loads the user info.
                return slcLoader.GetOptionsMatrix(symbolNo, _userInfo.Exchanges);
            }

            return null;
        }

        /// <summary>
        /// AddWatchList
        /// Erstellt eine neue Watchlist.
        /// </summary>
        /// <param name="name">Name der Liste</param>
        /// <param name="CatalogID"></param>
        public int AddWatchList(string name, int CatalogID)
        {
            // The watch-list calls do not check SessionId. A new TPRListenRequest is built for
            // each call, and its int result is returned as is.
            TPRListenRequest listenRequest = new TPRListenRequest(this.SessionId, _servEndPoint);
            return listenRequest.AddList(name, CatalogID);
        }
        /// <summary>
        /// RenameWatchList
        /// Benennt die Liste um
        /// </summary>
        /// <param name="ListID">ID der Liste</param>
        /// <param name="name">Name der Liste</param>
        public int RenameWatchList(int ListID, string name)
        {
            TPRListenRequest listenRequest = new TPRListenRequest(this.SessionId, _servEndPoint);
            return listenRequest.RenameList(ListID, name);
        }
        /// <summary>
        /// DeleteWatchList
        /// Löscht die Liste vom Server
        /// </summary>
        /// <param name="ListID">ID der Liste</param>
        public int DeleteWatchList(int ListID)
        {
            TPRListenRequest listenRequest = new TPRListenRequest(this.SessionId, _servEndPoint);
            return listenRequest.DeleteList(ListID);
        }
        #endregion

        #region internal functions
        /// <summary>
        /// Each getter builds a new loader per call from the current session and endpoint, so
        /// nothing is cached; all of them return null while SessionId is zero or negative.
        /// </summary>
        internal TPRSymbolListContentLoader GetSymbolListContentLoader()
        {
            if (SessionId <= 0) return null;
            return new TPRSymbolListContentLoader(SessionId, _servEndPoint);
        }

        internal TPRCatalogLoader GetCatalogLoader()
        {
            if (SessionId <= 0) 
                return null;

            return new TPRCatalogLoader(SessionId, _servEndPoint);
        }
        internal TPRNewsLoader GetNewsLoader()
        {
            if (SessionId <= 0) return null;
            return new TPRNewsLoader(SessionId, _servEndPoint);
        }
        internal TPRChartLoader GetChartLoader()
        {
            if (SessionId <= 0) 
                return null;

            return new TPRChartLoader(SessionId, _servEndPoint);
        }
        /// <summary>
        /// Public, unlike the other getters. The returned loader keeps its own pass state, so one
        /// instance should be used from BeginLoadUnderlyingAssets through the last GetNext.
        /// </summary>
        public TPRUnderlyingAssetLoader GetUnderlyingAssetLoader()
        {
            if (SessionId <= 0) return null;
            return new TPRUnderlyingAssetLoader(SessionId, _servEndPoint);
        }
        /// <summary>
        /// GetDerivateUnderlyingAssetChartInfo
        /// Lädt Jahresdaten ausgehend von einem WPKBasis
        /// </summary>
        /// <param name="WPKBasis">WPK des Basiswert</param>
        /// <param name="chartInfo">Jahresdaten</param>
        /// <returns>Erfolg war wahr/falsch</returns>
        public bool GetDerivateUnderlyingAssetChartInfo(string WPKBasis, ref TPRUnderlyingAssetChartInfo chartInfo)
        {
            var chLoader = this.GetChartLoader();
            if (chLoader != null)
            {
                // Returns the loader's result directly; false without a session.
                if (chLoader.GetOSBasisJahresDaten(WPKBasis, ref chartInfo))
                    return true;
                else
                    return false;
            }
            return false;
        }
        /// <summary>
        /// GetDerivateUnderlyingAssetChartInfo
        /// Lädt Jahresdaten ausgehend von mehreren WPKBasis
        /// </summary>
        /// <param name="WPKBasis">WPKs der Basiswerte</param>
        /// <param name="chartInfos">Jahresdaten</param>
        /// <returns>Erfolg war wahr/falsch</returns>
        public bool GetDerivateUnderlyingAssetChartInfo(List<string>WPKBasis, ref List<TPRUnderlyingAssetChartInfo> chartInfos)
        {
            TPRChartLoader chLoader = this.GetChartLoader();
            if (chLoader != null)
            {
                if (chLoader.GetOSBasisJahresDaten(WPKBasis, ref chartInfos))
                    return true;
                else
                    return false;
            }
            return false;

        }
        #endregion

    }
}
