/*
 * Scan outcomes, implicitly numbered Completed=0 through FailedToCancel=3.
 */
namespace TelleRen.Persistence.Contracts.Scanning
{
    public enum ScanState
  {
    Completed,
    Cancelled,
    FailedToStart,
    FailedToCancel
  }
}
