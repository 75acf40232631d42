/*
 * Holds fixed integer lengths as compile-time constants in one internal static class, so only code
 * in this assembly can refer to them.
 */
namespace GarteTia
{
    internal static class TPRConstant
    {
        /// <summary>
        /// Several constants share a value, such as 21 here and for the TPRPapertrader symbol
        /// sizes, yet each one is separate, so changing one leaves the others unchanged.
        /// </summary>
        public const int SymbolSize = 21;
        public const int NameSize = 51;
        public const int ISINSize = 13;
        public const int WKNSize = 13;
        public const int WPKSize = 12;
        public const int EDVSize = 21;
        public const int WaehrungSize = 8;
        public const int NewsHeadlineSize = 256;
        public const int NewsWertpapierSize = 256;
        public const int ObjectNameSize = 51;
        public const int SearchMaxTextLength = 256;
        public const int SymbolColumnInTPRClientSize = 21;
        public const int TPRLoginMsgLen = 512;
        public const int TreeFolderNameSize = 51;
        public const int MaxLimitUserText = 256;
        public const int WatchListByteLen4MiniChart = 30;
        public const int TPRPapertraderChartDataLength = 30;
        public const int TPRPapertraderDevisenSize = 8;
        public const int TPRPapertraderSymbolSize = 21;
        public const int TPRPapertraderFullSymbolSize = 21;
        public const int TPRPapertraderISINSize = 13;
        public const int TPRPapertraderNameSize = 51;
    }
}
