/*
 * Switches used at library start-up, each defaulting to true when not set.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts
{
    public class InitializationOptions
    {
        public bool ShouldEnableProtectionCloud { get; set; } = true;

        public bool ShouldEnableOnAccessScanning { get; set; } = true;

        public bool ShouldHandleEngineReloadingAutomatically { get; set; } = true;
    }
}
