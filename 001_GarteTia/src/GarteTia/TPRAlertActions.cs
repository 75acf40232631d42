namespace GarteTia
{
    /// <summary>
    /// TPRAlertAction
    /// available Actions to alert action in TPRAlertDiff
    /// </summary>
    public enum TPRAlertActions
    {
        /// <summary>
        /// TPRAlertActionDeactivate
        /// </summary>
        Deactivate = 0,

        /// <summary>
        /// TPRAlertActionDelete
        /// </summary>
        Delete = 1,

        /// <summary>
        /// TPRAlertActionReset
        /// </summary>
        Reset = 2
    }
}
