using System;
using System.Net;

namespace GarteTia
{
    /// <summary>
    /// Catalog load in three phases read from one response: structure, then folders, then items.
    /// The two flags gate each later phase.
    /// </summary>
    internal class TPRCatalogRequest : TPRRequest
    {
        #region Variablen

        /// <summary>
        /// Fixed field widths in the stream. A changed size misaligns every following field.
        /// </summary>
        private const byte SIZE_FOLDER_NAME = 51;
        private const int SIZE_FOLDER_DESCRIPTION = 1024;
        private const byte SIZE_ITEM_NAME = 51;
        private const int SIZE_ITEM_DESCRIPTION = 1024;
        private const int SIZE_ITEM_TAG = 1024;

        private bool GroupStructureWasSuccessfull { get; set; }
        private bool CatalogueFolderWereSuccessfull { get; set; }

        #endregion
        #region Konstruktoren

        public TPRCatalogRequest(int sessionId, IPEndPoint servEndPoint)
            : base(sessionId, servEndPoint)
        {
        }
        #endregion

        #region Catalog-Structure laden

        /// <summary>
        /// Starten der Abfrage der Katalogstrukturen
        /// </summary>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>
        public bool BeginGetCatalogStructure()
        {
            // A SessionId of 0 makes the method return false without opening a request.
            if (SessionId == 0) return false;

            GroupStructureWasSuccessfull = false;
            CatalogueFolderWereSuccessfull = false;
            
            // Only this phase opens a request. Folders and items are read afterwards from the same
            // DataIn.
            OpenRequest(TPRRequests.Catalog, (int) TPRCatalogRequestCommands.TreeStructure, false);
            return true;
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Liste der Kataloge
        /// </summary>
        /// <returns>Katalog oder null</returns>
        public TPRCatalogEntry GetNextCatalogStructure()
        {
            TPRCatalogEntry catalogEntry = null;
            try
            {
                // Refills only when the buffer is empty. Null after the refill means end of list.
                if (!DataIn.DataAvailable())    // keine weiteren Daten vorhanden? dann Daten holen
                    ReadData();
                if (DataIn.DataAvailable())
                {
                    catalogEntry = new TPRCatalogEntry();
                    catalogEntry.Id = DataIn.ReadInt32();
                    catalogEntry.ParentId = DataIn.ReadInt32();
                    catalogEntry.EntryType = (TPRCatalogTreeEntryTypes) DataIn.ReadByte();
                    catalogEntry.Position = DataIn.ReadInt32();
                }
            }
            catch (Exception)
            {
                return null;
            }
            // Also set when the entry is null at end of list. Only an exception leaves the flag
            // false.
            GroupStructureWasSuccessfull = true;
            return catalogEntry;
        }

        #endregion

        #region Catalog-Ordner laden

        /// <summary>
        /// Starten der Abfrage der Katalogordner
        /// </summary>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>
        public bool BeginGetCatalogFolder()
        {
            // Starts nothing. It only checks that the structure was read without error, because
            // the folders follow in the same stream.
            if (SessionId == 0) return false;
            if (!GroupStructureWasSuccessfull) return false;
            return true;
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Liste der Ordner
        /// </summary>
        /// <returns>Katalogordner oder null</returns>
        public TPRCatalogFolder GetNextCatalogFolder()
        {
            TPRCatalogFolder catalogFolder = null;
            try
            {
                if (!DataIn.DataAvailable())    // keine weiteren Daten vorhanden? dann Daten holen
                    ReadData();
                if (DataIn.DataAvailable())
                {
                    catalogFolder = new TPRCatalogFolder();
                    catalogFolder.Id = DataIn.ReadInt32();
                    catalogFolder.Name = DataIn.ReadString(SIZE_FOLDER_NAME);
                    catalogFolder.Description = "";
                }
            }
            catch (Exception)
            {
                return null;
            }
            // Set even when the folder is null at end of list.
            CatalogueFolderWereSuccessfull = true;
            return catalogFolder;
        }

        #endregion

        #region Catalog-Items laden

        /// <summary>
        /// Starten der Abfrage der Katalothnhalte
        /// </summary>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>
        public bool BeginGetCatalogItem()
        {
            // Starts nothing. It requires both earlier phases to have read without error.
            if (SessionId == 0) return false;
            if (!GroupStructureWasSuccessfull) return false;
            if (!CatalogueFolderWereSuccessfull) return false;
            return true;
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Liste der Itemss
        /// </summary>
        /// <returns>Katalogitem oder null</returns>
        public TPRCatalogItem GetNextCatalogItem()
        {
            TPRCatalogItem catalogItem = null;
            try
            {
                if (!DataIn.DataAvailable())    // keine weiteren Daten vorhanden? dann Daten holen
                    ReadData();
                if (DataIn.DataAvailable())
                {
                    catalogItem = new TPRCatalogItem();
                    catalogItem.Id = DataIn.ReadShortUnsigned();
                    // The short name is read and discarded to keep the stream aligned. Name takes
                    // the second field.
                    DataIn.ReadString(SIZE_ITEM_NAME);  // KurzNamen lesen
                    catalogItem.Name = DataIn.ReadString(SIZE_ITEM_NAME);
                    catalogItem.Description = "";
                    catalogItem.Tag = "";
                }
            }
            catch(Exception)
            {
            }
            // Reset after every call, so folder and item phases refuse to start again until a new
            // structure read.
            GroupStructureWasSuccessfull = false;
            CatalogueFolderWereSuccessfull = false;
            return catalogItem;
        }

        #endregion

        #region Abfragen von Inhalten von Katalogen
    
        /// <summary>
        /// Starten der Abfrage aller Werte zu einem Katalog
        /// </summary>
        /// <param name="catalogId">Katlaog ID</param>
        /// <param name="exchangeId">Exchange ID | -1 fuer alle Werte </param>
        /// <param name="securityTypeId">SecurityTypeID | -1 fuer alle Werte</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        public bool BeginGetCatalogContent(Int64 catalogId, Int16 exchangeId = -1, Int16 securityTypeId = -1)
        {
            if (SessionId == 0) return false;
            try
            {
                OpenRequest(TPRRequests.Catalog, (int)TPRCatalogRequestCommands.GetCatalogContent, false);
                DataOut.WriteShort((Int16)catalogId);

                // 0 (kein Filter) wird als -1 übergeben
                // -1 (alles) wird als 0 übergeben
                // sonst den Wert übergeben
                if (exchangeId == -1)
                    DataOut.WriteShort(0);  // exchanges
                else if (exchangeId == 0)
                    DataOut.WriteShort(-1);  // exchanges
                else
                    DataOut.WriteShort(exchangeId);

                if (securityTypeId == -1)
                    DataOut.WriteShort(0);  // securityTypes
                else if (securityTypeId == 0)
                    DataOut.WriteShort(-1);  // securityTypes
                else
                    DataOut.WriteShort(securityTypeId);

                // Sends after all three fields are written. Any exception returns false.
                WriteData();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Katalog-Liste mit allen Werten
        /// </summary>
        /// <returns>Symbol oder null</returns>
        public TPRSymbol GetNextCatalogContent()
        {
            // No try/catch here, so exceptions from ReadData reach the caller.
            if (!DataIn.DataAvailable()) // keine weitern Daten vorhanden? dann Daten holen
                ReadData();
            if (DataIn.DataAvailable())
            {
                TPRSymbol symbol = new TPRSymbol();
                // A record that fails to parse yields null, the same result as end of data.
                if (!SymbolKursStreamHelper.LoadSymbol(symbol, DataIn))
                    symbol = null;
                return symbol;
            }
            return null;
        }
        #endregion
    }
}
