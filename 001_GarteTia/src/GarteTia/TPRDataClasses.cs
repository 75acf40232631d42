/*
 * Plain data holders for candles, news, alerts, watch lists, security types, issuers, ratings,
 * currency rates and broker positions and orders. Every public type here can be read by callers,
 * but its properties can be set only inside the assembly, so the library alone fills them. The
 * internal types instead use public setters or bare fields. Apart from construction, the only
 * behaviour is in three places: TPRBulkResult pairing a symbol number with its candle list,
 * TPRSecurityType printing its Name, and TPRIssuer offering one shared issuer with Id 0 that a
 * caller can use for all issuers.
 */
using System;
using System.Collections.Generic;

namespace GarteTia
{
    /// <summary>
    /// Declares no members, so implementing it adds no contract beyond the type itself.
    /// </summary>
    internal interface ITPRExchange
    {
    }

    public class TPRCandle
    {
        public DateTime Time { get; internal set; }
        public double Open { get; internal set; }
        public double High { get; internal set; }
        public double Low { get; internal set; }
        public double Close { get; internal set; }
        /// <summary>
        /// Volume is a long count, while the four prices are doubles.
        /// </summary>
        public long Volume { get; internal set; }
    }

    public class TPRBulkResult
    {
        public int SymbolNo { get; internal set; }
        public TPRCandleList CandleChartData { get; internal set; }

        /// <summary>
        /// Both arguments are stored as given with no null check, so a null candle list stays null
        /// in CandleChartData.
        /// </summary>
        public TPRBulkResult(int symbolNo, TPRCandleList candles)
        {
            SymbolNo = symbolNo;
            CandleChartData = candles;
        }
    }

    public class TPRNews
    {
        public DateTime Time { get; internal set; }
        public long Id { get; internal set; }
        public string Headline { get; internal set; }
        /// <summary>
        /// None of the three lists is created here; each stays null until code inside the assembly
        /// assigns it.
        /// </summary>
        public List<long> Subscriptions { get; internal set; }
        public List<string> Symbols { get; internal set; }
        public List<long> Categories { get; internal set; }
    }

    /// <summary>
    /// Unlike the public classes, every property here has a public setter, so any code in the
    /// assembly can change an alert in place.
    /// </summary>
    internal class TPRAlert
    {
        public int SymbolNo { get; set; }
        public long LimitNo { get; set; }
        public TPRAlertTypes AlertType { get; set; }
        public TPRAlertStatusTypes Status { get; set; }
        public double Value { get; set; }
        public TPRAlertQuoteTypes AlertQuoteType { get; set; }
        /// <summary>
        /// StartTime is kept as a raw long rather than a DateTime.
        /// </summary>
        public long StartTime { get; set; }
        public double Slope { get; set; }
        public int CustomItemData { get; set; }
        public TPRAlertActions AlertAction { get; set; }
        public double MaxDifference { get; set; }
        public double NextValue { get; set; }
        public TPRAlertTypes NextType { get; set; }
        public string UserText { get; set; }
    }

    public class TPRWatchList
    {
        /// <summary>
        /// A WeakReference does not keep its target alive, so Target can turn null once the
        /// connection is collected; read Target once and check it before use.
        /// </summary>
        internal WeakReference _connection;

        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public uint Flags { get; internal set; }
        public int KatalogID { get; internal set; }
    }

    public class TPRSecurityType
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }

        /// <summary>
        /// Returns Name unchanged, so an instance whose Name was never set prints as null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class TPRIssuer
    {
        /// <summary>
        /// The single shared instance behind All; every caller gets the same object.
        /// </summary>
        private static readonly TPRIssuer _all;

        public static TPRIssuer All { get { return _all; } }
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public ulong Flags { get; internal set; }

        /// <summary>
        /// Runs once, before All is first read; it can set the properties because internal setters
        /// are reachable inside the class.
        /// </summary>
        static TPRIssuer()
        {
            // Id 0 is the same value as TPRSearchRecord.Emitter.All, so both ways of saying "every
            // issuer" carry the same number.
            _all = new TPRIssuer { Id = 0, Name = "Alle" };
        }
    }

    public class TPRNewsSubscription
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public ulong Flags { get; internal set; }
    }

    public class TPRNewsCategory
    {
        public long Id { get; internal set; }
        public string Name { get; internal set; }
        public ulong Flags { get; internal set; }
    }

    public class TPREdg
    {
        /// <summary>
        /// The array is not allocated here, so its length depends on whoever sets it.
        /// </summary>
        public double[] Score { get; internal set; }
        public int TopClass { get; internal set; }
        public DateTime RatingDate { get; internal set; }
    }

    internal class TPRDEVISE
    {
        public string Dev;
        public int SymbolNo;
        /// <summary>
        /// The rate is a float, unlike the double prices used elsewhere.
        /// </summary>
        public float DevKurs;
    }

    internal class TPRBrokerBestand
    {
        /// <summary>
        /// EntryNr is a long here but an int in TPRBrokerlist, so copying it between the two can
        /// overflow.
        /// </summary>
        public long EntryNr;
        public int SymbolNo;
        public short WPArt;
        public short BoerseNr;
        public string Symbol;
        public string WKN;
        public string ISIN;
        public string FullSymbol;
        public string EDV;
        public byte UPC;
        public string Name;
        public string Waehrung;
        public byte NKServer;
        /// <summary>
        /// Date and time fields in this class are raw ints; no conversion to DateTime happens here.
        /// </summary>
        public int AktDatum;
        /// <summary>
        /// The initializer runs for each new instance, so every object starts with its own
        /// zero-filled buffer of TPRConstant.TPRPapertraderChartDataLength bytes.
        /// </summary>
        public byte[] Kurse = new byte[TPRConstant.TPRPapertraderChartDataLength];
        public int BezahltZeit;
        public double BezahltKurs;
        public long BezahltVolume;
        public int BriefZeit;
        public double BriefKurs;
        public long BriefVolume;
        public int GeldZeit;
        public double GeldKurs;
        public long GeldVolume;
        public int Volume;
        public float Open;
        public float Low;
        public float High;
        public float Prev;
        public int Handel;
        public int OpenInterest;
        public double Marktkapitalisierung;
        public int Laufzeit;
        public float Bezugsverh1;
        public float Bezugsverh2;
        public float Bezugspreis;
        public byte OSArt;
        public int EmittentKuerzel;
        public string BasisWPK;
        public int BasisSymbolNo;
        public float BasisKurs;
        public short BasisWPArt;
        public int LetzterBoerslicherHandelstag;
        public short EDGTopClass;
        public short EDGBewertung;
        public int EDGBewertungsdatum;
        public float KOLevel;
        public float ZFCap;
        public float ZFBonusLevel;
        public float ZFSicherheitslevel;
        public int ZFSicherheitslevelDatum;
        public byte StopStatus;
        public float Stop;
        public byte ZielStatus;
        public float Ziel;
        public int SymbolInsertDatumServer;
        public float nStueck;
        public float nEinstand;
        public int EinstDatum;
        public int Zeit;
        public float nEinstDev;
        public float nDevKurs;
    }

    /// <summary>
    /// Repeats the quote fields of TPRBrokerBestand from SymbolNo through Marktkapitalisierung,
    /// except for AktDatum, and then adds stop, target and order execution fields.
    /// </summary>
    internal class TPRBrokerlist
    {
        public int SymbolNo;
        public short WPArt;
        public short BoerseNr;
        public string Symbol;
        public string WKN;
        public string ISIN;
        public string FullSymbol;
        public string EDV;
        public byte UPC;
        public string Name;
        public string Waehrung;
        public byte NKServer;
        /// <summary>
        /// Like TPRBrokerBestand.Kurse, each instance gets its own buffer of the same constant
        /// length.
        /// </summary>
        public byte[] Kurse = new byte[TPRConstant.TPRPapertraderChartDataLength];
        public int BezahltZeit;
        public double BezahltKurs;
        public long BezahltVolume;
        public int BriefZeit;
        public double BriefKurs;
        public long BriefVolume;
        public int GeldZeit;
        public double GeldKurs;
        public long GeldVolume;
        public int Volume;
        public float Open;
        public float Low;
        public float High;
        public float Prev;
        public int Handel;
        public int OpenInterest;
        public double Marktkapitalisierung;
        public int EntryNr;
        public byte StopStatus;
        public float Stop;
        public byte ZielStatus;
        public float Ziel;
        public int OrderID;
        public int dummy1;
        public int dummy2;
        public int dummy3;
        /// <summary>
        /// Order side, execution amounts and dates are stored as plain ints and doubles, with no
        /// enum types.
        /// </summary>
        public int OrdeSide;
        public double StueckExecuted;
        public double KursExecuted;
        public double StueckNominal;
        public int OrderType;
        public int OrderExpireType;
        public int LimitID;
        public double LimitKurs;
        public double StopKurs;
        public int CreationDate;
        public int ExecutionDate;
        public int ExpireDate;
        public int CancellationDate;
        public int Status;
        public int CreationTime;
        public int ExecutionTime;
        public int ExpireTime;
        public int CancellationTime;
    }
}
