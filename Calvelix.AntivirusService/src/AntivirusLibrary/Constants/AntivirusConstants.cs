namespace Calvelix.AntivirusLibrary.Constants
{
    public class AntivirusConstants
    {
        /// <summary>
        /// String constants rather than an enum, so a consumer that compares them must match the
        /// exact uppercase text, e.g. "SMART" and not "Smart".
        /// </summary>
        public static class ScanMode
        {
            /// <summary>
            /// Smart scan means that not all the files will be scanned. There is a certain
            /// approach of file extensions checking that is expected by Dalrotia to be safe enough
            /// for the scans outside of real-time engine.
            /// </summary>
            public const string Smart = "SMART";

            /// <summary>
            /// All the files are checked (comparing to "Smart" scan mode). This means theoretically
            /// better checking and a guarantee that there are now files left that were omitted because 
            /// of the extension constraints, but as a con, scanning will take more time
            /// </summary>
            public const string All = "ALL";
        }
    }
}
