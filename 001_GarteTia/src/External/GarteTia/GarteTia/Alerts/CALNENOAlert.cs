namespace GarteTia
{
    /// <summary>
    /// CALNENOAlertActionQuoteTypes
    /// </summary>
    public enum CALNENOAlertQuoteTypes
    {
        /// <summary>
        /// CALNENOAlertQuoteLast
        /// </summary>
        Last = 0,

        /// <summary>
        /// CALNENOAlertQuoteAsk
        /// </summary>
        Ask = 1,

        /// <summary>
        /// CALNENOAlertQuoteBid
        /// </summary>
        Bid = 2,
        
        /// <summary>
        /// CALNENOAlertQuoteKursWert
        /// </summary>
        KursWert = 3
    }

    /// <summary>
    /// CALNENOAlertStatusTypes
    /// </summary>
    public enum CALNENOAlertStatusTypes : byte
    {
        /// <summary>
        /// CALNENOAlertReached
        /// </summary>
        Reached = 0,

        /// <summary>
        /// CALNENOAlertInAktiv
        /// </summary>
        InAktiv = 1,

        /// <summary>
        /// CALNENOAlertAktiv
        /// </summary>
        Aktiv = 2,

        /// <summary>
        /// CALNENOAlertDeleted / CALNENOAlertCreated
        /// </summary>
        Deleted = 3
    }
}
