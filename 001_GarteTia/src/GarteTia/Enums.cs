/*
 * Enumerations that give names to the numeric codes of a client/server protocol: request
 * categories, per-category command codes, push-feed block and correction types, user-object types,
 * quote and search kinds, tree attributes and several client-side state values. Command codes
 * repeat across the command enums, for example 0x03 is SubscribeSymbol, LoadIntradayTickChart,
 * UpdateTreeEntry, AddList and TreeStructure, so a command number only has meaning together with
 * the enum it belongs to. Several enums give two names to one value, so converting such a value
 * back to a name can yield either name.
 */
using System;
using System.Collections.Generic;

namespace GarteTia
{
	/// <summary>
	/// Byte-backed, so each code fits in one byte. The members are not in numeric order, and
	/// ServerCommand is decimal 100 (0x64), not hex.
	/// </summary>
	public enum TPRRequests : byte{
		PushConnect = 0x00,
		User = 0x01,
		WPSuche = 0x02,
		OSSearch = 0x04,
		Chart = 0x09,
		WatchListen = 0x05,
		Watch = 0x07,
		Depot = 0x08,
		News = 0x0a,
		Continue = 0x0d,
		Limit = 0x16,
		Broker = 0x1A,
		TreeStruct = 0x33,
		TreeFolder = 0x34,
		UserObjects = 0x35,
		SymbolListContent = 0x36,
		Catalog = 0x03,
		ServerCommand = 100
	}

	/// <summary>
	/// The numbering starts at 0x03, and UpdateList (0x07) comes after DeleteList (0x05); no member
	/// has 0x06.
	/// </summary>
	internal enum TPRListenRequestCommands{
		AddList = 0x03,
		RenameList = 0x04,
		UpdateList = 0x07,
		DeleteList = 0x05
	}

	internal enum TPRDepotRequestCommands{
		CMInitialFill_VDepot = 0x1e
	}

	internal enum TPRBrokerRequestCommands{
		CMInitialFill_Offen = 0x16,
		CMInitialFill_Historisch = 0x15
	}

	internal enum TPRUserRequestCommands
	{
		SubscribeSymbol = 0x03,
		ChangeEMailMobil = 0x04,

		SubscribeSymbolList = 0x07,

		/// <summary>
		/// Login (0x78) and PreLogin (0x2b) are far apart, so nothing here can be inferred from
		/// their order.
		/// </summary>
		Login = 0x78,
		PreLogin = 0x2b,
		Logout = 0x0f,

		LoadUserLists = 0x14,
		LoadSystemLists = 0x7d,

		UnsubscribeSymbols = 0x7a,
		UnsubscribeAllSymbols = 0x7b,

		/// <summary>
		/// Decimal 124 is 0x7c, which lies between UnsubscribeAllSymbols (0x7b) and GetPapertraders
		/// (0x7e).
		/// </summary>
		GetUserInfo = 124, // new with JSON

		GetPapertraders = 0x7e,
		GetOrderlists = 0x7f
	}

	internal enum TPRChartRequestCommands
	{
		LoadIntradayTickChart = 0x03,
		LoadEoDChartBulk = 0x04,
		LoadOSBasisChartDaten = 0x05, //ChartInit request
		LoadEoDChart = 0x06,
		LoadPeriodenChartBulk = 0x39,
		LoadIntradayChartBulk = 0x2e,
		LoadOSBasisChartDatenBulk = 0x58,
		LoadPeriodenChart = 0x18,
		LoadPeriodenChartDelta = 0x16,
		LoadMarketDepth = 0x08
	}
	public enum TPRTreeStructRequestCommands{
		LoadTree = 0x01,
		AddTreeEntry = 0x02,
		UpdateTreeEntry = 0x03,
		DeleteTreeEntry = 0x04
	}

	public enum TPRTreeNodeRequestCommands{
		LoadNodes = 0x01,
		AddTreeNode = 0x02,
		UpdateTreeNode = 0x03,
		DeleteTreeNode = 0x04
	}
	internal enum TPRLimitRequestCommands{
		LoadAll = 0x00,
		Load4Symbol = 0x08,
		Add = 0x05,
		Delete = 0x06,
		Update = 0x0b
	}
	internal enum TPRUserObjectsRequestCommands{
		LoadObjects = 0x01,
		AddObjects = 0x02,
		UpdateObjects = 0x03,
		DeleteObjects = 0x04,
		LoadFullObjects = 0x05,
		LoadSingleObject = 0x06,
		AddObjectAndTree = 0x07,
		RenameObject = 0x08,
		UpdateObjectTag = 0x09,
		LoadObjectsWithTag = 0x0a,	// Wurde für TickReplay gebraucht (nur im TaiPan-Client vorhanden!)
		LoadFullObjectsWithTag = 0x0b,
		AddObjectAndTreeBulk = 0xc,
	}
	internal enum TPRNewsRequestCommands{
		LoadHeadlines = 0x65,
		GetNewsStory = 0x06,
		LoadHeadlinesByIdList = 0x64
	}

	/// <summary>
	/// These are the type codes of push blocks. TPRPushFeedMessageTypes further down uses separate,
	/// implicit 0-based numbering, so its values cannot be cast straight to or from this enum.
	/// </summary>
	public enum TPRPushBlockType
	{
		Last = 0x00,
		Ask = 0x01,
		Bid = 0x02,
		Auktion = 0x03,
		BestAsk = 0x04,
		BestBid = 0x05,
		Messages = 0x06,
		News = 0x07,
		LimitUpdate = 0x08,
		LimitTrigger = 0x09,
		Ping = 0x0a,
		SymbolUpdate = 0x0b,
		Korrektur = 0x0c,
		Reconnect = 0x0d,
		OpenInterest = 0x0e,
	}
	/// <summary>
	/// Byte-backed correction codes starting at 0x04. TPRQuoteCorrectionTypes uses its own
	/// numbering from 0, so Open is 0x0a here but 0 there.
	/// </summary>
	public enum TPRPushCorrectionType : byte
	{
		UPC = 0x04,
		Open = 0x0a,
		High = 0x0b,
		Low = 0x0c,
		Volume = 0x0d,
		Symbol = 0x0e
	}
	/// <summary>
	/// TPRObjectTypeInvalid and TPRObjectTypeNone are both 0. The fixed types run from 0x3E9 (1001)
	/// to 0x3F7 (1015), and the MAC range spans 0x4E20 to 0x9C3F (20000 to 39999).
	/// </summary>
	public enum TPRUserObjectType
	{
		TPRObjectTypeInvalid = 0,
		TPRObjectTypeNone = 0,
		TPRBrokerResentList = 0x3E9,
		TPRFilterFolge = 0x3EA,
		TPRChartLayout = 0x3EB,
		TPRDrawingFiles = 0x3EC,
		TPRLayoutFiles = 0x3ED,
		TPRSignalFiles = 0x3EE,
		TPRSignale = 0x3EF,      
		TPRcfgFiles = 0x3F0,     
		TPRListenSpalte = 0x3F1, 
		TPRListenLayout = 0x3F2, 
		TPRBrokerWKNSymNrList = 0x3F3, //legacy, WKN Nr, WKN Entry List, w/o UserData - jetzt via Brokermechanimsus
		IBBrokerIndividualMapping = 0x3F4,  //Individuelles Broker Mapping für IB im NETTraderdirectory, Getrennt nach Broker
		TPRFilterResult = 0x3F5,
		TPRStartLayout = 0x3F6, //InternetExploder-Startseite
		TPRUserConfigBackup = 0x3F7, //Client-Config/Files

		MAC_Start = 0x4E20,
		MAC_ListenSpalte = 0x4E2A,
		MAC_Ende = 0x9C3F,
		/// <summary>
		/// MAC_ObjectTypeGlobalOffset is 0xF4240, which is 1,000,000. The Global types that follow
		/// start at 0x186A1, which is 100001.
		/// </summary>
		MAC_ObjectTypeGlobalOffset = 0xF4240,

		GlobalTPRFilterFolge = 0x186A1,
		GlobalTPRChartLayout = 0x186A2,
		GlobalTPRSignale = 0x186A3,
		GlobalTPRListenSpalten = 0x186A4,
		GlobalTPRListenLayout = 0x186A5,
		GlobalTPRStartLayout = 0x186AE,
		/// <summary>
		/// A single bit, bit 28. It lies above every other value in this enum, the largest of which
		/// is 0xF4240, so OR-ing it onto any listed type leaves that type's low bits unchanged.
		/// </summary>
		ObjectTypeFolderBit = 0x10000000,
	}
	/// <summary>
	/// Byte-backed. The German and English names are pairs of aliases: Bezahlt/Last are 0,
	/// Brief/Ask are 1, Geld/Bid are 2, and Indikativ/Auction are 3.
	/// </summary>
	public enum TPRQuoteTypes : byte{
		Bezahlt = 0x00,
		Last = 0x00,
		Brief = 0x01,
		Ask = 0x01,
		Geld = 0x02,
		Bid = 0x02,
		Indikativ = 0x03,
		Auction = 0x03,
		OpenInterest = 0x04
	};

    /// <summary>
    /// Used to determine the status of the push connect connection to the server backend
    /// </summary>
	public enum TPRPushFeedOnlineStatusTypes
    {
        Online = 0,
        Offline = 1,
        Offline_AutoReconnect_Pending = 2,
        OnBackup = 3,
        Connecting = 4
    };

	public enum TPRQuoteCorrectionTypes
    {
		Open = 0,
		High = 1,
		Low = 2,
		Close = 3,
		Volume = 4
    };

	/// <summary>
	/// The members have implicit values: UNDEFINED is 0 and KONTOINFO is 5.
	/// </summary>
	public enum TPRTypeOfOrderliste
    {
		/// <summary>
		/// Der Orderlisten-Typ ist nicht definiert.
		/// </summary>
		TYPE_OF_ORDERLISTE_UNDEFINED,
		/// <summary>
		/// Der Orderlisten-Typ ist die Liste, die alle aktiven Positionen auf dem Depot enthaelt.
		/// </summary>
		TYPE_OF_ORDERLISTE_BESTANDSLISTE,
		/// <summary>
		/// Der Orderlisten-Typ ist die Liste, die alle geschlossenen Positionen auf dem Depot enthaelt.
		/// </summary>
		TYPE_OF_ORDERLISTE_HISTORISCHELISTE,       
		/// <summary>
		/// Der Orderlisten-Typ ist die Liste, die alle offenen Orders auf dem Depot enthaelt.
		/// </summary>
		TYPE_OF_ORDERLISTE_OFFENEORDERLISTE,       
		/// <summary>
		/// Der Orderlisten-Typ ist die Liste, die alle offenen Limits auf dem Depot enthaelt.
		/// </summary>
		TYPE_OF_ORDERLISTE_INTERESSENLISTE,        
		/// <summary>
		/// Der Orderlisten-Typ ist die Liste, die alle Informationen ueber das Kontoverhaeltnis enthaelt.
		/// </summary>
		TYPE_OF_ORDERLISTE_KONTOINFO
	}

    public enum TPRPushFeedMessageTypes
    {
        Quote,
        MarketDepth,
        News,
        SymbolUpdate,
        Message,
        LimitUpdate,
        LimitTrigger,
        Reconnect,
        Correction,
        Ping,
        Info,
        ConnectionStatus
    };

	/// <summary>
	/// Nothing is 0, Kauf is 1 and Verkauf is 2.
	/// </summary>
	public enum TPRLimitOrderAktion
    {
        Nothing = 0,
		Kauf,
		Verkauf
    };

	public enum TPRAlertTypes
    {
		StaticStop = 0,
		DynamicStop,
		StaticTarget,
		DynamicTarget,
		DynamicStopPercent,
		DynamicTargetPercent,
		GuardingLine
    };

	/// <summary>
	/// Symbol_ISIN_Name and Default are both 0. Derivates and DayVolumenGroesser0 are decimal 35
	/// (0x23) and 37 (0x25), while the other members are written in hex.
	/// </summary>
	public enum TPRSearchTypes : byte{
		Symbol_ISIN_Name = 0x00,
		Default = 0x00,
		Symbol = 0x01,
		Name = 0x02,
		TaiPanEODDBID = 0x03,
		ISIN = 0x04,
		EDV = 0x05,
		SymbolNo = 0x06,
		LimitSymbolen = 0x07,
		MMQuoteId = 0x08,
		QuickSuggestion = 0x09,
		Symbol_Equal = 0x0b,
		SucheSymbolKuerzel = 0x0f,
		NumericNumber = 0x10,
		Instrument = 0x11,
		Derivates = 35,
		DayVolumenGroesser0 = 37
	}
	enum _TPRSearchTypes
	{
		Undefined = 0x00,
		Normal = 0x01,
		Optionsschein = 0x02,
		Zertifikat = 0x03,
		Option = 0x04,
		AktienAnleihe = 0x05,
		Anleihe = 0x06
	}

    public enum TimespanTypes
    {
        Latest,
        Days,
        Months,
        Years,
        All
    }

    public enum TPRWarrtentType
    {
        Call,
        Put
    }

    [Flags]
    public enum TPRExchangeTypes
    {
        Undefined = 0,
        Normal = 1,
        DepositReceipts = 2,
        StockPurchaseWarrents = 3,
        Options = 4
    }

    public enum TPRUnderlyingAssetTypes
    {
        Derivates,
        Eurex,
        Euronext
    }

	/// <summary>
	/// Root is -1, so Folder and Item take the implicit values 0 and 1.
	/// </summary>
	public enum TPRTreeEntryType
	{
		Root = -1,
		Folder,
		Item
	}

	internal enum TPRCatalogRequestCommands
	{
		TreeStructure = 0x003,
		GetCatalogContent = 0x00a
	}

    /// <summary>
    /// Byte-backed. Folder is 0 and Item takes the implicit value 1.
    /// </summary>
    public enum TPRCatalogTreeEntryTypes : byte
    {
		Folder = 0,
		Item
    }

    /// <summary>
    /// ReadOnly, NoMove, NoDrop and Sealed are single bits. System combines all four into 0x0F. The
    /// two Hidden bits, 0x100 and 0x01000000, lie outside that mask, so System does not include
    /// them.
    /// </summary>
    public enum TPRTreeAttribute : uint
    {
        NothingProhibited = 0x00,
        ReadOnly = 0x01,
        NoMove = 0x02,
        NoDrop = 0x04,
        Sealed = 0x08,
        System = (ReadOnly | NoMove | NoDrop | Sealed),
        TreeStructAttrHidden4User = 0x00000100,
        TreeStructAttrHidden4UserTreeOnly = 0x01000000,
    };
}
