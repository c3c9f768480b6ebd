namespace Calvelix.Settings.Analytics
{
    /// <summary>
    ///     Analytic events.
    /// </summary>
    public static class AnalyticEvents
    {
        /// <summary>
        ///     Event actions.
        /// </summary>
        public static class Actions
        {
            /// <summary>
            ///     Event for openning Email Scam Checker extra tools.
            /// </summary>
            public const string EmailScamCheckerExtraTools = "email_scam_checker_extra_tools";

            /// <summary>
            ///     Event for opening Email Scam Checker settings.
            /// </summary>
            public const string EmailScamCheckerSettings = "email_scam_checker_settings";
        }

        /// <summary>
        ///     Event labels.
        /// </summary>
        public static class Labels
        {
            /// <summary>
            ///     Event for downloading Email Scam Checker chrome extension.
            /// </summary>
            public const string DownloadChromeExtension = "download_chrome_extension";
        }
    }
}
