namespace TelleRen.WinShell.Constants
{
    /// <summary>
    /// Class containing all necessary URLs for Calvelix antivirus WinShell.
    /// </summary>
    public static class Urls
    {
        /// <summary>
        /// Service URL for local communication.
        /// </summary>
        public const string AntivirusServiceUrl = "http://localhost:34615/telleren";
    }
}
