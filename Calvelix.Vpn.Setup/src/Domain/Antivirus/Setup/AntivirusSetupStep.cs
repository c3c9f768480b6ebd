namespace Calvelix.Domain.Antivirus.Setup
{
    public enum AntivirusSetupStep
    {
        /// <summary>
        /// Members are numbered implicitly from zero in the order declared.
        /// </summary>
        AntivirusInstall,

        /// <summary>
        /// Antivirus Update
        /// </summary>
        AntivirusUpdate,

        /// <summary>
        /// Starting Real time protection after Antivirus Setup
        /// </summary>
        RealtimeProtectionStart
    }
}
