/*
 * A scanner is either not scanning, scanning, or paused.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts.Enums
{
    public enum ScannerStatus
    {
        NotScanning,
        Scanning,
        Paused,
    }
}
