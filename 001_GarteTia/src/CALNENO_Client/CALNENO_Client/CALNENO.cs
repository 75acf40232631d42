using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GarteTia
{
#region Support Classes

	public class CALNENOSymbol
	{
		public byte[] MiniChartData = new byte[30];

		public enum QuoteTrend
		{
			None,
			Up,
			Down,
			Equal
		};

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

		public CALNENOSymbol()
		{
			TradeTrend = CALNENOSymbol.QuoteTrend.None;
			AskTrend = CALNENOSymbol.QuoteTrend.None;
			BidTrend = CALNENOSymbol.QuoteTrend.None;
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
		/// Spalteninformation im CALNENO Client
		/// V bedeutet Info in der Spalte Verkauf - weil Window ein V braucht!
		/// K bedeutet Info in der Spalte Kauf - weil Window ein K braucht!
		/// </summary>
		public string SymbolColumnInCALNENOClient { get; internal set; }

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
		public CALNENOQuoteTick LastTrade { get; internal set; }
		public CALNENOSymbol.QuoteTrend TradeTrend { get; internal set; }

		/// <summary>
		/// Letztes Brief
		/// </summary>
		public CALNENOQuoteTick LastAsk { get; internal set; }
		public CALNENOSymbol.QuoteTrend AskTrend { get; internal set; }

		/// <summary>
		/// Letztes Geld
		/// </summary>
		public CALNENOQuoteTick LastBid { get; internal set; }
		public CALNENOSymbol.QuoteTrend BidTrend { get; internal set; }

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
		public CALNENOWarrtentType WarrentType { get; internal set; }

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
		public CALNENOAlertStatusTypes StopPriceAlertStatus { get; internal set; }	

		/// <summary>
		/// StopPreis des Benutzer gesetzt - muss innerhalb von CALNENOWatchListEntry gesetzt werden
		/// </summary>	
		public float StopPrice { get; internal set; }

		/// <summary>
		/// Status des Stop Bezugspreis Alerts
		/// </summary>															
		public CALNENOAlertStatusTypes TargetPriceAlertStatus { get; internal set; }	
		
		/// <summary>
		/// TargetPreis des Benutzer gesetzt  - muss innerhalb von CALNENOWatchListEntry gesetzt werden
		/// </summary>	
		public float TargetPrice { get; internal set; }

		/// <summary>
		/// MWR Volumen des Wertpaper innerhalb der letzten Minuten siehe CALNENOGetTradingVolume.
		/// Ist die SymboList EmpfangZertifikateNachAblauefenBewerten auf true gesetzt
		/// wird von den Kontrakten TradingVolume in diesem Feld aufgelistet
		/// </summary>	
		public double TradingVolume { get; internal set; }

		/// <summary>
		/// EDG Rating
		/// </summary>	
		public CALNENOEdg EDG { get; internal set; }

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

		internal CALNENOSymbol.QuoteTrend BuildTrend(double _OldValue, double _NewValue)
		{
			CALNENOSymbol.QuoteTrend Res = CALNENOSymbol.QuoteTrend.None;

			if(_OldValue > 0)
			{
				if(_NewValue > _OldValue)
					Res = CALNENOSymbol.QuoteTrend.Up;
				else
					if(_NewValue < _OldValue)
					Res = CALNENOSymbol.QuoteTrend.Down;
				else
					Res = CALNENOSymbol.QuoteTrend.Equal;
			}

			return Res;
		}

		public CALNENOSymbol.QuoteTickUpdateResult HandleCALNENOQuoteTickMessage(CALNENOQuoteTickMessage calnenoPushFeedQuoteMessage)
		{
			CALNENOSymbol.QuoteTickUpdateResult Res = CALNENOSymbol.QuoteTickUpdateResult.None;

			if(SymbolNo == calnenoPushFeedQuoteMessage.SymbolNo)
			{
				switch(calnenoPushFeedQuoteMessage.QuoteType)
				{
					case CALNENOQuoteTypes.Bezahlt:
					{
						this.TradeTrend = BuildTrend(LastTrade.Quote, calnenoPushFeedQuoteMessage.QuoteTick.Quote);
						this.LastTrade = calnenoPushFeedQuoteMessage.QuoteTick;
						this.Trades ++;
						Res =  CALNENOSymbol.QuoteTickUpdateResult.Trade;
					}
					break;
					case CALNENOQuoteTypes.Brief:
					{
						this.AskTrend = BuildTrend(LastAsk.Quote, calnenoPushFeedQuoteMessage.QuoteTick.Quote);
						this.LastAsk = calnenoPushFeedQuoteMessage.QuoteTick;
						Res =  CALNENOSymbol.QuoteTickUpdateResult.Ask;
					}
					break;
					case CALNENOQuoteTypes.Geld:
					{
						this.BidTrend = BuildTrend(LastBid.Quote, calnenoPushFeedQuoteMessage.QuoteTick.Quote);
						this.LastBid = calnenoPushFeedQuoteMessage.QuoteTick;
						Res =  CALNENOSymbol.QuoteTickUpdateResult.Bid;
					}
					break;
					case CALNENOQuoteTypes.Indikativ:
					{
						this.TradeTrend = BuildTrend(LastTrade.Quote, calnenoPushFeedQuoteMessage.QuoteTick.Quote);
						this.LastTrade = calnenoPushFeedQuoteMessage.QuoteTick;
						Res =  CALNENOSymbol.QuoteTickUpdateResult.Auction;
					}
					break;
					case CALNENOQuoteTypes.OpenInterest:
					{
						this.OpenInterest = (int)calnenoPushFeedQuoteMessage.QuoteTick.Volume;
						Res =  CALNENOSymbol.QuoteTickUpdateResult.OpenInterest;
					}
					break;
				}
			}

			if(UnderlyingSymbolNo == calnenoPushFeedQuoteMessage.SymbolNo)
			{
				switch(calnenoPushFeedQuoteMessage.QuoteType)
				{
					case CALNENOQuoteTypes.Bezahlt:
					{
						this.UnderlyingLastPrice = calnenoPushFeedQuoteMessage.QuoteTick.Quote;
						Res = CALNENOSymbol.QuoteTickUpdateResult.UnderlyingTrade;
					}
					break;
				}
			}

			return Res;
		}

		#endregion Internal Methods
	}


	public class CALNENOTreeFolder
	{
		public long					NodeId;
		public string				Name;
		public CALNENOUserObjectType	TreeType;
	}


	public class CALNENOTreeEntry
	{
		public long					Id;
		public CALNENOUserObjectType	TreeTypeId;
		public long					ItemId;
		public CALNENOTreeEntryType		ItemTypeId;
		public long					ParentId;
		public int					Position;
		public CALNENOTreeAttribute		Flags;
		public long					Tag;
	}


	public class CALNENOUserObject
	{
		public long					Id { get; set; }
		public string				Name { get; set; }
		public CALNENOUserObjectType	ObjectTypeId { get; set; }
		public long					Tag { get; set; }
		public byte[]				Data { get; set; }
	}

	public class CALNENOZertifikateSearchRecord
	{
		public byte		nZertifikateArt;
		public byte		nZertifikateTyp;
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

		public CALNENOZertifikateSearchRecord()
		{
			szBasisWPK = String.Empty;
			szUSABasisWPK = String.Empty;
		}
	}

	public class CALNENOUnderlyingAsset
	{
		public CALNENOUnderlyingAssetTypes UnderlyingAssetType { get; internal set; }
		public string BasisWPK { get; internal set; }
		public string BasisUSAWPK { get; internal set; }
		public int Land { get; internal set; }
		public int WPArt { get; internal set; }
        public System.Collections.Generic.List<long> Zertifikateart { get; internal set; }
		public string BasisName { get; internal set; }
		public ulong dwFlagsOSEmittenten { get; internal set; }
		public ulong dwFlagsZertifikateEmittenten { get; internal set; }
    }

	public class CALNENOUnderlyingAssetChartInfo
	{
		/// <summary>
		/// WPK des Underlying Assets
		/// </summary>
		public string UnderlyingWPK { get; internal set; }

		/// <summary>
		/// Chartdaten des Underlyings
		/// </summary>
		public CALNENOCandleList CandleChartData { get; internal set; }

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

		public CALNENOUnderlyingAssetChartInfo()
		{
			UnderlyingWPK = "";
			CandleChartData = new CALNENOCandleList();
			CurrencyValue = 1;
		}
		#endregion
    }

	public class CALNENOUserInfo
	{
		#region Variables

		internal WeakReference	_connection;
		
		bool	_UseEMail;
		bool	_UseSMS;
		string	_EMail;
		string	_Mobile;

		#endregion

		#region Properties

		public Dictionary<long, CALNENOExchange> Exchanges;
		public Dictionary<long, CALNENOCountry> Countries;
		public Dictionary<long, CALNENOIssuer> Issuers;
		public Dictionary<long, CALNENONewsSubscription > NewsSubscriptions;
		public Dictionary<long, CALNENOSecurityType> SecurityTypes;
		public Dictionary<long, CALNENOBranch> Branches;

		public Dictionary<long, CALNENOFondSegment> FondSegments;
		public Dictionary<long, CALNENOAssetManagementCompany> AssetManagementCompanies;
		public Dictionary<long, CALNENOAssetManagementField> AssetManagementFields;
        
		public Dictionary<long, CALNENONewsCategory> NewsCatetories;
		public CALNENOWatchListDict WatchLists;

		internal int SessionID { get; set; }

		public List<long> NewsAbos { get; internal set; }

		internal bool doUpdateEMailMobil()
		{
			if(( (_connection != null) && (_connection.IsAlive)))
			{
				CALNENOUserRequest Req = new CALNENOUserRequest((_connection.Target as CALNENOServerConnection).SessionId, (_connection.Target as CALNENOServerConnection)._servEndPoint);
				if(Req.UpdateEMailMobilNo(SessionID, EMail, Mobile, UseEMail, UseSMS) )
					return true;
			}
			return false;

		}

		public bool UseEMail
		{
			get { return _UseEMail; }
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

	public class CALNENOBatchSearchRequestInfo
	{
		public CALNENOSearchTypes	searchTyp;
		public string			searchText;
		public long				sectypeID;
		public long				exchangeID;
		public CALNENOSymbolList	searchResult;
		
	}

#endregion
}
