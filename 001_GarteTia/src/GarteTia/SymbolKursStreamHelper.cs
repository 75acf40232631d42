/*
 * Fills a TPRSymbol from one server record by reading its fields from a TPRDataInputStream in a
 * fixed sequence: header and identifiers, name and currency, mini chart, last trade, ask and bid
 * ticks, day figures, derivative and underlying data, an EDG rating, limit alarms and, when bytes
 * remain, master data. The stream carries no field tags, so the type and size of each read must
 * match the sender's layout and order exactly. Inserting, removing or reordering any read shifts
 * every later field. Any exception ends the reading and yields false, leaving the symbol partly
 * filled.
 */
namespace GarteTia
{
    /// <summary>
    /// Holds no state; callers use only the static LoadSymbol and pass a stream positioned at the
    /// start of a symbol record.
    /// </summary>
    internal class SymbolKursStreamHelper
    {
        #region Public Member
        /// <summary>
        /// packt die wertenpapierdaten aus dem stream in das symbolkurs
        /// </summary>
        /// <param name="symbol">das symbolkurs</param>
        /// <returns>true oder false</returns>
        public static bool LoadSymbol(TPRSymbol symbol, TPRDataInputStream DataIn)
        {
            // Default return value
            bool retValue = false;

            // Exceptions are swallowed here, so the caller sees only the false result and not
            // which field failed; fields read before the failure keep their new values.
            try
            {
                // watchlist
                symbol.WatchListEntryID = DataIn.ReadInt64();

                // Header
                symbol.SymbolNo = DataIn.ReadInt32Compress();
                symbol.SecurityType = DataIn.ReadShort();
                symbol.Exchange = DataIn.ReadShort();
                symbol.SymbolColumnInTPRClient = DataIn.ReadString(TPRConstant.SymbolColumnInTPRClientSize);
                symbol.WKN = DataIn.ReadString(TPRConstant.WKNSize);
                symbol.ISIN = DataIn.ReadString(TPRConstant.ISINSize);
                symbol.SymbolString = DataIn.ReadString(TPRConstant.SymbolSize);
                symbol.EDV = DataIn.ReadString(TPRConstant.EDVSize);
                symbol.UPC = DataIn.ReadByte();

                // Securityname, Waehrung, Decimals
                symbol.Name = DataIn.ReadString(TPRConstant.NameSize);
                symbol.Currency = DataIn.ReadString(TPRConstant.WaehrungSize);               
                symbol.Decimals = DataIn.ReadByte();

                // Datum, Minichart , Tick-Historie
                symbol.LastActiveTickDate = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32());
                // Reads into the symbol's MiniChartData by reference, so that field is filled in
                // place rather than through a returned value.
                DataIn.ReadChartData(ref symbol.MiniChartData);


                // Ticks + Tickdata
                symbol.LastTrade = DataIn.ReadTick(symbol.LastActiveTickDate);
                // All three ticks are read relative to LastActiveTickDate, so that date must be
                // read before them.
                symbol.LastAsk = DataIn.ReadTick(symbol.LastActiveTickDate);
                symbol.LastBid = DataIn.ReadTick(symbol.LastActiveTickDate);
                
                // Symbol-Map
                symbol.DayVolume = (ulong)DataIn.ReadInt32();
                symbol.DayOpen = DataIn.ReadFloat();
  
                // Day-Indikatoren
                symbol.DayLow = DataIn.ReadFloat();
                symbol.DayHigh = DataIn.ReadFloat();
                symbol.PrevClose = DataIn.ReadFloat();
                
                // Stats
                symbol.Trades = DataIn.ReadInt32Compress();
                symbol.OpenInterest = DataIn.ReadInt32Compress();

                // Scalar Indikatoren

                // AVA-Value
                symbol.MarketCap = DataIn.ReadDouble();


                // Derivate
                symbol.TerminationDate = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32());
                symbol.ConversionRatio1 = DataIn.ReadFloat();
                symbol.ConversionRatio2 = DataIn.ReadFloat();
                symbol.SubscriptionPrice = DataIn.ReadFloat();

                // Warranttype
                symbol.WarrentType = (TPRWarrtentType)DataIn.ReadByte();
                symbol.IssuerShortCode = DataIn.ReadInt32();

                // Underlying
                symbol.UnderlyingWPK = DataIn.ReadString(TPRConstant.WPKSize);
                symbol.UnderlyingSymbolNo = DataIn.ReadInt32();
                symbol.UnderlyingLastPrice = DataIn.ReadFloat();
                symbol.UnderlyingSecurityType = DataIn.ReadShort();

                // Additional
                symbol.LastTradingDay = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32());

                // EDG
                TPREdg edg = new TPREdg();
                // The EDG block is five float scores, then TopClass, which is also sent as a float
                // and truncated to int, then a rating date.
                edg.Score = new double[5];
                edg.Score[0] = DataIn.ReadFloat();
                edg.Score[1] = DataIn.ReadFloat();
                edg.Score[2] = DataIn.ReadFloat();
                edg.Score[3] = DataIn.ReadFloat();
                edg.Score[4] = DataIn.ReadFloat();										
                edg.TopClass = (int)DataIn.ReadFloat();
                // Workaround for some invalid values in the DB though the field TopKlasse is explicitly defined
                // as tinyint in table EDG:
                if (edg.TopClass < 0 || edg.TopClass > 5)
                {
                    // Any TopClass outside 0..5 is stored as 0, so 7 and -1 both become 0.
                    edg.TopClass = 0;
                }
                // This is the only date in the record read with ReadInt32Signed.
                edg.RatingDate = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32Signed());
                symbol.EDG = edg;

                // Additional
                symbol.KnockOutValue = DataIn.ReadFloat();
                symbol.Cap = DataIn.ReadFloat();
                symbol.BonusLevel = DataIn.ReadFloat();
                symbol.SecurityLevel = DataIn.ReadFloat();
                symbol.SecurityLevelHitDate = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32());

                // Limit Alarms
                symbol.StopPriceAlertStatus = (TPRAlertStatusTypes)DataIn.ReadByte();
                symbol.StopPrice = DataIn.ReadFloat();

                symbol.TargetPriceAlertStatus = (TPRAlertStatusTypes)DataIn.ReadByte();
                symbol.TargetPrice = DataIn.ReadFloat();

                // Primär fuer AddEndOfDays
                symbol.InsertDatum = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32Compress());
                symbol.TradingVolume = DataIn.ReadDouble();

                // Stammdaten
                if (DataIn.DataAvailable())
                {
                    // This master-data block is read only when the stream still has bytes after
                    // TradingVolume. Otherwise Branch through BondInterestRate keep the values the
                    // symbol already had, and the method still returns true.
                    symbol.Branch = DataIn.ReadInt32(); // Branch ID
                    symbol.Country = DataIn.ReadInt32(); // Country ID

                    symbol.AGMDate = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32()); // Annual General Meeting
                    symbol.Earning = DataIn.ReadFloat();
                    symbol.Divident = DataIn.ReadFloat();
                    symbol.CashFlow = DataIn.ReadFloat();
                    symbol.QuoteFactor = DataIn.ReadInt32();

                    // Anlageportal
                    symbol.FundSegment = DataIn.ReadInt32();
                    symbol.InvestmentCompany = DataIn.ReadInt32();
                    symbol.InterestSector = DataIn.ReadInt32();


                    // Bonds
                    symbol.BondBranch = DataIn.ReadInt32();
                    symbol.BondMatury = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32());
                    symbol.BondInterestRate = DataIn.ReadFloat();
                }

                // Packen der Daten erfolgreich
                retValue = true;
            }
            catch (System.Exception)
            {
            }

            // True only when every read above completed; false means an exception interrupted the
            // sequence.
            return (retValue);
        }
        #endregion
    }
}
