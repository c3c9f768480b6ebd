/*
 * Groups webcam activity reports under string keys. The constructor stores the given dictionary
 * reference itself, without copying it.
 */
using TelleRen.Core.Contracts.WebcamProtection.Models;

namespace TelleRen.Core.Contracts.WebcamProtection.Events;

public class WebcamActivityDetected
{
    public WebcamActivityDetected(IReadOnlyDictionary<string, WebcamActivityReport> reports)
    {
        Reports = reports;
    }

    public IReadOnlyDictionary<string, WebcamActivityReport> Reports { get; }
}
