using System.Collections.Generic;
using System.Net;

namespace GarteTia
{
    /// <summary>
    /// Klasse zum Laden von Kurs-Alarmen 
    /// </summary>
    internal class TPRAlertLoader
    {
        /// <summary>
        /// Every call below forwards to this one request object. It is built once per session and
        /// server endpoint, and the loader holds no other state.
        /// </summary>
        private readonly TPRLimitRequest _request;

        #region Hilfsfunktionen

        private TPRLimitRequest Request
        {
            get { return _request; }
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="servEndPoint">Server EndPoint</param>
        public TPRAlertLoader(int sessionId, IPEndPoint servEndPoint)
        {
            // Session id and endpoint are fixed here, so another session needs a new loader
            // instance.
            _request = new TPRLimitRequest(sessionId, servEndPoint);
        }

        #endregion

        #region Functionen

        /// <summary>
        /// Anfordern von allen Kurs-Alarmen
        /// </summary>
        /// <param name="limitList">Liste von Kurs-Alarmen</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgef?hrt?</returns>
        public bool LoadAll(ref TPRAlertList limitList)
        {
            // The list is passed by ref, so the request may hand back a different list instance
            // than the one passed in.
            return Request.LoadAll(ref limitList);
        }

        /// <summary>
        /// Anfordern von Kurs-Alarmen zu einem bestimmten Wert
        /// </summary>
        /// <param name="symbolNo">Wert Nr.</param>
        /// <param name="limitList">Liste von Kurs-Alarmen zu einem Wert</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgef?hrt?</returns>
        public bool Load4Symbol(int symbolNo, ref TPRAlertList limitList)
        {
            return Request.Load4Symbol(symbolNo, ref limitList);
        }
 
        /// <summary>
        /// Anfordern von Kurs-Alarmen zu einer Wertliste
        /// </summary>
        /// <param name="symbolList">Wertliste</param>
        /// <param name="limitList">Liste von Kurs-Alarmen zu der Wertliste</param>
        /// <returns>Wurde die Abfrage erfolgreich ausgef?hrt?</returns>
        public bool Load4SymbolList(List<int> symbolList, ref TPRAlertList limitList)
        {
            return Request.Load4SymbolList(symbolList, ref limitList);
        }

        /// <summary>
        /// Hinzuf?gen eines neuen Kurs-Alarms, Aufruf mit eigener Kopie nachfolgend kein Update bzw. Delete mehr notwendig
        /// </summary>
        /// <param name="limit">Kurs-Alarm</param>
        /// <returns>Wurde das Einf?gen erfolgreich ausgef?hrt?</returns>
        public bool Add(ref TPRAlert limit)
        {
            // Passed by ref so the request can write back into the caller's alert or replace it.
            return Request.Add(ref limit);
        }
        
        /// <summary>
        /// Updaten eines Kurs-Alarms
        /// </summary>
        /// <param name="limit">Kurs-Alarm</param>
        /// <returns>Wurde das Updaten erfolgreich ausgef?hrt?</returns>
        public bool Update(TPRAlert limit)
        {
            return Request.Update(limit);
        }

        /// <summary>
        /// L?schen eines Kurs-Alarms
        /// </summary>
        /// <param name="limitId">Kurs-Alarm Nr.</param>
        /// <returns>Wurde das L?schen erfolgreich ausgef?hrt?</returns>
        public bool Delete(int limitId)
        {
            return Request.Delete(limitId);
        }

        /// <summary>
        /// L?schen einer Kurs-Alarm-Liste
        /// </summary>
        /// <param name="limitList">Kurs-Alarm-Liste</param>
        /// <returns>Wurde das L?schen erfolgreich ausgef?hrt?</returns>
        public bool Delete(List<int> limitList)
        {
            // Several alert ids go in one request call. Only one bool comes back, so no per-id
            // outcome is reported here.
            return Request.Delete(limitList);
        }
       
        #endregion
    }
}
