/*
 * Maps scanned-file counts to progress and says whether a percentage applies.
 */
namespace TelleRen.Core.Scanning.ScanProgressStrategies;

public interface IScanProgressCalculator
{
    double Calculate(long filesScanned);
    bool IsPercentageAvailable();
}
