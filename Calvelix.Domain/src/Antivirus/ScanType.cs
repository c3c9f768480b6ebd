/*
 * Kinds of antivirus scan, from quick and full scans to selected files, external devices and
 * realtime protection; None is the default value.
 */
namespace Calvelix.Domain.Antivirus;

public enum ScanType
{
    None,
    Quick,
    Full,
    SelectedFiles,
    ExternalDevice,
    RealtimeProtection
}
