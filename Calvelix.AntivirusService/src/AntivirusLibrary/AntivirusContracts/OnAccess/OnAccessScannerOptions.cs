/*
 * Settings for on-access scanning: archive scanning, a scan mode label and a list of excepted
 * files.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.OnAccess
{
    public class OnAccessScannerOptions
    {
        public bool ShouldScanArchive { get; set; } = true;

        public string ScanMode { get; set; } = "On Execution";

        public List<string> ExceptedFiles { get; set; } = new List<string>();
    }
}
