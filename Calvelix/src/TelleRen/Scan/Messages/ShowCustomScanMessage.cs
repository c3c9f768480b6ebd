/*
 * Carries the paths for a custom scan, copied into an array when constructed.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelleRen.Scan.Messages;

public class ShowCustomScanMessage
{
    public ShowCustomScanMessage(IEnumerable<string> pathsToScan)
    {
        PathsToScan = pathsToScan.ToArray();
    }

    public string[] PathsToScan { get; }
}
