using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    /// <summary>
    /// Klasse zum Laden von Nachrichten 
    /// </summary>
    public class TPRNewsLoader
    {
        private readonly TPRNewsRequest _request;
        /// <summary>
        /// This filter is used by both GetHeadlines overloads. A news passes only if its
        /// Subscriptions contain at least one of these four ids. The Begin and GetNextHeadline
        /// wrappers below do not apply it.
        /// </summary>
        internal static bool IsAllowedNews(TPRNews news)
        {
            bool isAllowedNews = false;
            // A null Subscriptions collection throws NullReferenceException here.
            if (news.Subscriptions.Contains(7L) ||
                news.Subscriptions.Contains(8L) ||
                news.Subscriptions.Contains(21L) ||
                news.Subscriptions.Contains(32L))
            {
                isAllowedNews = true;
            }
            return isAllowedNews;
        }

        /// <summary>
        /// Anfordern der Nachrichten
        /// </summary>
        /// <param name="News">Liste von Nachrichten</param>
        /// <param name="dtFrom">Start-Datum</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgeführt?</returns>
        public bool GetHeadlines(ref List<TPRNews> News, System.DateTime dtFrom)
        {
            TPRNews newsEntry = null;
            // The loop drains every headline until the request returns null. Filtered-out entries
            // are still consumed, just not added.
            if (_request.BeginLoadHeadlines(dtFrom))
            {
                do
                {
                    newsEntry = _request.GetNextHeadline();
                    if (newsEntry != null)
                    {
                        if (IsAllowedNews(newsEntry)) 
                            News.Add(newsEntry);
                    }
                }
                while (newsEntry != null);
            }
            // The result also counts entries that were in News before the call. So it can be true
            // even when the query failed to start, and false when every headline was filtered out.
            return News.Count > 0;
        }

        /// <summary>
        /// Anfordern der Nachrichten
        /// </summary>
        /// <param name="News">Liste von Nachrichten</param>
        /// <param name="LastNewsID">NewsId der letzten NneuMeldung</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgeführt?</returns>
        public bool GetHeadlines(ref List<TPRNews> News, long LastNewsID)
        {
            TPRNews newsEntry = null;
            // Same loop and filter as the date overload, keyed by LastNewsID instead of a
            // timestamp.
            if (_request.BeginLoadHeadlines(LastNewsID))
            {
                do
                {
                    newsEntry = _request.GetNextHeadline();
                    if (newsEntry != null)
                    {
                        if (IsAllowedNews(newsEntry)) 
                            News.Add(newsEntry);
                    }
                }
                while (newsEntry != null);
            }
            return News.Count > 0;
        }

        #region Konstruktoren

        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="servEndPoint">Server EndPoint</param>
        internal TPRNewsLoader(int sessionId, IPEndPoint servEndPoint)
        {
            _request = new TPRNewsRequest(sessionId, servEndPoint);
        }
        #endregion

        #region Ueberladene Functionen

        /// <summary>
        /// Starten der Abfrage der Nachrichten ab einem Zeitstempel
        /// </summary>
        /// <param name="dateTime">Zeitstempel</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns> 
        public bool BeginLoadHeadlines(System.DateTime dateTime)
        {
            return _request.BeginLoadHeadlines(dateTime);
        }

        /// <summary>
        /// Starten der Abfrage der Nachrichten ab der letzen NewsId
        /// </summary>
        /// <param name="lastNewsId">NewsId der letzten NachrichtenmeldungNachrichtens</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>
        public bool BeginLoadHeadlines(long lastNewsId)
        {
            return _request.BeginLoadHeadlines(lastNewsId);
        }

        /// <summary>
        /// Starten der Abfrage der Nachrichten zu den in der Liste enthaltenden exakten NewsIds
        /// </summary>
        /// <param name="arrNewsNr">Liste von NewsId</param>
        /// <returns>Wurde die Abfrage erfolgreich gestartet?</returns>
        public bool BeginLoadHeadlines(List<long> arrNewsNr)
        {
            return _request.BeginLoadHeadlines(arrNewsNr);
        }

        /// <summary>
        /// Abfragen des naechsten Nachrichteneintrags
        /// </summary>
        /// <returns>Eine Nachricht oder null</returns>
        public TPRNews GetNextHeadline()
        {
            // Unfiltered: returns every headline, including those IsAllowedNews would reject. A
            // null return ends the list.
            return _request.GetNextHeadline();
        }

        /// <summary>
        /// Abfragen eines Nachrichteneintrags
        /// </summary>
        /// <param name="entry">Eine Nachricht</param>
        /// <returns>Nachricht vorhanden?</returns> 
        public bool GetNextHeadline(ref TPRNews entry)
        {
            entry = _request.GetNextHeadline();
            // A null from the request marks the end of the list and maps to false.
            return entry != null;
        }

        /// <summary>
        /// Anfordern des Nachrichtenkörpers
        /// </summary>
        /// <param name="newsId">NewsId</param>
        /// <param name="newsBody">Nachrichtenkörper</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgeführt?</returns>
        public bool GetNewsBody(long newsId, ref string newsBody)
        {
            return _request.GetNewsBody(newsId, ref newsBody);
        }

        #endregion
    }
}
