/*
 * Runs a push client for quotes, market depth and other server messages, and also holds a
 * symbol-list loader and a day/second date converter. A background thread started by
 * TPRPushFeed.ConnectFeed opens a TPRPushRequest, reads typed blocks and turns each into a message
 * on one blocking queue; callers pull them with GetNextPushFeedMessage and may hand quote and
 * depth messages back through ReturnFeedMessage so the thread can reuse them. Connection state
 * goes into the queue as connection messages and, while the server connection object is still
 * alive, into its OnlineStatus. When reading stops, the thread waits out reconnect intervals
 * (which the server can change), retries, and subscribes again to every symbol recorded by
 * SubscribeSymbol. DisconnectFeed stops the loop, joins the thread and completes the queue, and
 * ConnectFeed can then start a new one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;


namespace GarteTia
{
    /// <summary>
    /// Runs at most one feed thread at a time; _run, _request, the message queue and the
    /// subscribed-symbol set are shared between that thread and the callers' threads.
    /// </summary>
    public class TPRPushFeed
    {
        /// <summary>
        /// Created by the feed thread on its first connect pass and reused on later ones;
        /// DisconnectFeed sets it to null only after the thread has been joined, and the read loop
        /// checks for null before each block.
        /// </summary>
        private TPRPushRequest _request = null;
        /// <summary>
        /// Passed by ref to TestConnectionAndSetServEndPoint, so any endpoint set there is the one
        /// that IsServEndPointOnBackup and each new TPRUserRequest use afterwards.
        /// </summary>
        private IPEndPoint _servEndPoint;

        private const string MESSAGE_SOURCE_NAME = "TPR-Pushdienst";

        /// <summary>
        /// Not readonly because ConnectFeed swaps in a fresh queue; a BlockingCollection that has
        /// had CompleteAdding called refuses further Add calls, so a stopped feed cannot reuse the
        /// old one.
        /// </summary>
        private BlockingCollection<TPRPushFeedMessage> _messageQueue =
            new BlockingCollection<TPRPushFeedMessage>(new ConcurrentQueue<TPRPushFeedMessage>());
        /// <summary>
        /// Pool of quote messages handed back by the consumer; the feed thread takes one out to be
        /// filled by ReadQuoteTickMessage instead of starting from null.
        /// </summary>
        readonly BlockingCollection<TPRQuoteTickMessage> _returnedQuoteMessages =
            new BlockingCollection<TPRQuoteTickMessage>(new ConcurrentQueue<TPRQuoteTickMessage>());

        /// <summary>
        /// Same pool for market depth messages, used only by the BestAsk and BestBid blocks.
        /// </summary>
        readonly BlockingCollection<TPRMarketDepthMessage> _returnedMarketDepthMessages =
            new BlockingCollection<TPRMarketDepthMessage>(new ConcurrentQueue<TPRMarketDepthMessage>());

        readonly int _sessionId;
        /// <summary>
        /// Date passed to the tick, depth and correction readers; every Ping block overwrites it
        /// with the date the server sends.
        /// </summary>
        DateTime _serverDate;
        /// <summary>
        /// Volatile because DisconnectFeed writes it on a caller thread while the feed thread polls
        /// it in every loop, including the 100 ms sleep loop.
        /// </summary>
        volatile bool _run;
        /// <summary>
        /// Weak reference so the feed does not keep the connection object alive; every status write
        /// first checks IsAlive.
        /// </summary>
        WeakReference _serverConnection = null;

        /// <summary>
        /// Reconnect intervals are in seconds: the first is the wait before the first retry after
        /// the connection drops, the second is the wait between later retries.
        /// </summary>
        const int ReConnectSecondIntervallDefault = 15;
        int _ReConnectFirstIntervall = ReConnectSecondIntervallDefault;
        const int ReConnectFirstIntervallDefault = 15;
        int _ReConnectSecondIntervall = ReConnectFirstIntervallDefault;
        /// <summary>
        /// When a Reconnect block sets the second interval to this value while the first is still
        /// at its default, the next pass reconnects at once and waits for no interval.
        /// </summary>
        const int ReConnectSecondIntervallSwitch = 42;
        /// <summary>
        /// Optional text from the last Reconnect block; cleared with the intervals.
        /// </summary>
        string _ReConnectText = "";
        /// <summary>
        /// Puts both intervals back to their defaults. The auto-reconnect path copies the current
        /// values into locals before calling this, so a pair sent by the server applies to one
        /// reconnect cycle only.
        /// </summary>
        private void ResetReconnetIntervall()
        {
            _ReConnectFirstIntervall = ReConnectFirstIntervallDefault;
            _ReConnectSecondIntervall = ReConnectSecondIntervallDefault;
            _ReConnectText = "";
        }

        /// <summary>
        /// Null means no feed thread; FeedProc sets it back to null when DoFeedWork returns, which
        /// lets ConnectFeed start a new thread.
        /// </summary>
        Thread _feedThread = null;
        /// <summary>
        /// Cancelling this wakes a caller blocked in GetNextPushFeedMessage. ConnectFeed replaces
        /// it, because a cancelled source stays cancelled.
        /// </summary>
        private CancellationTokenSource _MessageQueueCTS = new CancellationTokenSource();

        /// <summary>Zusätzliche Information ab T5 zu den einzelnen Symbolen, die aktuell empfangend sind, damit diese nach erneutem Verbindungsaufbau wieder abonniert werden (nur OK beim Push-Empfang?)</summary>
        Dictionary<int, int> _SubscribedSymbols;  // damit man hsnd. subscribed symbole recovern kann...

        /// <summary>
        /// Only stores state; nothing connects until ConnectFeed starts the thread.
        /// </summary>
        internal TPRPushFeed(int sessionId, IPEndPoint servEndPoint, DateTime serverDate, TPRServerConnection serverConnection)
        {
            _sessionId = sessionId;
            _servEndPoint = servEndPoint;
            _serverDate = serverDate;
            _serverConnection = new WeakReference(serverConnection);  // könnte ja auch losgelöst laufen...
            _run = true;

            Connected = false;
            ResetReconnetIntervall();

            _SubscribedSymbols = new Dictionary<int, int>();

        }

        /// <summary>
        /// Set true when the thread starts, then to the result of each ConnectFeed attempt, and
        /// false each time the read loop ends.
        /// </summary>
        public bool Connected { get; private set; }

        /// <summary>
        /// Does nothing while a feed thread exists. The new queue and token source are created
        /// before Start, so the thread's first Connecting message goes into the queue that callers
        /// will read.
        /// </summary>
        public void ConnectFeed()
        {

            if(_feedThread == null)
            {
                _feedThread = new Thread(FeedProc);
                _feedThread.Name = "PushFeedLoader";
                _run = true;

                // Messages vor dem Starten des Threads neu initialisieren
                _messageQueue = new BlockingCollection<TPRPushFeedMessage>(new ConcurrentQueue<TPRPushFeedMessage>());
                _MessageQueueCTS = new CancellationTokenSource();
                _feedThread.Start(this);
            }
        }

        /// <summary>
        /// Steps run in this order: clear _run so every loop in the thread can end, queue a final
        /// Offline message, close the request, join the thread, and only then drop the request and
        /// complete the queue. Always returns true.
        /// </summary>
        public bool DisconnectFeed()
        {
            _run = false;

            //74557 Die Connect-Info-Meldung im Thread wird erzeugt bei erfolgreichem Verbindungsaufbau (connected)!
            //      Wenn diese erzeugt wird und dazu die Control Disconnected gemeldet wird, bleibt die Control im Zustand Offline hängen
            //      Hier wird in jedem Fall eine Offline Connectionmessage gesendet
            if (_messageQueue.IsAddingCompleted == false)       //CodeAnalysis PRÜFT!
                _messageQueue.Add(new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, TPRPushFeedOnlineStatusTypes.Offline));

            if(_request != null)
                _request.CloseRequest();
            _feedThread?.Join();    // der Feed-Thread endet, bevor Request und Queue wegfallen
            _request = null;

            // After CompleteAdding the queue reports IsCompleted once it is drained, which ends
            // the wait loop in GetNextPushFeedMessage; cancelling the token also wakes a waiter
            // that is blocked right now.
            _messageQueue.CompleteAdding();
            _MessageQueueCTS.Cancel();

            if (_serverConnection.IsAlive == true)
                (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Offline;           // auf OFFLINE stellen von Aussen

            return true;
        }

        /// <summary>
        /// Waits in slices of 10 seconds and loops until it gets a message, the queue is completed
        /// and empty, or the token is cancelled. In the last two cases it returns null, so callers
        /// must treat null as the end of the feed.
        /// </summary>
        public TPRPushFeedMessage GetNextPushFeedMessage()
        {

            TPRPushFeedMessage qtm = null;
            bool Continue = true;
            while ((Continue == true) && (qtm == null) && (_messageQueue.IsCompleted == false))
            {
                try
                {
                    // A timed-out TryTake leaves qtm null, so the loop checks IsCompleted again
                    // and waits once more.
                    _messageQueue.TryTake(out qtm, 10000, _MessageQueueCTS.Token);
                }
                catch (OperationCanceledException)
                {
                    Continue = false;
                }
            }

            return qtm;

        }

        /// <summary>Gibt die Anzahl der Nachrichten in der Queue zurück</summary>
        /// <returns>Anz der Nachrichten in der Queue</returns>
        public long GetMessageQueueLen()
        {
            if (_messageQueue == null)
                return 0;
            else
                return _messageQueue.LongCount();
        }

        /// <summary>
        /// Records the symbol before sending the request, so it is subscribed again after a
        /// reconnect even if this request fails. A symbol that is already recorded is not added
        /// twice. The return value is the result of the request.
        /// </summary>
        public bool SubscribeSymbol(int symbolNo)
        {

            // Each call builds its own request from the current _servEndPoint, so after an
            // endpoint switch new subscriptions go to the new server.
            TPRUserRequest userRequest = new TPRUserRequest(_sessionId, _servEndPoint);

            lock (_SubscribedSymbols)
                if(!_SubscribedSymbols.ContainsKey(symbolNo))
                    _SubscribedSymbols.Add(symbolNo, 1);

            return userRequest.SubscribeSymbol(symbolNo);
        }

        /// <summary>
        /// Same as the single-symbol version: every new number is recorded under one lock, then the
        /// whole list goes out in one request.
        /// </summary>
        public bool SubscribeSymbol(List<int> listSymbolNo)
        {

            TPRUserRequest userRequest = new TPRUserRequest(_sessionId, _servEndPoint);

            lock (_SubscribedSymbols)
            foreach (var symbolNo in listSymbolNo)
            {
                if (!_SubscribedSymbols.ContainsKey(symbolNo))
                    _SubscribedSymbols.Add(symbolNo, 1);
            }

            return userRequest.SubscribeSymbol(listSymbolNo);
        }

        /// <summary>
        /// Removing a number that was never recorded changes nothing locally; the unsubscribe
        /// request is still sent.
        /// </summary>
        public bool UnsubscribeSymbol(int symbolNo)
        {

            TPRUserRequest userRequest = new TPRUserRequest(_sessionId, _servEndPoint);

            lock (_SubscribedSymbols)
                this._SubscribedSymbols.Remove(symbolNo);

            return userRequest.UnsubscribeSymbol(symbolNo);
        }

        /// <summary>
        /// Each listed number is dropped from the recorded set, so the next reconnect does not
        /// subscribe to it again.
        /// </summary>
        public bool UnsubscribeSymbol(List<int> listSymbolNo)
        {
            TPRUserRequest userRequest = new TPRUserRequest(_sessionId, _servEndPoint);

            lock (_SubscribedSymbols)
            foreach (var symbolNo in listSymbolNo)
            {
                this._SubscribedSymbols.Remove(symbolNo);
            }

            return userRequest.UnsubscribeSymbol(listSymbolNo);
        }

        /// <summary>
        /// Clearing the set means the next reconnect subscribes to nothing until callers subscribe
        /// again.
        /// </summary>
        public bool UnsubscribeAllSymbols()
        {

            TPRUserRequest userRequest = new TPRUserRequest(_sessionId, _servEndPoint);

            lock (_SubscribedSymbols)
                this._SubscribedSymbols.Clear();

            return userRequest.UnsubscribeAllSymbols();
        }

        /// <summary>
        /// Thread entry point; the context is the feed itself, passed through Thread.Start.
        /// Clearing _feedThread after DoFeedWork returns is what allows a later ConnectFeed.
        /// </summary>
        private static void FeedProc(object context)
        {
            var session = (TPRPushFeed)context;
            session.DoFeedWork();
            session._feedThread = null;
        }


        /// <summary>
        /// Takes back quote and depth messages for reuse by the feed thread. The caller should stop
        /// using a returned object, because it may be passed to a reader again. Each pool stops
        /// taking objects at 10000, and messages of any other type are ignored.
        /// </summary>
        public void ReturnFeedMessage(TPRPushFeedMessage qtm)
        {

            switch (qtm.MessageType)
            {
                case TPRPushFeedMessageTypes.Quote:
                    if (_returnedQuoteMessages.Count < 10000)
                        _returnedQuoteMessages.Add((qtm as TPRQuoteTickMessage));
                    break;

                case TPRPushFeedMessageTypes.MarketDepth:
                    if (_returnedMarketDepthMessages.Count < 10000)
                        _returnedMarketDepthMessages.Add((qtm as TPRMarketDepthMessage));
                    break;

                default:
                    break;

            }
        }

        /// <summary>
        /// Each pass of the outer loop first connects (first pass) or reconnects (later passes),
        /// then reads blocks until ReadBlock fails or _run is cleared, then reports Offline and
        /// goes round again until DisconnectFeed stops it.
        /// </summary>
        private void DoFeedWork()
        {
            TPRPushBlockType blockType = TPRPushBlockType.Last;
            Connected = true;
            if (_serverConnection.IsAlive == true)
                (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Online;

            // NoOnlineStatus is true only for the first pass. SendOnLineStatus records whether the
            // current connection has already published its status and subscribed again.
            bool NoOnlineStatus = true;
            bool SendOnLineStatus = false;
            TPRPushFeedOnlineStatusTypes onlineStatus;
            // The status reported after connecting is OnBackup when the endpoint counts as a
            // backup, otherwise Online; it is worked out again after every connect.
            if (TPRConnectionHelper.IsServEndPointOnBackup(_servEndPoint) == true)
                onlineStatus = TPRPushFeedOnlineStatusTypes.OnBackup;
            else
                onlineStatus = TPRPushFeedOnlineStatusTypes.Online;

            bool firstIntervalIsDefault;
			while (_run == true)
            {
                if(NoOnlineStatus)
                {
                    if (_serverConnection.IsAlive == true)
                        (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Connecting;

                    _messageQueue.Add(
                        new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, TPRPushFeedOnlineStatusTypes.Connecting));

                    // The first pass creates the request; on a later first-pass entry the existing
                    // one is closed before ConnectFeed is called on it again.
                    if (_request == null)
                        _request = new TPRPushRequest(_sessionId, _servEndPoint);
                    else
                        _request.CloseRequest();

                    Connected = _request.ConnectFeed();

                    NoOnlineStatus = false;
                    if (TPRConnectionHelper.IsServEndPointOnBackup(_servEndPoint) == true)
                        onlineStatus = TPRPushFeedOnlineStatusTypes.OnBackup;
                    else
                        onlineStatus = TPRPushFeedOnlineStatusTypes.Online;

                    if (_serverConnection.IsAlive == true)
                        (_serverConnection.Target as TPRServerConnection).OnlineStatus = onlineStatus;
                    SendOnLineStatus = false;
                }
                else
                {
                    SendOnLineStatus = false;

                    // Immediate reconnect asked for by a Reconnect block: reset the intervals,
                    // test and maybe switch the endpoint, then connect again without waiting.
                    if ((_ReConnectFirstIntervall == ReConnectFirstIntervallDefault) && (_ReConnectSecondIntervall == ReConnectSecondIntervallSwitch))
                    {
                        ResetReconnetIntervall();
                        if (_serverConnection.IsAlive == true)
                            (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Connecting;
                        _messageQueue.Add(new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, TPRPushFeedOnlineStatusTypes.Connecting));
                        TPRConnectionHelper.ServerEndPointResult epResult = TPRConnectionHelper.TestConnectionAndSetServEndPoint(ref _servEndPoint);
                        // Connects only when the endpoint test succeeds, the feed is still running
                        // and a request exists; if it does not connect, Connected keeps the false
                        // set after the last read loop.
                        if ((epResult == TPRConnectionHelper.ServerEndPointResult.OK) && (_run == true) && (_request != null))
                        {
                            _request.CloseRequest();

                            if (_request != null)
                            {
                                Connected = _request.ConnectFeed();
                                if (TPRConnectionHelper.IsServEndPointOnBackup(_servEndPoint) == true)
                                    onlineStatus = TPRPushFeedOnlineStatusTypes.OnBackup;
                                else
                                    onlineStatus = TPRPushFeedOnlineStatusTypes.Online;
                                if (_serverConnection.IsAlive == true)
                                    (_serverConnection.Target as TPRServerConnection).OnlineStatus = onlineStatus;
                            }
                        }
                    }
                    else
                    {
                        // Only when the first interval is at its default is a connect tried right
                        // away; a first interval set by the server skips this try and goes
                        // straight to the timed wait below.
                        firstIntervalIsDefault = (_ReConnectFirstIntervall == ReConnectFirstIntervallDefault);

                        if (_serverConnection.IsAlive == true)
                            (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Connecting;
                        _messageQueue.Add(new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, TPRPushFeedOnlineStatusTypes.Connecting));
                        if (firstIntervalIsDefault)
                        {
                            TPRConnectionHelper.ServerEndPointResult epResult = TPRConnectionHelper.TestConnectionAndSetServEndPoint(ref _servEndPoint);
                            if ((epResult == TPRConnectionHelper.ServerEndPointResult.OK) && (_run == true) && (_request != null))
                            {
                                _request.CloseRequest();

                                if (_request != null)
                                {
                                    Connected = _request.ConnectFeed();

                                    if (TPRConnectionHelper.IsServEndPointOnBackup(_servEndPoint) == true)
                                        onlineStatus = TPRPushFeedOnlineStatusTypes.OnBackup;
                                    else
                                        onlineStatus = TPRPushFeedOnlineStatusTypes.Online;

                                    if (_serverConnection.IsAlive == true)
                                        (_serverConnection.Target as TPRServerConnection).OnlineStatus = onlineStatus;
                                }
                            }
                        }

                        // Enters the wait-and-retry cycle whenever the immediate attempt was
                        // skipped or failed.
                        if (Connected == false)
                        {
                            if (_run == true)
                            {

                                if (_serverConnection.IsAlive == true)
                                    (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Offline_AutoReconnect_Pending;
                                // Worked example: after a Reconnect block with first 30 and second
                                // 60, the thread waits 30 seconds, retries, then retries every 60
                                // seconds; with the defaults it waits 15 seconds and retries every
                                // 15 seconds.
                                DateTime startReconnInt = DateTime.Now;
                                DateTime endReconnInt = startReconnInt.AddSeconds(_ReConnectFirstIntervall);
                                int reConnectSecondIntervall = _ReConnectSecondIntervall;
                                ResetReconnetIntervall();
                                // Each round queues a pending message that carries the time of the
                                // next retry, then waits, then tries the endpoint and connects
                                // again.
                                do
                                {
                                    onlineStatus = TPRPushFeedOnlineStatusTypes.Offline_AutoReconnect_Pending;
                                    _messageQueue.Add(new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, onlineStatus, endReconnInt));
                                    // Sleeps in 100 ms steps so that DisconnectFeed is noticed
                                    // within about that long, not after the whole interval.
                                    while ((_run == true) && (DateTime.Now < endReconnInt))
                                    {
                                        Thread.Sleep(100);
                                    }

                                    if (_run == true)
                                    {
                                        if (_serverConnection.IsAlive == true)
                                            (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Connecting;
                                        _messageQueue.Add(new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, TPRPushFeedOnlineStatusTypes.Connecting));
                                        TPRConnectionHelper.ServerEndPointResult epResult = TPRConnectionHelper.TestConnectionAndSetServEndPoint(ref _servEndPoint);
                                        if (epResult == TPRConnectionHelper.ServerEndPointResult.OK)
                                        {
                                            if ((_run == true) && (_request != null))
                                            {
                                                _request.CloseRequest();

                                                if (_request != null)
                                                {
                                                    Connected = _request.ConnectFeed();

                                                    if (TPRConnectionHelper.IsServEndPointOnBackup(_servEndPoint) == true)
                                                        onlineStatus = TPRPushFeedOnlineStatusTypes.OnBackup;
                                                    else
                                                        onlineStatus = TPRPushFeedOnlineStatusTypes.Online;

                                                    if (_serverConnection.IsAlive == true)
                                                        (_serverConnection.Target as TPRServerConnection).OnlineStatus = onlineStatus;
                                                }
                                            }
                                        }
                                        // The next deadline is set after every attempt, even when
                                        // the endpoint test failed, so retries come one second
                                        // interval apart.
                                        startReconnInt = DateTime.Now;
                                        endReconnInt = startReconnInt.AddSeconds(reConnectSecondIntervall);
                                    }
                                    if (Connected == true)
                                        break;
                                }
                                while (_run == true);
                            }

                        }
                    }
                }

                // ReadBlock fills blockType by ref; when it returns false the connection counts as
                // lost and this pass of the outer loop ends.
                while ((_run == true) && (_request != null) && (_request.ReadBlock(ref blockType) == true))
                {
                    // The first block after each connect publishes the status and subscribes again
                    // to all recorded symbols. The keys are copied under the lock and
                    // SubscribeSymbol is called after the lock is released; it then finds every
                    // key already present and only sends the request.
                    if (SendOnLineStatus == false)
                    {

                        if (_serverConnection.IsAlive == true)
                            (_serverConnection.Target as TPRServerConnection).OnlineStatus = onlineStatus;
                        _messageQueue.Add(new TPRPushFeedConnectionMessage(MESSAGE_SOURCE_NAME, onlineStatus));
                        SendOnLineStatus = true;

                        // Nach dem Verbindungsaufbau die bisher abonnierten Symbole erneut abonnieren
                        List<int> subscribedSymbols;
                        lock (_SubscribedSymbols)
                            subscribedSymbols = this._SubscribedSymbols.Keys.ToList<int>();
                        SubscribeSymbol(subscribedSymbols);
                    }

                    DateTime dtReceived = DateTime.MinValue;
                    switch (blockType)
                    {
                        case TPRPushBlockType.Last:
                        case TPRPushBlockType.Ask:
                        case TPRPushBlockType.Bid:
                        case TPRPushBlockType.Auktion:
                        case TPRPushBlockType.OpenInterest:

                            // qtReused stays null when the pool is empty; it is passed by ref so
                            // the reader can fill it or replace it.
                            TPRQuoteTickMessage qtReused = null;
                            _returnedQuoteMessages.TryTake(out qtReused);
                            DateTime lastQuoteTime = DateTime.MinValue;
                            TPRQuoteTypes quoteType;

                            // Maps the block type to the quote type the reader stamps on each
                            // tick; the default branch only satisfies definite assignment, because
                            // the outer case already limits blockType to these five values.
                            switch (blockType)
                            {
                                case TPRPushBlockType.Last:
                                    quoteType = TPRQuoteTypes.Bezahlt;
                                    break;
                                case TPRPushBlockType.Ask:
                                    quoteType = TPRQuoteTypes.Brief;
                                    break;
                                case TPRPushBlockType.Bid:
                                    quoteType = TPRQuoteTypes.Geld;
                                    break;
                                case TPRPushBlockType.Auktion:
                                    quoteType = TPRQuoteTypes.Indikativ;
                                    break;
                                case TPRPushBlockType.OpenInterest:
                                    quoteType = TPRQuoteTypes.OpenInterest;
                                    break;
                                default:
                                    quoteType = TPRQuoteTypes.Bezahlt;
                                    break;
                            }

                            // Reads every tick in the block. Each one is queued, its time becomes
                            // the lastQuoteTime for the next read, and the reference is cleared so
                            // that the queued object is not refilled; then a new pooled object is
                            // fetched.
                            while (_request.ReadQuoteTickMessage(_serverDate, quoteType, ref qtReused, lastQuoteTime) == true)
                            {
                                _messageQueue.Add(qtReused);
                                lastQuoteTime = qtReused.QuoteTick.Time;
                                qtReused = null;
                                _returnedQuoteMessages.TryTake(out qtReused);
                            }
                            if (qtReused != null)   //Die letzte Message wurde nicht verwendet in der Schleife und muss zurück in die Queue
                                _returnedQuoteMessages.Add(qtReused);
                            break;

                        // Handled the same way as quotes, with Brief for BestAsk and Geld for
                        // BestBid.
                        case TPRPushBlockType.BestAsk:
                        case TPRPushBlockType.BestBid:
                            TPRMarketDepthMessage dmReused = null;

                            _returnedMarketDepthMessages.TryTake(out dmReused);                 // Versuchen eine Message für wiederverwendung zu holen

                            DateTime lastMarketDepthTime = DateTime.MinValue;
                            TPRQuoteTypes marketDepthType;

                            if (blockType == TPRPushBlockType.BestAsk)
                                marketDepthType = TPRQuoteTypes.Brief;
                            else
                                marketDepthType = TPRQuoteTypes.Geld;

                            while (_request.ReadMarketDepthMessage(_serverDate, marketDepthType, ref dmReused, lastMarketDepthTime) == true)
                            {
                                _messageQueue.Add(dmReused);
                                lastMarketDepthTime = dmReused.QuoteTick.Time;
                                dmReused = null;
                                _returnedMarketDepthMessages.TryTake(out dmReused);
                            }
                            if (dmReused != null)   //Die letzte Message wurde nicht verwendet in der Schleife und muss zurück in die Queue
                                _returnedMarketDepthMessages.Add(dmReused);
                            break;

                        // Exactly one info message is read per Messages block, while News blocks
                        // are read in a loop until the reader returns false.
                        case TPRPushBlockType.Messages:

                            TPRInfoMessage imsg;
                            if (_request.ReadMessage(out imsg) == true)
                                _messageQueue.Add(imsg);
                            break;

                        case TPRPushBlockType.News:

                            TPRNewsMessage nmsg;
                            // Only news that passes IsAllowedNews reaches the queue; rejected
                            // items are still read so the stream stays in step.
                            while (_request.ReadNewsMessage(out nmsg) == true)
                            {
                                if (TPRNewsLoader.IsAllowedNews(nmsg.NewsMsg) == true)      //Prüfung noch hier - soll Verbindung beibehalten werden? Wird schon im NewsRequest geprüft TPRNewsRequest.IsNewsAllowed
                                    _messageQueue.Add(nmsg);
                            }

                            break;

                        case TPRPushBlockType.LimitUpdate:

                            TPRAlertUpdateMessage aumsg;
                            if (_request.ReadAlertUpdateMessage(out aumsg) == true)
                                _messageQueue.Add(aumsg);

                            break;

                        case TPRPushBlockType.LimitTrigger:

                            TPRAlertTriggerMessage atmsg;
                            if (_request.ReadLimitTriggerMessage(out atmsg) == true)
                                _messageQueue.Add(atmsg);

                            break;

                        // The Ping payload is one Int32 day number read straight from DataIn. A
                        // value outside the range LPDate2DateTime accepts gives the default
                        // DateTime, and that value is then used for all later ticks.
                        case TPRPushBlockType.Ping:
                            TPRPingMessage pmsg = new TPRPingMessage();
                            this._serverDate = TPRLPDateTimeConverter.LPDate2DateTime(_request.DataIn.ReadInt32());
                            pmsg.ServerDate = this._serverDate;
                            _messageQueue.Add(pmsg);
                            break;

                        // A signature is read first to choose the correction kind; a kind with no
                        // case here reads nothing further and queues nothing.
                        case TPRPushBlockType.Korrektur:

                            TPRPushCorrectionType correctionType;
                            if (_request.ReadCorrectionSignature(out correctionType))
                            {
                                TPRCorrectionMessage cmsg = null;
                                switch (correctionType)
                                {
                                    case TPRPushCorrectionType.Open:
                                        if (_request.ReadCorrectionMessage(_serverDate, TPRQuoteCorrectionTypes.Open, out cmsg))
                                            _messageQueue.Add(cmsg);
                                        break;
                                    case TPRPushCorrectionType.High:
                                        if (_request.ReadCorrectionMessage(_serverDate, TPRQuoteCorrectionTypes.High, out cmsg))
                                            _messageQueue.Add(cmsg);
                                        break;
                                    case TPRPushCorrectionType.Low:
                                        if (_request.ReadCorrectionMessage(_serverDate, TPRQuoteCorrectionTypes.Low, out cmsg))
                                            _messageQueue.Add(cmsg);
                                        break;
                                    case TPRPushCorrectionType.Volume:
                                        if (_request.ReadCorrectionMessage(_serverDate, TPRQuoteCorrectionTypes.Volume, out cmsg))
                                            _messageQueue.Add(cmsg);
                                        break;

                                    case TPRPushCorrectionType.Symbol:
                                        TPRSymbolUpdateMessage supdmsg = null;
                                        if (_request.ReadSymbolCorrection(out supdmsg))
                                            _messageQueue.Add(supdmsg);
                                        break;

                                }

                            }
                            break;

                        // Queues no message; it only stores the intervals and text that the next
                        // reconnect pass will use.
                        case TPRPushBlockType.Reconnect:
                            TPRReconnectMessage rcmsg = null;
                            if (_request.ReadReconnect(out rcmsg) == true)
                            {
                                _ReConnectFirstIntervall = rcmsg.FirstIntervall;
                                _ReConnectSecondIntervall = rcmsg.SecondIntervall;
                                _ReConnectText = rcmsg.OptionalText;
                            }
                            break;

                        default:
                            break;

                    }
                }

                // After the read loop the pass always ends Offline; since NoOnlineStatus is now
                // false, the next pass takes the reconnect branch.
                Connected = false;
                if (_serverConnection.IsAlive == true)
                    (_serverConnection.Target as TPRServerConnection).OnlineStatus = TPRPushFeedOnlineStatusTypes.Offline;

			}

        }
    }

    /// <summary>
    /// Thin wrapper over one TPRSymbolListContentRequest. The Begin methods start a load or search
    /// on it, and GetNextSymbol then returns its results one at a time until it returns null.
    /// </summary>
    class TPRSymbolListContentLoader
    {

        readonly TPRSymbolListContentRequest _request;
        /// <summary>
        /// Returns the same object as _request; both are used interchangeably below.
        /// </summary>
        TPRSymbolListContentRequest Request { get { return _request; } }

        internal TPRSymbolListContentLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRSymbolListContentRequest(sessionId, servEndPoint);
        }

        #region ListloadingFunctions
        public bool BeginGetSymbolListContent(int symbolListId)
        {
            return Request.BeginContentLoad(symbolListId);
        }
        public bool BeginSymbolLoad(List<int> arrSymbolNo)
        {
            return Request.BeginSymbolLoad(arrSymbolNo);
        }
        public bool BeginSymbolSearch(TPRSearchTypes searchTyp, string searchText, long sectypeID = 0, long exchangeID = 0)
        {
            return _request.BeginSymbolSearch(searchTyp, searchText, sectypeID, exchangeID);
        }

        public bool DoBatchSymbolSearch(ref List<TPRBatchSearchRequestInfo> batchSearchInfos)
        {
            return _request.DoBatchSymbolSearch(ref batchSearchInfos);
        }

        bool BeginSymbolSearch(TPRSearchRecord searchRecord)
        {
            return Request.BeginSymbolSearch(searchRecord);
        }

        /// <summary>
        /// Returns true exactly when LoadSymbol gave a non-null symbol.
        /// </summary>
        public bool GetSymbol(int symbolNo, out TPRSymbol symbol)
        {
            symbol = _request.LoadSymbol(symbolNo);

            return symbol != null;
        }

        public TPRSymbol GetNextSymbol()
        {
            return Request.GetNextSymbol();
        }

        /// <summary>
        /// The out form lets loops in GetOptionsMatrix run while a symbol is returned.
        /// </summary>
        public bool GetNextSymbol(out TPRSymbol symbol)
        {
            symbol = Request.GetNextSymbol();
            return symbol != null;
        }

        #endregion

        #region ListEdit
        public bool AddSymbolToList(int listenId, int symbolNo, out TPRSymbol symbol)
        {
            return Request.AddSymbolToList(listenId,symbolNo, out symbol);
        }

        public bool AddSymbolToList(int listenId, List<int> symbolNoList, out TPRSymbolList addedSymbols)
        {
            return Request.AddSymbolToList(listenId, symbolNoList, out addedSymbols);
        }

        /// <summary>
        /// Aktualisiert die Werte eines Positionen mit den Angaben aus Feld 'Basis und Datum' und 'Schnelleinruf' und 'Symbolname'
        /// </summary>
        /// <param name="listenEntryId">ID des LIsteneintrags</param>
        /// <param name="symbolNo">SymbolNumemr in der Viewhaudtabelle</param>
        /// <returns>bool erfolg des Updatens</returns>
        public bool UpdateListEntry(long listenEntryId, int symbolNo)
        {
            return _request.UpdateListEntry(listenEntryId, symbolNo); 
        }

        public bool DeleteSymbolFromList(long listenId, int symbolNo)
        {
            return _request.DeleteSymbolFromList(listenId, symbolNo);
        }

        public bool DeleteSymbolFromList(long listenId, List<int> symbolNoList)
        {
            return _request.DeleteSymbolFromList(listenId, symbolNoList);
        }

        /// <summary>
        /// Both this method and DeleteAllEntriesFromList call DeleteSymbolListContent; they differ
        /// only in taking a long or an int list id.
        /// </summary>
        public bool DeleteSymbolsFromList(long listenId)
        {
            return _request.DeleteSymbolListContent(listenId);
        }


        public bool DeleteEntryFromList(int listenId, long entryId)
        {
            return _request.DeleteEntryFromList(listenId, entryId);
        }

        public bool DeleteEntryFromList(int listenId, List<long> entryIds)
        {
            return _request.DeleteEntryFromList(listenId, entryIds);
        }

        public bool DeleteAllEntriesFromList(int listenId)
        {
            return _request.DeleteSymbolListContent(listenId);
        }

        #endregion

        public bool GetContentSymbolNoList(long listId, out List<int> arrSymbolNo)
        {
            return _request.GetContentSymbolNoList(listId, out arrSymbolNo);
        }

        public TPRSearchRecord CreateSearchRecord()
        {
            return new TPRSearchRecord();
        }

        /// <summary>
        /// Builds the matrix in stages: load the matrix entries and option symbols, search the base
        /// symbols in batches, sort the option symbols, then for each entry find its exchange,
        /// parse the matching option symbol strings into strike, month and put/call, merge them
        /// into elements and sort those.
        /// </summary>
        internal TPROptionsMatrix GetOptionsMatrix(int symbolNo, Dictionary<long, TPRExchange> exchanges)
        {
            TPROptionsMatrix matrix = new TPROptionsMatrix();
            TPRSymbolList symbols;

            if (_request.GetOptionsMatrixItems(symbolNo, out matrix.Matrix, out symbols))
            {
                // Strikes are parsed under de-DE, where the comma is the decimal separator, after
                // '_' in the symbol is replaced by ','. For example "12_5" becomes "12,5" and
                // parses to 12.5.
                NumberStyles ns = NumberStyles.AllowDecimalPoint;
                System.Globalization.CultureInfo td = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE");

                string wkn = "";
                string isinEtr = "";
                string isinFfm = "";

                matrix.BasisEntries = new TPRSymbolList();

                // Base symbols are searched in batches of 35 entries; for example 80 entries give
                // searches of 35, 35 and 10 codes, starting at indexes 0, 35 and 70.
                for (int index = 0; index < matrix.Matrix.Count; index += 35)
                {
                    TPRSymbol bsymbol;
                    wkn = "";
                    // Each WPKBAS code is followed by " ;" to form one multi-code search string.
                    for (int i = 0; (i < 35) && ((index + i) < matrix.Matrix.Count); i++)
                    {
                        wkn += matrix.Matrix[index + i].WPKBAS;
                        wkn += " ;";
                    }
                    BeginSymbolSearch(TPRSearchTypes.NumericNumber, wkn);

                    while (GetNextSymbol(out bsymbol))
                    {
                        matrix.BasisEntries.Add(bsymbol);

                        // Keeps the symbol string of the last hit for each of exchanges 9 and 4;
                        // these decide the follow-up searches below.
                        if (bsymbol.Exchange == 9)
                            isinFfm = bsymbol.SymbolString;

                        if (bsymbol.Exchange == 4)
                            isinEtr = bsymbol.SymbolString;
                    }
                }

                // Runs only when exactly one of the two strings was found; that string goes
                // through Replace and is searched as an instrument, and the hits are added to
                // BasisEntries.
                if ((isinEtr.Length == 0) && (isinFfm.Length != 0))
                {
                    isinFfm = isinFfm.Replace(".ETR", ".FFM");
                    BeginSymbolSearch(TPRSearchTypes.Instrument, isinFfm);

                    TPRSymbol basisSymbol;

                    while (GetNextSymbol(out basisSymbol))
                        matrix.BasisEntries.Add(basisSymbol);
                }

                if ((isinEtr.Length != 0) && (isinFfm.Length == 0))
                {
                    isinEtr = isinEtr.Replace(".FFM", ".ETR");
                    BeginSymbolSearch(TPRSearchTypes.Instrument, isinEtr);

                    TPRSymbol basisSymbol;

                    while (GetNextSymbol(out basisSymbol))
                        matrix.BasisEntries.Add(basisSymbol);
                }

                // Sorts the option symbols by ascending SymbolNo, so the scan below meets them in
                // that order.
                symbols.Sort(delegate (TPRSymbol A, TPRSymbol B)
                {
                    int _return = 0;

                    if (A.SymbolNo < B.SymbolNo)
                        _return = -1;
                    else if (A.SymbolNo > B.SymbolNo)
                        _return = 1;

                    return _return;
                });



                for (int indexM = 0; indexM < matrix.Matrix.Count; indexM++)
                {

                    TPROptionsMatrixEntry itemE = matrix.Matrix[indexM];
                    itemE.Used = false;
                    string exchangeName = "";

                    bool onSymbol = false;
                    int indexS1 = 0;
                    // Linear scan; the first symbol whose part before the first dot equals WPKVWD
                    // decides the entry's exchange and label, and if none matches the entry is
                    // marked unused.
                    while (onSymbol == false)
                    {
                        if (indexS1 >= symbols.Count)
                            break;

                        TPRSymbol optSymbol = symbols[indexS1];

                        if (optSymbol.SymbolString.Split('.')[0] == itemE.WPKVWD)
                        {
                            onSymbol = true;
                            itemE.Used = true;
                            // The exchanges dictionary must contain the exchange id of every
                            // matched symbol, otherwise this indexer throws.
                            exchangeName = exchanges[optSymbol.Exchange].Name;
                            itemE.Exchange = optSymbol.Exchange;
                        }
                        else
                            indexS1++;

                    }
                    if (itemE.Used == false)
                        itemE.TabLBL = String.Format("Unused ({0})", itemE.SYM);
                    else
                    {
                        itemE.OptionsMatrixElements = new TPROptionsMatrixElementList();

                        if (exchangeName.Length != 0)
                            itemE.TabLBL = String.Format("{0} ({1})", exchangeName, itemE.SYM);
                        else
                            itemE.TabLBL = String.Format("{0}", itemE.SYM);
                    }


                    // Option strings are split on dots: part 0 must equal WPKVWD, part 2 holds the
                    // strike and part 3 the expiry code. Symbols whose strike does not parse are
                    // skipped.
                    for (int indexS = 0; indexS < symbols.Count; indexS++)
                    {
                        TPRSymbol symbol = symbols[indexS];
                        string[] components = symbol.SymbolString.Split('.');

                        float value;

                        if ((components[0] == itemE.WPKVWD) && (float.TryParse(components[2].Replace('_', ','), ns, td, out value)))
                        {

                            string termination = components[3];
                            char[] typChar = termination.ToCharArray();
                            int[] monthnumbers = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

                            // The first expiry character is a year digit. Adding 10 until it
                            // reaches the current year's last digit minus one, then adding the
                            // current decade, places it no more than one year in the past. For
                            // example, if the current year ends in 5, a digit 3 becomes 13 and
                            // falls in the next decade, while 6 stays in the current one.
                            int year1 = typChar[0] - '0';
                            for (; year1 < ((DateTime.Now.Year % 10) - 1); year1 += 10)
                            { }
                            year1 += ((DateTime.Now.Year / 10) * 10);

                            int month1 = 0;
                            // The second character picks the month from the doubled table: 'A' to
                            // 'L' give months 1 to 12 as calls and 'M' to 'X' give months 1 to 12
                            // as puts, so 'C' is a March call and 'O' (index 14) a March put.
                            if (typChar[1] - 'A' >= 0)
                                month1 = monthnumbers[typChar[1] - 'A'];
                            bool put = (typChar[1] - 'A' > 11);
                            int indexont = 0;

                            // An underscore after the month letter is followed by a sequence
                            // digit; for example "5C_2" gives sequence number 2.
                            if ((termination.Length > 2) && (typChar[2] == '_'))
                            {
                                indexont = typChar[3] - '0';
                            }

                            DateTime terminationDate = new DateTime(year1, month1, 1);

                            // Keeps only expiries whose first day of the month is less than 30
                            // days in the past.
                            if ((terminationDate - DateTime.Now.Date).Days > -30)
                            {
                                TPROptionsMatrixElement item = new TPROptionsMatrixElement();
                                item.StrikePrice = value;
                                item.TerminationDate = terminationDate;
                                item.OptionsSequenceNo = indexont;
                                // The source symbol itself is changed here: its warrant type and
                                // subscription price are set from the parsed string.
                                symbol.WarrentType = put ? TPRWarrtentType.Put : TPRWarrtentType.Call;
                                symbol.SubscriptionPrice = value;
                                bool found = false;
                                int foundIndex = -1;
                                // Elements that compare equal share one slot, so a put and a call
                                // with the same parsed data end up on one row.
                                for (int indexO = 0; (found == false) && (indexO < itemE.OptionsMatrixElements.Count); indexO++)
                                {
                                    TPROptionsMatrixElement itemC = itemE.OptionsMatrixElements[indexO];
                                    if (item.Compare(itemC) == 0)
                                    {
                                        found = true;
                                        foundIndex = indexO;
                                    }
                                }

                                if (found == true)
                                {
                                    if (put == true)
                                        itemE.OptionsMatrixElements[foundIndex].PutOption = symbol;
                                    else
                                        itemE.OptionsMatrixElements[foundIndex].CallOption = symbol;

                                }
                                else
                                {
                                    if (put == true)
                                        item.PutOption = symbol;
                                    else
                                        item.CallOption = symbol;

                                    itemE.OptionsMatrixElements.Add(item);
                                }
                            }

                        }
                    }

                    // Only used entries have an element list, so only those are sorted, using the
                    // same Compare that merged them.
                    if ((itemE.Used == true) && (itemE.OptionsMatrixElements != null))
                    {
                        itemE.OptionsMatrixElements.Sort(delegate (TPROptionsMatrixElement A, TPROptionsMatrixElement B)
                       {
                           return A.Compare(B);
                       });
                    }
                }
            }
            return matrix;
        }

        internal bool DoOptiemaatRequest()
        {
            return _request.DoOptiemaatRequest();
        }
    }


    /// <summary>
    /// Converts between DateTime values and integer day numbers or seconds-of-day counts.
    /// </summary>
    class TPRLPDateTimeConverter
    {
        /// <summary>
        /// Day numbers are offset by MagicDateValue, and both date decoders subtract it before
        /// adding days; MaxExtDatumValue is an exclusive upper bound on accepted input.
        /// </summary>
        const int MagicDateValue = 693960;
        const long MagicStartDayTicksValue = 599264352000000000;
        const int MaxExtDatumValue = 10000000;

        /// <summary>
        /// Counts seconds from midnight today by the local clock; for example 3600 gives 01:00
        /// today.
        /// </summary>
        public static DateTime LPTime2DateTime(long lpTime)
        {
            return DateTime.Today.AddSeconds(lpTime);
        }

        /// <summary>
        /// Adds the seconds to midnight of the given date; rebuilding from Ticks leaves a DateTime
        /// whose Kind is Unspecified.
        /// </summary>
        public static DateTime LPTime2DateTime(long lpTime, DateTime datum)
        {
            DateTime _tempDT = datum.Date;
            _tempDT = new DateTime(_tempDT.Ticks);
            return _tempDT.AddSeconds(lpTime);
        }

        /// <summary>
        /// Accepts day numbers above zero and below MaxExtDatumValue whose value minus
        /// MagicDateValue is still positive, and adds those days plus lpTime seconds to the fixed
        /// start; for example MagicDateValue + 2 with lpTime 60 gives two days and one minute after
        /// the start. Every other input gives the default DateTime.
        /// </summary>
        public static DateTime LPDateAndTime2DateTime(long lpDate, long lpTime)
        {
            if ((lpDate > 0) && (lpDate < MaxExtDatumValue))
            {
                DateTime _retValue = new DateTime(MagicStartDayTicksValue);
                lpDate -= MagicDateValue;
                if (lpDate > 0)
                {
                    return _retValue.AddSeconds((lpDate * 86400) + lpTime);
                }
            }
            return new DateTime();
        }

        /// <summary>
        /// Seconds since midnight, with milliseconds dropped; for example 01:02:03 gives 3723.
        /// </summary>
        public static int DateTime2LPTime(DateTime time)
        {
            return (time.Hour * 60 * 60) + (time.Minute * 60) + time.Second;
        }

        /// <summary>
        /// Only values strictly above MagicDateValue and below MaxExtDatumValue convert;
        /// MagicDateValue + 1 gives one day after the base date, and every other value gives the
        /// default DateTime.
        /// </summary>
        public static DateTime LPDate2DateTime(long lpDate)
        {
            if ((lpDate > MagicDateValue) && (lpDate < MaxExtDatumValue))
            {
                lpDate -= MagicDateValue;
                DateTime magic = new DateTime(1899, 12, 30);
                return magic.AddDays(lpDate);
            }
            return new DateTime();
        }

        /// <summary>
        /// The default DateTime (zero ticks) maps to 0. Any other date gives MagicDateValue plus
        /// the whole days since the fixed start; TimeSpan.Days truncates, so the time of day does
        /// not count.
        /// </summary>
        public static int DateTime2LPDate(DateTime date)
        {

            if (date.Ticks == 0)
                return 0;

            DateTime dateWert = new DateTime(MagicStartDayTicksValue);
            TimeSpan ts = date - dateWert;
            return MagicDateValue + ts.Days;

        }
    }

}
