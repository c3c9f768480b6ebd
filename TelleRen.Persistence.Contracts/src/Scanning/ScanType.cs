/*
 * Scan kinds with explicit values None=0 through RealtimeProtection=5, so the stored numbers do
 * not depend on member order.
 */
namespace TelleRen.Persistence.Contracts.Scanning
{
    public enum ScanType
  {
    None = 0,
    Quick = 1,
    Full = 2,
    SelectedFiles = 3,
    ExternalDevice = 4,
    RealtimeProtection = 5
  }
}
