/*
 * Messages delivered by a push feed, all but one deriving from an abstract base that exposes a
 * MessageType. Each subclass returns one fixed enum value, so a consumer can switch on MessageType
 * and then cast to the matching class. The two public messages, quote ticks and market depth, can
 * only be filled inside the assembly. The internal ones carry corrections, news, text, alert
 * updates and triggers, pings, symbol updates and connection status. TPRReconnectMessage stands
 * apart with no base class.
 */
using System;

namespace GarteTia
{
    public abstract class TPRPushFeedMessage
    {
        /// <summary>
        /// Each override returns a constant, so the type never changes for the life of an instance.
        /// </summary>
        public abstract TPRPushFeedMessageTypes MessageType { get; }
    }

    public class TPRQuoteTickMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.Quote; } }
        public int SymbolNo { get; internal set; }
        public TPRQuoteTypes QuoteType { get; internal set; }
        public TPRQuoteTick QuoteTick { get; internal set; }
    }

    public class TPRMarketDepthMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.MarketDepth; } }
        public int SymbolNo { get; internal set; }
        public TPRQuoteTypes QuoteType { get; internal set; }
        /// <summary>
        /// Position is an int next to the tick, so market depth updates are keyed by symbol, quote
        /// type and position together.
        /// </summary>
        public int Position { get; internal set; }
        public TPRQuoteTick QuoteTick { get; internal set; }
    }

    internal class TPRCorrectionMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.Correction; } }
        public int SymbolNo { get; set; }
        /// <summary>
        /// The correction kind travels with the corrected tick, and the tick itself holds the new
        /// values.
        /// </summary>
        public TPRQuoteCorrectionTypes QuoteCorrection { get; set; }
        public TPRQuoteTick CorrectedQuoteTick { get; set; }
    }

    internal class TPRNewsMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.News; } }
        public TPRNews NewsMsg { get; set; }
    }

    internal class TPRInfoMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.Message; } }
        public string Message { get; set; }
    }

    internal class TPRAlertUpdateMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.LimitUpdate; } }
        /// <summary>
        /// Holds the whole alert object, whose setters are public, so a handler can change it.
        /// </summary>
        public TPRAlert Alert { get; set; }
    }

    internal class TPRAlertTriggerMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.LimitTrigger; } }
        /// <summary>
        /// This message names the symbol SymbolId, while the others use SymbolNo.
        /// </summary>
        public int SymbolId { get; set; }
        public string Symbol { get; set; }
        public string Name { get; set; }
        public string ISIN { get; set; }
        public string FullSymbol { get; set; }
        public string EDV { get; set; }
        public string Currency { get; set; }
        public short BoerseNr { get; set; }
        public short SecurityType { get; set; }
        /// <summary>
        /// Quote and limit values are floats here, though quote ticks elsewhere carry their own
        /// type.
        /// </summary>
        public float AktKurs { get; set; }
        public float LimitKurs { get; set; }
        public byte LimitArt { get; set; }
        /// <summary>
        /// Date and time are raw ints; nothing here turns them into a DateTime.
        /// </summary>
        public int Datum { get; set; }
        public int Zeit { get; set; }
        public int BenachrichtigungsId { get; set; }
        public string Limittext { get; set; }
    }

    internal class TPRPingMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.Ping; } }
        /// <summary>
        /// The only payload of a ping is the server's date.
        /// </summary>
        public DateTime ServerDate { get; set; }
    }

    internal class TPRSymbolUpdateMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.SymbolUpdate; } }
        public TPRSymbol Symbol { get; set; }
    }

    /// <summary>
    /// It does not derive from TPRPushFeedMessage, so it has no MessageType and cannot flow through
    /// a switch on that property.
    /// </summary>
    internal class TPRReconnectMessage
    {
        /// <summary>
        /// Both intervals are bare ints with no unit attached in this class.
        /// </summary>
        public int FirstIntervall { get; set; }
        public int SecondIntervall { get; set; }
        public string OptionalText { get; set; }
    }

    internal class TPRPushFeedConnectionMessage : TPRPushFeedMessage
    {
        public override TPRPushFeedMessageTypes MessageType { get { return TPRPushFeedMessageTypes.ConnectionStatus; } }

        public TPRPushFeedConnectionMessage(string source, TPRPushFeedOnlineStatusTypes status, DateTime reconnectAt = default(DateTime))
        {
        }
    }
}
