namespace GarteTia
{
    /// <summary>
    /// CALNENOAlertAction
    /// available Actions to alert action in CALNENOAlertDiff
    /// </summary>
    public enum CALNENOAlertActions
    {
        /// <summary>
        /// CALNENOAlertActionDeactivate
        /// </summary>
        Deactivate = 0,

        /// <summary>
        /// CALNENOAlertActionDelete
        /// </summary>
        Delete = 1,

        /// <summary>
        /// CALNENOAlertActionReset
        /// </summary>
        Reset = 2
    }
}
