namespace GarteTia
{
    /// <summary>
    /// TPRAlertActionQuoteTypes
    /// </summary>
    public enum TPRAlertQuoteTypes
    {
        /// <summary>
        /// TPRAlertQuoteLast
        /// </summary>
        Last = 0,

        /// <summary>
        /// TPRAlertQuoteAsk
        /// </summary>
        Ask = 1,

        /// <summary>
        /// TPRAlertQuoteBid
        /// </summary>
        Bid = 2,
        
        /// <summary>
        /// TPRAlertQuoteKursWert
        /// </summary>
        KursWert = 3
    }

    /// <summary>
    /// TPRAlertStatusTypes
    /// </summary>
    public enum TPRAlertStatusTypes : byte
    {
        /// <summary>
        /// TPRAlertReached
        /// </summary>
        Reached = 0,

        /// <summary>
        /// TPRAlertInAktiv
        /// </summary>
        InAktiv = 1,

        /// <summary>
        /// TPRAlertAktiv
        /// </summary>
        Aktiv = 2,

        /// <summary>
        /// TPRAlertDeleted / TPRAlertCreated
        /// </summary>
        Deleted = 3
    }
}
