/*
 * Immutable APC risk level for manual scans; ScannerPool applies it as each scanner's check rating
 * level.
 */
namespace Calvelix.AntivirusLibrary.Options {
    public class ManualScanOptions {

        public ManualScanOptions(uint apcRiskLevel) {
            this.ApcRiskLevel = apcRiskLevel;
        }

        public uint ApcRiskLevel { get; }
    }
}
