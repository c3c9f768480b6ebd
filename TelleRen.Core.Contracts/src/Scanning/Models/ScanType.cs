/*
 * The kinds of scan, including realtime protection, that scan information can refer to.
 */
namespace TelleRen.Core.Contracts.Scanning.Models;

public enum ScanType
{
    Quick,
    Full,
    SelectedFiles,
    ExternalDevice,
    RealtimeProtection
}
