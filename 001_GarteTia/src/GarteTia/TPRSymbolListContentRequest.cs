/*
 * Builds request packets for security searches and for reading and changing the contents of watch
 * and symbol lists, sends them through the stream members inherited from TPRRequest, and decodes
 * the replies. Nearly every operation first rejects a SessionId of 0, then opens a request with a
 * group from TPRRequests and a command number from one of the two enums. It then writes its
 * parameters in a fixed order into DataOut, calls WriteData, and reads the answer through
 * ReadData, DataIn or the inherited ReadInt64. Symbol records in replies are decoded one at a time
 * by GetNextSymbol, which the loading, batch-search and bulk-add methods call in a loop until it
 * returns null. The Begin methods only send, so their results are collected afterwards with
 * GetNextSymbol on the same instance. The record-based BeginSymbolSearch turns a generic search
 * record into one of three fixed binary layouts using the FilterBit masks, or falls back to a
 * plain text search.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;

namespace GarteTia
{
    /// <summary>
    /// All methods work on the same inherited DataIn, DataOut and SessionId members, so a Begin
    /// method and the GetNextSymbol calls that fetch its results have to run on the same instance.
    /// </summary>
    internal class TPRSymbolListContentRequest : TPRRequest
    {
        /// <summary>
        /// Command numbers passed to OpenRequest together with the WPSuche, OSSearch or
        /// SymbolListContent request groups. The values are not consecutive and go out exactly as
        /// listed, so renumbering a member changes what is sent.
        /// </summary>
        public enum TPRSymbolListeContentRequestCommands: int
        {
            LoadEntries = 1,// Ábrufunktion Bezeichnung;Datatype;Länge;Bereich;Key
            AddSymbolToList = 2,
            UpdateListEntry = 3,
            DeleteSymbolFromList = 4,
            DeleteEntryFromList = 5,
            LoadSymbolNoList = 6,
            LoadListEntriesWithList = 7,
            /// <summary>
            /// Sent by BeginSymbolLoad to ask for full symbol records for a list of symbol numbers.
            /// </summary>
            LoadSymbolsBySymbolNoList = 132,
            AddSymbolToListBulk = 9,
            DeleteSymbolFromListBulk = 10,
            /// <summary>
            /// Used by GetOptionsMatrixItems; the reply holds fixed-width matrix entries followed
            /// by symbol records.
            /// </summary>
            LoadOptionsMatrix = 50,
            /// <summary>
            /// OS, Zertifikate and BonusZertifikat are the three fixed layouts written by the
            /// record-based BeginSymbolSearch under TPRRequests.OSSearch.
            /// </summary>
            OS = 110,
            Zertifikate = 108,
            BonusZertifikat = 106,
            /// <summary>
            /// Fallback command of the record-based BeginSymbolSearch for security types that have
            /// no layout of their own.
            /// </summary>
            SearchSymbols = 121,
            /// <summary>
            /// Used by DoBatchSymbolSearch to send several searches in one request, ended by a
            /// record with type byte 200.
            /// </summary>
            MultiSearchSymbols = 48,
            LoadSingleSymbol = 122,
            DeleteAllSymbolListContent = 12
        }

        /// <summary>
        /// Command numbers that are always passed together with TPRRequests.Watch, whereas equal
        /// values such as 5 and 6 in the other enum go with other request groups.
        /// </summary>
        public enum TPRWatchListeContentRequestCommands : int
        {
            /// <summary>
            /// Sent by BeginContentLoad with a compressed list id.
            /// </summary>
            LoadEntries = 6,
            /// <summary>
            /// Shared by both AddSymbolToList overloads; the bulk overload sends many symbol
            /// numbers under this same command.
            /// </summary>
            AddSymbolToList = 24,
            /// <summary>
            /// Shared by both DeleteEntryFromList overloads, which send one or many entry ids after
            /// the list id.
            /// </summary>
            DeleteEntryFromList = 5,
            /// <summary>
            /// Used by both DeleteSymbolListContent overloads, which differ in how the list id is
            /// encoded and in how the result is read.
            /// </summary>
            DeleteAllSymbolListContent = 7
        }


        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public TPRSymbolListContentRequest(int sessionId, IPEndPoint servEndPoint)
            : base(sessionId, servEndPoint)
        {
        }

        ///<summary>
        /// Ab hier stream anfordern
        ///  
        /// Input:     listId      Watchlistnumner des Fonds
        /// Output:    
        ///                          Statusreport mit Fehler bei erfolg = 0
        ///                          isList 4/ unused 4 / Symbolenstream 32
        /// Datenblock: SymbolListe
        /// ################### Liste ##########################
        /// ID                   long      8
        /// Symbol               string    3+passend(3)
        /// BasisWert            string    3+passend(3)
        /// Bezeichnung          string    3+passend(3)
        /// Endlaufzeit          int       4
        /// #################### Bezahlte Werte
        /// Bezug                float     4
        /// Prozentualer Bezug   float     4
        /// Cap Long             float     4
        /// Cap Short            float     4
        /// TERA                 float     4
        /// KOProzent            float     4
        /// BarriereLong         float     4
        /// BarriereShort        float     4
        /// EndDatum             int       4
        /// RestLZ               int       4
        /// ImGeld               float     4
        /// AusDemGeld           float     4
        /// FaktorCap            float     4
        /// GroesserBriefkurs    float     4
        /// SpreadMax            float     4
        /// 
        /// ################################ OS/Zertifikathinzufügung
        /// OSID
        /// 
        /// ################################ Reserviert ########################
        /// Reserviert Byte[100]  100
        /// </summary>
        ///<returns>     Zugrunde liegende grundlegende Statusmeldung</returns>   
        public Boolean BeginContentLoad(int listId)
        {
            Boolean bRetVal = false;

            // A SessionId of 0 is treated as no session: the method returns false and nothing is
            // written. The same guard opens most methods below.
            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // LoadListEntries
                OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.LoadEntries, false);

                // Watch commands take the list id in compressed form, whereas the
                // SymbolListContent commands below write ids as Int64.
                DataOut.WriteInt32Compress(listId);

                // Only the request is sent; no reply is read here, so the true result just means
                // the request went out and the entries have to be fetched afterwards, for example
                // with GetNextSymbol.
                WriteData();

                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Single-bit masks OR-ed into the 32-bit filter word of the OS, bonus and certificate
        /// search layouts. In the record-based BeginSymbolSearch the range and threshold bits are
        /// set only when the matching optional field of the search record is given, and the value
        /// behind a missing field is written as 0.
        /// </summary>
        private const UInt32 FilterBit_Bezug = 2;
        private const UInt32 FilterBit_Faellig = 4;
        private const UInt32 FilterBit_RestLZ = 8;
        private const UInt32 FilterBit_ImGeld = 16;
        private const UInt32 FilterBit_AusDemGeld = 32;
        private const UInt32 FilterBit_GroesserBriefkurs = 64;
        private const UInt32 FilterBit_SpreadMaximalXProzent = 128;
        private const UInt32 FilterBit_AlleBoersenPlaetze = 256;
        private const UInt32 FilterBit_OSAlleEmittenten = 512;
        /// <summary>
        /// Set alongside FilterBit_RestLZ for each remaining-term bound that is given; MinDays and
        /// MaxDays may both add their bit.
        /// </summary>
        private const UInt32 FilterBit_RLZMin = 1024;
        private const UInt32 FilterBit_RLZMax = 2048;
        private const UInt32 FilterBit_KOProzent = 16;
        /// <summary>
        /// When Endless is true this bit is set together with FilterBit_RestLZ, giving 8 | 32 = 40,
        /// and neither day bound adds its bit.
        /// </summary>
        private const UInt32 FilterBit_RLZUnendlich = 32;
        private const UInt32 FilterBit_KOProzentGroeeser = 4096;
        private const UInt32 FilterBit_EDG = 8192;
        private const UInt32 FilterBit_EDGRating = 16384;
        private const UInt32 FilterBit_Bonuslevel = 32768;
        private const UInt32 FilterBit_BonuslevelGroesser = 65536;
        private const UInt32 FilterBit_Sicherheitslevel = 131072;
        private const UInt32 FilterBit_SicherheitslevelGroesser = 262144;
        private const UInt32 FilterBit_Aufgeld = 524288;
        private const UInt32 FilterBit_AufgeldGroesser = 1048576;
        private const UInt32 FilterBit_Hebel = 2097152;
        private const UInt32 FilterBit_HebelGroesser = 4194304;
        private const UInt32 FilterBit_Bonusrendite = 8388608;
        private const UInt32 FilterBit_BonusrenditeGroesser = 16777216;
        private const UInt32 FilterBit_Sicherheitslevelberuehrt = 33554432;
        /// <summary>
        /// Set when MinTrades is given, in which case nTradeAnzahl carries that count.
        /// </summary>
        private const UInt32 FilterBit_Tradeanzahl = 67108864;
        private const UInt32 FilterBit_Unused1 = 134217728;
        private const UInt32 FilterBit_Unused2 = 268435456;
        private const UInt32 FilterBit_Unused3 = 536870912;
        private const UInt32 FilterBit_Unused4 = 1073741824;
        private const UInt32 FilterBit_Unused5 = 2147483648;

        /// <summary>
        /// ruft die Option matrix für die ausgewählte WPKNO ab
        /// </summary>
        /// <param name="symbolNo">wpkno des Symbols für die OM</param>
        /// <param name="OMElementList">Stream mit werten im Elementformat</param>
        /// <param name="OMEntries">Symbolliste der OM</param>
        internal Boolean GetOptionsMatrixItems(Int32 symbolNo, out List<TPROptionsMatrixEntry> OMElementList, out TPRSymbolList OMEntries)
        {
            // Both out values stay null on the false path, so callers have to check the return
            // value before using them.
            OMElementList = null;
            OMEntries = null;

            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // Sends the symbol number, compressed, under LoadOptionsMatrix in the WPSuche
                // group and flushes it at once.
                OpenRequest(TPRRequests.WPSuche, (int)TPRSymbolListeContentRequestCommands.LoadOptionsMatrix, false);
                DataOut.WriteInt32Compress(symbolNo);
                WriteData();

                // The reply has two parts. The matrix entries come first and are read here while
                // DataIn holds data and ReadData keeps returning true; the symbol records follow
                // below.
                OMElementList = new List<TPROptionsMatrixEntry>();
                do
                {
                    while (DataIn.DataAvailable())
                    {
                        TPROptionsMatrixEntry OMEintrag = new TPROptionsMatrixEntry();
                        // Each entry is four fixed-width strings of width 8, 8, 6 and 16 + 16 + 5
                        // + 3 + 1 = 41, 63 in total. Reading them with another width or order
                        // would shift every following entry.
                        OMEintrag.WPKBAS = DataIn.ReadString(8);
                        OMEintrag.WPKVWD = DataIn.ReadString(8);
                        OMEintrag.SYM = DataIn.ReadString(6);
                        OMEintrag.SYM_EX = DataIn.ReadString(16 + 16 + 5 + 3 + 1);
                        OMElementList.Add(OMEintrag);
                    }
                } while (ReadData());
                // The symbol part is collected with GetNextSymbol, which reads further data when
                // DataIn is empty and returns null once nothing more can be decoded; that null
                // ends the list.
                OMEntries = new TPRSymbolList();
                TPRSymbol tprSymbol = GetNextSymbol();
                while (tprSymbol != null)
                {
                    OMEntries.Add(tprSymbol);
                    tprSymbol = GetNextSymbol();
                }
                // True once both parts are read, even when either list is empty.
                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Aufbauen von ListContent anhand einer Symbolnoliste
        /// aneinander geketteten Symbolnos in der Erwierterung von C7485
        /// </summary>
        public Boolean BeginSymbolLoad(List<Int32> arrSymbolNo)
        {
            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // LoadSymbolList
                // Fordere das TPR auf, die Symbole aufzubauen

                OpenRequest(TPRRequests.WPSuche, (int)TPRSymbolListeContentRequestCommands.LoadSymbolsBySymbolNoList, false);

                // The count goes first as a plain Int32 and is flushed on its own before the
                // numbers, e.g. 3 for a list of three symbol numbers.
                DataOut.WriteInt32(arrSymbolNo.Count);
                WriteData();
                // Numbers are written compressed. Whenever BytesAvailable reports fewer than
                // sizeof(Int32) = 4 free bytes in DataOut, the buffer is flushed before the next
                // number is written.
                foreach (Int32 symbolno in arrSymbolNo)
                {
                    DataOut.WriteInt32Compress(symbolno);
                    if (DataOut.BytesAvailable() < sizeof(Int32))
                        WriteData();
                }
                // Flushes whatever numbers are still buffered.
                WriteData();
                // A closing 0 is written with the inherited WriteInt32 after the last flush. The
                // resulting symbols are not read here but with later GetNextSymbol calls.
                WriteInt32(0);// Abschluss
                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Sends all searches of batchSearchInfos in one MultiSearchSymbols request and fills each
        /// item's searchResult in list order. The items are changed in place, and the list itself
        /// is not replaced.
        /// </summary>
        internal Boolean DoBatchSymbolSearch(ref List<TPRBatchSearchRequestInfo> batchSearchInfos)
        {
            Boolean bRetVal = false;


            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                OpenRequest(TPRRequests.WPSuche, (int)TPRSymbolListeContentRequestCommands.MultiSearchSymbols, false);
                // Each search is one record of a type byte, two Int16 ids and the text, flushed
                // separately. This is the same layout the simple BeginSymbolSearch uses.
                foreach (TPRBatchSearchRequestInfo requestItem in batchSearchInfos)
                {
                    DataOut.WriteByte((Byte)requestItem.searchTyp);
                    DataOut.WriteShort((Int16)requestItem.sectypeID);
                    DataOut.WriteShort((Int16)requestItem.exchangeID);
                    DataOut.WriteString(requestItem.searchText);
                    WriteData();
                }
                // A record with the same layout but type byte 200, zero ids and an empty text ends
                // the batch.
                DataOut.WriteByte(200); // Abschlusscode
                DataOut.WriteShort(0);
                DataOut.WriteShort(0);
                DataOut.WriteString("");
                WriteData();

                // Results are read back in the order the searches were sent. The code relies on
                // GetNextSymbol returning null after each search's symbols, so one null separates
                // one item's result from the next.
                foreach (TPRBatchSearchRequestInfo requestItem in batchSearchInfos)
                {
                    // Every item gets a new list, which stays empty if its search returned
                    // nothing.
                    requestItem.searchResult = new TPRSymbolList();
                    TPRSymbol tprSymbol = GetNextSymbol();
                    while (tprSymbol != null)
                    {
                        requestItem.searchResult.Add(tprSymbol);
                        tprSymbol = GetNextSymbol();
                    }
                }
                // True even if some or all searches found no symbols.
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Sends one search record under LoadEntries (1) of the WPSuche group, laid out like the
        /// records of DoBatchSymbolSearch. The results are fetched afterwards with GetNextSymbol,
        /// as LoadSymbol does.
        /// </summary>
        public Boolean BeginSymbolSearch(TPRSearchTypes suchArt, string suchText, Int64 wpArtId = 0, Int64 boerseId = 0)
	    {
		    Boolean bRetVal = false;
        		
		    if(SessionId == 0)
		    {
			    bRetVal = false;
		    }
		    else
		    {
                OpenRequest(TPRRequests.WPSuche, (int)TPRSymbolListeContentRequestCommands.LoadEntries, false);

			    DataOut.WriteByte((Byte)suchArt);
			    // The Int64 ids are cast to Int16 unchecked, so only their low 16 bits are sent;
			    // 70000, for example, becomes 4464, and the default 0 stays 0.
			    DataOut.WriteShort((Int16)wpArtId);
                DataOut.WriteShort((Int16)boerseId);
			    DataOut.WriteString(suchText);
                WriteData();

			    bRetVal = true; 
		    }

		    return bRetVal;
	    }

        /// <summary>
        /// Chooses the request layout from SecurityType. OS, Bonus and ten certificate types get
        /// fixed binary layouts in the OSSearch group, and Fonds returns false without sending
        /// anything. Every other type falls through to a SearchSymbols text search after the
        /// switch. Each branch returns true as soon as its request is written.
        /// </summary>
        public Boolean BeginSymbolSearch(TPRSearchRecord tprSearchRecord)
        {
            if (SessionId == 0)
            {
                return false;
            }

            switch (tprSearchRecord.SecurityType)
            {
                case TPRSearchRecord.TPRSecurityTypes.OS:
                    {
                        // Only UnderlyingAsset is taken from the record for OS searches; every
                        // other field is written with the value the new TPROSSearchRecord starts
                        // with.
                        TPROSSearchRecord tprOSSearch = new TPROSSearchRecord();
                        // All exchanges and all issuers are requested, so the record's exchange
                        // and issuer choices play no part here.
                        tprOSSearch.dwOScheineFilterFlags |= FilterBit_AlleBoersenPlaetze;
                        tprOSSearch.dwOScheineFilterFlags |= FilterBit_OSAlleEmittenten;
                        tprOSSearch.szBasisWPK = tprSearchRecord.UnderlyingAsset;

                        OpenRequest(TPRRequests.OSSearch, (int)TPRSymbolListeContentRequestCommands.OS, false);

                        // The write order below is the packet layout: two strings, the type byte,
                        // the filter word, then prices, dates, remaining terms, percentages, the
                        // two 64-bit masks and two rating words. Inserting or reordering a write
                        // shifts every later field.
                        DataOut.WriteString(tprOSSearch.szBasisWPK);
                        DataOut.WriteString(tprOSSearch.szUSABasisWPK);
                        DataOut.WriteByte(tprOSSearch.nOSTyp);
                        DataOut.WriteUInt32(tprOSSearch.dwOScheineFilterFlags);
                        DataOut.WriteFloat(tprOSSearch.nBezugspreisMin);
                        DataOut.WriteFloat(tprOSSearch.nBezugspreisMax);
                        DataOut.WriteInt32(tprOSSearch.ExtDatumFaellMin);
                        DataOut.WriteInt32(tprOSSearch.ExtDatumFaellMax);
                        DataOut.WriteInt32(tprOSSearch.nRestLZMin);
                        DataOut.WriteInt32(tprOSSearch.nRestLZMax);
                        DataOut.WriteFloat(tprOSSearch.fImGeldProzent);
                        DataOut.WriteFloat(tprOSSearch.fAusDemGeldProzent);
                        DataOut.WriteFloat(tprOSSearch.fGroesserBriefkurs);
                        DataOut.WriteFloat(tprOSSearch.fSpreadMaxXProzent);
                        DataOut.WriteUInt64(tprOSSearch.ui64BoersenPlaetze);
                        DataOut.WriteUInt64(tprOSSearch.ul64Emittenten);
                        DataOut.WriteUInt32(tprOSSearch.dwEDGClass);
                        DataOut.WriteUInt32(tprOSSearch.dwEDGMinRating);
                        WriteData();
                        return true;
                    }
                case TPRSearchRecord.TPRSecurityTypes.Bonus:
                    {
                        TPRBonusZertifikatSearchRecord tprBonusZertifikateSearchRecord = new TPRBonusZertifikatSearchRecord();
                        tprBonusZertifikateSearchRecord.szBasisWPK = tprSearchRecord.UnderlyingAsset;
                        // Without a ProductType the bonus type byte defaults to 2.
                        if (tprSearchRecord.ProductType != null)
                        {
                            tprBonusZertifikateSearchRecord.nBonusArt = tprSearchRecord.ProductType.Value;
                        }
                        else
                        {
                            tprBonusZertifikateSearchRecord.nBonusArt = 2;
                        }
                        // The filter word starts at 0 and collects one bit per criterion that is
                        // given.
                        tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags = 0;
                        // A value range sets FilterBit_Bonuslevel (32768) as soon as either bound
                        // is given, and a missing bound is written as 0. So ValueFrom 100 with no
                        // ValueTo sends 100 and 0.
                        if (tprSearchRecord.ValueFrom != null || tprSearchRecord.ValueTo != null)
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_Bonuslevel;
                            if (tprSearchRecord.ValueFrom != null)
                            {
                                tprBonusZertifikateSearchRecord.nBonuslevelVon = Convert.ToSingle(tprSearchRecord.ValueFrom);
                            }
                            else
                            {
                                tprBonusZertifikateSearchRecord.nBonuslevelVon = 0;
                            }

                            if (tprSearchRecord.ValueTo != null)
                            {
                                tprBonusZertifikateSearchRecord.nBonuslevelBis = Convert.ToSingle(tprSearchRecord.ValueTo);
                            }
                            else
                            {
                                tprBonusZertifikateSearchRecord.nBonuslevelBis = 0;
                            }
                        }
                        // Due dates work the same way under FilterBit_Faellig; Convert.ToInt32
                        // throws if a given bound cannot be converted.
                        if (tprSearchRecord.DueFrom != null || tprSearchRecord.DueTo != null)
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_Faellig;
                            if (tprSearchRecord.DueFrom != null)
                            {
                                tprBonusZertifikateSearchRecord.ExtDatumFaellMin = Convert.ToInt32(tprSearchRecord.DueFrom);
                            }
                            else
                            {
                                tprBonusZertifikateSearchRecord.ExtDatumFaellMin = 0;
                            }
                            if (tprSearchRecord.DueTo != null)
                            {
                                tprBonusZertifikateSearchRecord.ExtDatumFaellMax = Convert.ToInt32(tprSearchRecord.DueTo);
                            }
                            else
                            {
                                tprBonusZertifikateSearchRecord.ExtDatumFaellMax = 0;
                            }

                        }
                        // For the remaining term, Endless sets FilterBit_RestLZ plus
                        // FilterBit_RLZUnendlich and skips both day bounds, which keep their
                        // initial values. Otherwise each given bound adds its own bit; for
                        // example, MinDays 30 alone adds 8 | 1024 = 1032, with nRestLZMin 30 and
                        // nRestLZMax 0.
                        if (tprSearchRecord.MinDays != null || tprSearchRecord.MaxDays != null || tprSearchRecord.Endless == true)
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RestLZ;
                            if (tprSearchRecord.Endless == true)
                            {
                                tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RLZUnendlich;
                            }
                            else
                            {
                                if (tprSearchRecord.MinDays != null)
                                {
                                    tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RLZMin;
                                    tprBonusZertifikateSearchRecord.nRestLZMin = Convert.ToInt32(tprSearchRecord.MinDays);
                                }
                                else
                                {
                                    tprBonusZertifikateSearchRecord.nRestLZMin = 0;
                                }
                                if (tprSearchRecord.MaxDays != null)
                                {
                                    tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RLZMax;
                                    tprBonusZertifikateSearchRecord.nRestLZMax = Convert.ToInt32(tprSearchRecord.MaxDays);
                                }
                                else
                                {
                                    tprBonusZertifikateSearchRecord.nRestLZMax = 0;
                                }
                            }
                        }
                        // A null or empty exchange list, or one containing TPRExchange.All, sets
                        // FilterBit_AlleBoersenPlaetze and leaves ui64BoersenPlaetze untouched.
                        // Otherwise each exchange number is turned into a mask by
                        // BitFieldConverter.NumberToBitNumber and OR-ed into the 64-bit field, so
                        // a repeated exchange has no further effect.
                        if (tprSearchRecord.Exchanges != null && tprSearchRecord.Exchanges.Count > 0)
                        {
                            if (tprSearchRecord.Exchanges.Contains(TPRSearchRecord.TPRExchange.All))
                            {
                                tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_AlleBoersenPlaetze;
                            }
                            else
                            {
                                foreach (Int64 exchange in tprSearchRecord.Exchanges)
                                {
                                    tprBonusZertifikateSearchRecord.ui64BoersenPlaetze |= Convert.ToUInt64(BitFieldConverter.NumberToBitNumber(exchange));
                                }
                            }
                        }
                        else
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_AlleBoersenPlaetze;
                        }

                        // Issuers follow the same rule. Any issuer whose Id equals Emitter.All
                        // selects all issuers; otherwise the Flags of every issuer are OR-ed into
                        // ul64Emittenten.
                        if (tprSearchRecord.Issuers != null && tprSearchRecord.Issuers.Count > 0)
                        {
                            if (tprSearchRecord.Issuers.Exists(issuer => issuer.Id.Equals(TPRSearchRecord.Emitter.All)))
                            {
                                tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_OSAlleEmittenten;
                            }
                            else
                            {
                                foreach (TPRIssuer issuer in tprSearchRecord.Issuers)
                                {
                                    tprBonusZertifikateSearchRecord.ul64Emittenten |= issuer.Flags;
                                }
                            }
                        }
                        else
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_OSAlleEmittenten;
                        }

                        // MaxSpread, TradeGreaterThan and MinTrades each add their bit only when
                        // given and are written as 0 otherwise.
                        if (tprSearchRecord.MaxSpread != null)
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_SpreadMaximalXProzent;
                            tprBonusZertifikateSearchRecord.fSpreadMaxXProzent = Convert.ToSingle(tprSearchRecord.MaxSpread);
                        }
                        else
                        {
                            tprBonusZertifikateSearchRecord.fSpreadMaxXProzent = 0;
                        }
                        if (tprSearchRecord.TradeGreaterThan != null)
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_GroesserBriefkurs;
                            tprBonusZertifikateSearchRecord.fGroesserBriefkurs = Convert.ToSingle(tprSearchRecord.TradeGreaterThan);
                        }
                        else
                        {
                            tprBonusZertifikateSearchRecord.fGroesserBriefkurs = 0;
                        }
                        if (tprSearchRecord.MinTrades != null)
                        {
                            tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_Tradeanzahl;
                            tprBonusZertifikateSearchRecord.nTradeAnzahl = Convert.ToUInt32(tprSearchRecord.MinTrades);
                        }
                        else
                        {
                            tprBonusZertifikateSearchRecord.nTradeAnzahl = 0;
                        }
                        // Fields the search record cannot express are sent as zero or empty.
                        tprBonusZertifikateSearchRecord.szUSABasisWPK = String.Empty;
                        tprBonusZertifikateSearchRecord.fAbstandSicherheitsLevelProzent = 0; // weglassen
                        tprBonusZertifikateSearchRecord.fAbstandBonusLevelProzent = 0; // weglassen
                        tprBonusZertifikateSearchRecord.fAbstandBonusRenditeProzent = 0; // weglassen
                        tprBonusZertifikateSearchRecord.fAufgeldProzent = 0; // weglassen
                        tprBonusZertifikateSearchRecord.dwEDGClass = 0; // weglassen
                        tprBonusZertifikateSearchRecord.dwEDGMinRating = 0; // weglassen

                        // The request is opened only after all conversions above have run, so an
                        // exception from Convert leaves nothing written.
                        OpenRequest(TPRRequests.OSSearch, (int)TPRSymbolListeContentRequestCommands.BonusZertifikat, false);

                        // This has the same shape as the OS layout: two strings, one type byte,
                        // the filter word, two level floats, four Int32 date and term bounds, four
                        // floats, two 64-bit masks and two 32-bit rating words.
                        DataOut.WriteString(tprBonusZertifikateSearchRecord.szBasisWPK);
                        DataOut.WriteString(tprBonusZertifikateSearchRecord.szUSABasisWPK);
                        DataOut.WriteByte(tprBonusZertifikateSearchRecord.nBonusArt);
                        DataOut.WriteUInt32(tprBonusZertifikateSearchRecord.dwZertifikateFilterFlags);
                        DataOut.WriteFloat(tprBonusZertifikateSearchRecord.nBonuslevelVon);
                        DataOut.WriteFloat(tprBonusZertifikateSearchRecord.nBonuslevelBis);
                        DataOut.WriteInt32(tprBonusZertifikateSearchRecord.ExtDatumFaellMin);
                        DataOut.WriteInt32(tprBonusZertifikateSearchRecord.ExtDatumFaellMax);
                        DataOut.WriteInt32(tprBonusZertifikateSearchRecord.nRestLZMin);
                        DataOut.WriteInt32(tprBonusZertifikateSearchRecord.nRestLZMax);
                        DataOut.WriteFloat(tprBonusZertifikateSearchRecord.fAbstandSicherheitsLevelProzent);
                        DataOut.WriteFloat(tprBonusZertifikateSearchRecord.fAbstandBonusLevelProzent);
                        DataOut.WriteFloat(tprBonusZertifikateSearchRecord.fAbstandBonusRenditeProzent);
                        DataOut.WriteFloat(tprBonusZertifikateSearchRecord.fAufgeldProzent);
                        DataOut.WriteUInt64(tprBonusZertifikateSearchRecord.ui64BoersenPlaetze);
                        DataOut.WriteUInt64(tprBonusZertifikateSearchRecord.ul64Emittenten);
                        DataOut.WriteUInt32(tprBonusZertifikateSearchRecord.dwEDGClass);
                        DataOut.WriteUInt32(tprBonusZertifikateSearchRecord.dwEDGMinRating);
                        WriteData();
                        return true;
                    }
                // These ten types share the certificate layout, and the type itself travels in
                // nZertifikateArt.
                case TPRSearchRecord.TPRSecurityTypes.Turbo:
                case TPRSearchRecord.TPRSecurityTypes.Pari:
                case TPRSearchRecord.TPRSecurityTypes.Kapital:
                case TPRSearchRecord.TPRSecurityTypes.Index:
                case TPRSearchRecord.TPRSecurityTypes.Tracker:
                case TPRSearchRecord.TPRSecurityTypes.AIO:
                case TPRSearchRecord.TPRSecurityTypes.Faktor:
                case TPRSearchRecord.TPRSecurityTypes.Garantie:
                case TPRSearchRecord.TPRSecurityTypes.Ausschuettung:
                case TPRSearchRecord.TPRSecurityTypes.Diskont:
                    {
                        TPRZertifikateSearchRecord tprZertifikateSearchRecord = new TPRZertifikateSearchRecord();
                        tprZertifikateSearchRecord.szBasisWPK = tprSearchRecord.UnderlyingAsset;
                        if (tprSearchRecord.ProductType != null)
                        {
                            tprZertifikateSearchRecord.nZertifikateTyp = tprSearchRecord.ProductType.Value;
                        }
                        else
                        {
                            tprZertifikateSearchRecord.nZertifikateTyp = 2;
                        }
                        // Convert.ToByte on the enum sends its numeric value and throws an
                        // OverflowException for values above 255.
                        tprZertifikateSearchRecord.nZertifikateArt = Convert.ToByte(tprSearchRecord.SecurityType);

                        // The value range fills the cap bounds under bit value 32768, the same bit
                        // the bonus branch sets for its level range; a missing bound is again
                        // written as 0.
                        if (tprSearchRecord.ValueFrom != null || tprSearchRecord.ValueTo != null)
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_Bonuslevel;
                            if (tprSearchRecord.ValueFrom != null)
                            {
                                tprZertifikateSearchRecord.nBezugspreisCapMin = Convert.ToSingle(tprSearchRecord.ValueFrom);
                            }
                            else
                            {
                                tprZertifikateSearchRecord.nBezugspreisCapMin = 0;
                            }

                            if (tprSearchRecord.ValueTo != null)
                            {
                                tprZertifikateSearchRecord.nBezugspreisCapMax = Convert.ToSingle(tprSearchRecord.ValueTo);
                            }
                            else
                            {
                                tprZertifikateSearchRecord.nBezugspreisCapMax = 0;
                            }
                        }
                        if (tprSearchRecord.DueFrom != null || tprSearchRecord.DueTo != null)
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_Faellig;
                            if (tprSearchRecord.DueFrom != null)
                            {
                                tprZertifikateSearchRecord.ExtDatumFaellMin = Convert.ToInt32(tprSearchRecord.DueFrom);
                            }
                            else
                            {
                                tprZertifikateSearchRecord.ExtDatumFaellMin = 0;
                            }
                            if (tprSearchRecord.DueTo != null)
                            {
                                tprZertifikateSearchRecord.ExtDatumFaellMax = Convert.ToInt32(tprSearchRecord.DueTo);
                            }
                            else
                            {
                                tprZertifikateSearchRecord.ExtDatumFaellMax = 0;
                            }

                        }
                        if (tprSearchRecord.Exchanges != null && tprSearchRecord.Exchanges.Count > 0)
                        {
                            if (tprSearchRecord.Exchanges.Contains(TPRSearchRecord.TPRExchange.All))
                            {
                                tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_AlleBoersenPlaetze;
                            }
                            else
                            {
                                foreach (Int64 exchange in tprSearchRecord.Exchanges)
                                {
                                    tprZertifikateSearchRecord.ui64BoersenPlaetze |= Convert.ToUInt64(BitFieldConverter.NumberToBitNumber(exchange));
                                }
                            }
                        }
                        else
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_AlleBoersenPlaetze;
                        }

                        if (tprSearchRecord.Issuers != null && tprSearchRecord.Issuers.Count > 0)
                        {
                            if (tprSearchRecord.Issuers.Exists(issuer => issuer.Id.Equals(TPRSearchRecord.Emitter.All)))
                            {
                                tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_OSAlleEmittenten;
                            }
                            else
                            {
                                foreach (TPRIssuer issuer in tprSearchRecord.Issuers)
                                {
                                    tprZertifikateSearchRecord.ul64Emittenten |= issuer.Flags;
                                }
                            }
                        }
                        else
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_OSAlleEmittenten;
                        }

                        // The remaining-term filter and the threshold filters below follow the
                        // bonus branch step for step.
                        if (tprSearchRecord.MinDays != null || tprSearchRecord.MaxDays != null || tprSearchRecord.Endless == true)
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RestLZ;
                            if (tprSearchRecord.Endless == true)
                            {
                                tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RLZUnendlich;
                            }
                            else
                            {
                                if (tprSearchRecord.MinDays != null)
                                {
                                    tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RLZMin;
                                    tprZertifikateSearchRecord.nRestLZMin = Convert.ToInt32(tprSearchRecord.MinDays);
                                }
                                else
                                {
                                    tprZertifikateSearchRecord.nRestLZMin = 0;
                                }
                                if (tprSearchRecord.MaxDays != null)
                                {
                                    tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_RLZMax;
                                    tprZertifikateSearchRecord.nRestLZMax = Convert.ToInt32(tprSearchRecord.MaxDays);
                                }
                                else
                                {
                                    tprZertifikateSearchRecord.nRestLZMax = 0;
                                }
                            }
                        }
                        if (tprSearchRecord.MaxSpread != null)
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_SpreadMaximalXProzent;
                            tprZertifikateSearchRecord.fSpreadMaxXProzent = Convert.ToSingle(tprSearchRecord.MaxSpread);
                        }
                        else
                        {
                            tprZertifikateSearchRecord.fSpreadMaxXProzent = 0;
                        }
                        if (tprSearchRecord.TradeGreaterThan != null)
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_GroesserBriefkurs;
                            tprZertifikateSearchRecord.fGroesserBriefkurs = Convert.ToSingle(tprSearchRecord.TradeGreaterThan);
                        }
                        else
                        {
                            tprZertifikateSearchRecord.fGroesserBriefkurs = 0;
                        }
                        if (tprSearchRecord.MinTrades != null)
                        {
                            tprZertifikateSearchRecord.dwZertifikateFilterFlags |= FilterBit_Tradeanzahl;
                            tprZertifikateSearchRecord.nTradeAnzahl = Convert.ToUInt32(tprSearchRecord.MinTrades);
                        }
                        else
                        {
                            tprZertifikateSearchRecord.nTradeAnzahl = 0;
                        }
                        // Fields not derived from the search record are sent as zero or empty.
                        tprZertifikateSearchRecord.szUSABasisWPK = String.Empty;
                        tprZertifikateSearchRecord.fAbstKOSchwelleProzent = 0; // weglassen
                        tprZertifikateSearchRecord.dwEDGClass = 0; // weglassen
                        tprZertifikateSearchRecord.dwEDGMinRating = 0; // weglassen

                        // In the certificate layout two type bytes come first, Art before Typ, and
                        // unlike the other two layouts a trailing Int32 trade count follows the
                        // rating words.
                        OpenRequest(TPRRequests.OSSearch, (int)TPRSymbolListeContentRequestCommands.Zertifikate, false);
                        DataOut.WriteString(tprZertifikateSearchRecord.szBasisWPK);
                        DataOut.WriteString(tprZertifikateSearchRecord.szUSABasisWPK);
                        DataOut.WriteByte(tprZertifikateSearchRecord.nZertifikateArt);
                        DataOut.WriteByte(tprZertifikateSearchRecord.nZertifikateTyp);
                        DataOut.WriteUInt32(tprZertifikateSearchRecord.dwZertifikateFilterFlags);
                        DataOut.WriteFloat(tprZertifikateSearchRecord.nBezugspreisCapMin);
                        DataOut.WriteFloat(tprZertifikateSearchRecord.nBezugspreisCapMax);
                        DataOut.WriteInt32(tprZertifikateSearchRecord.ExtDatumFaellMin);
                        DataOut.WriteInt32(tprZertifikateSearchRecord.ExtDatumFaellMax);
                        DataOut.WriteInt32(tprZertifikateSearchRecord.nRestLZMin);
                        DataOut.WriteInt32(tprZertifikateSearchRecord.nRestLZMax);
                        DataOut.WriteFloat(tprZertifikateSearchRecord.fAbstKOSchwelleProzent);
                        DataOut.WriteFloat(tprZertifikateSearchRecord.fGroesserBriefkurs);
                        DataOut.WriteFloat(tprZertifikateSearchRecord.fSpreadMaxXProzent);
                        DataOut.WriteUInt64(tprZertifikateSearchRecord.ui64BoersenPlaetze);
                        DataOut.WriteUInt64(tprZertifikateSearchRecord.ul64Emittenten);
                        DataOut.WriteUInt32(tprZertifikateSearchRecord.dwEDGClass);
                        DataOut.WriteUInt32(tprZertifikateSearchRecord.dwEDGMinRating);
                        DataOut.WriteUInt32(tprZertifikateSearchRecord.nTradeAnzahl);
                        WriteData();
                        return true;
                    }
                // Funds have no search here: false is returned and no request is opened.
                case TPRSearchRecord.TPRSecurityTypes.Fonds:
                    return false;
            }

            // Types not handled above use the generic search record: search type byte 0, then the
            // security type and Exchange as Int16, then Term.
            OpenRequest(TPRRequests.WPSuche, (int)TPRSymbolListeContentRequestCommands.SearchSymbols, false);

            DataOut.WriteByte(0);
            DataOut.WriteShort((Int16)tprSearchRecord.SecurityType);
            DataOut.WriteShort((Int16)tprSearchRecord.Exchange);
            DataOut.WriteString(tprSearchRecord.Term);
            // Symbol list ids are appended only when present, as their count in an Int32 followed
            // by each id as an Int64 with its own flush. With none, the record ends after Term.
            if (tprSearchRecord.SymbolListIds != null && tprSearchRecord.SymbolListIds.Count > 0)
            {
                DataOut.WriteInt32(tprSearchRecord.SymbolListIds.Count);
                WriteData();
                foreach (Int64 symbolListId in tprSearchRecord.SymbolListIds)
                {
                    DataOut.WriteInt64(symbolListId);
                    WriteData();
                }
            }
            // Final flush; no reply is read, as with the other Begin methods.
            WriteData();

            return true;
        }

        /// <summary>
        /// Sends the bytes of input.dat with command 200 of the WPSuche group and writes the
        /// returned bytes to output.dat, with both paths relative to the current working directory.
        /// There is no SessionId check. The request is opened before the files, and FileMode.Open
        /// throws if input.dat is missing, while FileMode.Create creates or truncates output.dat
        /// before anything is sent.
        /// </summary>
        internal Boolean DoOptiemaatRequest()
        {
            OpenRequest(TPRRequests.WPSuche, 200, false);

            // Datei öffnen und einlesen
            // Eingabe in Requests
            // Ausgabe in resultstream
            // Ausgabe datei schreiben

            using FileStream inputFile = File.Open("input.dat", FileMode.Open, FileAccess.Read);
            BinaryReader binread = new BinaryReader(inputFile);

            using FileStream outputFile = File.Open("output.dat", FileMode.Create, FileAccess.Write);
            BinaryWriter binwrite = new BinaryWriter(outputFile);

            Byte[] byteBuffer;

            // The whole file is read into memory, and its length, narrowed to Int32, is sent first
            // as a plain Int32.
            byteBuffer = new Byte[inputFile.Length];
            binread.Read(byteBuffer, 0, (Int32)inputFile.Length);
            DataOut.WriteInt32((Int32)inputFile.Length);
            WriteData();

            if (((Int32)inputFile.Length) > 0)
            {
                // WriteBlobData reports through written how many bytes it took, and offset
                // advances by that amount. For example, a 10000-byte file taken 4000 bytes at a
                // time is sent at offsets 0, 4000 and 8000.
                Int32 offset = 0;
                while (offset < ((Int32)inputFile.Length))
                {
                    Int32 written = 0;
                    DataOut.WriteBlobData(byteBuffer, offset, ref written);
                    WriteData();
                    offset = offset + written;
                }
            }
            // The reply starts with the total length as an Int32. Each further ReadData then
            // delivers a chunk that ReadBlobData copies in at offset, with Reced holding its size.
            if (ReadData())
            {
                Int32 Data2Send = DataIn.ReadInt32();
                // A length of 0 or less, or no first reply at all, leaves output.dat empty.
                if (Data2Send > 0)
                {
                    byteBuffer = new Byte[Data2Send];
                    Int32 offset = 0;
                    while (offset < Data2Send)
                    {
                        if (ReadData())
                        {
                            Int32 Reced = 0;
                            DataIn.ReadBlobData(byteBuffer, offset, ref Reced);
                            offset = offset + Reced;
                        }
                        else
                        {
                            // If ReadData returns false before all bytes have arrived, reading
                            // stops and the buffer is still written in full, its unfilled tail
                            // left at zero.
                            break;
                        }
                    }
                    binwrite.Write(byteBuffer);
                }
            }
            // The writers and readers are closed before the streams they wrap; the using
            // declarations dispose the two FileStreams again when the method ends.
            binwrite.Close();
            binread.Close();
            inputFile.Close();
            outputFile.Close();
            // Returns true whenever no exception occurs, so a short or empty output.dat is the
            // only sign of an incomplete reply.
            return true;
        }

        /// <summary>
        /// Aus Symbolnumer ein TPRSymbol erzeugen
        /// </summary>
        /// <param name="symbolId">Symbolnummer</param>
        public TPRSymbol LoadSymbol(Int32 symbolId)
        {
            TPRSymbol tprSymbol = null;

            if (SessionId == 0)
            {
                tprSymbol = null;
            }
            else
            {
                // TPR das aufbauen überlassen.
                BeginSymbolSearch(TPRSearchTypes.SymbolNo, symbolId.ToString());
                // Only the first symbol of the reply to the SymbolNo search above is returned, and
                // any further data stays unread. The number is sent as its decimal string, e.g.
                // 4711 as "4711"; null means no session or no decodable symbol.
                tprSymbol = GetNextSymbol();
            }

            return tprSymbol;
        }

        /// <summary>
        /// Decodes one symbol from the current reply. More data is requested with ReadData only
        /// when DataIn is empty, so symbols already buffered are used first. null is returned both
        /// when no data is left and when SymbolKursStreamHelper.LoadSymbol reports failure, and
        /// every caller loop here stops at the first null. There is no SessionId check.
        /// </summary>
        public TPRSymbol GetNextSymbol()
        {
            TPRSymbol tprSymbol = null;

            if (!DataIn.DataAvailable())
            {
                ReadData();
            }
            if (DataIn.DataAvailable())
            {
                tprSymbol = new TPRSymbol();
                // das symbol aus dem Stream dekodieren 
                if (SymbolKursStreamHelper.LoadSymbol(tprSymbol, DataIn) == false)
                {
                    tprSymbol = null;
                }
            }

            return tprSymbol;
        }

        /// <summary>
        /// Holt ab Streamposition die Symbolnummern einer SymbolListe
        /// </summary>
        /// <param name="listId">SymbolListId</param>
        /// <param name="symbolIds">Liste mit Symbolnummern</param>
        public Boolean GetContentSymbolNoList(Int64 listId, out List<Int32> symbolIds)
        {
            // The out list is created before any check, so callers always get a list, which is
            // empty when false is returned.
            symbolIds = new List<Int32>();

            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // Only this method checks OpenRequest's result; if it is false, false is returned
                // and nothing is written.
                if (OpenRequest(TPRRequests.SymbolListContent, (int)TPRSymbolListeContentRequestCommands.LoadSymbolNoList, false) == true)
                {
                    // The list id goes through the inherited WriteInt64 rather than DataOut, with
                    // no separate WriteData call here.
                    WriteInt64(listId);
                    do
                    {
                        // The reply is a run of compressed Int32 symbol numbers, read while DataIn
                        // holds data and refilled until ReadData returns false.
                        while (DataIn.DataAvailable())
                        {
                            Int32 symbolId = DataIn.ReadInt32Compress();
                            symbolIds.Add(symbolId);
                        }
                    } while (ReadData());
                    // True once the request was opened, even when the list is empty.
                    bRetVal = true;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Sends a list id and one symbol number under the watch AddSymbolToList command and
        /// returns the symbol record the reply starts with.
        /// </summary>
        public Boolean AddSymbolToList(Int32 listenId, Int32 symbolNo, out TPRSymbol symbol)
        {
            symbol = null;

            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // AddSymbolToList
                OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.AddSymbolToList, false);

                // The list id and the symbol number are each written compressed and flushed
                // separately, and the inherited WriteInt32 then sends a closing 0 before the reply
                // is read.
                DataOut.WriteInt32Compress(listenId);
                WriteData();

                // Symbol Schlüssel (3)
                DataOut.WriteInt32Compress(symbolNo);
                WriteData();

                WriteInt32(0);// Abschluss (3)

                // If no symbol record can be decoded, the method returns false without reading the
                // result info.
                symbol = GetNextSymbol();

                if (symbol != null)
                {
                    // Here a result info above 0 counts as success, whereas the delete methods
                    // below treat 0 as success.
                    bRetVal = DataIn.ReadResultInfo() > 0;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Fügt eine List von Symbolnos mit dem PAcket 24 ein.
        /// </summary>
        /// <param name="listenId"> Target-ID der Liste in die der neue Eintrag gemacht werden soll</param>
        /// <param name="symbolNoList">Liste der Einzufügenden Symbole</param>
        /// <param name="addedSymbols">Liste der tatsächlich eingefügten Symbole</param>
        /// <returns>1 wenn erfolgreich ansonsten 0</returns>
        public Boolean AddSymbolToList(Int32 listenId, List<Int32> symbolNoList, out TPRSymbolList addedSymbols)
        {
            Boolean bRetVal = false;
            // addedSymbols is created before the session check, so it is never null and is empty
            // on the false path.
            addedSymbols = new TPRSymbolList();

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // AddSymbolToListBulk

                OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.AddSymbolToList, false);

                DataOut.WriteInt32Compress(listenId);
                WriteData();
                // Replies are read while sending. Each time DataOut has fewer than 4 free bytes
                // the buffer is flushed, and all symbol records returned so far are collected
                // before the next number is written.
                foreach (Int32 symbolno in symbolNoList)
                {
                    DataOut.WriteInt32Compress(symbolno);
                    if (DataOut.BytesAvailable() < sizeof(Int32))
                    {
                        WriteData();
                        TPRSymbol tprSymbol = GetNextSymbol();
                        while (tprSymbol != null)
                        {
                            addedSymbols.Add(tprSymbol);
                            tprSymbol = GetNextSymbol();
                        }
                    }
                }

                // Flushes the last numbers and collects the remaining symbol records.
                WriteData();
                TPRSymbol tprSymbol2 = GetNextSymbol();
                while (tprSymbol2 != null)
                {
                    addedSymbols.Add(tprSymbol2);
                    tprSymbol2 = GetNextSymbol();
                }

                // Unlike in the single overload, the closing 0 is written after the replies have
                // been read.
                WriteInt32(0);// Abschluss
                // True regardless of how many symbols came back, including none; addedSymbols
                // holds only those actually returned.
                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Sends an entry id as Int64 and a symbol number as a plain, uncompressed Int32 under
        /// UpdateListEntry (3) of the SymbolListContent group.
        /// </summary>
        public Boolean UpdateListEntry(Int64 listEntryId, Int32 symbolNo)
        {

            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // PK UpdateListAndSymbolList
                OpenRequest(TPRRequests.SymbolListContent, (int)TPRSymbolListeContentRequestCommands.UpdateListEntry, false);

                // Der neue Listeneintrag
                DataOut.WriteInt64(listEntryId);

                // Symbol Schlüssel (3)
                DataOut.WriteInt32(symbolNo);
                WriteData();

                // The reply is a single Int64 status read through the inherited ReadInt64, and
                // only 0 counts as success.
                bRetVal = ReadInt64() == 0;
            }

            return bRetVal;
        }

        public Boolean DeleteSymbolFromList(Int64 listenId, Int32 symbolNo)
        {
            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // DeleteSymbolFromList
                OpenRequest(TPRRequests.SymbolListContent, (int)TPRSymbolListeContentRequestCommands.DeleteSymbolFromList, false);
                // Both values go through the inherited WriteInt64 and WriteInt32 helpers with no
                // explicit WriteData call, and the Int64 status that follows has to be 0 for
                // success.
                WriteInt64(listenId);
                WriteInt32(symbolNo);
                bRetVal = ReadInt64() == 0;
            }
            return bRetVal;
        }

        /// <summary>
        /// Int64 overload of the clear-list command: the id is written with WriteInt64 and the
        /// answer read as an Int64 status. Passing an int argument selects the Int32 overload at
        /// the end instead, which writes the id compressed and reads ReadResultInfo; both treat 0
        /// as success.
        /// </summary>
        public Boolean DeleteSymbolListContent(Int64 listenId)
        {
            if (SessionId == 0)
            {
                return false;
            }

            OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.DeleteAllSymbolListContent, false);
            WriteInt64(listenId);

            return ReadInt64() == 0;
        }

        public Boolean DeleteSymbolFromList(Int64 listenId, List<Int32> symbolNoList)
        {

            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // DeleteSymbolFromListBulk
                // Fordere das TPR auf, die Symbole zu löschen
                OpenRequest(TPRRequests.SymbolListContent, (int)TPRSymbolListeContentRequestCommands.DeleteSymbolFromListBulk, false);
                // The order is the count as an Int32, then the list id as an Int64, then every
                // symbol number widened to Int64; two numbers give 2, listenId, first number,
                // second number.
                WriteInt32(symbolNoList.Count);//Symbolnumer und nummer intern in anderer reihenfolge!
                WriteInt64(listenId);
                foreach (Int32 symbolno in symbolNoList)
                {
                    WriteInt64(symbolno);

                }
                // Exactly as many Int64 values are read back as numbers were sent, and they are
                // discarded; true is returned whatever they hold.
                foreach (Int32 symbolno in symbolNoList)
                {
                    ReadInt64();

                }
                bRetVal = true;
            }

            return bRetVal;
        }


        /// <summary>
        /// Sends a compressed list id and one compressed entry id under the watch
        /// DeleteEntryFromList command, followed by a closing 0.
        /// </summary>
        public Boolean DeleteEntryFromList(Int32 listenId, Int64 entryId)
        {
            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // DeleteEntryById
                OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.DeleteEntryFromList, false);

                // Liste aus der geloescht werden soll (PK - ListID)
                DataOut.WriteInt32Compress(listenId);
                WriteData();

                // Eintrag der geloescht werden soll
                DataOut.WriteInt32Compress((Int32)entryId);
                WriteData();
                // After the closing 0, one ReadData fetches the answer, and a ReadResultInfo of 0
                // means success.
                WriteInt32(0);// Abschluss
                ReadData();

                if (DataIn.ReadResultInfo() == 0)
                    bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Löscht eine Liste von Portfolioeinträgen auf einmal. 
        /// </summary>
        /// <param name="listenId">Target-ID der Liste in die der neue Eintrag gemacht werden soll</param>
        /// <param name="entryIds">Liste der Einträge die zu löschen versucht wird</param>
        /// <returns>1 wenn erfolgreich ansonsten 0</returns>
        public Boolean DeleteEntryFromList(Int32 listenId, List<Int64> entryIds)
        {
            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                // DeleteEntryBulk
                OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.DeleteEntryFromList, false);

                // Liste aus der geloescht werden soll (PK - ListID)
                DataOut.WriteInt32Compress(listenId);
                WriteData();

                // Entry ids are written like the symbol numbers in BeginSymbolLoad: compressed
                // after an Int32 cast, with a flush whenever fewer than 4 bytes remain free in
                // DataOut.
                foreach (Int64 entryId in entryIds)
                {
                    // Eintrag der geloescht werden soll
                    DataOut.WriteInt32Compress((Int32)entryId);
                    if (DataOut.BytesAvailable() < sizeof(Int32))
                        WriteData();
                }
                // A single result info covers the whole batch; 0 means success, and no outcome is
                // reported per entry.
                WriteData();
                WriteInt32(0);// Abschluss
                ReadData();

                if (DataIn.ReadResultInfo() == 0)
                    bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Int32 overload: the list id is written compressed and flushed with no closing 0, and
        /// success is a ReadResultInfo of 0 after one ReadData.
        /// </summary>
        public Boolean DeleteSymbolListContent(Int32 listenId)
        {
            Boolean bRetVal = false;

            if (SessionId == 0)
            {
                bRetVal = false;
            }
            else
            {
                OpenRequest(TPRRequests.Watch, (int)TPRWatchListeContentRequestCommands.DeleteAllSymbolListContent, false);

                // Liste aus der geloescht werden soll (PK - ListID)
                DataOut.WriteInt32Compress(listenId);
                WriteData();

                ReadData();

                if (DataIn.ReadResultInfo() == 0)
                    bRetVal = true;
            }

            return bRetVal;
        }
    }

}
