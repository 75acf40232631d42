/*
 * Depot request bound to a user number, which it passes to the base as the session id and also
 * keeps for itself. Its two private ReadData overloads each decode one record from the incoming
 * buffer into the ref argument: a currency entry, or a holding with master data, quotes,
 * fundamentals, stop and target state and position figures. Each returns false without touching
 * its argument when the buffer is empty. Fields are read strictly in wire order, so the sequence
 * of reads must not change.
 */
#region "Importanted NameSpaces"

using System.Net;

#endregion "Importanted NameSpaces"
// ReSharper disable CheckNamespace
// ReSharper restore CheckNamespace

namespace GarteTia
{
	internal class TPRDepotRequest : TPRRequest
	{
		
		int m_iUserNr;
		
		public string LastError { get; private set; }

		public TPRDepotRequest(int usernr, IPEndPoint servEndPoint)
			: base(usernr, servEndPoint)
		{
			this.m_iUserNr = usernr;

			// higher versions in use 
			VersionHigh = 6;
			VersionLow = 91;
		}


		private bool ReadData(ref TPRDEVISE devise)
		{
			if (DataIn.DataAvailable())
			{
				devise.Dev = this.DataIn.ReadString(TPRConstant.TPRPapertraderDevisenSize);
				devise.SymbolNo = this.DataIn.ReadInt32Compress();
				devise.DevKurs = this.DataIn.ReadFloat();

				return true;
			}
			return false;
		}

		private bool ReadData(ref TPRBrokerBestand bestand)
		{
			if (DataIn.DataAvailable())
			{
				int time;
				double kurs;
				long menge;

				//Datenbank Informationen
				bestand.EntryNr = this.DataIn.ReadInt64();
				bestand.SymbolNo = this.DataIn.ReadInt32Compress();
				bestand.WPArt = this.DataIn.ReadShort();
				bestand.BoerseNr = this.DataIn.ReadShort();

				//Volle DB-Informationen
				bestand.Symbol = this.DataIn.ReadString(TPRConstant.TPRPapertraderSymbolSize);
				bestand.WKN = this.DataIn.ReadString(TPRConstant.WPKSize);
				bestand.ISIN = this.DataIn.ReadString(TPRConstant.TPRPapertraderISINSize);
				bestand.FullSymbol = this.DataIn.ReadString(TPRConstant.TPRPapertraderFullSymbolSize);
				bestand.EDV = this.DataIn.ReadString(TPRConstant.EDVSize);
				bestand.UPC = this.DataIn.ReadByte();
				bestand.Name = this.DataIn.ReadString(TPRConstant.TPRPapertraderNameSize);
				bestand.Waehrung = this.DataIn.ReadString(TPRConstant.WaehrungSize);
				bestand.NKServer = this.DataIn.ReadByte();
				bestand.AktDatum = this.DataIn.ReadInt32();

				//Kurse
				byte[] _zKurse = new byte[TPRConstant.TPRPapertraderChartDataLength];
				// The quotes arrive as a fixed-length buffer and are copied byte by byte, so
				// bestand.Kurse must hold at least TPRPapertraderChartDataLength entries.
				this.DataIn.ReadChartData(ref _zKurse);
				for (int i = 0; i < TPRConstant.TPRPapertraderChartDataLength; i++)
				{
					bestand.Kurse[i] = _zKurse[i];
				}

				// The locals are zeroed before each of the three ReadTick calls, so each tick
				// starts from 0 rather than from the previous tick's values.
				time = 0;
				kurs = 0;
				menge = 0;
				this.DataIn.ReadTick(ref time, ref kurs, ref menge);

				bestand.BezahltZeit = time;
				bestand.BezahltKurs = kurs;
				bestand.BezahltVolume = menge;

				time = 0;
				kurs = 0;
				menge = 0;
				this.DataIn.ReadTick(ref time, ref kurs, ref menge);

				bestand.BriefZeit = time;
				bestand.BriefKurs = kurs;
				bestand.BriefVolume = menge;

				time = 0;
				kurs = 0;
				menge = 0;

				this.DataIn.ReadTick(ref time, ref kurs, ref menge);

				bestand.GeldZeit = time;
				bestand.GeldKurs = kurs;
				bestand.GeldVolume = menge;


				bestand.Volume = this.DataIn.ReadInt32();
				bestand.Open = this.DataIn.ReadFloat();
				bestand.Low = this.DataIn.ReadFloat();
				bestand.High = this.DataIn.ReadFloat();
				bestand.Prev = this.DataIn.ReadFloat();


				bestand.Handel = this.DataIn.ReadInt32Compress();


				//Fundamentaldaten
				bestand.OpenInterest = this.DataIn.ReadInt32Compress();
				bestand.Marktkapitalisierung = this.DataIn.ReadDouble();
				bestand.Laufzeit = this.DataIn.ReadInt32();
				bestand.Bezugsverh1 = this.DataIn.ReadFloat();
				bestand.Bezugsverh2 = this.DataIn.ReadFloat();
				bestand.Bezugspreis = this.DataIn.ReadFloat();

				bestand.OSArt = this.DataIn.ReadByte();

				bestand.EmittentKuerzel = this.DataIn.ReadInt32();
				bestand.BasisWPK = this.DataIn.ReadString(TPRConstant.WPKSize);
				bestand.BasisSymbolNo = this.DataIn.ReadInt32();
				bestand.BasisKurs = this.DataIn.ReadFloat();
				bestand.BasisWPArt = this.DataIn.ReadShort();

				bestand.LetzterBoerslicherHandelstag = this.DataIn.ReadInt32();

				float[] _EDGBewertungen = new float[5];
				for (int i = 0; i < 5; i++)
				{
					_EDGBewertungen[i] = this.DataIn.ReadFloat();
				}

				// EDGTopClass picks one of the five ratings read above: 3 selects element 2, and a
				// value of 0 or below gives -1; the lookup needs a value from 1 to 5.
				bestand.EDGTopClass = (short)this.DataIn.ReadFloat();
				if (bestand.EDGTopClass > 0)
				{
					bestand.EDGBewertung = (short)_EDGBewertungen[bestand.EDGTopClass - 1];
				}
				else
				{
					bestand.EDGBewertung = -1;
				}

				bestand.EDGBewertungsdatum = this.DataIn.ReadInt32Signed();

				bestand.KOLevel = this.DataIn.ReadFloat();

				bestand.ZFCap = this.DataIn.ReadFloat();
				bestand.ZFBonusLevel = this.DataIn.ReadFloat();

				bestand.ZFSicherheitslevel = this.DataIn.ReadFloat();
				bestand.ZFSicherheitslevelDatum = this.DataIn.ReadInt32();

				bestand.StopStatus = this.DataIn.ReadByte();
				bestand.Stop = this.DataIn.ReadFloat();

				bestand.ZielStatus = this.DataIn.ReadByte();
				bestand.Ziel = this.DataIn.ReadFloat();

				// This field is read only when the buffer still holds data.
				if (this.DataIn.DataAvailable())
				{
					bestand.SymbolInsertDatumServer = this.DataIn.ReadInt32Compress();
				}

				//nWertpapiere
				bestand.nStueck = this.DataIn.ReadFloatSigned();
				bestand.nEinstand = this.DataIn.ReadFloat();
				bestand.EinstDatum = this.DataIn.ReadInt32Compress();
				bestand.Zeit = this.DataIn.ReadInt32Compress();
				bestand.nEinstDev = this.DataIn.ReadFloat();
				bestand.nDevKurs = this.DataIn.ReadFloat();
				return true;
			}
			return false;
		}
	}
}
