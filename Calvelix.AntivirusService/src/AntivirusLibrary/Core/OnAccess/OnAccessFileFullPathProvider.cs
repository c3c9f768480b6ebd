/*
 * Picks the executable path out of a comma-separated report file name: the last segment ending in
 * .exe, compared case-insensitively, or null if none does; "x,a.exe,b.EXE,y" gives "b.EXE".
 */
using System;
using System.Linq;
using NLog;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    public class OnAccessFileFullPathProvider : IOnAccessFileFullPathProvider
    {
        public string GetFullPath(OnAccessScanReport report)
        {
            var path = report.FileName.Split(',')
                .Reverse()
                .FirstOrDefault(p => p.EndsWith(".exe",  StringComparison.InvariantCultureIgnoreCase));
            return path;
        }
    }
}
