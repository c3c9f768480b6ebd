/*
 * Produces the remaining days in quarantine as a string, based on when the threat was found.
 */
namespace TelleRen.Threats;

public interface IRemainingDaysInQuarantineCalculator
{
    string GetRemainingDays(DateTime foundDate);
}
