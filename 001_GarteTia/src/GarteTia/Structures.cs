using System;

namespace GarteTia
{
    /// <summary>
    /// Same fields as TPRConnectionClientInfo, minus the three link fields.
    /// </summary>
    public struct TPRStruct
    {
        public string InfoText;     //!< useful information e.g. for the UpdateAvailable Dialog (HTML or plain text...)
        public bool bUpdateAvailable;   //!< true if there is an update available
        public bool bForceUpdate;   //!< true if user cannot access the application unless he's updated it
        public Int64 InfoIcon;      //!< resource id (embedded resource!) for an optional icon to show alongside the infotext - 0 indicates no info or no icon
    }

    /// <summary>
    /// An unset tick has zero Quote and Volume, and Time equal to DateTime.MinValue.
    /// </summary>
    public struct TPRQuoteTick
    {
        public double Quote;
        public Int64 Volume;
        public DateTime Time;
    }
}
