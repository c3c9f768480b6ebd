namespace TelleRen.Setup.Options
{
    /// <summary>
    /// Antivirus service installation options.
    /// </summary>
    public record AntivirusServiceInstallationOptions
    {
        /// <summary>
        /// Antivirus service binary name.
        /// </summary>
        public static readonly string AntivirusServiceExeName = "Calvelix.AntivirusService.exe";

        /// <summary>
        /// Path where AntivirusService.exe service exists
        /// </summary>
        // E.g. C:\Program Files\Calvelix\Connect\bin\Calvelix.AntivirusService.exe
        public required string AntivirusServiceExePath { get; init; }
    }
}
