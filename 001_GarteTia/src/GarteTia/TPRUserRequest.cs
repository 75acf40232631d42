using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GarteTia
{
    /// <summary>
    /// Klassen zum Verwalten der Internetanfragen
    /// </summary>
    internal class TPRUserRequest : TPRRequest
    {
        #region Felder
        /// <summary>
        /// DeveloperID
        /// </summary>
        private string DeveloperID;
        #endregion

        #region Perperties
        /// <summary>
        /// Sent with both the pre-login and the login request. Defaults to German.
        /// </summary>
        public int LanguageId = (int)TPRClientLanguages.German;
        #endregion
 
        #region TPRRequestPublic Member
        /// <summary>
        /// Konstructor bei noch nicht existierender Session
        /// </summary>
        public TPRUserRequest(IPEndPoint servEndPoint, string aDeveloperID) :
            base(servEndPoint)
        {
            // Only this constructor sets DeveloperID. With the session constructor it stays null,
            // and the version string then ends with an empty field after the last semicolon.
            DeveloperID = aDeveloperID;
        }
        /// <summary>
        /// Konstruktor mit bestehender Session
        /// </summary>
        /// <param name="sessionId">Sessioncookie</param>
        public TPRUserRequest(int sessionId, IPEndPoint servEndPoint) :
            base(servEndPoint)
        {
            // The session id is assigned here rather than passed to the base constructor that
            // takes one.
            SessionId = sessionId;
        }

        /// <summary>
        /// Erzeugt einen String mit der CleintVersion in der Form a.b.c.d
        /// </summary>
        /// <returns>Versions String a.b.c.d</returns>
        private string BuildLoginVersionInfo()
        {
            string versionInfo = Assembly.GetExecutingAssembly().GetName().Version.ToString() + ";" + (int)TPRClientID.Common + ";NULL";
            return versionInfo + ";" + DeveloperID;
        }

        /// <summary>
        /// Hollt Verbindungsdaten vom Server
        /// </summary>
        /// <param name="connectionClientInfo">ClientInfo Struktur die gefüllt werden soll</param>
        /// <returns>TRUE - Erfolgreiche Anfrage / FALSE - keine Verbindungs bzw. ungültige Daten</returns>
        public bool GetConnectionClientInfo(ref TPRConnectionClientInfo connectionClientInfo)
        {
            bool retVal;

            try
            {
                // 6 bytes command+length

                // +4 bytes Sessioncookie
                // +250 bytes Appinfo (w.x.y.z; ClientID; Status String)
                // +4 Language (DWORD)
                // Header + payload length: 264
                retVal = this.OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.PreLogin, this.Connected);
                // Nothing has been written yet at this point, so the caller only gets false.
                if (retVal == false)
                    return false;

                // Version nr., etc.
                this.DataOut.WriteString(BuildLoginVersionInfo());

                // Requested Data
                this.DataOut.WriteInt32(LanguageId);

                this.WriteData();

                // Daten vom Server holen
                if (this.ReadData() != false)
                {
                    // Daten auslesen
                    try
                    {
                        // The reply is one packet. Fields are read in server order with the given
                        // maximum lengths (2000 for the info text, 256 for each link and label),
                        // and any short packet makes the whole call return false.
                        connectionClientInfo.InfoText = this.DataIn.ReadString(2000);
                        connectionClientInfo.bUpdateAvailable = this.DataIn.ReadBool();
                        connectionClientInfo.bForceUpdate = this.DataIn.ReadBool();
                        connectionClientInfo.StoreLink = this.DataIn.ReadString(256);
                        connectionClientInfo.InfoLink = this.DataIn.ReadString(256);
                        connectionClientInfo.InfoLinkLabel = this.DataIn.ReadString(256);
                        connectionClientInfo.InfoIcon = this.DataIn.ReadInt32();

                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Meldet den User am Server an
        /// </summary>
        /// <param name="kennung">Kennung des Users</param>
        /// <param name="kennwort">Kennwort des Users</param>
        /// <param name="serverDate">Datum des Servers</param>
        /// <returns>SessionId bei Erfolg / negativer Fehlercode</returns>
        public int Login(string kennung, string kennwort, ref DateTime serverDate)
        {
            // Return convention: a positive value is the session id. -20 means the connection
            // failed or the server reported an error; -21 means local hashing or reading failed.
            int result = -21;
            // Cleared first so that a failed login never leaves an older session id in place.
            SessionId = 0;
            string passwordHash = kennwort;

            try
            {
                // Kennwort als Hash übertragen
                try
                {
                    // The password is upper-cased before hashing, so it is case-insensitive. The
                    // 16-byte MD5 digest becomes 32 hex characters, also upper-cased, and only
                    // this string is sent.
                    byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(kennwort.ToUpper()));
                    StringBuilder hashBuilder = new StringBuilder();
                    for (int i = 0; i < hash.Length; i++)
                    {
                        hashBuilder.Append(hash[i].ToString("x2"));
                    }
                    passwordHash = hashBuilder.ToString().ToUpper();
                }
                catch (Exception)
                {
                    // ohne Hash wird kein Kennwort gesendet
                    Status = "Login fehlgeschlagen. Das Kennwort konnte nicht verschlüsselt werden.";
                    return -21;
                }

                if (!OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.Login, this.Connected))
                {
                    Status = "Login fehlgeschlagen. Es konnte keine Verbindung zum Server hergestellt werden.";
                    return -20;
                }

                // The field order must match the server: user id, hash, a third string left empty,
                // version info, language.
                DataOut.WriteString(kennung);
                DataOut.WriteString(passwordHash);
                DataOut.WriteString("");
                DataOut.WriteString(BuildLoginVersionInfo());
                DataOut.WriteInt32(LanguageId);
                WriteData();

                // A positive first reply is followed by a packet that carries the session id
                // again, and that packet's value is the one kept.
                result = ReadInt32();
                if (result > 0)
                {
                    SessionId = result;
                    try
                    {
                        ReadData();
                        SessionId = DataIn.ReadInt32();
                        serverDate = TPRLPDateTimeConverter.LPDate2DateTime(DataIn.ReadInt32());
                        // The two strings and two shorts are read only to consume the rest of the
                        // login packet.
                        DataIn.ReadString(TPRConstant.SearchMaxTextLength);
                        DataIn.ReadString(TPRConstant.SearchMaxTextLength);
                        DataIn.ReadShort();
                        DataIn.ReadShort();
                        return SessionId;
                    }
                    catch (Exception)
                    {
                        return -21;
                    }
                }

                // On a non-positive result two booleans follow and are discarded. For -20 a
                // further packet carries the message that ends up in Status.
                ReadBool();
                ReadBool();

                // Fehlermeldung vom Server
                if (result == -20)
                {
                    ReadData();
                    Status = DataIn.ReadString(TPRConstant.TPRLoginMsgLen);
                }
            }
            catch (Exception)
            {
                Status = "Login fehlgeschlagen. Internet Fehler 33.";
                result = -21;
            }

            return result;
        }

        /// <summary>
        /// Meldet den User vom Server ab
        /// </summary>
        public void Logout()
        {
            // The server answers with a session id, which replaces the current one.
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.Logout, false);
            ReadData();
            SessionId = DataIn.ReadInt32();
        }

        /// <summary>
        /// Hollt Userinfos
        /// </summary>
        public TPRUserInfo GetUserInfo()
        {
            bool retVal;

            // 6 bytes header

            // +4 bytes session cookie
            retVal = OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.GetUserInfo, false);

            if (retVal == false)
                return null;

            TPRUserInfo userInfo = new TPRUserInfo();

            try
            {
                // Only the first reply packet is parsed here. The system lists and user lists are
                // fetched afterwards with their own requests.
                this.ReadData();

                userInfo.EMail = DataIn.ReadString(TPRConstant.ObjectNameSize);
                userInfo.Mobile = DataIn.ReadString(TPRConstant.ObjectNameSize);


                // The three 32-bit values are read only to move past them.
                for (int i = 0; i < 3; i++)
                {
                    // -> Abos
                    UInt32 flags = DataIn.ReadUInt32();
                }

                // Each set bit of the subscription mask becomes one number in NewsAbos.
                UInt64 Subscriptions = DataIn.ReadUInt64();
                userInfo.NewsAbos = new List<long>();
                BitFieldConverter.FillListFromBitNumbers(userInfo.NewsAbos, Subscriptions, 0L);

                UInt32 branch_flags;
                UInt32 country_flags;
                UInt32 issuer_flags;
                UInt32 newsCategory_flags;

                // These four flag words are read to keep the position in the packet; they are not
                // stored.
                branch_flags = DataIn.ReadUInt32();
                country_flags = DataIn.ReadUInt32();
                issuer_flags = DataIn.ReadUInt32();
                newsCategory_flags = DataIn.ReadUInt32();

                userInfo.UseEMail = DataIn.ReadBool();
                userInfo.UseSMS = DataIn.ReadBool();

                // If either list load fails, the whole result is discarded, so the caller gets
                // null rather than a partial user info.
                if (!LoadSystemLists(out userInfo.Exchanges, out userInfo.Countries, out userInfo.Issuers, out userInfo.NewsSubscriptions,
                    out userInfo.SecurityTypes, out userInfo.Branches, out userInfo.FondSegments, out userInfo.AssetManagementCompanies,
                    out userInfo.AssetManagementFields, out userInfo.NewsCatetories)
                    || !LoadUserLists(out userInfo.WatchLists))
                    userInfo = null;

            }
            catch (Exception)
            {
                userInfo = null;
            }

            return userInfo;
        }


        /// <summary>
        /// Aktualisiert die User-Watchlists
        /// </summary>
        /// <param name="userlists">UserList Directory ref</param>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        internal bool LoadUserLists(out TPRWatchListDict userlists)
        {
            // 6 bytes header

            // +4 bytes Session cookie
            // +160 bytes Payload (80 * 2 bytes)

            // In Total: 170

            // Diesen request darf es nur 1 mal geben bevor ein ReadData() erfolgt ist
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.LoadUserLists, false);

            try
            {
                // Each ReadData call yields one packet and returns false at the end of a block.
                // The watchlists form the first block, and one packet may hold several records.
                userlists = new TPRWatchListDict();

                // Nachdem diese Anfrage die einzige in diesem Request ist: So
                // lange wie möglich auslesen bis ein EOD bzw. undefiniertes Kommando
                // eintrifft.
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRWatchList watchlist = new TPRWatchList();
                        watchlist.Id = DataIn.ReadInt32Compress();
                        watchlist.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);
                        watchlist.Flags = DataIn.ReadUInt32();
                        watchlist.KatalogID = DataIn.ReadInt32();

                        // A duplicate id makes Add throw, which lands in the catch and returns
                        // false with userlists set to null.
                        userlists.Add(watchlist.Id, watchlist);
                    }


                }

                // ZUSÄTZLICH WERDEN BIS ZU 3 Watchlist DELTAS gesendet

                // ausschließen !!                
                while (ReadData())
                    { }

                // Each of these loops drains and discards one block, three in total, matching the
                // up to three delta blocks noted above.
                while (ReadData())
                    { }

                while (ReadData())
                    { }

            }
            catch (System.Exception)
            {
                userlists = null;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Lädt die Systemlisten (Wertpapiertypen, Länder, Börsen, Emittenten, News, Branchen, Fonds)
        /// </summary>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool LoadSystemLists(out Dictionary<long, TPRExchange> exchanges, out Dictionary<long, TPRCountry> countries, out Dictionary<long, TPRIssuer> issuers,
            out Dictionary<long, TPRNewsSubscription> newsSubscriptions, out Dictionary<long, TPRSecurityType> securityTypes, out Dictionary<long, TPRBranch> branches,
            out Dictionary<long, TPRFondSegment> fondSegments, out Dictionary<long, TPRAssetManagementCompany> assetManagementCompanies,
            out Dictionary<long, TPRAssetManagementField> anlagegebiete, out Dictionary<long, TPRNewsCategory> newsCatetories)
        {
            // One request, many blocks, strictly in this order: security types, countries,
            // exchanges, issuers, news subscriptions, news categories, one skipped block, two
            // alphabets, version info, fund list, branches, fund segments, asset management
            // companies and fields. Each while (ReadData()) loop consumes exactly one block, so
            // reordering or removing a loop shifts every later list.
            try
            {
                // Diesen request darf es nur 1 mal geben bevor ein ReadData() erfolgt ist
                OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.LoadSystemLists, false);

                #region Securitytypes

                securityTypes = new Dictionary<long, TPRSecurityType>();

                // Securitytypes auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRSecurityType securitytype = new TPRSecurityType();
                        securitytype.Id = DataIn.ReadShort();
                        securitytype.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);


                        // Add to list
                        securityTypes.Add(securitytype.Id, securitytype);

                    } /* while */
                } /* while */

                #endregion

                #region countries

                // Most lists are pre-seeded with an entry for id 0. A server record with a
                // repeated id, including 0, makes Add throw and fails the whole load with every
                // list set to null.
                countries = new Dictionary<long, TPRCountry>();
                // add empty
                countries.Add(0L, new TPRCountry { Id = 0L, Name = "" });

                // Countries auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRCountry country = new TPRCountry();
                        country.Id = DataIn.ReadShort();
                        country.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);


                        // Add to list
                        countries.Add(country.Id, country);

                    } /* while */
                } /* while */

                #endregion

                #region exchanges

                exchanges = new Dictionary<long, TPRExchange>();
                // Exchanges auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRExchange exchange = new TPRExchange();
                        exchange.Id = DataIn.ReadShort();

                        // Get exchange name
                        string name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        // Get exchange acronym from name
                        int spacePos = name.IndexOf(' ');
                        // Example: "AB   Some Name" gives Contraction "AB" and Name "Some Name",
                        // with all spaces in between skipped. A name with a space but nothing
                        // after it, such as "AB ", sets neither property.
                        if (spacePos >= 0)
                        {
                            // increment space search
                            while (spacePos < name.Length && name[spacePos] == ' ') spacePos++;

                            if (spacePos < name.Length)
                            {
                                // set name and acronym
                                exchange.Contraction = name.Substring(0, name.IndexOf(' '));
                                exchange.Name = name.Substring(spacePos);

                            }

                        }
                        else
                        {
                            // no exchange acronym available => set name and empty acronym
                            exchange.Name = name;
                            exchange.Contraction = "";
                        }

                        // Read after the name handling in every branch, so the derivatives flag
                        // stays aligned.
                        exchange.Derivate = DataIn.ReadBool();

                        // Add to list
                        exchanges.Add(exchange.Id, exchange);

                    } /* while */
                } /* while */

                #endregion

                #region issuers

                issuers = new Dictionary<long, TPRIssuer>();

                // add 'empty'
                issuers.Add(
                    0L,
                    new TPRIssuer { Id = 0L, Name = "" });


                // Issuers auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRIssuer issuer = new TPRIssuer();
                        // Issuer ids are compressed ints, unlike the short ids of the earlier
                        // lists.
                        issuer.Id = DataIn.ReadInt32Compress();
                        issuer.Flags = DataIn.ReadUInt64();
                        issuer.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        // Add to list
                        issuers.Add(issuer.Id, issuer);

                    } /* while */

                    // add 'all' if not yet available
                    if (!issuers.ContainsKey(0L))
                        issuers.Add(0L, TPRIssuer.All);
                } /* while */

                #endregion

                #region news subscriptions

                newsSubscriptions = new Dictionary<long, TPRNewsSubscription>();

                // add 'empty'
                newsSubscriptions.Add(
                    0L,
                    new TPRNewsSubscription { Id = 0L, Name = "" });

                // Newsgroups auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRNewsSubscription subscription = new TPRNewsSubscription();

                        subscription.Flags = DataIn.ReadUInt64();
                        List<long> numberList = new List<long>();
                        // Example: flags 0x6 has two bits set and keeps 6 as its id, while a
                        // single-bit value gets the bit number FillListFromBitNumbers yields. Two
                        // records that map to the same id make Add throw and fail the whole load.
                        BitFieldConverter.FillListFromBitNumbers(numberList, subscription.Flags, 0L);

                        // check for single bit flags
                        if (numberList.Count == 1)
                            subscription.Id = numberList[0];
                        else
                            // use flags as id if multiple bits set
                            subscription.Id = (long)subscription.Flags;

                        subscription.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        // Add to list
                        newsSubscriptions.Add(subscription.Id, subscription);

                    } /* while */
                } /* while */

                #endregion

                #region news categories

                newsCatetories = new Dictionary<long, TPRNewsCategory>();

                // add 'empty'
                newsCatetories.Add(
                    0L,
                    new TPRNewsCategory { Id = 0L, Name = "", Flags = 0});

                // Newsgroups auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRNewsCategory newsCategory = new TPRNewsCategory();

                        newsCategory.Flags = DataIn.ReadUInt64();
                        List<long> numberList = new List<long>();
                        BitFieldConverter.FillListFromBitNumbers(numberList, newsCategory.Flags, 0L);

                        // check for single bit flags
                        if (numberList.Count == 1)
                            newsCategory.Id = numberList[0];
                        else
                            // use flags as id if multiple bits set
                            newsCategory.Id = (long)newsCategory.Flags;

                        newsCategory.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        // Add to list
                        newsCatetories.Add(newsCategory.Id, newsCategory);

                    } /* while */
                } /* while */

                // skip next block
                do { } while (ReadData());

                #endregion

                #region TPR derivatives alphabet

                // TPRDerivateAlphabet auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        DataIn.ReadInt32Compress();
                        DataIn.ReadString(TPRConstant.ObjectNameSize);

                    } /* while */
                }

                #endregion

                #region ayers derivatives alphabet

                // AyersDerivateAlphabet auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        DataIn.ReadInt32Compress();
                        DataIn.ReadString(TPRConstant.ObjectNameSize);

                    } /* while */
                }

                #endregion

                #region anlagenportal version info

                // Send by server when fund request supported
                if (ReadData())
                {
                    // The version fields are consumed but not kept. This block is only present
                    // when the server supports fund requests.
                    DataIn.ReadInt32(); // major
                    DataIn.ReadInt32(); // minor
                    DataIn.ReadString(512); // string
                }

                // skip fund list
                ReadData();

                #endregion

                #region branches

                branches = new Dictionary<long, TPRBranch>();

                // add 'empty'
                branches.Add(
                    0L,
                    new TPRBranch { Id = 0L, Name = "" });

                // Branches auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRBranch branch = new TPRBranch();
                        branch.Id = DataIn.ReadInt32Compress();
                        branch.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        // Add to list
                        branches.Add(branch.Id, branch);

                    } /* while */
                } /* while */

                #endregion

                #region fond segments

                fondSegments = new Dictionary<long, TPRFondSegment>();

                // add 'empty'
                fondSegments.Add(
                    0L,
                    new TPRFondSegment { Id = 0L, Name = "" });

                // FondSegments auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRFondSegment fondSegment = new TPRFondSegment();
                        fondSegment.Id = DataIn.ReadInt32Compress();
                        fondSegment.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        // Add to list
                        fondSegments.Add(fondSegment.Id, fondSegment);

                    } /* while */
                } /* while */

                #endregion

                #region asset management companies

                assetManagementCompanies = new Dictionary<long, TPRAssetManagementCompany>();

                // add 'empty'
                assetManagementCompanies.Add(
                    0L,
                    new TPRAssetManagementCompany { Id = 0L, Name = "" });

                // AssetManagementCompanies auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRAssetManagementCompany company = new TPRAssetManagementCompany();
                        company.Id = DataIn.ReadInt32Compress();
                        company.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        assetManagementCompanies.Add(company.Id, company);

                    } /* while */
                } /* while */

                #endregion

                #region anlagegebiete

                anlagegebiete = new Dictionary<long, TPRAssetManagementField>();

                // add 'empty'
                anlagegebiete.Add(
                    0L,
                    new TPRAssetManagementField { Id = 0L, Name = "" });

                // Anlagegebiete auslesen   
                while (ReadData())
                {
                    while (DataIn.DataAvailable())
                    {
                        TPRAssetManagementField anlagegebiet = new TPRAssetManagementField();
                        anlagegebiet.Id = DataIn.ReadInt32Compress();
                        anlagegebiet.Name = DataIn.ReadString(TPRConstant.ObjectNameSize);

                        anlagegebiete.Add(anlagegebiet.Id, anlagegebiet);

                    } /* while */
                } /* while */

                #endregion

            }
            catch (System.Exception)
            {
                // On any exception every out list is set to null, so callers get all of the lists
                // or none.
                exchanges = null;
                countries = null;
                issuers = null;
                newsSubscriptions = null;
                securityTypes = null;
                branches = null;
                fondSegments = null;
                assetManagementCompanies = null;
                anlagegebiete = null;
                newsCatetories = null;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Symbol abonnieren
        /// </summary>
        /// <param name="symbolNo">Symbolnr.</param>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool SubscribeSymbol(int symbolNo)
        {
            // 6 bytes command+length

            // +4 bytes Sessioncookie
            // +4 bytes payload SymbolNo
            // In total: 14 Bytes
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.SubscribeSymbol, false);
            // A single subscribe sends no terminating 0, unlike the list variants and
            // UnsubscribeSymbol.
            DataOut.WriteInt32Compress(symbolNo);
            WriteData();

            // A reply of 0 from the server means success.
            if (ReadInt32() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Symbolliste abonnieren
        /// </summary>
        /// <param name="listSymbolNo">Symbolnr.-Liste</param>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool SubscribeSymbol(List<int> listSymbolNo)
        {
            // Header 6 bytes

            // +4 bytes SessionID
            // +Nx4 Payload
            // +4 bytes footer

            if (listSymbolNo == null || listSymbolNo.Count == 0)
                return true;
            
            // A null or empty list returns true before any request is opened.
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.SubscribeSymbolList, false);
            foreach (int symbolNo in listSymbolNo)
            {
                DataOut.WriteInt32Compress(symbolNo);
                // If buffer is growing to big: Send it and clear.
                if (this.DataOut.BytesAvailable() < 4)
                {
                    // A packet is sent as soon as fewer than 4 bytes are free, so a long list is
                    // spread over as many packets as needed.
                    this.WriteData();
                }
            }

            // If buffer contains left-overs (which are very likely) send it...
            this.WriteData();

            // ...and finish off with symbolNo=0
            WriteInt32(0);

            if (ReadInt32() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Symbol Abo entfernen (Stoppt die Pushdaten
        /// für dieses Symbol)
        /// </summary>
        /// <param name="symbolNo">Symbolnr.</param>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool UnsubscribeSymbol(int symbolNo)
        {
            // 6 Bytes command+length
            //
            // +4 bytes Sessioncookie
            // +4 bytes payload SymbolNo
            // In total: 14 bytes
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.UnsubscribeSymbols, false);
            // A single unsubscribe uses the list command and format: one value, a flush, then the
            // terminating 0.
            DataOut.WriteInt32Compress(symbolNo);
            WriteData();
            WriteInt32(0);

            if (ReadInt32() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Symbolliste vom Abo entfernen (Stoppt die Pushdaten
        /// für diese Symbole)
        /// </summary>
        /// <param name="listSymbolNo">Symbolnr.-Liste</param>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool UnsubscribeSymbol(List<int> listSymbolNo)
        {

            // Header 6 bytes

            // +4 bytes SessionID
            // +Nx4 Payload
            // +4 bytes footer

            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.UnsubscribeSymbols, false);
            // An empty list sends only the terminating 0.
            foreach (int symbolNo in listSymbolNo)
            {
                DataOut.WriteInt32Compress(symbolNo);
                // If buffer is growing to big: Send it and clear.
                if (this.DataOut.BytesAvailable() < 4)
                {
                    this.WriteData();
                }
            }

            // If buffer contains left-overs (which are very likely) send it...
            this.WriteData();

            // ...and finish off with symbolNo=0
            WriteInt32(0);


            if (ReadInt32() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Löscht ALLE Symbolabonnements eines Users
        /// </summary>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool UnsubscribeAllSymbols()
        {

            // 6 Bytes command+length
            //
            // +4 bytes Sessioncookie

            // In total: 10 bytes
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.UnsubscribeAllSymbols, false);


            // There is no payload; the reply is read straight after opening.
            if (ReadInt32() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Aktualisiert E-Mail und Mobilnummer des Users
        /// </summary>
        /// <param name="UserNr">Usernr.</param>
        /// <param name="EMail">E-Mail Adresse</param>
        /// <param name="MobilNo">Mobilnummer</param>
        /// <param name="enableEMail">Versand per E-Mail aktiv</param>
        /// <param name="enableMobilNo">Versand per SMS aktiv</param>
        /// <returns>TRUE - Erfolgreich / FALSE - Error</returns>
        public bool UpdateEMailMobilNo(int UserNr, string EMail, string MobilNo, bool enableEMail, bool enableMobilNo)
        {
            // The field order must match the server. A reply of 0 means success.
            OpenRequest(TPRRequests.User, (int)TPRUserRequestCommands.ChangeEMailMobil, false);
            DataOut.WriteInt32(UserNr);
            DataOut.WriteString(EMail);
            DataOut.WriteString(MobilNo);
            DataOut.WriteBool(enableEMail);
            DataOut.WriteBool(enableMobilNo);
            WriteData();

            return ReadInt32() == 0;
        }
        #endregion
    }
}
