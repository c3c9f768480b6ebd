/*
 * Scan kinds numbered from zero, with None first and RealtimeProtection last.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum ScanType
    {
        None = 0,
        Quick,
        Full,
        SelectedFiles,
        RealtimeProtection,
    }
}
