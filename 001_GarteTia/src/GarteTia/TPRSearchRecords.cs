/*
 * Records of search criteria for securities: one general record with lists and optional values,
 * and two flat records for option and bonus certificate searches. The nested static classes give
 * named long constants for security types, and an All value of 0 for exchanges and issuers.
 * Nullable fields can be left without a value, which is distinct from zero.
 */
using System.Collections.Generic;

namespace GarteTia
{
    internal class TPRSearchRecord
    {
        /// <summary>
        /// The constants run from 1 to 13, so none of them clashes with the value 0 that the All
        /// constants use.
        /// </summary>
        public static class TPRSecurityTypes
        {
            public const long OS = 1;
            public const long Bonus = 2;
            public const long Turbo = 3;
            public const long Pari = 4;
            public const long Kapital = 5;
            public const long Index = 6;
            public const long Tracker = 7;
            public const long AIO = 8;
            public const long Faktor = 9;
            public const long Garantie = 10;
            public const long Ausschuettung = 11;
            public const long Diskont = 12;
            public const long Fonds = 13;
        }

        public static class TPRExchange
        {
            /// <summary>
            /// Zero for All matches the default value of a long, so a new record's Exchange field
            /// already holds this value.
            /// </summary>
            public const long All = 0;
        }

        public static class Emitter
        {
            /// <summary>
            /// Also 0, the same as the Id of TPRIssuer.All.
            /// </summary>
            public const long All = 0;
        }

        public long SecurityType;
        public long Exchange;
        public string UnderlyingAsset;
        public string Term;
        /// <summary>
        /// A nullable byte, so "not set" stays distinct from 0.
        /// </summary>
        public byte? ProductType;
        public double? ValueFrom;
        public double? ValueTo;
        public int? DueFrom;
        public int? DueTo;
        public int? MinDays;
        public int? MaxDays;
        /// <summary>
        /// Endless is a plain bool, so it defaults to false rather than to an unset state.
        /// </summary>
        public bool Endless;
        /// <summary>
        /// The lists are not created here and stay null until assigned.
        /// </summary>
        public List<long> Exchanges;
        public List<TPRIssuer> Issuers;
        public double? MaxSpread;
        public double? TradeGreaterThan;
        public int? MinTrades;
        public List<long> SymbolListIds;
    }

    /// <summary>
    /// Uses flat fields with min/max pairs instead of nullable values, so every criterion always
    /// holds a value, which is 0 by default.
    /// </summary>
    internal class TPROSSearchRecord
    {
        public string szBasisWPK;
        public string szUSABasisWPK;
        public byte nOSTyp;
        public uint dwOScheineFilterFlags;
        public float nBezugspreisMin;
        public float nBezugspreisMax;
        public int ExtDatumFaellMin;
        public int ExtDatumFaellMax;
        public int nRestLZMin;
        public int nRestLZMax;
        public float fImGeldProzent;
        public float fAusDemGeldProzent;
        public float fGroesserBriefkurs;
        public float fSpreadMaxXProzent;
        /// <summary>
        /// Exchanges and issuers are each packed into one 64-bit unsigned value here, rather than
        /// the lists used in TPRSearchRecord.
        /// </summary>
        public ulong ui64BoersenPlaetze;
        public ulong ul64Emittenten;
        public uint dwEDGClass;
        public uint dwEDGMinRating;
    }

    /// <summary>
    /// Follows the same min/max and 64-bit pattern as TPROSSearchRecord, with bonus level limits in
    /// place of the strike price limits.
    /// </summary>
    internal class TPRBonusZertifikatSearchRecord
    {
        public string szBasisWPK;
        public string szUSABasisWPK;
        public byte nBonusArt;
        public uint dwZertifikateFilterFlags;
        public float nBonuslevelVon;
        public float nBonuslevelBis;
        public int ExtDatumFaellMin;
        public int ExtDatumFaellMax;
        public int nRestLZMin;
        public int nRestLZMax;
        public float fAbstandSicherheitsLevelProzent;
        public float fAbstandBonusLevelProzent;
        public float fAbstandBonusRenditeProzent;
        public float fAufgeldProzent;
        public ulong ui64BoersenPlaetze;
        public ulong ul64Emittenten;
        public uint dwEDGClass;
        public uint dwEDGMinRating;
        public float fSpreadMaxXProzent;
        public float fGroesserBriefkurs;
        /// <summary>
        /// The trade count is unsigned and cannot be negative.
        /// </summary>
        public uint nTradeAnzahl;
    }
}
