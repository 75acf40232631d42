using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GarteTia
{
#region Support Classes

	public class TPRSymbol
	{
		/// <summary>
		/// Buffer sized to the watch-list mini-chart length; it is allocated per symbol before any
		/// data arrives.
		/// </summary>
		public byte[] MiniChartData = new byte[TPRConstant.WatchListByteLen4MiniChart];

		public enum QuoteTrend
		{
			None,
			Up,
			Down,
			Equal
		};

		/// <summary>
		/// The values are powers of two so they can be combined as bits. HandleTPRQuoteTickMessage
		/// returns only one of them per call.
		/// </summary>
		public enum QuoteTickUpdateResult
		{
			None = 0,
			Trade = 1,
			Ask = 2,
			Bid = 4,
			OpenInterest = 8,
			Auction = 16,
			UnderlyingTrade = 32
		};

		/// <summary>
		/// All three trends start as None, so the first tick of each kind cannot report a
		/// direction.
		/// </summary>
		public TPRSymbol()
		{
			TradeTrend = TPRSymbol.QuoteTrend.None;
			AskTrend = TPRSymbol.QuoteTrend.None;
			BidTrend = TPRSymbol.QuoteTrend.None;
		}

		public long WatchListEntryID { get; internal set; }
		
		/// <summary>
		/// Symbolnummer
		/// </summary>
		public int SymbolNo { get; internal set; }

		/// <summary>
		/// Security Typ
		/// </summary>
		public short SecurityType { get; internal set; }

		/// <summary>
		/// Exchange
		/// </summary>
		public int Exchange { get; internal set; }

		/// <summary>
		/// Symbol
		/// </summary>
		public string SymbolString { get; internal set; }

		/// <summary>
		/// Anzahl Dezimalstellen
		/// </summary>
		public int Decimals { get; internal set; }

		/// <summary>
		/// Langform Symbol
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Waehrung
		/// </summary>
		public string Currency { get; internal set; }

		/// <summary>
		/// International Security Identification Number
		/// </summary>
		public string ISIN { get; internal set; }

		/// <summary>
		/// Spalteninformation im TPR Client
		/// V bedeutet Info in der Spalte Verkauf - weil Window ein V braucht!
		/// K bedeutet Info in der Spalte Kauf - weil Window ein K braucht!
		/// </summary>
		public string SymbolColumnInTPRClient { get; internal set; }

		/// <summary>
		/// Wer hat wieviel an der Wallstreet
		/// </summary>
		public string EDV { get; internal set; }

		/// <summary>
		/// Handelsland CountryID
		/// </summary>
		public int Country { get; internal set; }

		/// <summary>
		/// Letzter bezahlter Preis
		/// </summary>
		public TPRQuoteTick LastTrade { get; internal set; }
		public TPRSymbol.QuoteTrend TradeTrend { get; internal set; }

		/// <summary>
		/// Letztes Brief
		/// </summary>
		public TPRQuoteTick LastAsk { get; internal set; }
		public TPRSymbol.QuoteTrend AskTrend { get; internal set; }

		/// <summary>
		/// Letztes Geld
		/// </summary>
		public TPRQuoteTick LastBid { get; internal set; }
		public TPRSymbol.QuoteTrend BidTrend { get; internal set; }

		/// <summary>
		/// Tageserladurpreis
		/// </summary>
		public double DayOpen { get; internal set; }

		/// <summary>
		/// Schlusskurs des Vortages
		/// </summary>
		public double PrevClose { get; internal set; }

		/// <summary>
		/// Tageshoechstkurs
		/// </summary>
		public double DayHigh { get; internal set; }

		/// <summary>
		/// Tagestiefstkurs
		/// </summary>
		public double DayLow { get; internal set; }

		/// <summary>
		/// Tagesumsatz
		/// </summary>
		public ulong DayVolume { get; internal set; }

		/// <summary>
		/// Anzahl bezahlter Gesch„fte
		/// </summary>
		public int Trades { get; internal set; }

		/// <summary>
		/// Open Interest
		/// </summary>
		public int OpenInterest { get; internal set; }

		/// <summary>
		/// Marketcap
		/// </summary>
		public double MarketCap { get; set; }

		/// <summary>
		/// Branche
		/// </summary>
		public long Branch { get; internal set; }

		/// <summary>
		/// AGM Datum
		/// </summary>
		public DateTime AGMDate { get; internal set; }

		/// <summary>
		/// Gewinn
		/// </summary>
		public double Earning { get; internal set; }

		/// <summary>
		/// Dividende
		/// </summary>
		public double Divident { get; internal set; }

		/// <summary>
		/// Cash Flow
		/// </summary>
		public double CashFlow { get; internal set; }

		/// <summary>
		/// Quotierungsfaktor
		/// </summary>
		public int QuoteFactor { get; internal set; }

		/// <summary>
		/// Konversionsverh‰ltnis 1
		/// </summary>
		public float ConversionRatio1 { get; internal set; }

		/// <summary>
		/// Konversionsverh‰ltnis 2
		/// </summary>
		public float ConversionRatio2 { get; internal set; }

		/// <summary>
		/// Bezugspreis
		/// </summary>
		public double SubscriptionPrice { get; internal set; }

        public double UnderlyingLastPrice { get; set; }

		/// <summary>
		/// Warrantyp
		/// </summary>
		public TPRWarrtentType WarrentType { get; internal set; }

		/// <summary>
		/// Kurznummer des Emittenten
		/// </summary>
		public int IssuerShortCode { get; internal set; }

		/// <summary>
		/// Symbolnummer des Underlying Assets
		/// </summary>
		public int UnderlyingSymbolNo { get; set; }

		/// <summary>
		/// Security Typ des Underlying Assets
		/// </summary>
		public short UnderlyingSecurityType { get; set; }

		/// <summary>
		/// WPK des Underlying Assets
		/// </summary>
		public string UnderlyingWPK { get; internal set; }	
		
		/// <summary>
		/// Letzter Handelstag des Wertpapiers
		/// </summary>
		public DateTime LastTradingDay { get; internal set; }	
		
		/// <summary>
		/// Letzte anzeigbare Datum
		/// </summary>
		public DateTime LastActiveTickDate { get; internal set; }	
		
		/// <summary>
		/// Kundigungstag des Wertpapieres
		/// </summary>
		public DateTime TerminationDate { get; internal set; }

		/// <summary>
		/// Cap
		/// </summary>
		public double Cap { get; internal set; }

		/// <summary>
		/// KO Wert
		/// </summary>
		public double KnockOutValue { get; internal set; }

		/// <summary>
		/// Bonuslevel
		/// </summary>
		public double BonusLevel { get; internal set; }

		/// <summary>
		/// Sicherheitslevel
		/// </summary>
		public double SecurityLevel { get; internal set; }

		/// <summary>
		/// Verarbeitungsdatum des Wertpapier
		/// </summary>
		public DateTime InsertDatum { get; internal set; }	

		/// <summary>
		/// Tag an dem das Sicherheitslevel unterschritten wurde
		/// </summary>
		public DateTime SecurityLevelHitDate { get; internal set; }	
		
		/// <summary>
		/// Status des Stop Preis Alerts
		/// </summary>									
		public TPRAlertStatusTypes StopPriceAlertStatus { get; internal set; }	

		/// <summary>
		/// StopPreis des Benutzer gesetzt - muss innerhalb von TPRWatchListEntry gesetzt werden
		/// </summary>	
		public float StopPrice { get; internal set; }

		/// <summary>
		/// Status des Stop Bezugspreis Alerts
		/// </summary>															
		public TPRAlertStatusTypes TargetPriceAlertStatus { get; internal set; }	
		
		/// <summary>
		/// TargetPreis des Benutzer gesetzt  - muss innerhalb von TPRWatchListEntry gesetzt werden
		/// </summary>	
		public float TargetPrice { get; internal set; }

		/// <summary>
		/// MWR Volumen des Wertpaper innerhalb der letzten Minuten siehe TPRGetTradingVolume.
		/// Ist die SymboList EmpfangZertifikateNachAblauefenBewerten auf true gesetzt
		/// wird von den Kontrakten TradingVolume in diesem Feld aufgelistet
		/// </summary>	
		public double TradingVolume { get; internal set; }

		/// <summary>
		/// EDG Rating
		/// </summary>	
		public TPREdg EDG { get; internal set; }

		/// <summary>
		/// FondSegment
		/// </summary>	
        public long FundSegment { get; internal set; }

		/// <summary>
		/// Investment Company
		/// </summary>	
        public long InvestmentCompany { get; internal set; }

		/// <summary>
		/// Zinssektor
		/// </summary>	
		public long InterestSector { get; internal set; }

		/// <summary>
		/// Filiale Schuldner
		/// </summary>	
        public long BondBranch { get; internal set; }

		/// <summary>
		/// Fälligkeitsdatum des Anleihebestandteiles
		/// </summary>	
		public DateTime BondMatury { get; internal set; }

		/// <summary>
		/// Zinssatz des Anleihebestandteiles
		/// </summary>	
		public double BondInterestRate { get; internal set; }

		public byte UPC { get; internal set; }

		public string WKN { get; internal set; }

		#region Internal Methods

		/// <summary>
		/// Trend of a new quote against the previous one of the same kind.
		/// </summary>
		internal TPRSymbol.QuoteTrend BuildTrend(double _OldValue, double _NewValue)
		{
			TPRSymbol.QuoteTrend Res = TPRSymbol.QuoteTrend.None;

			// An old value of 0 or below means no earlier quote exists, so the trend stays None.
			// Old 0 and new 10 gives None. Old 10 and new 12 gives Up. Old 10 and new 8 gives
			// Down. Old 10 and new 10 gives Equal.
			if(_OldValue > 0)
			{
				if(_NewValue > _OldValue)
					Res = TPRSymbol.QuoteTrend.Up;
				else
					if(_NewValue < _OldValue)
					Res = TPRSymbol.QuoteTrend.Down;
				else
					Res = TPRSymbol.QuoteTrend.Equal;
			}

			return Res;
		}

		/// <summary>
		/// Applies one tick message to this symbol and reports which part changed. Messages for
		/// other symbols return None and change nothing.
		/// </summary>
		public TPRSymbol.QuoteTickUpdateResult HandleTPRQuoteTickMessage(TPRQuoteTickMessage quoteTickMessage)
		{
			TPRSymbol.QuoteTickUpdateResult Res = TPRSymbol.QuoteTickUpdateResult.None;

			if(SymbolNo == quoteTickMessage.SymbolNo)
			{
				switch(quoteTickMessage.QuoteType)
				{
					case TPRQuoteTypes.Bezahlt:
					{
						// The trend must be built before LastTrade is replaced, because it
						// compares the stored quote with the incoming one. Swapping the two lines
						// would always yield Equal.
						this.TradeTrend = BuildTrend(LastTrade.Quote, quoteTickMessage.QuoteTick.Quote);
						this.LastTrade = quoteTickMessage.QuoteTick;
						// Only paid trades count toward Trades. Ask, bid and indicative ticks
						// leave the count unchanged.
						this.Trades ++;
						Res =  TPRSymbol.QuoteTickUpdateResult.Trade;
					}
					break;
					case TPRQuoteTypes.Brief:
					{
						this.AskTrend = BuildTrend(LastAsk.Quote, quoteTickMessage.QuoteTick.Quote);
						this.LastAsk = quoteTickMessage.QuoteTick;
						Res =  TPRSymbol.QuoteTickUpdateResult.Ask;
					}
					break;
					case TPRQuoteTypes.Geld:
					{
						this.BidTrend = BuildTrend(LastBid.Quote, quoteTickMessage.QuoteTick.Quote);
						this.LastBid = quoteTickMessage.QuoteTick;
						Res =  TPRSymbol.QuoteTickUpdateResult.Bid;
					}
					break;
					case TPRQuoteTypes.Indikativ:
					{
						// Indicative quotes update LastTrade and TradeTrend like a paid trade.
						// They do not count toward Trades and are reported as Auction.
						this.TradeTrend = BuildTrend(LastTrade.Quote, quoteTickMessage.QuoteTick.Quote);
						this.LastTrade = quoteTickMessage.QuoteTick;
						Res =  TPRSymbol.QuoteTickUpdateResult.Auction;
					}
					break;
					case TPRQuoteTypes.OpenInterest:
					{
						// Open interest arrives in the Volume field of the tick, not in Quote.
						this.OpenInterest = (int)quoteTickMessage.QuoteTick.Volume;
						Res =  TPRSymbol.QuoteTickUpdateResult.OpenInterest;
					}
					break;
				}
			}

			// This block runs even after the own-symbol block above, and it assigns Res rather
			// than combining flags. A Bezahlt tick whose SymbolNo equals both SymbolNo and
			// UnderlyingSymbolNo therefore returns UnderlyingTrade only. With UnderlyingSymbolNo
			// left at 0, a message carrying SymbolNo 0 also reaches this block.
			if(UnderlyingSymbolNo == quoteTickMessage.SymbolNo)
			{
				switch(quoteTickMessage.QuoteType)
				{
					case TPRQuoteTypes.Bezahlt:
					{
						this.UnderlyingLastPrice = quoteTickMessage.QuoteTick.Quote;
						Res = TPRSymbol.QuoteTickUpdateResult.UnderlyingTrade;
					}
					break;
				}
			}

			return Res;
		}

		#endregion Internal Methods
	}


	public class TPRTreeFolder
	{
		public long					NodeId;
		public string				Name;
		public TPRUserObjectType	TreeType;
	}


	public class TPRTreeEntry
	{
		public long					Id;
		public TPRUserObjectType	TreeTypeId;
		public long					ItemId;
		public TPRTreeEntryType		ItemTypeId;
		public long					ParentId;
		public int					Position;
		public TPRTreeAttribute		Flags;
		public long					Tag;
	}


	public class TPRUserObject
	{
		public long					Id { get; set; }
		public string				Name { get; set; }
		public TPRUserObjectType	ObjectTypeId { get; set; }
		public long					Tag { get; set; }
		public byte[]				Data { get; set; }
	}

	public class TPRZertifikateSearchRecord
	{
		public byte		nZertifikateArt;
		public byte		nZertifikateTyp;
		/// <summary>
		/// ByValTStr with SizeConst 30 marshals the string as a fixed inline buffer of 30
		/// characters including the terminator. Longer values are cut.
		/// </summary>
		[ MarshalAs(UnmanagedType.ByValTStr, SizeConst=30 ) ]
		public string	szBasisWPK;
		[ MarshalAs(UnmanagedType.ByValTStr, SizeConst=30 ) ]
		public string	szUSABasisWPK;
		public uint		dwZertifikateFilterFlags;
		public float	nBezugspreisCapMin;
		public float	nBezugspreisCapMax;
		public int		ExtDatumFaellMin;
		public int		ExtDatumFaellMax;
		public int		nRestLZMin;
		public int		nRestLZMax;
		public float	fAbstKOSchwelleProzent;
		public float	fGroesserBriefkurs;
		public float	fSpreadMaxXProzent;
		public ulong	ui64BoersenPlaetze;
		public ulong	ul64Emittenten;
		public uint		dwEDGClass;
		public uint		dwEDGMinRating;
		public uint		nTradeAnzahl;

		/// <summary>
		/// The strings start empty rather than null, so the fixed-size buffers can be marshaled
		/// without first setting every field.
		/// </summary>
		public TPRZertifikateSearchRecord()
		{
			szBasisWPK = String.Empty;
			szUSABasisWPK = String.Empty;
		}
	}

	public class TPRUnderlyingAsset
	{
		public TPRUnderlyingAssetTypes UnderlyingAssetType { get; internal set; }
		public string BasisWPK { get; internal set; }
		public string BasisUSAWPK { get; internal set; }
		public int Land { get; internal set; }
		public int WPArt { get; internal set; }
        public System.Collections.Generic.List<long> Zertifikateart { get; internal set; }
		public string BasisName { get; internal set; }
		public ulong dwFlagsOSEmittenten { get; internal set; }
		public ulong dwFlagsZertifikateEmittenten { get; internal set; }
    }

	public class TPRUnderlyingAssetChartInfo
	{
		/// <summary>
		/// WPK des Underlying Assets
		/// </summary>
		public string UnderlyingWPK { get; internal set; }

		/// <summary>
		/// Chartdaten des Underlyings
		/// </summary>
		public TPRCandleList CandleChartData { get; internal set; }

		/// <summary>
		/// Der Faktor liefert die Relation in prozent die 2 Währungen zueinander haben. 
		/// EUR/USD = 1.07
		/// EUR im Verhältnis zum USD kostet 1.07
		/// bzw.
		/// GBP/USD = 1.30
		/// GBP im Verhältnis zum USD kostet 1.30
		/// also GBP ist teurer als EUR
		/// bzw.
		/// EUR/GBP = 0.81
		/// EUR im Verhältnis zum GBP kostet 0.81
		/// also EUR ist billiger als GBP
		/// </summary>
		public float CurrencyValue { get; internal set; }

		#region constructor

		public TPRUnderlyingAssetChartInfo()
		{
			UnderlyingWPK = "";
			CandleChartData = new TPRCandleList();
			// 1 stands for a 1:1 currency relation, so chart data stays unscaled until a real
			// factor is set. For example, 1.07 would be used for EUR/USD.
			CurrencyValue = 1;
		}
		#endregion
    }

	public class TPRUserInfo
	{
		#region Variables

		/// <summary>
		/// The connection is held weakly, so this object does not keep it alive. Once it has been
		/// collected, updates are no longer sent.
		/// </summary>
		internal WeakReference	_connection;
		
		bool	_UseEMail;
		bool	_UseSMS;
		string	_EMail;
		string	_Mobile;

		#endregion

		#region Properties

		public Dictionary<long, TPRExchange> Exchanges;
		public Dictionary<long, TPRCountry> Countries;
		public Dictionary<long, TPRIssuer> Issuers;
		public Dictionary<long, TPRNewsSubscription > NewsSubscriptions;
		public Dictionary<long, TPRSecurityType> SecurityTypes;
		public Dictionary<long, TPRBranch> Branches;

		public Dictionary<long, TPRFondSegment> FondSegments;
		public Dictionary<long, TPRAssetManagementCompany> AssetManagementCompanies;
		public Dictionary<long, TPRAssetManagementField> AssetManagementFields;
        
		public Dictionary<long, TPRNewsCategory> NewsCatetories;
		public TPRWatchListDict WatchLists;

		internal int SessionID { get; set; }

		public List<long> NewsAbos { get; internal set; }

		/// <summary>
		/// Sends the current e-mail, mobile number and both flags in one request. It returns false
		/// when the connection is gone or the request fails. The locally stored values are kept
		/// either way.
		/// </summary>
		internal bool doUpdateEMailMobil()
		{
			if(( (_connection != null) && (_connection.IsAlive)))
			{
				// The session and endpoint are taken from the live connection. SessionID of this
				// object is sent as a separate argument.
				TPRUserRequest Req = new TPRUserRequest((_connection.Target as TPRServerConnection).SessionId, (_connection.Target as TPRServerConnection)._servEndPoint);
				if(Req.UpdateEMailMobilNo(SessionID, EMail, Mobile, UseEMail, UseSMS) )
					return true;
			}
			return false;

		}

		public bool UseEMail
		{
			get { return _UseEMail; }
			// Each of the four contact setters sends a full update at once. Setting all four in a
			// row sends four requests, and the earlier ones still carry the old values of the
			// fields not yet set.
			set 
			{
				_UseEMail = value;
				doUpdateEMailMobil();
			}
		}

		public bool UseSMS
		{
			get { return _UseSMS; }
			set 
			{ 
				_UseSMS = value; 
				doUpdateEMailMobil();
			}
		}

		public string EMail
		{
			get { return _EMail; }
			set 
			{ 
				_EMail = value; 
				doUpdateEMailMobil();
			}
		}
		
		public string Mobile
		{
			get { return _Mobile; }
			set 
			{ 
				_Mobile = value; 
				doUpdateEMailMobil();
			}
		}

		public string Username { get; internal set; }

		public string Password { get; internal set; }
		#endregion
	}

	public class TPRBatchSearchRequestInfo
	{
		public TPRSearchTypes	searchTyp;
		public string			searchText;
		public long				sectypeID;
		public long				exchangeID;
		public TPRSymbolList	searchResult;
		
	}

#endregion
}
