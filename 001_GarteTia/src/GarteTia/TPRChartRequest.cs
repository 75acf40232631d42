/*
 * Builds chart requests on the session's outgoing stream and decodes the replies into candle and
 * tick lists. Each Begin method opens a Chart request, writes its parameters and flushes them with
 * WriteData. It also records state that a later Get call on the same instance depends on:
 * _eodRequest, _startDate, _requestedCandleCount, _tickChartMitBriefGeld and the bulk
 * dictionaries. Replies arrive in blocks whose header sets the decimal count, followed by
 * compressed ticks or candles whose running values are carried by ref from one record to the next.
 * GetCandleChartData is the shared candle decoder, also used by both bulk readers, and it trims
 * the front of its list to a requested count or start date; exceptions inside the try blocks are
 * swallowed and show up only as a false return.
 */
#region "Importanted NameSpaces"

using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;

#endregion "Importanted NameSpaces"
// ReSharper disable CheckNamespace
// ReSharper restore CheckNamespace

namespace GarteTia
{
	internal class TPRChartRequest : TPRRequest
	{
		/// <summary>
		/// Per-symbol parameters of the last intraday bulk request, keyed by SymbolNo;
		/// GetCandleChartDataBulk looks up each reply's symbol here to trim it.
		/// </summary>
		private Dictionary<long, TPRCandleChartBulkRequestInfo> _bulkInfos = new Dictionary<long, TPRCandleChartBulkRequestInfo>();

		/// <summary>
		/// EoD counterpart of _bulkInfos, filled by BeginEodChartLoadBulk and read by
		/// GetEodChartDataBulk; a duplicate SymbolNo makes Dictionary.Add throw, which fails the
		/// Begin call.
		/// </summary>
		private Dictionary<long, TPREoDChartBulkRequestInfo> _bulkInfosEod = new Dictionary<long, TPREoDChartBulkRequestInfo>();

		/// <summary>
		/// A value of zero or below disables count trimming in GetCandleChartData; only
		/// BeginCandleChartLoadCandleCount sets it from its argument.
		/// </summary>
		private int _requestedCandleCount;
		/// <summary>
		/// Decides whether GetIntradayTickChartData reads three tick lists (trade, ask, bid) or
		/// only the trade list.
		/// </summary>
		private bool _tickChartMitBriefGeld;
		/// <summary>
		/// True switches GetCandleChartData to EoD decoding: one extra ReadData first, and
		/// lastTagZeit is treated as an LP date for every candle; false means each block starts
		/// with its own LP date and lastTagZeit counts seconds.
		/// </summary>
		private bool _eodRequest;
		private DateTime _EoDStartDate;
		/// <summary>
		/// DateTime.MinValue disables start-date trimming in GetCandleChartData.
		/// </summary>
		private DateTime _startDate;

		public TPRChartRequest(int sessionId, IPEndPoint servEndPoint)
			: base(sessionId, servEndPoint)
		{
			// Starts with no count trimming until a Begin method sets one.
			this._requestedCandleCount = -1;
		}

		public bool BeginMarketDepth(int symbolNo)
		{
			bool bResult = false;

			// quit if no session is active
			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{

				// open request header
				OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadMarketDepth, false);

				// write symbol no
				this.DataOut.WriteInt32Compress(symbolNo);

				// end paket
				WriteData();

				bResult = true;
			}

			return bResult;
		}

		public bool GetMarketDepth(out TPRQuoteTick trade, out TPRQuoteTick bid, out TPRQuoteTick ask)
		{
			// A new packet is read only when the buffer is empty, so successive calls use up
			// already buffered ticks first.
			if (!DataIn.DataAvailable())
				this.ReadData();

			if (DataIn.DataAvailable())
			{
				DateTime datumKurse;
				try
				{
					// All three ticks are decoded against today's local date.
					datumKurse = DateTime.Now.Date;
					trade = DataIn.ReadTick(datumKurse);

					bid = DataIn.ReadTick(datumKurse);

					ask = DataIn.ReadTick(datumKurse);

					return true;
				}
				catch (Exception)
				{
				}
			}

			// Reached on an empty buffer or a decoding exception; the out values are replaced with
			// empty ticks even if some were already assigned.
			trade = new TPRQuoteTick();
			ask = new TPRQuoteTick();
			bid = new TPRQuoteTick();
			return false;
		}

		public bool BeginIntradayTickChartLoadDays(int symbolNo, byte dayCount, bool enableBriefGeld)
		{
			bool bResult = false;

			if (dayCount < 0 || this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadIntradayTickChart, false);

					// write symbol no
					this.DataOut.WriteInt32Compress(symbolNo);

					// write advanced parameters
					this.DataOut.WriteByte(enableBriefGeld ? (byte)3 : (byte)1);

					this.DataOut.WriteByte(dayCount);

					// end paket
					this.WriteData();

					// Stored only after the packet has been written, so a failed write keeps the
					// previous flag for GetIntradayTickChartData.
					_tickChartMitBriefGeld = enableBriefGeld;

					bResult = true;
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		public bool BeginCandleChartLoadDays(int symbolNo, int timeBase, int dayCount)
		{
			var bResult = false;

			if (dayCount < 0)
				return bResult;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadPeriodenChart, false);

					// write symbol no
					this.DataOut.WriteInt32Compress(symbolNo);

					// time base
					this.DataOut.WriteInt32Compress(timeBase * 60);

					// 一般请求为负数， 关于Stream 的请求则为 do not use 
					dayCount = -dayCount;
					// Worked example: dayCount 5 becomes -5, and -300005 is written.
					this.DataOut.WriteInt32CompressSigned(dayCount - 300000);

					// end paket
					this.WriteData();

					// Clearing these makes GetCandleChartData decode intraday blocks and skip all
					// trimming.
					_eodRequest = false;
					_startDate = DateTime.MinValue;
					_requestedCandleCount = -1;

					bResult = true;
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		public bool BeginCandleChartLoad(int symbolNo, int timeBase, DateTime startDateTime)
		{
			var bResult = false;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadPeriodenChartDelta, false);

					// The start date and time are each converted to LP form and flushed in their
					// own packet before the symbol part is written.
					int datumLP = TPRLPDateTimeConverter.DateTime2LPDate(startDateTime);
					int zeitLP = TPRLPDateTimeConverter.DateTime2LPTime(startDateTime);
					this.DataOut.WriteInt32(datumLP); //StartDatum
					this.WriteData();
					this.DataOut.WriteInt32(zeitLP); //StartZeit
					this.WriteData();

					// write symbol no
					this.DataOut.WriteInt32Compress(symbolNo);

					// time base
					this.DataOut.WriteInt32Compress(timeBase * 60);

					this.DataOut.WriteInt32CompressSigned(0);

					// end paket
					this.WriteData();

					_eodRequest = false;
					_startDate = DateTime.MinValue;
					_requestedCandleCount = -1;

					bResult = true;
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		internal bool BeginIntradayChartLoadBulk(int symbolNo, DateTime startDate)
		{
			bool bResult = false;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadIntradayChartBulk, false);

					this.DataOut.WriteInt32Compress(symbolNo);
					this.DataOut.WriteByte(1); // Datentyp
					this.DataOut.WriteByte(2); // Suchrichtung

					int startLP = DateTimeExtensions.ToLPDate(startDate);
					DataOut.WriteInt32(startLP);

					// end paket
					this.WriteData();

					bResult = true;
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		/// <summary>
		/// Decodes nibble-packed blocks into a single trade list, timestamping each tick as
		/// chartDate plus its seconds value.
		/// </summary>
		public bool GetIntradayTickChartDataBulk(out TPRQuoteTickList lastTradeData, DateTime chartDate)
		{
			lastTradeData = null;

			double lastKurs = 0;
			long lastVolume = 0;

			int decimals = 0;

			int aktZeit, lastDecimals;
			bool bResult = false;
			try
			{
				TPRQuoteTickList aktChartData = null;
				lastKurs = 0;
				lastVolume = 0;

				aktZeit = 0;
				lastDecimals = -1;
				// The list exists before any reading starts, so after an exception the caller
				// still gets the ticks decoded so far, with a false result.
				aktChartData = lastTradeData = new TPRQuoteTickList();

				// Each block header sets decimals, and the loop ends when ReadDataNibbleNK returns
				// false; a true result means at least one block was read.
				while (this.ReadDataNibbleNK(ref decimals))
				{
					bResult = true;
					// The running price and volume are zeroed when the decimal count changes, so
					// the next block does not start from values read at another scale.
					if (lastDecimals != decimals && lastDecimals != -1)
					{
						lastKurs = 0;
						lastVolume = 0;
					}

					lastDecimals = decimals;
					while (DataIn.ReadKursTickCompressed(ref aktZeit, ref lastKurs, ref lastVolume, decimals))
					{
						TPRQuoteTick newChartEntry = new TPRQuoteTick();
						
						newChartEntry.Quote = lastKurs;
						// aktZeit counts seconds from chartDate: 34200 gives 09:30:00 on that day.
						newChartEntry.Time = chartDate.AddSeconds(aktZeit);
						newChartEntry.Volume = lastVolume;

						if (aktChartData != null)
							aktChartData.Add(newChartEntry);
					}
				}
			}
			catch (Exception)
			{
				bResult = false;
			}
			return bResult;
		}

		public bool BeginCandleChartLoadEoD(int symbolNo, DateTime startDate)
		{
			bool bResult = false;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadEoDChart, false);

					// write symbol no
					this.DataOut.WriteInt32Compress(symbolNo);

					// write start date
					this.DataOut.WriteInt32Compress(TPRLPDateTimeConverter.DateTime2LPDate(startDate));

					// write request amount
					// (always 0 in case of EoD since we want all events)
					this.DataOut.WriteInt32Compress(0);

					// end paket
					this.WriteData();

					// Kept so GetCandleChartData can seed lastTagZeit with the LP form of this
					// date.
					_EoDStartDate = startDate;

					_eodRequest = true;
					_startDate = DateTime.MinValue;
					_requestedCandleCount = -1;

					bResult = true;
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		public bool BeginCandleChartLoadCandleCount(int symbolNo, int timeBase, int candleCount, DateTime startDate)
		{
			var bResult = false;

			if (candleCount < 0)
				return bResult;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadPeriodenChart, false);

					// write symbol no and timebase
					this.DataOut.WriteInt32Compress(symbolNo);
					this.DataOut.WriteInt32Compress(timeBase * 60);

					// write number of candles to load
					DataOut.WriteInt32CompressSigned(candleCount);

					// write charttype / requestType
					DataOut.WriteInt32Compress(0);

					// write minimum number of candles to load
					DataOut.WriteInt32Compress(0);

					// write advanced parameters (sell, Daytrade)
					DataOut.WriteInt32Compress(0);
					DataOut.WriteInt32Compress(0);

					// write Startdate
					int startDateLP = TPRLPDateTimeConverter.DateTime2LPDate(startDate);
					DataOut.WriteInt32Compress(startDateLP);

					// end paket
					this.WriteData();

					_eodRequest = false;
					// Both values drive the front trimming in GetCandleChartData once the reply
					// has been decoded.
					_startDate = startDate;
					_requestedCandleCount = candleCount;
					bResult = true;
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		/// <summary>
		/// Decodes the reply to the last Begin call into candles, then trims the list according to
		/// _startDate and _requestedCandleCount.
		/// </summary>
		public bool GetCandleChartData(out TPRCandleList candleChartData)
		{
			candleChartData = new TPRCandleList();
			// Holds the previous candle; its values seed the ref running values before each run,
			// so ReadCandleCompressed decodes each candle relative to the one before it.
			TPRCandle newChartEntry = new TPRCandle();
			double lastClosePrice = 0;
			double lastHighPrice = 0;
			double lastLowPrice = 0;
			double lastOpenPrice = 0;
			long lastVolume = 0;

			int decimals;
			int lastDecimals;
			
			DateTime aktTagDatum;
			DateTime lastDatum;
			int lastTagZeit;
			
			bool bResult = false;

			newChartEntry.Low = 0;
			newChartEntry.Close = 0;
			newChartEntry.High = lastLowPrice = 0;
			newChartEntry.Open = lastLowPrice;
			newChartEntry.Volume = 0;

			decimals = 0;
			lastDecimals = -1;
			aktTagDatum = new DateTime();
			lastDatum = new DateTime();

			lastTagZeit = 0;
			try
			{
				if (_eodRequest)
				{
					this.ReadData();

					// Tagesdatum ermitteln an dem der Chart spaetestens beginnt
					lastTagZeit = TPRLPDateTimeConverter.DateTime2LPDate(_EoDStartDate);
				}

				// EoD Daten sind tagesweise
				while (this.ReadDataNK(ref decimals))
				{
					bResult = true;

					if (lastDecimals != decimals && lastDecimals != -1)
					{
						// A change in decimal count zeros the previous candle so the following
						// values are not decoded against prices at another scale.
						newChartEntry.Open = lastClosePrice = newChartEntry.High = lastLowPrice = newChartEntry.Low = newChartEntry.Close = 0;
					}

					lastDecimals = decimals;

					if (!_eodRequest)
					{
						// Each intraday block starts with its LP date; on a new date lastTagZeit
						// resets to 0, so seconds count from that day's midnight, while blocks
						// with the same date keep counting.
						aktTagDatum = TPRLPDateTimeConverter.LPDate2DateTime(this.DataIn.ReadInt32());

						if (lastDatum != aktTagDatum)
						{
							lastTagZeit = 0;
							lastDatum = aktTagDatum;
						}
					}

					while (this.DataIn.DataAvailable())
					{
						lastOpenPrice = newChartEntry.Open;
						lastHighPrice = newChartEntry.High;
						lastLowPrice = newChartEntry.Low;
						lastClosePrice = newChartEntry.Close;
						lastVolume = newChartEntry.Volume;

						while (this.DataIn.ReadCandleCompressed(
							ref lastTagZeit,
							// open
							ref lastOpenPrice,
							// high
							ref lastHighPrice,
							// low
							ref lastLowPrice,
							// close
							ref lastClosePrice,
							// volume
							ref lastVolume,
							decimals))
						{
							newChartEntry.Open = lastOpenPrice;
							newChartEntry.High = lastHighPrice;
							newChartEntry.Low = lastLowPrice;
							newChartEntry.Close = lastClosePrice;
							newChartEntry.Volume = lastVolume;

							// Copied into a fresh object so each list element is independent,
							// while newChartEntry remains the running state.
							var neuEintrag = new TPRCandle();
							neuEintrag.Open = newChartEntry.Open;
							neuEintrag.High = newChartEntry.High;
							neuEintrag.Low = newChartEntry.Low;
							neuEintrag.Close = newChartEntry.Close;
							neuEintrag.Volume = newChartEntry.Volume;

							if(_eodRequest)
							{
								neuEintrag.Time = TPRLPDateTimeConverter.LPDate2DateTime(lastTagZeit);
								candleChartData.Add(neuEintrag);
								continue;
							}

							//Intraday
							neuEintrag.Time = aktTagDatum.AddSeconds(lastTagZeit);
							candleChartData.Add(neuEintrag);
						}
					}
				}
			}
			catch (Exception)
			{
                // The list keeps the candles decoded so far but is left untrimmed.
                bResult = false;
			}
            if (bResult)
            {
                if (_startDate > DateTime.MinValue)
                {
                    // This finds the first candle dated on or after _startDate. The cap below
                    // makes sure at least the requested count remains. Example: with 100 candles
                    // and 20 requested, a match at 90 is lowered to 80, so 20 remain; a match at
                    // 50 removes 50 and leaves 50.
                    int firstIndex = candleChartData.FindIndex(candle => candle.Time.Date >= this._startDate.Date);
                    if (firstIndex >= 0 && candleChartData.Count - this._requestedCandleCount > 0)
                    {
                        if (firstIndex > candleChartData.Count - this._requestedCandleCount)
                        {
                            firstIndex = candleChartData.Count - this._requestedCandleCount;
                        }
                    }
                    // A firstIndex of -1, meaning no candle is on or after the start date, removes
                    // nothing.
                    if(this._requestedCandleCount > 0 && firstIndex > 0)
                        candleChartData.RemoveRange(0, firstIndex);
                }
                else if (this._requestedCandleCount > 0 && candleChartData.Count > this._requestedCandleCount)
                {
                    // With no start date, only the newest candles are kept: 100 candles with 30
                    // requested drops the first 70.
                    candleChartData.RemoveRange(0, candleChartData.Count - this._requestedCandleCount);
                }
            }
			return bResult;
		}

		/// <summary>
		/// Sends the chart date and the LP times of the last known trade, ask and bid ticks, then
		/// reads one tick list per kind.
		/// </summary>
		public bool GetIntradayTickChartData(out TPRQuoteTickList lastTradeData, out TPRQuoteTickList lastAskData, out TPRQuoteTickList lastBidData, DateTime chartDate, DateTime lastTradeTime, DateTime lastAskTime, DateTime lastBidTime)
		{
			lastTradeData = null;
			lastAskData = null;
			lastBidData = null;
			double lastKurs = 0;
			long lastVolume = 0;
			
			int decimals = 0;

			int aktZeit, lastDecimals;
			
			bool bResult = false;

			this.DataOut.WriteInt32Compress(TPRLPDateTimeConverter.DateTime2LPDate(chartDate));
			this.DataOut.WriteInt32Compress(TPRLPDateTimeConverter.DateTime2LPTime(lastTradeTime));
			this.DataOut.WriteInt32Compress(TPRLPDateTimeConverter.DateTime2LPTime(lastAskTime));
			this.DataOut.WriteInt32Compress(TPRLPDateTimeConverter.DateTime2LPTime(lastBidTime));
			
			this.WriteData();
			
			try
			{
				
				// Three lists are read only when the preceding tick request enabled them.
				int maxListCount = 1;
				if (_tickChartMitBriefGeld)
				{
					maxListCount = 3;
				}
				
				TPRQuoteTickList aktChartData = null;
				for (int i = 0; i < maxListCount; i++)
				{
					lastKurs = 0;
					lastVolume = 0;
					
					aktZeit = 0;
					lastDecimals = -1;
					
					// Lists arrive in the order trade, ask, bid; any list beyond maxListCount
					// stays null.
					switch (i)
					{
					case 0:
						aktChartData = lastTradeData = new TPRQuoteTickList();
						break;
					case 1:
						aktChartData = lastAskData = new TPRQuoteTickList();
						break;
					case 2:
						aktChartData = lastBidData = new TPRQuoteTickList();
						break;
					}
					
					// A list ends when ReadDataNibbleNK returns false, and the next list then
					// starts reading afresh with reset running values.
					while (this.ReadDataNibbleNK(ref decimals))
					{
						bResult = true;
						if (lastDecimals != decimals && lastDecimals != -1)
						{
							lastKurs = 0;
							lastVolume = 0;
						}
						
						lastDecimals = decimals;
						while (DataIn.ReadKursTickCompressed(ref aktZeit, ref lastKurs, ref lastVolume, decimals))
						{
							TPRQuoteTick newChartEntry = new TPRQuoteTick();
							
							newChartEntry.Quote = lastKurs;
							newChartEntry.Time = chartDate.AddSeconds(aktZeit);
							newChartEntry.Volume = lastVolume;
							
							if (aktChartData != null)
								 aktChartData.Add(newChartEntry);
						}
					}
				}
			}
			catch (Exception)
			{
				bResult = false;
			}
			return bResult;
		}

		public bool BeginEodChartLoadBulk(List<TPREoDChartBulkRequestInfo> bulkInfos)
		{
			bool bResult = false;

			if (bulkInfos == null)
				return bResult;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// The previous request's entries are dropped, so replies can only be matched
					// against this request.
					_bulkInfosEod.Clear();

					foreach (TPREoDChartBulkRequestInfo info in bulkInfos)
					{
						_bulkInfosEod.Add(info.SymbolNo, info);
					}

					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadEoDChartBulk, false);

					// anzahl symbole
					this.DataOut.WriteInt32(bulkInfos.Count);

					// end paket
					this.WriteData();

					foreach (TPREoDChartBulkRequestInfo request in bulkInfos)
					{
						this.DataOut.WriteInt32(request.SymbolNo);

						this.DataOut.WriteInt32(TPRLPDateTimeConverter.DateTime2LPDate(request.StartDate));

						// The end date is today's LP date.
						this.DataOut.WriteInt32(TPRLPDateTimeConverter.DateTime2LPDate(DateTime.Now));
						this.DataOut.WriteInt32(0);
						this.DataOut.WriteInt32(0);
						this.DataOut.WriteInt32(0);

						// The outgoing buffer is flushed inside the loop whenever BytesAvailable
						// reports fewer than 30 bytes.
						if (this.DataOut.BytesAvailable() < 30)
						{
							this.WriteData();
						}
					}

					this.WriteData();

					// After the final flush, one acknowledgement packet is read, and a nonzero
					// Int32 means the request was accepted.
					this.ReadData();

					// Set before the acknowledgement is checked, so GetCandleChartData, called
					// from GetEodChartDataBulk, uses EoD decoding.
					this._eodRequest = true;

					bResult = (this.DataIn.ReadInt32() != 0);
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		public bool BeginIntradayCandleChartLoadBulk(List<TPRCandleChartBulkRequestInfo> bulkInfos)
		{
			bool bResult = false;

			if (bulkInfos == null)
				return bResult;


			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					_bulkInfos.Clear();

					foreach (TPRCandleChartBulkRequestInfo info in bulkInfos)
					{
						_bulkInfos.Add(info.SymbolNo, info);
					}

					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadPeriodenChartBulk, false);

					// anzahl symbole
					this.DataOut.WriteInt32(bulkInfos.Count);

					// end paket
					this.WriteData();

					foreach (TPRCandleChartBulkRequestInfo request in bulkInfos)
					{
						// write symbol no
						this.DataOut.WriteInt32(request.SymbolNo);

						// write request amount
						this.DataOut.WriteInt32CompressSigned(request.Amount);

						// time base
						this.DataOut.WriteInt32(request.TimeBaseInMinutes);

						// write chart type / request type
						this.DataOut.WriteInt32(0);

						// write minimum number of candles to load
						this.DataOut.WriteInt32(0);

						// write advanced parameters (sell, Daytrade)
						this.DataOut.WriteInt32(0);
						this.DataOut.WriteInt32(0);

						// write Startdate
						this.DataOut.WriteInt32(TPRLPDateTimeConverter.DateTime2LPDate(request.MinimumStartDate));

						if (this.DataOut.BytesAvailable() < 30)
						{
							this.WriteData();
						}
					}

					this.WriteData();

					this.ReadData();

					// False lets GetCandleChartDataBulk apply per-symbol trimming to each reply.
					this._eodRequest = false;

					bResult = (this.DataIn.ReadInt32() != 0);
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}

		/// <summary>
		/// Call this once per symbol reply; each call reads one packet holding the symbol, a
		/// discarded Int32 and a load flag, and decodes candles only when the flag is nonzero.
		/// </summary>
		public bool GetEodChartDataBulk(out int symbolNo, out TPRCandleList candleChartData)
		{
			symbolNo = Int32.MinValue;
			candleChartData = null;
			Boolean bResult = false;
			try
			{
				if (this.ReadData())
				{
					// Get symbolno back
					symbolNo = this.DataIn.ReadInt32();

					// Get lastloaded back
					this.DataIn.ReadInt32();

					// Couldn't load
					if (this.DataIn.ReadInt32() != 0)
					{
						// chart intervall EoD
						this.GetCandleChartData(out candleChartData);
					}

					bResult = true;
				}

				if (bResult && candleChartData != null)
				{
					// A symbol missing from the request throws KeyNotFoundException, which is
					// caught; the result is false even though symbolNo and the candles are already
					// set.
					TPREoDChartBulkRequestInfo bulkInfo = this._bulkInfosEod[symbolNo];
					if (bulkInfo.StartDate > DateTime.MinValue)
					{
						// Needs an exact date match. Example: with the start date at index 50 and
						// Amount 20, the first 30 candles are removed, leaving 20 before it. With
						// no match the index is -1 and nothing is removed.
						int firstIndex = candleChartData.FindIndex(candle => candle.Time.Date == bulkInfo.StartDate);
						if (bulkInfo.Amount > 0 && firstIndex > bulkInfo.Amount)
						{
						    candleChartData.RemoveRange(0, firstIndex - bulkInfo.Amount);
						}
					}
					else if (bulkInfo.Amount > 0 && candleChartData.Count > bulkInfo.Amount)
					{
					    // With no start date, only the newest Amount candles are kept.
					    candleChartData.RemoveRange(0, candleChartData.Count - bulkInfo.Amount);
					}
				}
			}
			catch (Exception)
			{
				bResult = false;
			}

			return bResult;
		}

		public bool GetCandleChartDataBulk(out int symbolNo, out TPRCandleList candleChartData)
		{
			symbolNo = Int32.MinValue;
			candleChartData = null;
			Boolean bResult = false;
			try
			{
				if (this.ReadData())
				{
					// Get symbolno back
					symbolNo = this.DataIn.ReadInt32();

					// Get lastloaded back
					this.DataIn.ReadInt32();

					// Couldn't load
					if (this.DataIn.ReadInt32() != 0)
					{
						this.GetCandleChartData(out candleChartData);
					}

					bResult = true;
				}

				// Replies that GetCandleChartData decoded as EoD are returned untrimmed.
				if (bResult && !this._eodRequest && candleChartData != null)
				{
					TPRCandleChartBulkRequestInfo bulkInfo = this._bulkInfos[symbolNo];
					if (bulkInfo.MinimumStartDate > DateTime.MinValue)
					{
						int firstIndex = candleChartData.FindIndex(candle => candle.Time.Date == bulkInfo.MinimumStartDate);
						if (bulkInfo.Amount > 0 && firstIndex > bulkInfo.Amount)
						{
						    candleChartData.RemoveRange(0, firstIndex - bulkInfo.Amount);
						}
					}
					else if (bulkInfo.Amount > 0 && candleChartData.Count > bulkInfo.Amount)
					{
					    candleChartData.RemoveRange(0, candleChartData.Count - bulkInfo.Amount);
					}
				}
			}
			catch (Exception)
			{
				bResult = false;
			}

			return bResult;
		}

		/// <summary>
		/// Returns the receive size reported by the incoming buffer.
		/// </summary>
		public int GetServerResult()
		{
			return this.DataIn.RecvSize();
		}

		internal bool GetOSBasisJahresDaten(List<string> WPKBasis, ref List<TPRUnderlyingAssetChartInfo> chartInfos)
		{
			bool bResult = false;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadOSBasisChartDatenBulk, false);

					//Anzahl der Basiswerte übergeben
					this.DataOut.WriteInt32(WPKBasis.Count);

					this.WriteData();

					//Die WPK析ummern der Basis übergeben
					foreach (string WPK in WPKBasis)
					{
						this.DataOut.WriteString(WPK);
						// Flushes inside the loop whenever fewer than 15 bytes are reported
						// available.
						if (this.DataOut.BytesAvailable() < 15)
						{
							this.WriteData();
						}
					}

					this.WriteData();

					this.WriteInt32(0);

					foreach (string WPK in WPKBasis)
					{
						//Read Result
						TPRCandleList chartData = new TPRCandleList();
						TPRUnderlyingAssetChartInfo chartDataBasis = new TPRUnderlyingAssetChartInfo();
						// Replies are read in request order and paired with the WPK of the current
						// loop pass. A failed ReadData skips that WPK, and the result is true if
						// at least one reply was read.
						if (this.ReadData())
						{
							#region Read out Chart Data

							//Die W臠ung ist immer vorhanden
							float _waehrung = this.DataIn.ReadFloat();

							// A zero currency value gives 1; otherwise its reciprocal is used, so
							// 0.5 gives 2.
							if (_waehrung == 0)
							{
								chartDataBasis.CurrencyValue = 1;
							}
							else
							{
								chartDataBasis.CurrencyValue = 1 / _waehrung;
							}

							int decimals = 0;
							int lastTagZeit;

							TPRCandle newChartEntry = new TPRCandle();
							double lastClosePrice = 0;
							double lastHighPrice = 0;
							double lastLowPrice = 0;
							double lastOpenPrice = 0;
							long lastVolume = 0;

							newChartEntry.Low = 0;
							newChartEntry.Close = 0;
							newChartEntry.High = lastLowPrice = 0;
							newChartEntry.Open = lastLowPrice;
							newChartEntry.Volume = 0;

							lastTagZeit = 0;

							// EoD Daten sind tagesweise
							while (this.ReadDataNK(ref decimals))
							{
								while (this.DataIn.DataAvailable())
								{
									lastOpenPrice = newChartEntry.Open;
									lastLowPrice = newChartEntry.Low;
									lastHighPrice = newChartEntry.High;
									lastClosePrice = newChartEntry.Close;
									lastVolume = newChartEntry.Volume;

									while (this.DataIn.ReadCandleCompressed(
										ref lastTagZeit,
										// open
										ref lastOpenPrice,
										// high
										ref lastHighPrice,
										// low
										ref lastLowPrice,
										// close
										ref lastClosePrice,
										// volume
										ref lastVolume,
										decimals))
									{
										newChartEntry.Open = lastOpenPrice;
										newChartEntry.High = lastHighPrice;
										newChartEntry.Low = lastLowPrice;
										newChartEntry.Close = lastClosePrice;
										newChartEntry.Volume = lastVolume;

										var neuEintrag = new TPRCandle();
										neuEintrag.Open = newChartEntry.Open;
										neuEintrag.High = newChartEntry.High;
										neuEintrag.Low = newChartEntry.Low;
										neuEintrag.Close = newChartEntry.Close;
										neuEintrag.Volume = newChartEntry.Volume;
										// Here lastTagZeit is an LP date, so each candle is dated
										// by day.
										neuEintrag.Time = TPRLPDateTimeConverter.LPDate2DateTime(lastTagZeit);
										chartData.Add(neuEintrag);
									}
								}
							}

							#endregion Read out Chart Data

							chartDataBasis.CandleChartData = chartData;
							chartDataBasis.UnderlyingWPK = WPK;

							chartInfos.Add(chartDataBasis);
							bResult = true;
						}
					}
				}
				catch (Exception)
				{
                    
				}
			}
			return bResult;
		}

		/// <summary>
		/// Candles are appended to the caller's existing chartInfo.CandleChartData. If that list is
		/// null the exception is caught and false is returned. A successful ReadData gives true
		/// even when no candles follow.
		/// </summary>
		internal bool GetOSBasisJahresDaten(string WPKBasis, ref TPRUnderlyingAssetChartInfo chartInfo)
		{
			bool bResult = false;

			if (this.SessionId == 0)
			{
				bResult = false;
			}
			else
			{
				try
				{
					// open request header
					this.OpenRequest(TPRRequests.Chart, (int)TPRChartRequestCommands.LoadOSBasisChartDaten, false);

					//Die WPK析ummern der Basis übergeben
					this.DataOut.WriteString(WPKBasis);

					this.WriteData();

					//Read Result
					if (this.ReadData())
					{
						#region Read out Chart Data

						//Die W臠ung ist immer vorhanden
						float _waehrung = this.DataIn.ReadFloat();

						if (_waehrung == 0)
						{
							chartInfo.CurrencyValue = 1;
						}
						else
						{
							chartInfo.CurrencyValue = 1 / _waehrung;
						}

						chartInfo.UnderlyingWPK = WPKBasis;

						int decimals = 0;
						int lastTagZeit;

						TPRCandle newChartEntry = new TPRCandle();
						double lastClosePrice = 0;
						double lastHighPrice = 0;
						double lastLowPrice = 0;
						double lastOpenPrice = 0;
						long lastVolume = 0;

						newChartEntry.Low = 0;
						newChartEntry.Close = 0;
						newChartEntry.High = lastLowPrice = 0;
						newChartEntry.Open = lastLowPrice;
						newChartEntry.Volume = 0;

						lastTagZeit = 0;

						// EoD Daten sind tagesweise
						while (this.ReadDataNK(ref decimals))
						{
							while (this.DataIn.DataAvailable())
							{
								lastOpenPrice = newChartEntry.Open;
								lastLowPrice = newChartEntry.Low;
								lastHighPrice = newChartEntry.High;
								lastClosePrice = newChartEntry.Close;
								lastVolume = newChartEntry.Volume;

								while (this.DataIn.ReadCandleCompressed(
									ref lastTagZeit,
									// open
									ref lastOpenPrice,
									// high
									ref lastHighPrice,
									// low
									ref lastLowPrice,
									// close
									ref lastClosePrice,
									// volume
									ref lastVolume,
									decimals))
								{
									newChartEntry.Open = lastOpenPrice;
									newChartEntry.High = lastHighPrice;
									newChartEntry.Low = lastLowPrice;
									newChartEntry.Close = lastClosePrice;
									newChartEntry.Volume = lastVolume;

									var neuEintrag = new TPRCandle();
									neuEintrag.Open = newChartEntry.Open;
									neuEintrag.High = newChartEntry.High;
									neuEintrag.Low = newChartEntry.Low;
									neuEintrag.Close = newChartEntry.Close;
									neuEintrag.Volume = newChartEntry.Volume;
									neuEintrag.Time = TPRLPDateTimeConverter.LPDate2DateTime(lastTagZeit);
									chartInfo.CandleChartData.Add(neuEintrag);
								}
							}
						}

						bResult = true;

						#endregion Read out Chart Data
					}
				}
				catch (Exception)
				{
				}
			}
			return bResult;
		}
	}
}
