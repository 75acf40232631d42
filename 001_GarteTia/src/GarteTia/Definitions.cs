using System;
using GarteTia;

namespace GarteTia
{
    internal enum TPRClientID
    {
        /// <summary>
        /// Zero is what an unassigned TPRClientID holds, so an ID that was never set reads as
        /// Invalid.
        /// </summary>
        Invalid = 0x00,
        Mac = 0x0b,
        NinjaTrader = 0x0c,
        Common = 0x0d,      // was 'access' in previous version. changed cause of JSON
        Internal = 0X0e,
        AgenaTrader = 0x10
    }

    public enum TPRClientLanguages
    {
        German = 7,
        English = 9
    }

    /// <summary>
    /// A default instance has null strings, both flags false and InfoIcon 0, so it reads as no
    /// update and no icon.
    /// </summary>
    public struct TPRConnectionClientInfo
    {
        public string InfoText;     //!< useful information e.g. for the UpdateAvailable Dialog (HTML or plain text...)
        public bool bUpdateAvailable;   //!< true if there is an update available
        public bool bForceUpdate;   //!< true if user cannot access the application unless he's updated it
        public string StoreLink;    //!< link to client (e.g. ninjatrader store...)
        public string InfoLink;     //!< link to a (more) detailed information page (incl. update notes)
        public string InfoLinkLabel; //!< a linklabel to use with the InfoLink (e.g. "Download", "Instructions", "Show Changes"...)
        public Int64 InfoIcon;      //!< resource id (embedded resource!) for an optional icon to show alongside the infotext - 0 indicates no info or no icon
    }
}
