namespace GarteTia
{
    /// <summary>
    /// Kommandos für Fundamentaldaten-Anfragen
    /// </summary>
    internal enum FundamentalDataRequestCommands
    {
        /// <summary>
        /// The value is set explicitly; renumbering changes what a cast to int yields.
        /// </summary>
        FundamentalData=0
    }

    /// <summary>
    /// Kommandos für Import-Anfragen
    /// </summary>
    internal enum ImportRequestCommands
    {
        /// <summary>
        /// Set explicitly to 130; changing it changes the number a cast produces.
        /// </summary>
        WatchlistsImport = 130
    }
}
