using System;
using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    /// <summary>
    /// Klasse zum Laden von Katalogstrukturen 
    /// </summary>
    public class TPRCatalogLoader
    {
        /// <summary>
        /// GetCatalogStructure, GetCatalogContent and every Begin/GetNext wrapper below use this
        /// single request object.
        /// </summary>
        private readonly TPRCatalogRequest _request;

        #region Functionen

        private TPRCatalogRequest Request
        {
                get { return _request; }
        }


        /// <summary>
        /// Anfordern aller Katalogstrukturen
        /// </summary>
        public bool GetCatalogStructure(ref List<TPRCatalogEntry> CatStuct, ref Dictionary<Int64, TPRCatalogFolder> CatFolder, ref Dictionary<Int64, TPRCatalogItem> CatItems)
        {
            // The result reflects only the item phase. A failed structure or folder phase leaves
            // its collection untouched and does not change the result.
            bool rVal = false;
            // The three phases run in order: structure, folders, items. Each Begin is checked on
            // its own, so a failure skips only that phase.
            if (_request.BeginGetCatalogStructure() == true)
            {
                // Katalog-Struktur laden
                TPRCatalogEntry entry = _request.GetNextCatalogStructure();
                while (entry != null)
                {
                    // Entries are appended and the list is not cleared first, so repeated calls
                    // with the same list accumulate.
                    CatStuct.Add(entry);
                    entry = _request.GetNextCatalogStructure();
                }
            }

            if (_request.BeginGetCatalogFolder() == true)
            {   // Katalog-Ordner laden
                TPRCatalogFolder folder = _request.GetNextCatalogFolder();
                while (folder != null)
                {
                    // Dictionary.Add throws ArgumentException on a repeated folder Id, including
                    // Ids already in the dictionary passed in. That ends the load midway.
                    CatFolder.Add(folder.Id, folder);
                    folder = _request.GetNextCatalogFolder();
                }
            }

            if (_request.BeginGetCatalogItem() == true)
            {   // Katalog-Items (=Katalog-Inhalte) laden
                TPRCatalogItem item = _request.GetNextCatalogItem();
                while (item != null)
                {
                    // Items follow the same duplicate-key rule as folders: a repeated Id throws
                    // and stops the remaining items.
                    CatItems.Add(item.Id, item);
                    item = _request.GetNextCatalogItem();
                }
                rVal = true;
            }
            return rVal;

        }

        /// <summary>
        /// Anfordern aller Werte zu einem Katalog
        /// </summary>
        /// <param name="catalogID">Katalog ID</param>
        /// <returns>Symbolliste</returns>
        public TPRSymbolList GetCatalogContent(Int64 catalogID)
        {
            // The method always returns a list, never null. When the query cannot start the list
            // is empty, so a failed start looks the same as an empty catalog.
            TPRSymbolList symbolList = new TPRSymbolList();
            // Only the catalog id is passed here; exchange and security type are left to the
            // request.
            if (_request.BeginGetCatalogContent(catalogID) == true)
            {
                TPRSymbol symbol = _request.GetNextCatalogContent();
                while (symbol != null)
                {
                    symbolList.Add(symbol);
                    symbol = _request.GetNextCatalogContent();
                }
            }
            return symbolList;
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="servEndPoint">Server EndPoint</param>
        internal TPRCatalogLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRCatalogRequest(sessionId, servEndPoint);
        }
        #endregion

        #region Ueberladene Functionen

        /// <summary>
        /// Starten der Abfrage der Katalogstrukturen
        /// </summary>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>
        public bool BeginGetCatalogStructure()
        { 
            return Request.BeginGetCatalogStructure(); 
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Liste der Katalogstrukturen
        /// </summary>
        /// <param name="catalogEntry">Katalogstruktur</param>
        /// <returns>Katalogstruktur vorhanden?</returns>
        public bool GetNextCatalogStructure(out TPRCatalogEntry catalogEntry)
        {
            catalogEntry = Request.GetNextCatalogStructure();
            // The request's null end-of-list marker maps to false, so callers loop while this
            // returns true.
            return catalogEntry != null;
        }

        /// <summary>
        /// Starten der Abfrage der Katalogordner
        /// </summary>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>        
        public bool BeginGetCatalogFolder()
        {
            return Request.BeginGetCatalogFolder();
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Liste der Ordner
        /// </summary>
        /// <param name="catalogFolder">Katalogordner</param>
        /// <returns>Katalogordner vorhanden?</returns>
        public bool GetNextCatalogFolder(out TPRCatalogFolder catalogFolder)
        {
            catalogFolder = Request.GetNextCatalogFolder();
            return catalogFolder != null;
        }
        /// <summary>
        /// Starten der Abfrage der Katalothnhalte
        /// </summary>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>        
        public bool BeginGetCatalogItem()
        {
            return Request.BeginGetCatalogItem();
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Liste der Itemss
        /// </summary>
        /// <param name="catalogItem">Katalogitem</param>
        /// <returns>Katalogitems vorhanden?</returns>
        public bool GetNextCatalogItem(out TPRCatalogItem catalogItem)
        {
            catalogItem = Request.GetNextCatalogItem();
            return catalogItem != null;
        }

        /// <summary>
        /// Starten der Abfrage aller Werte zu einem Katalog
        /// </summary>
        /// <param name="catalogId">Katlaog ID</param>
        /// <param name="exchangeId">Exchange ID | -1 fuer alle Werte </param>
        /// <param name="securityTypeId">SecurityTypeID | -1 fuer alle Werte</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet</returns>
        internal bool BeginGetCatalogContent(Int64 catalogId, Int16 exchangeId = -1, Int16 securityTypeId = -1)
        {
            return Request.BeginGetCatalogContent(catalogId, exchangeId, securityTypeId);
        }

        /// <summary>
        /// Abfragen des naechsten Eintrags der Katalog-Liste mit allen Werten
        /// </summary>
        /// <returns>Symbol oder null</returns>
        internal TPRSymbol GetNextCatalogContent()
        {
            return Request.GetNextCatalogContent();
        }

        #endregion
    }
}
