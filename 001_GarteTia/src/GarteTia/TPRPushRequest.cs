/*
 * Holds one TCP connection to the push feed and parses the blocks it sends. ConnectToServer opens
 * the socket, sends a header carrying the version and session id, and resets both data streams.
 * The caller then loops on ReadBlock, which receives one block into DataIn's buffer, answers pings
 * itself and reports the block type. For that type the caller calls the matching Read* method, and
 * each of these parses from the same DataIn buffer and returns false when the block holds no data
 * or parsing throws. The receive timeout is twice the ping interval, so each receive waits at most
 * that long.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace GarteTia
{
	internal class TPRPushRequest
	{
        /// <summary>
        /// Session id 0 is used until SessionId is set; the id goes into the header on the next
        /// connect.
        /// </summary>
        public TPRPushRequest(IPEndPoint servEndPoint)
		{
			m_servEndPoint = servEndPoint;
            DoInit(0);
        }

        public TPRPushRequest(
            int sessionId,
            IPEndPoint servEndPoint)
		{
			m_servEndPoint = servEndPoint;
            DoInit(sessionId);
        }

        #region public interface
        /// <summary>
        /// Sent in the connect header; DoInit sets it to m_SystemVersionDotNet.
        /// </summary>
        public byte SystemVersion { get; set; }

        /// <summary>
        /// Holds the message of the last SocketException caught in ConnectToServer.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Needs ConnectToServer to have created the socket first; before that m_Socket is null.
        /// </summary>
        public bool Connected
		{
			get {return m_Socket.Connected;}
		}

		public int SessionId
		{
			get {return m_SessionId;}
			set
			{
				m_SessionId = value;
			}
		}
        public bool ConnectFeed()
        {
            return ConnectToServer();
        }

		/// <summary>
		/// Closes the current socket if there is one; a later ConnectToServer creates a new socket.
		/// </summary>
		public void CloseRequest()
		{
			if (m_Socket != null)
			{
				m_Socket.Close();
			}
		}

        /// <summary>
        /// Creates a new socket on every call. The header is sent before any block is read, and the
        /// streams are reset so that no bytes left from an earlier connection get parsed. With the
        /// default interval of 15 the receive timeout is 2 * 15 * 1000 = 30000 ms. Only
        /// SocketException is caught, and its message goes to Status.
        /// </summary>
        public bool ConnectToServer()
        {
            try
            {
                m_Socket = new TPRSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_Socket.Connect(m_servEndPoint);
                m_Socket.Blocking = true;
                m_Socket.ReceiveTimeout = (int)(2 * m_PingIntervall * 1000);
                m_Socket.ReceiveBufferSize = 64000;
                WriteHeader();
                DataIn.Reset();
                DataOut.Reset();
                return true;
            }
            catch (SocketException e)
            {
                Status = e.Message;
                return false;
            }

        }
        /// <summary>
        /// The header carries SystemVersion, the fixed version bytes 6 and 96 and the current
        /// session id; Swap is applied to it before its buffer is sent.
        /// </summary>
        public void WriteHeader()
        {
            RealtimeRequestPingHeader header = new RealtimeRequestPingHeader();
            header.Set(this.SystemVersion, m_VersionHigh, m_VersionLow, m_SessionId);
            header.Swap();
            m_Socket.Send(header.Buffer, header.Buffer.Length, SocketFlags.None);
        }
        #endregion
        #region private attributes
        private int m_SessionId;
        private IPEndPoint m_servEndPoint;
        /// <summary>
        /// Ping interval in seconds (it is multiplied by 1000 for the millisecond timeout); ping
        /// blocks from the server can change it.
        /// </summary>
        private long m_PingIntervall = 15;
        private const byte m_VersionHigh = 6;
        private const byte m_VersionLow = 96;
        protected const byte m_SystemVersionDotNet = 13;
        #endregion
        #region private methods
        /// <summary>
        /// Sets defaults and creates fresh stream objects; the socket stays null until
        /// ConnectToServer runs.
        /// </summary>
        private void DoInit(
            int sessionId)
        {
            SystemVersion = m_SystemVersionDotNet;
            SessionId = sessionId;
            DataIn = new TPRDataInputStream();
            DataOut = new TPRDataOutputStream();
        }
        #endregion
        #region private attributes
        private TPRSocket m_Socket;
        internal TPRDataOutputStream DataOut;
        internal TPRDataInputStream DataIn;
        #endregion
        #region public methods
        #region RuecklauefeTI-Data
        /// <summary>
        /// Receives the 2-byte block header at buffer offset 0, lets ReadSizeShort decode the block
        /// type and size, then receives the rest at offset 2. Returns false when a receive returns
        /// 0 bytes or ReadSizeShort rejects the header. Exceptions from the socket calls are not
        /// caught here.
        /// </summary>
        public bool ReadBlock(ref TPRPushBlockType blockType)
        {
            DataIn.ResetShort();
            int cnt = m_Socket.Receive(DataIn.Buffer, 0, 2, SocketFlags.None);
            byte blockArt = 0;
            if (cnt > 0)
            {
                if (DataIn.ReadSizeShort(ref blockArt))
                {
                    // For non-ping blocks, ReceivedSizeShort bytes of body are read and the block
                    // type is handed to the caller to pick the matching Read* method.
                    if ((TPRPushBlockType)blockArt != TPRPushBlockType.Ping)
                    {
                        cnt = m_Socket.Receive(DataIn.Buffer, 2, DataIn.ReceivedSizeShort, SocketFlags.None);
                        if (cnt > 0)
                        {
                            blockType = (TPRPushBlockType)blockArt;
                            return true;
                        }
                    }
                    else
                    {
                        // For a ping, four more bytes follow the header, and the value
                        // ReadSizeShort reported as size is taken as the ping interval. A change
                        // updates the timeout; for example an interval of 20 gives 40000 ms.
                        cnt = m_Socket.Receive(DataIn.Buffer, 2, 4, SocketFlags.None);
                        if (cnt > 0)
                        {
                            long intervall = DataIn.ReceivedSizeShort;
                            if (intervall != m_PingIntervall)
                            {
                                m_PingIntervall = intervall;
                                m_Socket.ReceiveTimeout = (int)(2 * m_PingIntervall * 1000);
                            }
                            // Every ping is answered with a single zero byte; if that send does
                            // not report one byte sent, false is returned.
                            byte[] antwort = new byte[1];
                            antwort[0] = 0;
                            if (m_Socket.Send(antwort, SocketFlags.None) != 1)
                            {
                                return false;
                            }
                            blockType = TPRPushBlockType.Ping;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Parses one tick from the current block as a correction and rejects ticks with a
        /// timestamp of 0 or less. The tick time is serverDate plus timestamp seconds; for example
        /// serverDate 00:00 and timestamp 3600 give 01:00.
        /// </summary>
        public bool ReadCorrectionMessage(
            DateTime serverDate,
            TPRQuoteCorrectionTypes quoteCorrectionType,
            out TPRCorrectionMessage correctionMessage)
        {
            correctionMessage = null;

            if (DataIn.DataAvailableShort())
            {
                int timestamp = 0;
                try
                {
                    int symbolId;
                    double quote;
                    long volume;
                    if (DataIn.ReadRealtimeTick(
                            out symbolId,
                            out timestamp,
                            out quote,
                            out volume)
                        &&
                        timestamp > 0)
                    {
                        TPRQuoteTick tick;

                        tick.Time = serverDate.AddSeconds(timestamp);
                        tick.Quote = quote;
                        tick.Volume = volume;

                        TPRCorrectionMessage correction = new TPRCorrectionMessage();
                        correction.QuoteCorrection = quoteCorrectionType;
                        correction.CorrectedQuoteTick = tick;
                        correction.SymbolNo = symbolId;
                        correctionMessage = correction;

                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Reuses the caller's message object when one is passed, so a single instance can be
        /// refilled for each tick. Timestamps are seconds after lastDateTime unless it is
        /// DateTime.MinValue, in which case serverDate is the base. Unlike the correction and node
        /// readers, a timestamp of 0 is accepted here, and on failure quoteTickMessage is left as
        /// it was.
        /// </summary>
        public bool ReadQuoteTickMessage(
            DateTime serverDate,
            TPRQuoteTypes quoteType,
            ref TPRQuoteTickMessage quoteTickMessage,
            DateTime lastDateTime)
        {
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    int timestamp = 0;
                    int symbolId;
                    double quote;
                    long volume;
                    if (DataIn.ReadRealtimeTick(
                            out symbolId,
                            out timestamp,
                            out quote,
                            out volume))
                    {
                        TPRQuoteTickMessage tickMessage = null;
                        if (quoteTickMessage == null)
                            tickMessage = new TPRQuoteTickMessage();
                        else
                            tickMessage = quoteTickMessage;
                        TPRQuoteTick tick;
                        if (lastDateTime == DateTime.MinValue)
                            tick.Time = serverDate.AddSeconds(timestamp);
                        else
                            tick.Time = lastDateTime.AddSeconds(timestamp);
                        tick.Quote = quote;
                        tick.Volume = volume;

                        tickMessage.SymbolNo = symbolId;
                        tickMessage.QuoteType = quoteType;
                        tickMessage.QuoteTick = tick;
                        quoteTickMessage = tickMessage;

                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Like ReadQuoteTickMessage, but decodes with ReadRealtimeTickWorkNode, always creates a
        /// new message, uses serverDate as the only time base and rejects timestamps of 0 or less.
        /// </summary>
        public bool ReadQuoteTickNode(
            DateTime serverDate,
            TPRQuoteTypes quoteType,
            out TPRQuoteTickMessage quoteTickMessage)
        {
            quoteTickMessage = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    int timestamp, symbolId;
                    double quote;
                    long volume;

                    if (DataIn.ReadRealtimeTickWorkNode(
                            out symbolId,
                            out timestamp,
                            out quote,
                            out volume)
                        &&
                        timestamp > 0)
                    {
                        TPRQuoteTick tick;

                        tick.Quote = quote;
                        tick.Volume = volume;
                        tick.Time = serverDate.AddSeconds(timestamp);

                        TPRQuoteTickMessage tickMessage = new TPRQuoteTickMessage();
                        tickMessage.SymbolNo = symbolId;
                        tickMessage.QuoteType = quoteType;
                        tickMessage.QuoteTick = tick;
                        quoteTickMessage = tickMessage;

                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Market depth tick with its position; the time base and reuse of the caller's object work
        /// as in ReadQuoteTickMessage.
        /// </summary>
        public bool ReadMarketDepthMessage(
            DateTime serverDate,
            TPRQuoteTypes quoteType,
            ref TPRMarketDepthMessage marketDepthMessage,
            DateTime lastDateTime)
        {
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    int timestamp, symbolId, position;
                    double quote;
                    long volume;
                    if (DataIn.ReadMarktTiefeTick(
                            out position,
                            out symbolId,
                            out timestamp,
                            out quote,
                            out volume))
                    {
                        TPRQuoteTick tick;

                        tick.Quote = quote;
                        if (lastDateTime == DateTime.MinValue)
                            tick.Time = serverDate.AddSeconds(timestamp);
                        else
                            tick.Time = lastDateTime.AddSeconds(timestamp);
                        tick.Volume = volume;

                        TPRMarketDepthMessage marketDepth;
                        if (marketDepthMessage == null)
                            marketDepth = new TPRMarketDepthMessage();
                        else
                            marketDepth = marketDepthMessage;
                        marketDepth.QuoteType = quoteType;
                        marketDepth.Position = position;
                        marketDepth.SymbolNo = symbolId;
                        marketDepth.QuoteTick = tick;
                        marketDepthMessage = marketDepth;

                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Same record as TPRNewsRequest.GetNextHeadline, except that the symbols come as one
        /// comma-separated string and a trailing short is read and discarded.
        /// </summary>
        public bool ReadNewsMessage(out TPRNewsMessage newsMessage)
        {
            newsMessage = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    TPRNews nachricht = new TPRNews();
                    long lpDatum = DataIn.ReadInt32Compress();
                    long lpZeit = DataIn.ReadInt32Compress();
                    nachricht.Time = TPRLPDateTimeConverter.LPDateAndTime2DateTime(lpDatum, lpZeit);
                    nachricht.Id = DataIn.ReadInt32Compress();
                    nachricht.Subscriptions = new List<long>();
                    BitFieldConverter.FillListFromBitNumbers(nachricht.Subscriptions, DataIn.ReadUInt64(), 0);
                    string symbolList = DataIn.ReadString(TPRConstant.NewsWertpapierSize);
                    string symbol = "";
                    // An empty string leaves Symbols unset rather than giving an empty list.
                    // Splitting "A,B,C" yields A, B and C; a trailing comma as in "A," yields A
                    // and an empty entry.
                    if (symbolList.Length > 0)
                    {
                        nachricht.Symbols = new List<string>();
                        while (symbolList.IndexOf(",") > -1)
                        {
                            symbol = symbolList.Substring(0, symbolList.IndexOf(","));
                            nachricht.Symbols.Add(symbol);
                            symbolList = symbolList.Substring(symbolList.IndexOf(",") + 1);
                        }
                        nachricht.Symbols.Add(symbolList);
                    }
                    nachricht.Headline = DataIn.ReadString(TPRConstant.NewsHeadlineSize);
                    nachricht.Categories = new List<long>();
                    BitFieldConverter.FillListFromBitNumbers(nachricht.Categories, DataIn.ReadUInt64(), 0);
                    DataIn.ReadShort();
                    newsMessage = new TPRNewsMessage();
                    newsMessage.NewsMsg = nachricht;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the two reconnect intervals as shorts and an optional text capped at
        /// NewsHeadlineSize.
        /// </summary>
        public bool ReadReconnect(out TPRReconnectMessage reconnectMessage)
        {
            reconnectMessage = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    TPRReconnectMessage reconnect = new TPRReconnectMessage();
                    reconnect.FirstIntervall = DataIn.ReadShort();
                    reconnect.SecondIntervall = DataIn.ReadShort();
                    reconnect.OptionalText = DataIn.ReadString(TPRConstant.NewsHeadlineSize);
                    reconnectMessage = reconnect;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Fields have to be read in exactly this order and with these size limits; date and time
        /// stay as the raw compressed ints.
        /// </summary>
        public bool ReadLimitTriggerMessage(out TPRAlertTriggerMessage alertTriggerMessage)
        {
            alertTriggerMessage = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    TPRAlertTriggerMessage limitAlarm = new TPRAlertTriggerMessage();
                    limitAlarm.SymbolId = DataIn.ReadInt32Compress();
                    limitAlarm.Symbol = DataIn.ReadString(TPRConstant.SymbolSize);
                    limitAlarm.Name = DataIn.ReadString(TPRConstant.NameSize);
                    limitAlarm.ISIN = DataIn.ReadString(TPRConstant.ISINSize);
                    limitAlarm.FullSymbol = DataIn.ReadString(TPRConstant.SymbolSize);
                    limitAlarm.EDV = DataIn.ReadString(TPRConstant.EDVSize);
                    limitAlarm.Currency = DataIn.ReadString(TPRConstant.WaehrungSize);
                    limitAlarm.BoerseNr = DataIn.ReadShort();
                    limitAlarm.SecurityType = DataIn.ReadShort();
                    limitAlarm.AktKurs = DataIn.ReadFloat();
                    limitAlarm.LimitKurs = DataIn.ReadFloat();
                    limitAlarm.LimitArt = DataIn.ReadByte();
                    limitAlarm.Datum = DataIn.ReadInt32Compress();
                    limitAlarm.Zeit = DataIn.ReadInt32Compress();
                    limitAlarm.BenachrichtigungsId = DataIn.ReadInt32Compress();
                    limitAlarm.Limittext = DataIn.ReadString(TPRConstant.NewsHeadlineSize);
                    alertTriggerMessage = limitAlarm;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Same layout as TPRLimitRequest.LoadLimitFromDataIn, but the user text is capped at
        /// NewsHeadlineSize. A symbol number of 0 or less still returns true, with an alert that
        /// keeps the values of a fresh TPRAlert because only that one field was read.
        /// </summary>
        public bool ReadLimit(out TPRAlert alert)
        {
            alert = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    TPRAlert limit = new TPRAlert();
                    int symbolNo = DataIn.ReadInt32Compress();

                    if (symbolNo > 0)
                    {
                        limit.SymbolNo = symbolNo;
                        limit.LimitNo = DataIn.ReadInt32Compress();
                        limit.AlertType = (TPRAlertTypes)DataIn.ReadByte();
                        limit.Status = (TPRAlertStatusTypes)DataIn.ReadByte();
                        limit.Value = DataIn.ReadFloatSigned();
                        limit.AlertQuoteType = (TPRAlertQuoteTypes)DataIn.ReadByte();

                        if (limit.AlertType == TPRAlertTypes.GuardingLine)
                        {
                            limit.StartTime = DataIn.ReadInt32Compress();
                            limit.Slope = DataIn.ReadFloatSigned();
                            limit.CustomItemData = DataIn.ReadInt32Compress();
                            limit.AlertAction = (TPRAlertActions)DataIn.ReadByte();
                        }
                        else
                        {
                            limit.MaxDifference = DataIn.ReadFloat();
                            limit.CustomItemData = DataIn.ReadInt32Compress();
                            limit.AlertAction = (TPRAlertActions)DataIn.ReadByte();
                            limit.NextValue = DataIn.ReadFloat();
                            limit.NextType = (TPRAlertTypes)DataIn.ReadByte();
                            DataIn.ReadByte();
                            DataIn.ReadInt32Compress();
                            DataIn.ReadInt32Compress();
                        }
                        limit.UserText = DataIn.ReadString(TPRConstant.NewsHeadlineSize);
                    }
                    alert = limit;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps ReadLimit and returns false when ReadLimit finds no data or fails to parse.
        /// </summary>
        public bool ReadAlertUpdateMessage(out TPRAlertUpdateMessage alertUpdateMessage)
        {
            alertUpdateMessage = null;

            TPRAlert alert = null;
            if (ReadLimit(out alert))
            {
                try
                {
                    TPRAlertUpdateMessage telegramm = new TPRAlertUpdateMessage();
                    telegramm.Alert = alert;
                    alertUpdateMessage = telegramm;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// A single text field capped at NewsHeadlineSize.
        /// </summary>
        public bool ReadMessage(out TPRInfoMessage infoMessage)
        {
            infoMessage = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    TPRInfoMessage message = new TPRInfoMessage();
                    message.Message = DataIn.ReadString(TPRConstant.NewsHeadlineSize);
                    infoMessage = message;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Reads an int, the correction type and a second value whose width depends on the type:
        /// one byte for UPC, a compressed int otherwise. When no data is available the ref
        /// arguments stay unchanged; a parse failure part way through can leave some of them set.
        /// </summary>
        public bool ReadKorrekturSignatur(
            ref int intValue,
            ref TPRPushCorrectionType artValue,
            ref int intValue2)
        {
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    intValue = DataIn.ReadInt32Compress();
                    artValue = (TPRPushCorrectionType)DataIn.ReadByte();
                    intValue2 = (artValue == TPRPushCorrectionType.UPC ? (int)DataIn.ReadByte() : DataIn.ReadInt32Compress());
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Consumes the same signature as ReadKorrekturSignatur but keeps only the type, which
        /// stays Open when no data is available.
        /// </summary>
        public bool ReadCorrectionSignature(out
            TPRPushCorrectionType korrectionArtType)
        {
            korrectionArtType = TPRPushCorrectionType.Open;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    DataIn.ReadInt32Compress();
                    korrectionArtType = (TPRPushCorrectionType)DataIn.ReadByte();
                    if (korrectionArtType == TPRPushCorrectionType.UPC)
                        DataIn.ReadByte();
                    else
                        DataIn.ReadInt32Compress();
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Symbol fields in wire order; the decimal count is a single byte.
        /// </summary>
        public bool ReadSymbolCorrection(out TPRSymbolUpdateMessage symbolUpdateMessage)
        {
            symbolUpdateMessage = null;
            if (DataIn.DataAvailableShort())
            {
                try
                {
                    TPRSymbol symbol = new TPRSymbol();
                    symbol.SecurityType = DataIn.ReadShort();
                    symbol.Exchange = DataIn.ReadShort();
                    symbol.ISIN = DataIn.ReadString(TPRConstant.ISINSize);
                    symbol.EDV = DataIn.ReadString(TPRConstant.EDVSize);
                    symbol.Name = DataIn.ReadString(TPRConstant.NameSize);
                    symbol.Currency = DataIn.ReadString(TPRConstant.WaehrungSize);
                    symbol.Decimals = DataIn.ReadByte();

                    TPRSymbolUpdateMessage telegramm = new TPRSymbolUpdateMessage();
                    telegramm.Symbol = symbol;
                    symbolUpdateMessage = telegramm;

                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }
        #endregion

        #endregion
    }
}
